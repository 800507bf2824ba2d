/*
 * Named source that supplies an SSH private key and its password.
 */
using Rebex.Net;
using System.Runtime.CompilerServices;

namespace scuxq
{
    internal interface IPrivateKeySource
    {
        string Name { get; }

        string GetPassword();

        SshPrivateKey GetPrivateKey();
    }
}
