/*
 * Named Win32 error codes, some written in hex: NoMoreFiles 0x12 is 18, DiskFull 0x70 is 112, and
 * Directory 0x10B is 267.
 */
namespace scuxq
{
    internal enum Win32Error
    {
        FileNotFound = 2,

        PathNotFound = 3,

        AccessDenied = 5,

        InvalidHandle = 6,

        NoMoreFiles = 0x12,

        Seek = 0x19,

        WriteFault = 0x1D,

        ReadFault = 0x1E,

        SharingViolation = 0x20,

        HandleDiskFull = 0x27,

        FileExists = 0x50,

        InvalidParameter = 0x57,

        OpenFailed = 0x6E,

        DiskFull = 0x70,

        InvalidName = 0x7B,

        DirectoryNotEmpty = 0x91,

        AlreadyExists = 0xB7,

        FileNameTooLong = 0xCE,

        Directory = 0x10B
    }
}
