/*
 * Reads and writes little-endian integers in byte arrays and streams, opens a file stream now or
 * on first use, and maps slash-separated virtual paths onto a base directory of another file
 * system, which may be a UNC share. It also declares kernel32 calls and converts FILETIME values.
 * Each capuf operation sends its path through GetLocalPath: the virtual path info normalizes it,
 * the base path info normalizes it again, the trimmed root is prefixed, then the UNC prefix. The
 * call then goes to the wrapped file system. hvtlm builds the same kind of local path only when
 * asked and keeps it in its own instance.
 */
namespace jalleza {
	using System;
	using System.Text;
	using System.IO;
	using Microsoft.Win32.SafeHandles;
	using System.Runtime.InteropServices;
	using System.Diagnostics.CodeAnalysis;
	using System.Security;
	using System.Linq;
	using System.Collections.Generic;

	internal static class lclnv {
		/// <summary>
		/// Keeps calling Read until count bytes have arrived or Read returns zero or less, and
		/// returns the total actually read. That total is smaller than count only when the stream
		/// ends first. For example, with count 10, reads of 6 and then 4 return 10.
		/// </summary>
		public static int sapzc(Stream stream, byte[] buffer, int offset, int count) {
			int bytesRead = 0;
			while (bytesRead < count) {
				int result = stream.Read(buffer, offset + bytesRead, count - bytesRead);
				if (result <= 0) {
					break;
				}
				bytesRead += result;
			}

			return bytesRead;
		}

		/// <summary>
		/// Reads exactly count bytes or throws. The local counter is passed only to meet rszep's
		/// signature, and its change is discarded.
		/// </summary>
		public static void vjmnq(Stream stream, byte[] buffer, int offset, int count) {
			long dummyTotalBytesRead = 0;
			rszep(stream, buffer, offset, count, ref dummyTotalBytesRead);
		}

		/// <summary>
		/// totalBytesRead works as a remaining budget, so it is decreased by the bytes read. The
		/// decrease happens before the length check, so the caller's counter changes even when the
		/// exception is thrown.
		/// </summary>
		public static void rszep(Stream stream, byte[] buffer, int offset, int count, ref long totalBytesRead) {
			int bytesRead = sapzc(stream, buffer, offset, count);
			totalBytesRead -= bytesRead;
			if (bytesRead < count) {
				throw new InvalidOperationException("Not enough data within the stream.");
			}
		}

		/// <summary>
		/// offset is taken by value, so the caller's offset does not advance. The two bytes land at
		/// offset and are decoded in place.
		/// </summary>
		public static UInt16 qvawm(Stream stream, byte[] buffer, int offset) {
			vjmnq(stream, buffer, offset, 2);
			return ojecv(buffer, ref offset);
		}

		/// <summary>
		/// vjmnq does not touch the caller's counter, so the two bytes are subtracted here.
		/// </summary>
		public static UInt16 hyfre(Stream stream, byte[] buffer, int offset, ref long totalBytesRead) {
			vjmnq(stream, buffer, offset, 2);
			totalBytesRead -= 2;
			return ojecv(buffer, ref offset);
		}

		public static UInt32 spzxm(Stream stream, byte[] buffer, int offset) {
			vjmnq(stream, buffer, offset, 4);
			return tsmyh(buffer, ref offset);
		}

		public static UInt32 ezlja(Stream stream, byte[] buffer, int offset, ref long totalBytesRead) {
			vjmnq(stream, buffer, offset, 4);
			totalBytesRead -= 4;
			return tsmyh(buffer, ref offset);
		}

		/// <summary>
		/// Decodes little-endian and advances offset by 2. For example, bytes 0x34 0x12 give
		/// 0x1234.
		/// </summary>
		public static UInt16 ojecv(byte[] buffer, ref int offset) {
			return (UInt16) (buffer[offset++] | buffer[offset++] << 8);
		}

		/// <summary>
		/// Assembles the bytes low first and advances offset by 4. The top byte is widened to
		/// UInt32 before the 24-bit shift. For example, 78 56 34 12 gives 0x12345678.
		/// </summary>
		public static UInt32 tsmyh(byte[] buffer, ref int offset) {
			return (UInt32) (buffer[offset++] | buffer[offset++] << 8 | buffer[offset++] << 16) | (UInt32) buffer[offset++] << 24;
		}

