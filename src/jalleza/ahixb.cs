namespace jalleza
{
    
    /// <summary>
    /// Numeric values are sent as SFTP status codes, so each member must keep its number;
    /// renumbering breaks clients that read the code.
    /// </summary>
    enum ahixb : uint
    {
        /// <summary>
        /// Zero is also the default of an unset status field, so an uninitialized value reads as
        /// success.
        /// </summary>
        Ok = 0,
        sssbw = 1U,
        ktxow = 2U,
        ttzks = 3U,
        qpdrt = 4U,
        axcph = 5U,
        NoConnection = 6U,
        ConnectionLost = 7U,
        ybsqd = 8U,
        InvalidHandle = 9U,
        /// <summary>
        /// Shares value 9 with InvalidHandle, so a value of 9 formats as either name and a switch
        /// cannot list both.
        /// </summary>
        InvalidHandleAlias = 9U,
        iwdma = 10U,
        wslbi = 11U,
        ggqir = 12U,
        NoMedia = 13U,
        tdkvu = 14U,
    }
}
