namespace jalleza
{
    internal interface wrrok : umjjh
    {
        acaej zvteo();
    }
}
