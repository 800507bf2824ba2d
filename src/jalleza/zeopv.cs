namespace jalleza
{
    /// <summary>
    /// With the Flags attribute, lhfrv (3) is exactly xppiz (1) combined with xizvl (2). A test
    /// with HasFlag(lhfrv) is true only when both bits are set.
    /// </summary>
    [System.Flags()]
    internal enum zeopv : int
    {
        xppiz = 1,
        xizvl = 2,
        lhfrv = 3,
    }
}