		/// <summary>
		/// C# evaluates the left operand first, so the first four bytes form the low half and the
		/// next four the high half. The second half is cast to Int64 before shifting by 32.
		/// </summary>
		public static Int64 xtrct(byte[] buffer, ref int offset) {
			return tsmyh(buffer, ref offset) | (Int64) tsmyh(buffer, ref offset) << 32;
		}

		/// <summary>
		/// Writes the low byte first and advances offset by 2, mirroring ojecv.
		/// </summary>
		public static void kofbz(UInt16 value, byte[] buffer, ref int offset) {
			buffer[offset++] = (byte) value;
			buffer[offset++] = (byte) (value >> 8);
		}

		/// <summary>
		/// Writes little-endian and advances offset by 4, the inverse of tsmyh.
		/// </summary>
		public static void wymlg(UInt32 value, byte[] buffer, ref int offset) {
			buffer[offset++] = (byte) value;
			buffer[offset++] = (byte) (value >> 8);
			buffer[offset++] = (byte) (value >> 16);
			buffer[offset++] = (byte) (value >> 24);
		}

		/// <summary>
		/// Writes all eight bytes low first and advances offset by 8, the inverse of xtrct.
		/// </summary>
		public static void mdbfi(Int64 value, byte[] buffer, ref int offset) {
			buffer[offset++] = (byte) value;
			buffer[offset++] = (byte) (value >> 8);
			buffer[offset++] = (byte) (value >> 16);
			buffer[offset++] = (byte) (value >> 24);
			buffer[offset++] = (byte) (value >> 32);
			buffer[offset++] = (byte) (value >> 40);
			buffer[offset++] = (byte) (value >> 48);
			buffer[offset++] = (byte) (value >> 56);
		}

		/// <summary>
		/// Advances offset by the byte length, whatever number of characters the encoding produces
		/// from those bytes.
		/// </summary>
		public static String vtylm(byte[] buffer, ref int offset, int length, Encoding encoding) {
			String s = encoding.GetString(buffer, offset, length);
			offset += length;
			return s;
		}

		/// <summary>
		/// Fills count bytes with value. From four bytes up, it seeds four bytes and then doubles
		/// the filled region with Array.Copy. For count 10, that means 4 bytes, then 8, then min(8,
		/// 2) more, giving 10. Counts under four are written one byte at a time, and zero writes
		/// nothing.
		/// </summary>
		public static void oidwb(byte[] buffer, int offset, int count, byte value) {
			if (count >= 4) {
				buffer[offset    ] = value;
				buffer[offset + 1] = value;
				buffer[offset + 2] = value;
				buffer[offset + 3] = value;

				int srclength = 4;

				while (srclength < count) {
					Array.Copy(buffer, offset, buffer, offset + srclength, Math.Min(srclength, count - srclength));
					srclength <<= 1;
				}
				return;
			}

			while (count-- > 0) {
				buffer[offset++] = value;
			}
		}
	}

	/// <summary>
	/// Holds one stream, opened either in the constructor or on the first rllky call, using the
	/// stored mode, access, share and offset.
	/// </summary>
	internal class hzmzm {
		private readonly FileMode mode;
		private readonly FileAccess access;
		private readonly FileShare share;
		private readonly String localPath;
		private readonly long localOffset;
		private Stream stream;
		private jvtel.muiws generateException;

		/// <summary>
		/// Seeks relative to wherever the freshly opened stream stands. If the seek throws, the
		/// stream is closed before the exception leaves, so the handle is not left open.
		/// </summary>
		private Stream OpenStream() {
			Stream fileStream = jvtel.qgqjf(localPath, mode, access, share, generateException);
			if (localOffset > 0) {
				bool success = false;
				try {
					fileStream.Seek(localOffset, SeekOrigin.Current);
					success = true;
				} finally {
					if (!success) {
						fileStream.Close();
					}
				}
			}
			return fileStream;
		}

