/*
 * Declares one abstract test, bkttd, giving a yes-or-no answer for an SSH public key.
 */
namespace jalleza
{
    internal abstract class PublicKeyAcceptor
    {
        protected PublicKeyAcceptor()
        {
        }
        public abstract bool bkttd(Rebex.Net.SshPublicKey key);
    }
}
