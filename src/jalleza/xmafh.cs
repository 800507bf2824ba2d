namespace jalleza
{
    internal interface xmafh
    {
        void vpymu(fqejj p0);
    }
}
