namespace jalleza
{
    /// <summary>
    /// FileSystemBase.fpkzo returns this type for a path and a mask.
    /// </summary>
    internal interface wrrok : FileSystemHandle
    {
        FileSystemItemInfo zvteo();
    }
}
