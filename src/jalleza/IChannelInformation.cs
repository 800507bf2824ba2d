namespace jalleza
{
    /// <summary>
    /// Read-only: every member here adds only a getter.
    /// </summary>
    internal interface IChannelInformation : mcoqb
    {
        string wybdf { get; }
        System.DateTime rtyit { get; }
        long wbbuj { get; }
        long irurg { get; }
        ISubsystem iglbx { get; }
    }
}
