/*
 * Talks to an SSH authentication agent window through a named shared memory mapping and a
 * WM_COPYDATA message. Open finds the window by class and title and creates a 262144-byte mapping
 * named from the current thread id. Write copies the request into the mapping, sends the mapping's
 * name to the window and returns once SendMessageW reports success. Read then takes the reply from
 * the start of the same view. Close, also called by Dispose, frees the unmanaged name and struct
 * buffers and disposes the view and mapping. Being a struct, each copy holds its own fields, so
 * Close on one copy does not reset another's.
 */
using System;
using System.IO.MemoryMappedFiles;
using System.Runtime.InteropServices;
using System.Security;
using Rebex.Net;

namespace jalleza
{
	internal struct PageantAgentChannel : IAgentConnection, IDisposable
	{
		public const string PageantWindowName = "Pageant";
		private const string WindowNotFoundMessage = "Unable to find Pageant window.";
		private const string MappingNameFormat = "PageantRequest{0:x8}";
		private const string SendFailedMessage = "Sending 'AGENT_COPYDATA_ID' message to the Pageant window failed.";
		private MemoryMappedFile mappedFile;
		private string mappingName;
		private IntPtr mappingNamePointer;
		private MemoryMappedViewStream viewStream;
		private IntPtr windowHandle;
		private IntPtr copyDataPointer;
		public void Dispose()
		{
			Close();
		}
		[SecuritySafeCritical]
		public void Open(SshAuthenticationAgentType agentType, int timeout)
		{
			// Class name and window title must both equal the constant; a zero handle means no
			// such window was found.
			windowHandle = NativeMethods.FindWindowW(PageantWindowName, PageantWindowName);
			if (windowHandle == IntPtr.Zero)
			{
				throw new SshException(WindowNotFoundMessage);
			}
			uint currentThreadId = NativeMethods.GetCurrentThreadId();
			// The format gives eight lowercase hex digits, so thread id 255 yields a name ending
			// in 000000ff.
			mappingName = StringUtil.Format(MappingNameFormat, currentThreadId);
			// CreateNew fails if a mapping with this name already exists, so the name must be free
			// when Open runs.
			mappedFile = MemoryMappedFile.CreateNew(mappingName, 262144L, MemoryMappedFileAccess.ReadWrite);
		}
		[SecuritySafeCritical]
		public void Close()
		{
			if (mappingNamePointer != IntPtr.Zero)
			{
				Marshal.ZeroFreeGlobalAllocAnsi(mappingNamePointer);
				mappingNamePointer = IntPtr.Zero;
			}
			if (copyDataPointer != IntPtr.Zero)
			{
				Marshal.FreeHGlobal(copyDataPointer);
				copyDataPointer = IntPtr.Zero;
			}
			if (viewStream != null)
			{
				viewStream.Dispose();
				viewStream = null;
			}
			if (mappedFile != null)
			{
				mappedFile.Dispose();
				mappedFile = null;
			}
		}
		[SecuritySafeCritical]
		public int Write(BufferSegment<byte> data)
		{
			NativeMethods.COPYDATASTRUCT structure = default(NativeMethods.COPYDATASTRUCT);
			// The ANSI name buffer and the packed COPYDATASTRUCT are kept in fields so Close can
			// free them after the reply has been read.
			mappingNamePointer = Marshal.StringToHGlobalAnsi(mappingName);
			structure.dwData = new UIntPtr(2152616122u);
			structure.lpData = mappingNamePointer;
			// cbData counts the terminating null byte, so a 22-character name gives 23.
			structure.cbData = mappingName.Length + 1;
			copyDataPointer = Marshal.AllocHGlobal(NativeMethods.CopyDataStructSize);
			Marshal.StructureToPtr(structure, copyDataPointer, false);
			viewStream = mappedFile.CreateViewStream(0L, 262144L);
			viewStream.Write(data.Array, data.Offset, data.Count);
			// Rewinding makes the following Read start at offset 0 of the mapping, the same place
			// the request was written.
			viewStream.Position = 0L;
			// SendMessageW blocks until the window has handled WM_COPYDATA; a zero or negative
			// result is treated as failure.
			if (NativeMethods.SendMessageW(windowHandle, 74u, IntPtr.Zero, copyDataPointer).ToInt64() <= 0L)
			{
				throw new SshException(SendFailedMessage);
			}
			return data.Count;
		}
		public int Read(BufferSegment<byte> data)
		{
			// Depends on Write having created viewStream; returns up to data.Count bytes from the
			// current position.
			return viewStream.Read(data.Array, data.Offset, data.Count);
		}
		[SuppressUnmanagedCodeSecurity]
		internal static class NativeMethods
		{
			public const uint None = 0u;
			public const uint AgentCopyDataId = 2152616122u;
			public const uint AgentMaxMessageLength = 262144u;
			public const uint WM_COPYDATA = 74u;
			[DllImport("user32.dll", EntryPoint = "SendMessageW", ExactSpelling = true)]
			public static extern IntPtr SendMessageW(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

			[DllImport("kernel32.dll", EntryPoint = "GetCurrentThreadId", ExactSpelling = true)]
			public static extern uint GetCurrentThreadId();

			[DllImport("user32.dll", EntryPoint = "FindWindowW", ExactSpelling = true, CharSet = CharSet.Unicode)]
			public static extern IntPtr FindWindowW([MarshalAs(UnmanagedType.LPWStr)] string lpClassName, [MarshalAs(UnmanagedType.LPWStr)] string lpWindowName);

			/// <summary>
			/// Computed once from the marshaled layout and used to size the unmanaged buffer that
			/// Write passes as lParam.
			/// </summary>
			public static readonly int CopyDataStructSize = Marshal.SizeOf(typeof(COPYDATASTRUCT));
			/// <summary>
			/// Field order dwData, cbData, lpData is the sequential layout the receiving window
			/// reads, so reordering would change what it sees.
			/// </summary>
			public struct COPYDATASTRUCT
			{
				public UIntPtr dwData;

				public int cbData;

				public IntPtr lpData;
			}
		}
	}
}
