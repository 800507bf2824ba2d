namespace jalleza
{
    internal interface viplz : mcoqb
    {
        string wybdf { get; }
        System.DateTime rtyit { get; }
        long wbbuj { get; }
        long irurg { get; }
        gnsta iglbx { get; }
    }
}
