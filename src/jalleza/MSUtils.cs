/*
 * Connects to a local SSH agent over a named pipe and passes raw request and reply bytes through
 * it. Connect picks the pipe: a fixed name for OpenSSH, otherwise a Pageant name that the nested
 * PageantUtils builds once and caches. That name joins the current user's account name with a hex
 * SHA-256 of a padded marker that CryptProtectMemory encrypts. Callers run Connect first, then
 * Write and Read, then Close or Dispose.
 */
using System;
using System.IO.Pipes;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using Rebex.Net;
using Rebex.Security.Cryptography;

namespace jalleza {
	/// <summary>
	/// This is a mutable struct, so the connected stream lives only in the copy that called
	/// Connect; Write, Read and Dispose must go through that same variable.
	/// </summary>
	internal struct MSUtils : IAgentTransport, IDisposable {
		private NamedPipeClientStream clientStream;

		public const string OPENSSH_PIPE_NAME = "openssh-ssh-agent";
		private const string GetUserNameExFailed = "Cannot connect to Pageant pipe. Method GetUserNameExW failed with error: '{0:x8}'.";
		private const string GetUserNameFailed = "Cannot connect to Pageant pipe. Method GetUserName failed with error: '{0:x8}'.";

		public void Connect(SshAuthenticationAgentType agentType, int timeout) {
			var pipeName = agentType == SshAuthenticationAgentType.OpenSsh
				? OPENSSH_PIPE_NAME
				: PageantUtils.PipeName.Value;

			// The Pageant name comes from the lazy PipeName, so the first Pageant connection pays
			// for the user lookup and the hashing; Connect throws if no server answers within
			// timeout milliseconds.
			clientStream = new NamedPipeClientStream(pipeName);
			clientStream.Connect(timeout);
		}
		
		/// <summary>
		/// The field is nulled before closing, so a second Close or Dispose finds null and does
		/// nothing.
		/// </summary>
		public void Close() {
			var localStream = clientStream;
			clientStream = null;
			localStream?.Close();
		}
		
		/// <summary>
		/// The whole segment is written in one call, and its full length is reported.
		/// </summary>
		public int Write(BufferSegment<byte> message) {
			clientStream.Write(message.Array, message.Offset, message.Count);
			return message.Count;
		}

		public int Read(BufferSegment<byte> buffer) {
			return clientStream.Read(buffer.Array, buffer.Offset, buffer.Count);
		}
		
		public void Dispose() {
			Close();
		}
		
		[SuppressUnmanagedCodeSecurity]
		internal static class PageantUtils {
			internal const uint ERROR_MORE_DATA = 234u;
			private const int ERROR_INSUFFICIENT_BUFFER = 122;
			public const int NameUserPrincipal = 8;
			public const int CRYPTPROTECTMEMORY_BLOCK_SIZE = 16;
			public const int CRYPTPROTECTMEMORY_CROSS_PROCESS = 1;
			public const string PageantMarker = "pageant";
			public const string PageantPipeName = "pageant.{0}.{1}";

			[Sensitive]
			public static BufferSegment<byte> PageantMarkerBytes; // "Pageant" in ASCII
			public static readonly int ProtectedBufferSize;
			public static Lazy<string> PipeName;

			// Retrieves the name of the user associated with the current thread
			[DllImport("secur32.dll", EntryPoint = "GetUserNameExW", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true)]
			public static extern byte GetUserNameExW(int nameFormat, [Out] char[] lpNameBuffer, ref uint nSize);
			
			// Encrypts memory so that it can only be decrypted again on this machine
			[DllImport("crypt32.dll", EntryPoint = "CryptProtectMemory", ExactSpelling = true, SetLastError = true)]
			public static extern int CryptProtectMemory(IntPtr pDataIn, uint cbDataIn, uint dwFlags);
			
			// Retrieves the current thread username into buffer in Windows Advanced API
			[DllImport("advapi32.dll", EntryPoint = "GetUserNameW", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true)]
			public static extern int GetUserNameW([Out] char[] lpBuffer, ref uint nSize);

			/// <summary>
			/// Off Windows this returns an empty name; otherwise it fills "pageant.{user}.{hash}".
			/// </summary>
			private static string GetPipeName() {
				if (!Platform.IsWindows) {
					return string.Empty;
				}

				var username = GetUserPrincipalName();
				var protectedMarkerHash = GetProtectedMarkerHash();
				return string.Format(PageantPipeName, username, protectedMarkerHash);
			}