		/// <summary>
		/// With isOpenDelayed true, no file is touched until rllky is called, and failures from
		/// opening surface there instead.
		/// </summary>
		public hzmzm(String localPath, FileMode mode, FileAccess access, FileShare share, long localOffset, bool isOpenDelayed, jvtel.muiws generateException) {
			this.generateException = generateException;
			this.mode = mode;
			this.access = access;
			this.share = share;
			this.localPath = localPath;
			this.localOffset = localOffset;
			if (!isOpenDelayed) {
				stream = OpenStream();
			}
		}

		/// <summary>
		/// The other fields keep their defaults, so rllky simply returns the given stream while it
		/// is non-null.
		/// </summary>
		public hzmzm(Stream stream) {
			this.stream = stream;
		}

		public Stream rllky() {
			if (stream == null) {
				stream = OpenStream();
			}
			return stream;
		}

		/// <summary>
		/// The field still holds the closed stream afterwards, so a later rllky returns that stream
		/// rather than opening a new one.
		/// </summary>
		public void gfshx() {
			if (stream != null) {
				stream.Close();
			}
		}
	}

	/// <summary>
	/// Pairs a virtual path with the root and path info it was created with, so the local path can
	/// be built on demand.
	/// </summary>
	internal struct hvtlm {
		private readonly String virtualPath;
		private readonly String rootPath;
		private readonly PathHelper pathInfo;
		private String localPath;

		public String vjsxh {
			get { return virtualPath; }
		}

		/// <summary>
		/// One leading slash is stripped so that Path.Combine does not treat the relative part as
		/// rooted and drop rootPath. For example, "/a/b" becomes "a/b" before combining. Then every
		/// zbsie character is replaced by yxbdk, and the result is cached in this struct instance.
		/// </summary>
		public String bnhlk {
			get {
				String result = localPath;
				if (result == null) {
					String relativePath = virtualPath;
					if (relativePath.StartsWith("/")) {
						relativePath = relativePath.Substring(1);
					}
					result = Path.Combine(rootPath, relativePath);
					result = result.Replace(pathInfo.zbsie, pathInfo.yxbdk);
					localPath = result;
				}
				return result;
			}
		}

		public hvtlm(String path, String virtualRoot, PathHelper info) {
			virtualPath = path;
			rootPath = virtualRoot;
			pathInfo = info;
			localPath = null;
		}
	}

	/// <summary>
	/// Exposes a subtree of another path file system under virtual paths that begin with "/".
	/// </summary>
	internal class capuf : FileSystemBase {
		private readonly String uncPrefix;
		private readonly String rootPath;
		private readonly IPathFileSystem baseFilesystem;
		private readonly PathHelper basePathInfo;
		private readonly PathHelper virtualPathInfo;

		/// <summary>
		/// For a UNC path such as "\\server\share\dir", the text before the next backslash after
		/// position 2 is the prefix ("\\server"), and the rest ("\share\dir") becomes the base
		/// path. A UNC path with no further backslash throws ArgumentException. The root is
		/// normalized by the base path info, and trailing yxbdk characters are trimmed, so appended
		/// paths join at a single separator.
		/// </summary>
		public capuf(String basePath, IPathFileSystem baseFilesystem) {
			this.baseFilesystem = baseFilesystem;
			basePathInfo = baseFilesystem.gmlde();
			virtualPathInfo = CreateVirtualPathInfo(basePathInfo);

			if (basePath.StartsWith("\\\\")) {
				int index = basePath.IndexOf('\\', 2);
				if (index < 0) {
					throw new ArgumentException("Invalid UNC path.", "basePath");
				}
				uncPrefix = basePath.Substring(0, index);
				basePath = basePath.Substring(index);
				if (uncPrefix == String.Empty || uncPrefix == "?" || basePath == String.Empty) {
					throw new ArgumentException("Invalid UNC path.", "basePath");
				}
			} else {
				uncPrefix = String.Empty;
			}

			rootPath = basePathInfo.gqcji(basePath).TrimEnd(basePathInfo.yxbdk);
		}

