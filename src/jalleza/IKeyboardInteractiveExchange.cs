namespace jalleza
{
    /// <summary>
    /// One keyboard-interactive exchange: the next prompts, the result once the prompts are done
    /// (null while more are needed), the client's answers, and a reset.
    /// </summary>
    internal interface IKeyboardInteractiveExchange
    {
        void fdrky(out string name, out string instruction, out string[] prompts, out bool[] echo);
        ycayd ihgpv();
        bool yzxmx(string[] responses);
        void doytw();
    }
}
