/*
 * Runs a supplied action, with Invoke marked SecurityCritical.
 */
using System.Security;

namespace scuxq
{
    internal interface ISecurityInvoker : asdwu
    {
        [SecurityCritical]
        void Invoke(System.Action action);
    }
}