		/// <summary>
		/// After normalization, a path must start with '/'. Otherwise it either throws
		/// FileSystemOperationException or returns null, depending on throwIfInvalid. "/" maps to
		/// the root itself. A bare drive such as "C:", or an empty root, gets "/" appended so it
		/// names the drive root rather than the drive's current directory. Any other path is
		/// normalized with the base info and appended directly to rootPath. The UNC prefix, empty
		/// for local roots, goes in front last.
		/// </summary>
		private String GetLocalPath(String path, bool throwIfInvalid) {
			path = virtualPathInfo.lfxtf(path, "");
			if (path.Length == 0 || path[0] != '/') {
				if (throwIfInvalid) {
					throw new FileSystemOperationException(heexm.harux);
				}
				return null;
			}

			if (path == "/") {
				path = rootPath;
				if ((path.Length == 2 && path[1] == ':') || path.Length == 0) {
					path += "/";
				}
			} else {
				path = basePathInfo.gqcji(path);
				path = rootPath + path;
			}

			return uncPrefix + path;
		}

		/// <summary>
		/// Returns null for an invalid virtual path instead of throwing. For the root, azxnf on the
		/// returned item is set to ".".
		/// </summary>
		public override FileSystemItemInfo ywyuo(String path) {
			String localPath = GetLocalPath(path, false);
			if (localPath == null) {
				return null;
			}

			FileSystemItemInfo item = baseFilesystem.ywyuo(localPath);
			if (item != null && path == "/") {
				item.azxnf = ".";
			}
			return item;
		}

		/// <summary>
		/// This method and the forwards that follow it translate with throwIfInvalid set to true.
		/// An invalid virtual path therefore throws before the base file system is called.
		/// </summary>
		public override wrrok fpkzo(String path, String filter) {
			path = GetLocalPath(path, true);
			return baseFilesystem.fpkzo(path, filter);
		}

		public override IOpenFile mfyoo(String path, FileOpenMode mode, zeopv access) {
			path = GetLocalPath(path, true);
			return baseFilesystem.mfyoo(path, mode, access);
		}

		public override void qfjex(String path) {
			path = GetLocalPath(path, true);
			baseFilesystem.qfjex(path);
		}

		public override void xycau(String path) {
			path = GetLocalPath(path, true);
			baseFilesystem.xycau(path);
		}

		public override void wpuec(String path) {
			path = GetLocalPath(path, true);
			baseFilesystem.wpuec(path);
		}

		public override void krbyl(String path, FileSystemItemInfo item) {
			path = GetLocalPath(path, true);
			baseFilesystem.krbyl(path, item);
		}

		/// <summary>
		/// Only the exact string "/" is rejected here, before translation. Both paths are then
		/// translated and handed to the base file system unchanged.
		/// </summary>
		public override void tgztt(String sourcePath, String targetPath) {
			if (sourcePath == "/") {
				throw new FileSystemOperationException(heexm.pqstm, "Cannot copy root directory.");
			}
			sourcePath = GetLocalPath(sourcePath, true);
			targetPath = GetLocalPath(targetPath, true);
			baseFilesystem.tgztt(sourcePath, targetPath);
		}

		public override void jtpfq(String sourcePath, String targetPath) {
			if (sourcePath == "/") {
				throw new FileSystemOperationException(heexm.pqstm, "Cannot rename root directory.");
			}
			sourcePath = GetLocalPath(sourcePath, true);
			targetPath = GetLocalPath(targetPath, true);
			baseFilesystem.jtpfq(sourcePath, targetPath);
		}

		/// <summary>
		/// Callers of this file system see the virtual path rules. kpkds returns the base file
		/// system's rules instead.
		/// </summary>
		public override PathHelper gmlde() {
			return virtualPathInfo;
		}

		public PathHelper kpkds() {
			return basePathInfo;
		}

