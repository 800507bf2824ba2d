namespace jalleza
{
    /// <summary>
    /// Its single member takes an SshBuffer and returns nothing.
    /// </summary>
    internal interface xmafh
    {
        void vpymu(SshBuffer p0);
    }
}
