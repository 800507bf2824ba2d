/*
 * Agent contract started with an SSH agent type and a timeout, stopped through Stop, which
 * exchanges bytes through Send and Receive.
 */
using Rebex.Net;

namespace scuxq
{
    internal interface IAuthenticationAgent : System.IDisposable
    {
        void Start(SshAuthenticationAgentType agentType, int timeout);

        void Stop();

        int Send(xxntc<byte> data);

        int Receive(xxntc<byte> buffer);
    }
}