		/// <summary>
		/// Uses '/' as the separator. The alternate separator is a backslash when the base uses one
		/// as zbsie or yxbdk, and '/' otherwise. allowBackslash stays true only if the base allows
		/// it, the alternate separator is not a backslash, and the base does not list the backslash
		/// as invalid. The invalid set is the base list plus '|', codes 0–31 and ':', plus the
		/// backslash when it is neither allowed nor the alternate separator. For example, a
		/// backslash-separated base gives altSeparator '\', allowBackslash false, and no added
		/// backslash.
		/// </summary>
		private static PathHelper CreateVirtualPathInfo(PathHelper info) {
			char separator = '/';
			char backslash = '\\';
			char altSeparator = (info.zbsie == backslash || info.yxbdk == backslash) ? backslash : separator;
			char[] invalidChars = info.ejnno();
			bool isBackslashValid = Array.IndexOf<char>(invalidChars, backslash) < 0;

			bool allowBackslash = info.vfuox;
			if (allowBackslash) {
				if (altSeparator == backslash) {
					allowBackslash = false;
				} else {
					allowBackslash = isBackslashValid;
				}
			}

			List<char> invalidSet = new List<char>(8);
			invalidSet.AddRange(invalidChars);
			if (!invalidSet.Contains('|')) {
				invalidSet.Add('|');
			}
			for (int code = 0; code < 32; code++) {
				char c = (char) code;
				if (!invalidSet.Contains(c)) {
					invalidSet.Add(c);
				}
			}
			if (!invalidSet.Contains(':')) {
				invalidSet.Add(':');
			}
			if (!allowBackslash && altSeparator != backslash) {
				invalidSet.Add(backslash);
			}

			return new PathHelper(separator, altSeparator, separator, info.yfxoj, info.ckzpq, invalidSet.ToArray(), allowBackslash);
		}

		/// <summary>
		/// Uses rootPath without the UNC prefix and the base path info, and the local path is not
		/// computed until bnhlk is read.
		/// </summary>
		public hvtlm uszby(String path) {
			return new hvtlm(path, rootPath, basePathInfo);
		}
	}

	internal static class zzgzj {
		public const String cuscg = @"\\?\";

		public const UInt32 ruwms = 0x80000000;
		public const UInt32 korkl = 0x40000000;
		public const UInt32 lqyxv = 0x20000000;
		public const UInt32 axshw = 0x10000000;

		public const UInt32 rcxlv = 1;
		public const UInt32 njszk = 2;
		public const UInt32 lwhpb = 4;

		public const Int32 nfcbo = 1;
		public const Int32 rmvaj = 2;
		public const Int32 kmtlr = 3;
		public const Int32 iaibz = 4;
		public const Int32 omcsd = 5;

		public const UInt32 hrvqq = 1;
		public const UInt32 htyei = 2;
		public const UInt32 qhnan = 4;
		public const UInt32 pzuws = 0x10;
		public const UInt32 zfkje = 0x20;
		public const UInt32 hklwj = 0x40;
		public const UInt32 xmzzr = 0x80;
		public const UInt32 qgknu = 0x100;
		public const UInt32 fytbs = 0x200;
		public const UInt32 thhjf = 0x400;
		public const UInt32 xlsgf = 0x800;
		public const UInt32 msfag = 0x1000;
		public const UInt32 stluh = 0x00002000;
		public const UInt32 bsrer = 0x4000;

		public const UInt32 fgxpj = 0x80000000;
		public const UInt32 ylvay = 0x40000000;
		public const UInt32 gqnmw = 0x20000000;

		public const UInt32 mwthl = 0x10000000;
		public const UInt32 undan = 0x08000000;
		public const UInt32 jhipy = 0x04000000;
		public const UInt32 neetf = 0x02000000;
		public const UInt32 bsvya = 0x01000000;
		public const UInt32 umctx = 0x00200000;
		public const UInt32 bnktb = 0x00100000;
		public const UInt32 pfoae = 0x00080000;

		public const UInt32 qlkmq = 0;

		public const UInt32 srbmg = 0x00010000;
		public const UInt32 bdqwz = 0x00020000;
		public const UInt32 gtzrq = 0x00030000;

		public const UInt32 tlyrq = 0x00040000;

		public const UInt32 yhjoa = 0x00080000;

		public const UInt32 vmddf = 0x00100000;

		public const UInt32 nucok = 0x001F0000;