			[SecuritySafeCritical]
			private static string GetProtectedMarkerHash() {
				BufferSegment<byte> protectedMarker = BufferSegment<byte>.Empty;
				BufferSegment<byte> lengthBytes = BufferSegment<byte>.Empty;

				try {
					// The buffer is rented at exactly ProtectedBufferSize bytes, zeroed, and given
					// the marker at its start, so the padding after the seven marker bytes is zero
					// and the input to the encryption is the same on every call.
					protectedMarker = BufferSegment.Create<byte>(BufferManager<byte>.Shared.RentBuffer(ProtectedBufferSize), 0, ProtectedBufferSize);

					SegmentTools.Clear<byte>(protectedMarker);
					PageantMarkerBytes.CopyTo(protectedMarker);

					// The buffer is pinned so its address stays fixed while native code encrypts
					// it in place; the pin is freed even if the call throws.
					var ptr = (PinnedBuffer)protectedMarker;
					try {
						CryptProtectMemory(ptr.GetPointer(), (uint)ptr.Length, CRYPTPROTECTMEMORY_CROSS_PROCESS);
					} finally {
						ptr.Free();
					}

					var hashingAlgorithm = new HashingAlgorithm(HashingAlgorithmId.SHA256);
					try {
						var hashTransform = hashingAlgorithm.CreateTransform();
						try {
							// The hash covers a 4-byte length of the protected buffer, then the
							// buffer itself: for the 16-byte buffer that is the value 16 followed
							// by those 16 bytes. The digest becomes the hex part of the pipe name.
							lengthBytes = BufferSegment.Create<byte>(BufferManager<byte>.Shared.RentBuffer(sizeof(int)), 0, sizeof(int));
							BitConverterEx.WriteInt32(lengthBytes.Array, 0, protectedMarker.Count);
							hashTransform.Process(lengthBytes.Array, 0, lengthBytes.Count);
							hashTransform.Process(protectedMarker.Array, protectedMarker.Offset, protectedMarker.Count);
							var hash = hashTransform.GetHash();
							return StringTools.ToHex(hash);
						} finally {
							hashTransform?.Dispose();
						}
					} finally {
						if (hashingAlgorithm != null) {
							((IDisposable)hashingAlgorithm).Dispose();
						}
					}
				} finally {
					if (!protectedMarker.IsEmpty) {
						BufferManager<byte>.Shared.ReturnBuffer(protectedMarker.Array, true);
					}

					if (!lengthBytes.IsEmpty) {
						BufferManager<byte>.Shared.ReturnBuffer(lengthBytes.Array, true);
					}
				}
			}


			[SecuritySafeCritical]
			private static string GetUserPrincipalName() {
				BufferSegment<char> bufferChar = BufferSegment<char>.Empty;

				try {
					uint inByteSize = 0;
					// With no buffer, this probe reports the needed size, which is then used as
					// the rented char count. Any last error other than ERROR_MORE_DATA sends the
					// lookup to the plain GetUserNameW path instead.
					GetUserNameExW(NameUserPrincipal, null, ref inByteSize);

					if (Marshal.GetLastWin32Error() != ERROR_MORE_DATA) {
						// GetUserNameExW shouldn't fail here!
						return GetUserNameFallback(); // fall back to GetUserNameW
					}

					bufferChar = BufferSegment.Create<char>(BufferManager<char>.Shared.RentBuffer((int)inByteSize), 0, (int)inByteSize);
					// get the current user name
					var result = GetUserNameExW(NameUserPrincipal, bufferChar.Array, ref inByteSize);
					var error = Marshal.GetLastWin32Error();
					if (result == 0) {
						// GetUserNameExW shouldn't fail again.
						throw new SshException(StringTools.FormatInvariant(GetUserNameExFailed, error));
					}

					// find '@' - and use short account name instead
					var atPos = Array.IndexOf(bufferChar.Array, '@');
					// Only the text before '@' is kept, so "user@domain" gives "user". With no
					// '@', the final character, the terminating null counted in the probed size,
					// is dropped.
					var userName = atPos > -1 ? bufferChar.Slice(0, atPos) : bufferChar.Slice(0, bufferChar.Count - 1);
					return new string(userName.Array, userName.Offset, userName.Count);
				} finally {
					if (!bufferChar.IsEmpty) {
						BufferManager<char>.Shared.ReturnBuffer(bufferChar.Array, true);
					}
				}
			}

			[SecuritySafeCritical]
			private static string GetUserNameFallback() {
				BufferSegment<char> bufferChar = BufferSegment<char>.Empty;

				try {
					uint inByteSize = 0;
					GetUserNameW(null, ref inByteSize);

					var error = Marshal.GetLastWin32Error();
					// Unlike the extended lookup, any probe error here other than insufficient
					// buffer throws, because there is no further fallback.
					if (error != ERROR_INSUFFICIENT_BUFFER) {
						throw new SshException(StringTools.FormatInvariant(GetUserNameFailed, error));
					}

					// get the current user name
					bufferChar = BufferSegment.Create<char>(BufferManager<char>.Shared.RentBuffer((int)inByteSize), 0, (int)inByteSize);
					var result = GetUserNameW(bufferChar.Array, ref inByteSize);
					if (result == 0) {
						var lastWin32Error = Marshal.GetLastWin32Error();
						throw new SshException(StringTools.FormatInvariant(GetUserNameFailed, lastWin32Error));
					}

					// The probed size counted the terminating null, so the name is Count - 1
					// characters.
					return new string(bufferChar.Array, bufferChar.Offset, bufferChar.Count - 1);
				} finally {
					if (!bufferChar.IsEmpty) {
						BufferManager<char>.Shared.ReturnBuffer(bufferChar.Array, true);
					}
				}
			}

			static PageantUtils() {
				var pageantMarkerBytes = (BufferSegment<byte>)System.Text.Encoding.ASCII.GetBytes("Pageant");
				PageantMarkerBytes = pageantMarkerBytes;
				// Precedence makes this (7 + 1 + 15) & -16, which gives 16: the seven marker bytes
				// plus one are rounded up to a multiple of the block size that CryptProtectMemory
				// needs.
				ProtectedBufferSize = PageantMarkerBytes.Count + 1 + CRYPTPROTECTMEMORY_BLOCK_SIZE - 1 & -CRYPTPROTECTMEMORY_BLOCK_SIZE;
				// The name is built on first use, and only once even when several threads ask at
				// the same moment.
				PipeName = new Lazy<string>(new Func<string>(GetPipeName), LazyThreadSafetyMode.ExecutionAndPublication);
			}
		}
	}
}