		/// <summary>
		/// Returns a SafeFileHandle, so the handle is released when that object is disposed or
		/// finalized. SetLastError lets callers read the failure code through
		/// Marshal.GetLastWin32Error.
		/// </summary>
		[SuppressUnmanagedCodeSecurity]
		[SecuritySafeCritical]
		[DllImport ("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		public static extern SafeFileHandle CreateFile (String lpFileName, UInt32 dwDesiredAccess,
			UInt32 dwShareMode, IntPtr lpSecurityAttributes,
			UInt32 dwCreationDisposition, UInt32 dwFlagsAndAttributes,
			IntPtr hTemplateFile
		);

		/// <summary>
		/// Each array is marshalled as a pointer to its first element. A null array passes a null
		/// pointer, which leaves that timestamp unchanged.
		/// </summary>
		[SuppressUnmanagedCodeSecurity]
		[SecuritySafeCritical]
		[return: MarshalAs (UnmanagedType.Bool)]
		[DllImport ("kernel32.dll", SetLastError = true)]
		public static extern bool SetFileTime (SafeFileHandle hFile,
			ownsl[] lpCreationTime, ownsl[] lpLastAccessTime,
			ownsl[] lpLastWriteTime
		);

		[SuppressUnmanagedCodeSecurity]
		[SecuritySafeCritical]
		[return: MarshalAs (UnmanagedType.Bool)]
		[DllImport ("kernel32.dll", SetLastError = true)]
		public static extern bool SetEndOfFile (SafeFileHandle hFile);

		[SuppressUnmanagedCodeSecurity]
		[SecuritySafeCritical]
		[return: MarshalAs (UnmanagedType.Bool)]
		[DllImport ("kernel32.dll", SetLastError = true)]
		public static extern bool SetFilePointerEx (SafeFileHandle hFile, Int64 liDistanceToMove,
			out Int64 lpNewFilePointer, FileSeekOrigin dwMoveMethod
		);

		/// <summary>
		/// The buffer is a raw pointer, so the caller must keep the memory pinned and make sure the
		/// count does not exceed it.
		/// </summary>
		[SuppressUnmanagedCodeSecurity]
		[SecuritySafeCritical]
		[return: MarshalAs (UnmanagedType.Bool)]
		[DllImport ("kernel32.dll", SetLastError = true)]
		public static extern bool ReadFile (SafeFileHandle hFile, IntPtr lpBuffer,
			UInt32 nNumberOfBytesToRead, out UInt32 lpNumberOfBytesRead,
			IntPtr lpOverlapped
		);

		[SuppressUnmanagedCodeSecurity]
		[SecuritySafeCritical]
		[return: MarshalAs (UnmanagedType.Bool)]
		[DllImport ("kernel32.dll", SetLastError = true)]
		public static extern bool WriteFile (SafeFileHandle hFile, IntPtr lpBuffer,
			UInt32 nNumberOfBytesToWrite, out UInt32 lpNumberOfBytesWritten,
			IntPtr lpOverlapped
		);

		[SuppressUnmanagedCodeSecurity]
		[SecuritySafeCritical]
		[return: MarshalAs (UnmanagedType.Bool)]
		[DllImport ("kernel32.dll", SetLastError = true)]
		public static extern bool FlushFileBuffers (SafeFileHandle hFile);

		/// <summary>
		/// Returns a raw handle that must be released with FindClose. okdmt recognizes the failure
		/// values 0 and -1.
		/// </summary>
		[SuppressUnmanagedCodeSecurity]
		[SecuritySafeCritical]
		[DllImport ("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		public static extern IntPtr FindFirstFile (String pFileName, ref sdvcr pFindFileData);

		[SuppressUnmanagedCodeSecurity]
		[SecuritySafeCritical]
		[return: MarshalAs (UnmanagedType.Bool)]
		[DllImport ("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		public static extern bool FindNextFile (IntPtr hFindFile, ref sdvcr lpFindFileData);

		[SuppressUnmanagedCodeSecurity]
		[SecuritySafeCritical]
		[return: MarshalAs (UnmanagedType.Bool)]
		[DllImport ("kernel32.dll", SetLastError = true)]
		public static extern bool FindClose (IntPtr hFindFile);

		public enum tmotl : int {
			tkkkr = 0,
			wexaq = 1
		}

		/// <summary>
		/// Field order must match the native attribute data: attributes, three FILETIMEs, then the
		/// file size split into two 32-bit halves.
		/// </summary>
		[StructLayout (LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct wohdg {
			public UInt32 tsmkd;
			public ownsl xrljc;
			public ownsl zbfta;
			public ownsl qfstn;
			public UInt32 tcows;
			public UInt32 fhdcn;
		}

		[SuppressUnmanagedCodeSecurity]
		[SecuritySafeCritical]
		[return: MarshalAs (UnmanagedType.Bool)]
		[DllImport ("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		public static extern bool GetFileAttributesEx (String lpFileName, tmotl fInfoLevelId, out wohdg lpFileInformation);

		[SuppressUnmanagedCodeSecurity]
		[SecuritySafeCritical]
		[return: MarshalAs (UnmanagedType.Bool)]
		[DllImport ("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		public static extern bool DeleteFile (String lpFileName);

		[SuppressUnmanagedCodeSecurity]
		[SecuritySafeCritical]
		[return: MarshalAs (UnmanagedType.Bool)]
		[DllImport ("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		public static extern bool RemoveDirectory (String lpPathName);

		[SuppressUnmanagedCodeSecurity]
		[SecuritySafeCritical]
		[return: MarshalAs (UnmanagedType.Bool)]
		[DllImport ("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		public static extern bool CreateDirectory (String lpPathName, IntPtr lpSecurityAttributes);

		[SuppressUnmanagedCodeSecurity]
		[SecuritySafeCritical]
		[return: MarshalAs (UnmanagedType.Bool)]
		[DllImport ("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		public static extern bool MoveFileWithProgress (String lpExistingFileName,
			String lpNewFileName, IntPtr lpProgressRoutine, IntPtr lpData,
			Int32 dwFlags
		);

		[SuppressUnmanagedCodeSecurity]
		[SecuritySafeCritical]
		[return: MarshalAs (UnmanagedType.Bool)]
		[DllImport ("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		public static extern bool CopyFileEx (String lpExistingFileName,
			String lpNewFileName, IntPtr lpProgressRoutine, IntPtr lpData,
			IntPtr pbCancel, Int32 dwCopyFlags
		);

		private static readonly DateTime fileTimeEpoch = new DateTime (1601, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		public static readonly IntPtr apftp = new IntPtr (-1);

		/// <summary>
		/// Converts to UTC and counts 100-nanosecond ticks from the 1601 epoch, splitting the count
		/// into high and low words. For example, 1601-01-01 00:00:01 UTC gives 10,000,000, which
		/// puts 0 in the high word and 10,000,000 in the low word.
		/// </summary>
		public static ownsl onyun (DateTime timestamp) {
			timestamp = timestamp.ToUniversalTime ();
			Int64 ft = (timestamp.Ticks - fileTimeEpoch.Ticks);

			// yes, all negative values map to zero (1/1/1601)
			if (ft < 0)
				ft = 0;

			ownsl ret;
			ret.uinqn = (UInt32) (ft >> 32);
			ret.fyllg = (UInt32) (ft & 0xFFFFFFFF);
			return ret;
		}

		/// <summary>
		/// Rebuilds the 64-bit count from the high and low words and adds it to the UTC epoch, so
		/// the result has Kind Utc. A count beyond DateTime's range makes AddTicks throw
		/// ArgumentOutOfRangeException.
		/// </summary>
		public static DateTime ufqlv (ownsl filetime) {
			Int64 ft = (Int64) (UInt64) filetime.uinqn;
			ft = (ft << 32) + filetime.fyllg;
			return fileTimeEpoch.AddTicks (ft);
		}

		/// <summary>
		/// The low word is declared first so the sequential layout matches the native FILETIME.
		/// </summary>
		[StructLayout (LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct ownsl {
			public UInt32 fyllg;
			public UInt32 uinqn;
		}

		/// <summary>
		/// The two strings are marshalled as fixed inline character arrays of 260 and 14, which
		/// keeps the struct size matching the native find data.
		/// </summary>
		[StructLayout (LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct sdvcr {
			public UInt32 wbbzd;
			public ownsl jzwfg;
			public ownsl zsrhl;
			public ownsl wivhc;
			public UInt32 hyjix;
			public UInt32 grbwf;
			public UInt32 wgzgh;
			public UInt32 hgilv;

			[MarshalAs (UnmanagedType.ByValTStr, SizeConst = 260)]
			public String kgbwq;

			[MarshalAs (UnmanagedType.ByValTStr, SizeConst = 14)]
			public String ufzsk;
		}

		/// <summary>
		/// Treats both 0 and -1 as invalid handles.
		/// </summary>
		public static bool okdmt (IntPtr handleValue) {
			Int64 intPtr = handleValue.ToInt64 ();
			if (intPtr == 0 || intPtr == (Int64) (-1))
				return true;

			return false;
		}
	}
}
