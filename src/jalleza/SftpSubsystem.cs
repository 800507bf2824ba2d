using System;
using System.Text;
using System.Linq;
using System.Collections.Generic;

using Rebex.IO;
using Rebex.Net;
using Rebex.Security.Cryptography;

namespace jalleza
{
	/// <summary>
	/// Implements the SFTP subsystem.
	/// </summary>
	/// <remarks>
	/// Specification can be found at http://tools.ietf.org/html/draft-ietf-secsh-filexfer-13.
	/// </remarks>
	class SftpSubsystem : PacketSubsystem
	{
		#region SFTP constants

		// Maximum length of data we send in one packet.
		const int MaxDataLength = 65536;

		/// <summary>
		/// Recommended receive buffer size for secure shell sessions.
		/// </summary>
		public const int tboqj = 524288;

		// Extensions
		const string FSyncExtensionName = "fsync@openssh.com";
		const string CheckFileExtensionName = "check-file";
		const string CheckFileNameExtensionName = "check-file-name";
		const string CheckFileHandleExtensionName = "check-file-handle";

		// Rename flags
		const uint SSH_FXF_RENAME_OVERWRITE = 1u;
		const uint SSH_FXF_RENAME_NATIVE = 4u;
		const uint UnsupportedRenameFlags = ~(SSH_FXF_RENAME_OVERWRITE | SSH_FXF_RENAME_NATIVE);

		// Access mask (version 5)
		const int SupportedAccessMask = ACE4_READ_DATA | ACE4_WRITE_DATA;
		const int ACE4_READ_DATA = 1;
		const int ACE4_WRITE_DATA = 2;
		const int ACE4_APPEND_DATA = 4;
		const int ACE4_READ_ATTRIBUTES = 128;
		const int ACE4_WRITE_ATTRIBUTES = 256;

		// Open flags (version 5)
		const int SSH_FXF_ACCESS_DISPOSITION = 7;
		const int SSH_FXF_ACCESS_APPEND_DATA = 8;
		const int SSH_FXF_ACCESS_APPEND_DATA_ATOMIC = 16;
		const int SSH_FXF_ACCESS_TEXT_MODE = 32;
		const int SSH_FXF_ACCESS_BLOCK_READ = 64;
		const int SSH_FXF_ACCESS_BLOCK_WRITE = 128;
		const int SSH_FXF_ACCESS_BLOCK_DELETE = 256;
		const int SupportedOpenFlags = 47;

		#endregion

		readonly BufferPool _bufferPool;
		readonly BufferPool _outputBufferPool;
		readonly string _rootPath;
		readonly bool _symlinkSupport;
		readonly int _versionLimit;
		readonly uint _attrFileBits;
		readonly uint _attrWriteBits;
		readonly uint _attrDirBits;
		readonly IPathFileSystem _fileSystem;
		readonly PathHelper _pathMapper;
		readonly dhctl _context;
		mcoqb _serviceInstance;
		bool _isWinSCP;
		int _protocolVersion;
		System.Text.Encoding _encoding;
		readonly List<OpenItem> _fileHandles;
		bool _subsystemEnded;

		/// <summary>
		/// Initializes a new instance of the <see cref="SftpSubsystem"/> class.
		/// </summary>
		/// <param name="context">The running context.</param>
		/// <param name="fs">File system.</param>
		public SftpSubsystem(dhctl context, IPathFileSystem fs)
			: base("sftp", GetProxyBufferSize(context))
		{
			// Each pooled buffer holds one full data reply: 65536 payload bytes plus the 13-byte
			// header, so a maximal read never needs a second buffer.
			_bufferPool = new BufferPool(MaxDataLength + 13, 16); // 13 = length(4b) + packet_type(1b) + id(4b) + data_length(4b)
			_outputBufferPool = new BufferPool(256, 16);

			_fileHandles = new List<OpenItem>();

			_context = context;
			_encoding = context.nhdrp();
			_rootPath = context.gmgms();
			_symlinkSupport = context.iyfww;

			_versionLimit = context.rjmfq;

			_attrFileBits = (uint)context.wangf;
			_attrWriteBits = (uint)context.hqjpg;
			_attrDirBits = (uint)context.vsywd;

			_fileSystem = fs;
			_pathMapper = _fileSystem.gmlde();
		}

		/// <summary>
		/// Gets the SFTP proxy buffer size.
		/// </summary>
		/// <param name="context">The running context.</param>
		/// <returns>
		/// Calculated proxy buffer size.
		/// </returns>
		static int GetProxyBufferSize(dhctl context)
		{
			int reportedBufferSize = context.cmssj;

			// Only a size differing from the recommended default is logged, then used.
			if (reportedBufferSize != tboqj)
			{
				context.edlpt(Rebex.LogLevel.Verbose, "Receive buffer size: {0}", reportedBufferSize);
				return reportedBufferSize;
			}

			return tboqj;
		}

		/// <summary>
		/// Initializes the service.
		/// </summary>
		/// <param name="serviceInstance">The service instance.</param>
		protected override void bsczx(mcoqb serviceInstance)
		{
			_serviceInstance = serviceInstance;

			// WinSCP clients get a differently formatted long name in listings.
			_isWinSCP = serviceInstance.ywyqo.StartsWith("WinSCP");
		}

		/// <summary>
		/// Called when exception was thrown in the service.
		/// </summary>
		/// <param name="ex">Exception.</param>
		protected override void lqbdz(Exception ex)
		{
			_context.paeeq(_serviceInstance, ex);
		}

		/// <summary>
		/// Closes the service.
		/// </summary>
		protected override void kepkz()
		{
			OpenItem[] array;

			// The flag is set and the list emptied under the lock, then handles are closed outside
			// it so slow closes do not block request threads.
			lock (_fileHandles)
			{
				_subsystemEnded = true;
				array = _fileHandles.ToArray();
				_fileHandles.Clear();
			}

			foreach (OpenItem file in array)
			{
				if (file == null)
					continue;

				if (file.Handle != null)
					CloseHandle(file.Handle);
			}
		}

		#region Attribute conversion methods

		void CloseHandle(FileSystemHandle handle)
		{
			try
			{
				handle.mubei(false);
			}
			catch (Exception e)
			{
				lqbdz(e);

				_context.edlpt(Rebex.LogLevel.Error, "Error while closing file system handle: {0}", e);
			}
		}

		string MapPath(string path)
		{
			// An empty path means the configured root folder.
			if (path.Length == 0)
			{
				return _rootPath;
			}

			try
			{
				return _pathMapper.lfxtf(_rootPath, path);
			}
			catch (ArgumentException)
			{
				throw new SftpRequestException("Invalid path.");
			}
		}

		OpenItem AddOpenItem(bool type, string path, FileSystemHandle handle, bool append, bool text)
		{
			lock (_fileHandles)
			{
				// Checked under the same lock the close path uses, so no handle is registered
				// after the subsystem has cleared the list.
				if (!_subsystemEnded)
				{
					// Find a free ID

					int i = -1;
					for (int j = 0; j < _fileHandles.Count; j++)
					{
						if (_fileHandles[j] == null)
						{
							i = j;
							break;
						}
					}

					if (i < 0)
					{
						i = _fileHandles.Count;
						_fileHandles.Add(null);
					}

					var file = new OpenItem(i, type, path, handle, append, text);
					_fileHandles[i] = file;
					return file;
				}
			}

			// Subsystem has already ended because of user disconnect or timeout.
			CloseHandle(handle);
			throw new SftpRequestException("SFTP subsystem already closed.");
		}

		OpenItem GetOpenItem(SshBuffer packetBuffer, int id, out FileSystemHandle handle)
		{
			// The handle is a 4-byte string holding the item index.
			if (packetBuffer.obqvw() == 4)
			{
				int idx = packetBuffer.obqvw();
				lock (_fileHandles)
				{
					// Out-of-range or freed indices are treated as invalid rather than throwing.
					if (idx >= 0 && idx < _fileHandles.Count)
					{
						OpenItem file = _fileHandles[idx];
						if (file != null)
						{
							handle = file.Handle;
							return file;
						}
					}
				}
			}

			// Callers rely on this method having sent the error reply when it returns null, and
			// must just return.
			SendStatus(id, ahixb.qpdrt, "Invalid handle.");

			handle = null;
			return null;
		}

		wrrok GetDirectoryHandle(SshBuffer packetBuffer, int id)
		{
			FileSystemHandle handle;
			if (GetOpenItem(packetBuffer, id, out handle) == null)
				return null;

			var dir = handle as wrrok;
			if (dir == null)
			{
				SendStatus(id, ahixb.qpdrt, "Not a directory handle.");
			}

			// Returns null after sending the error, so the caller only checks for null.
			return dir;
		}

		IOpenFile GetFileHandle(SshBuffer packetBuffer, int id, out OpenItem file)
		{
			FileSystemHandle handle;
			file = GetOpenItem(packetBuffer, id, out handle);
			if (file == null)
				return null;

			var fileHandle = handle as IOpenFile;
			if (fileHandle == null)
			{
				SendStatus(id, ahixb.qpdrt, "Not a file handle.");
			}

			return fileHandle;
		}

		ChangedAttributes ToSftpAttributes(FileSystemItemInfo attrs)
		{
			// See Section 7 for the file attributes definition.
			liwid flags = (liwid)5; // size and permissions
			// Before version 4 one flag bit covers both access and modify times; from version 4
			// access, creation and modify times have separate bits.
			if (_protocolVersion < 4)
				flags |= liwid.bhpdv;
			else
				flags |= liwid.bhpdv | liwid.plaag | liwid.fsdua;

			// Write permission bits are granted only when the item's attributes lack the bit
			// tested here.
			uint mode = (attrs.pfbdi & FileItemAttributes.lttyr) == 0 ? _attrWriteBits : 0;

			epphs attributes;

			switch (attrs.mkfgb)
			{
				default:
					// Unknown item types get no type bits and drop any write bits, leaving only
					// the configured file bits.
					mode = 0;
					mode |= _attrFileBits;

					attributes = epphs.esngi;
					break;

				case Rebex.IO.ItemType.File:
					mode |= 0x8000;
					mode |= _attrFileBits;

					attributes = epphs.hprlb;
					break;

				case Rebex.IO.ItemType.Directory:
					mode |= 0x4000;
					mode |= _attrDirBits;

					attributes = epphs.ehxah;
					break;

				case Rebex.IO.ItemType.Device:
					// Device mode replaces rather than adds, so write bits are dropped for
					// devices.
					mode = 0x6000;
					mode |= _attrFileBits;

					attributes = epphs.ikqcl;
					break;
			}

			DateTime updated = attrs.ksvnt;
			DateTime accessed = attrs.jbbsb;
			DateTime birth = attrs.ijzno;
			long size = attrs.wklry;
			return new ChangedAttributes(_protocolVersion, flags, size, 0, 0, null, null, mode, attributes, birth, updated, accessed);
		}

		NameItem ToNameEntry(FileSystemItemInfo item, DateTime now)
		{
			// long name is only sent in versions 1 to 3
			string dummyShortName = (_protocolVersion < 4 ? PathUtil.bpkjr(item, now, _isWinSCP, _context, 1) : null);

			ChangedAttributes attrs = ToSftpAttributes(item);

			return new NameItem(item.azxnf, dummyShortName, attrs);
		}

		static FileSystemItemInfo ToItemAttributes(ChangedAttributes attrs)
		{
			liwid flags = attrs.Flags;
			DateTime? accessed = null;
			DateTime? updated = null;
			DateTime? birthed = null;
			long? size = null;

			// Before version 4 the two time fields are read together under one flag.
			if (attrs.Version < 4)
			{
				if ((flags & liwid.bhpdv) != 0)
				{
					accessed = attrs.AccessTime;
					birthed = attrs.ChangeTime;
				}
			}
			else
			{
				if ((flags & liwid.bhpdv) != 0)
				{
					accessed = attrs.AccessTime;
				}

				if ((flags & liwid.fsdua) != 0)
				{
					updated = attrs.CreationTime;
				}

				if ((flags & liwid.plaag) != 0)
				{
					birthed = attrs.ChangeTime;
				}
			}

			if ((flags & liwid.unrje) != 0)
			{
				size = attrs.Size;
			}

			Rebex.IO.ItemType? type = null;
			FileItemAttributes? attributes = null;

			return new FileSystemItemInfo(type, attributes, null, size, updated, birthed, accessed);
		}

		#endregion

		#region convert SFTP attributes to Common attributes

		/// <summary>
		/// Converts flags to file mode.
		/// </summary>
		/// <param name="flags">Flags.</param>
		/// <returns>File mode.</returns>
		static FileOpenMode GetOpenMode(eosxn flags)
		{
			// With the create bit set the disposition depends on the other bits; without it the
			// other two combinations are rejected by returning 0, which the caller treats as
			// invalid.
			if (((int)flags & 8) != 0) // create flag
			{
				if ((flags & eosxn.srdcs) != 0)
					return FileOpenMode.btduw;

				if ((flags & eosxn.wdcit) != 0)
					return FileOpenMode.swbqo;

				return FileOpenMode.ibtot;
			}

			if ((flags & eosxn.srdcs) != 0)
			{
				return 0;
			}

			if ((flags & eosxn.wdcit) != 0)
			{
				return 0;
			}

			return FileOpenMode.tuxzy;
		}

		/// <summary>
		/// Converts flags to file access conditions.
		/// </summary>
		/// <param name="flags">Flags.</param>
		/// <returns>File access.</returns>
		static zeopv GetAccess(eosxn flags)
		{
			zeopv access = 0;

			if ((flags & eosxn.qolqk) != 0)
				access |= zeopv.xppiz;

			if ((flags & eosxn.sbcdq) != 0)
				access |= zeopv.xizvl;

			return access;
		}

		#endregion

		protected override bool nangm(SshBuffer packetBuffer)
		{
			gmgnm packetType = (gmgnm)packetBuffer.ihzvt();

			// Protocol version stays 0 until the init packet is handled, so every packet before
			// that must be init and anything else ends the session.
			if (_protocolVersion == 0)
			{
				// this is the first request that must be SSH_FXP_INIT
				if (packetType != gmgnm.cydbn)
				{
					// packet must be SSH_FXP_INIT
					return false;
				}

				ProcessInit(packetBuffer);
				return true;
			}

			// Read before the try block so every failure reply below carries the request id.
			int id = packetBuffer.obqvw();
			try
			{
				#region Parse request and respond

				switch (packetType)
				{
					case gmgnm.qcchm:
						ProcessOpen(packetBuffer, id);
						break;

					case gmgnm.tpact:
						ProcessClose(packetBuffer, id);
						break;

					case gmgnm.dhwje:
						ProcessRead(packetBuffer, id);
						break;

					case gmgnm.oshtk:
						ProcessWrite(packetBuffer, id);
						break;

					case gmgnm.cnxhu:
					case gmgnm.pmtre:
					case gmgnm.kqokw:
						ProcessStat(packetBuffer, id, packetType);
						break;

					case gmgnm.qyilc:
						ProcessFSetStat(packetBuffer, id);
						break;

					case gmgnm.akfrw:
						ProcessOpenDir(packetBuffer, id);
						break;

					case gmgnm.qtasi:
						ProcessReadDir(packetBuffer, id);
						break;

					case gmgnm.bmosz:
						if (_protocolVersion < 2)
							SendStatus(id, ahixb.ybsqd, "Request not supported.");
						else
							ProcessPathRequest(packetBuffer, id, packetType);
						break;

					case gmgnm.gqahf:
					case gmgnm.ddcyd:
						if (_protocolVersion < 3)
							SendStatus(id, ahixb.ybsqd, "Request not supported.");
						else
							ProcessPathRequest(packetBuffer, id, packetType);
						break;

					case gmgnm.flqir:
					case gmgnm.dsywc:
					case gmgnm.ckcwk:
					case gmgnm.zdkmm:
					case gmgnm.nryre:
						ProcessPathRequest(packetBuffer, id, packetType);
						break;

					case gmgnm.egovx:
						ProcessExtended(packetBuffer, id, packetType);
						break;

					case gmgnm.kvdxx:
					default:
						SendStatus(id, ahixb.ybsqd, "Request not supported.");
						break;
				}

				#endregion
			}
			#region catch and process exceptions

			catch (NotEnoughDataException e)
			{
				_context.edlpt(Rebex.LogLevel.Debug, "SFTP packet parser error: {0}", e.Message);
				SendStatus(id, ahixb.axcph, "Error while parsing request.");
			}
			catch (SftpRequestException ex)
			{
				_context.edlpt(Rebex.LogLevel.Debug, "SFTP protocol error: {0}", ex.Message);
				SendStatus(id, ahixb.qpdrt, ex.Message);
			}
			catch (FileSystemOperationException e)
			{
				string eMessage = e.Message;
				string details = string.Empty;
				if (e.InnerException != null)
				{
					eMessage = e.Message.TrimEnd('.');
					details = ": " + e.InnerException.Message.TrimEnd('\r', '\n', '.') + ".";
				}

				// The native code is logged only when the error has no mapped kind.
				if (e.ljpca != 0 && e.zxvlx == 0)
					_context.edlpt(Rebex.LogLevel.Verbose, "Filesystem access error: {0} (0x{1:X8}){2}", eMessage, e.ljpca, details);
				else
					_context.edlpt(Rebex.LogLevel.Verbose, "Filesystem access error: {0}{1}", eMessage, details);

				SendFileSystemError(id, e);
			}
			catch (Exception e)
			{
				lqbdz(e);

				try
				{
					SendStatus(id, ahixb.qpdrt, "Internal server error.");
				}
				catch
				{
					// If even the failure reply cannot be sent, returning false ends the session.
					return false;
				}
			}
			#endregion

			return true;
		}

		void ProcessExtended(SshBuffer packetBuffer, int id, gmgnm packetType)
		{
			string name = packetBuffer.dmwvr();

			switch (name)
			{
				case FSyncExtensionName:
					dsssz(packetBuffer, id);
					break;

				case CheckFileNameExtensionName:
					ProcessCheckFileName(packetBuffer, id);
					break;

				case CheckFileHandleExtensionName:
					ProcessCheckFileHandle(packetBuffer, id);
					break;

				default:
					SendStatus(id, ahixb.ybsqd, "Extended request not supported.");
					break;
			}
		}

		void ProcessCheckFileHandle(SshBuffer packetBuffer, int id)
		{
			FileSystemHandle handle;
			OpenItem file = GetOpenItem(packetBuffer, id, out handle);

			const string errorMessage = "Handle does not belong to a file";

			if (file == null)
				return;

			IOpenFile fileHandle = handle as IOpenFile;
			if (fileHandle == null)
			{
				SendStatus(id, ahixb.qpdrt, errorMessage);
				return;
			}

			ProcessCheckFile(packetBuffer, id, fileHandle);
		}

		void ProcessCheckFileName(SshBuffer packetBuffer, int id)
		{
			string path = ReadPath(packetBuffer);
			path = MapPath(path);
			IOpenFile file = _fileSystem.mfyoo(path, FileOpenMode.tuxzy, zeopv.xppiz);
			try
			{
				ProcessCheckFile(packetBuffer, id, file);
			}
			finally
			{
				// The file was opened here, so it is closed here even if hashing fails.
				file.mubei(true);
			}
		}

		private void ProcessCheckFile(SshBuffer packetBuffer, int id, IOpenFile file)
		{
			string extAlgorithms = packetBuffer.dmwvr();
			ulong offset = packetBuffer.rvkqk();
			ulong length = packetBuffer.rvkqk();
			uint blockSize = packetBuffer.tzbby();

			// Zero means one hash over the whole range; any other block size must be at least 256
			// bytes.
			if (blockSize > 0 && blockSize < 256)
			{
				SendStatus(id, ahixb.qpdrt, "Block size must be at least 256 bytes");
				return;
			}

			var requestedAlgorithms = from name in extAlgorithms.Split(',')
				select SftpHashAlgorithms.aqxrx(name);
			// The first requested algorithm the server supports wins, keeping the client's order
			// of preference.
			var algId = requestedAlgorithms.FirstOrDefault(p => HashingAlgorithm.hzsuu(p, true));

			if (algId == 0)
			{
				// No common hashing algorithms
				SendStatus(id, ahixb.qpdrt, "No common hashing algorithms");
				return;
			}

			// Larger offsets would turn negative when cast to long.
			if (offset > long.MaxValue) throw new NotSupportedException("Offsets higher than " + long.MaxValue + " are not supported.");
			byte[] hash = Checksum.kohnz(file, (ChecksumAlgorithm)algId, (long)offset, length, blockSize);

			string alg = SftpHashAlgorithms.vncga(algId);
			var reply = new ExtensionsAvailablePacket(alg, hash);
			SendPacket(id, reply);
		}

		void ProcessInit(SshBuffer packetBuffer)
		{
			int version = packetBuffer.obqvw();

			// The version is the lower of the client's and the configured limit, but never below
			// 1.
			_protocolVersion = Math.Max(1, Math.Min(version, _versionLimit));
			List<string> extensions = new List<string>();
			// Versions up to 3 advertise the newline and charset as extensions; version 4 and
			// later always use UTF-8.
			if (_protocolVersion <= 3)
			{
				extensions.Add("newline@sftp.ws");
				extensions.Add(dzwip.nhxdp);
				extensions.Add("charset@sftp.ws");
				extensions.Add(_encoding.WebName);
			}
			else
			{
				// version 4 and later always use UTF-8
				_encoding = Encoding.UTF8;

				extensions.Add("newline");
				extensions.Add(dzwip.nhxdp);
			}

			// fsync is advertised only when the path mapper reports support for it.
			if (_pathMapper.ckzpq)
			{
				extensions.Add(FSyncExtensionName);
				extensions.Add("1");
			}

			byte[] extensionData = null;
			// The 'supported' structure is only sent for version 5.
			if (_protocolVersion == 5)
			{
				// 'supported' structure
				var supportedData = new SshBuffer();
				supportedData.xdiih(445u); // supported attribute mask
				supportedData.xdiih(0u); // supported attribute bits
				supportedData.xdiih((uint)SupportedOpenFlags);
				supportedData.xdiih((uint)SupportedAccessMask);
				supportedData.xdiih((uint)MaxDataLength); // maximum read size
				supportedData.gufjw(CheckFileExtensionName);

				extensionData = supportedData.bzhuz();
			}

			ProtocolVersionPacket protocolVersion = new ProtocolVersionPacket(_protocolVersion, extensions.ToArray(), extensionData);
			// Set before sending so the reply's strings use the negotiated encoding.
			packetBuffer.okerm = _encoding;

			// send the packet immediately
			SendPacket(null, protocolVersion);
		}

		void ProcessOpenDir(SshBuffer packetBuffer, int id)
		{
			string filePath = ReadPath(packetBuffer);
			filePath = MapPath(filePath);

			FileSystemHandle dirHandle = _fileSystem.fpkzo(filePath, "*");

			OpenItem file = AddOpenItem(false, filePath, dirHandle, false, false);
			SendHandle(id, file.Id);
		}

		void ProcessOpen(SshBuffer packetBuffer, int id)
		{
			string requestedPath = ReadPath(packetBuffer);

			eosxn flags;
			FileOpenMode mode;
			zeopv access;
			bool append, text;
			if (_protocolVersion <= 4)
			{
				flags = (eosxn)packetBuffer.tzbby();
				// Only the seven low open bits are accepted; any higher bit is rejected before
				// decoding.
				if ((flags & ~(eosxn)0x7F) != 0)
				{
					SendStatus(id, ahixb.qpdrt, "Unsupported file open mode.");
					return;
				}

				mode = GetOpenMode(flags);
				if (mode == 0)
				{
					SendStatus(id, ahixb.qpdrt, "Invalid file open mode.");
					return;
				}

				access = GetAccess(flags);
				if (access == 0)
				{
					SendStatus(id, ahixb.qpdrt, "Invalid file access mode.");
					return;
				}

				append = (flags & eosxn.deubl) != 0;
				text = (flags & eosxn.siahe) != 0;
			}
			else
			{
				// In version 5, open flags were replaced with file open modes and file access modes.
				access = (zeopv)packetBuffer.obqvw();
				int modeflags = packetBuffer.obqvw(); // file open modes and file open flags

				append = ((modeflags & SSH_FXF_ACCESS_APPEND_DATA) != 0);
				text = ((modeflags & SSH_FXF_ACCESS_TEXT_MODE) != 0);

				// ignore append and attribute access bits
				access &= ~(zeopv)ACE4_APPEND_DATA;
				access &= ~(zeopv)(ACE4_READ_ATTRIBUTES | ACE4_WRITE_ATTRIBUTES);

				if ((access & ~(zeopv)SupportedAccessMask) != 0)
				{
					SendStatus(id, ahixb.qpdrt, "Unsupported file access mode.");
					return;
				}

				// The 3-bit disposition 0 to 4 maps to open modes 1 to 5; values 5 to 7 give 6 to
				// 8 and are rejected.
				mode = (FileOpenMode)(1 + (modeflags & SSH_FXF_ACCESS_DISPOSITION));
				if ((int)mode < 1 || (int)mode > 5)
				{
					SendStatus(id, ahixb.qpdrt, "Invalid file open mode.");
					return;
				}

				// Atomic append is accepted only together with plain append.
				if ((modeflags & SSH_FXF_ACCESS_APPEND_DATA_ATOMIC) != 0)
				{
					if ((modeflags & SSH_FXF_ACCESS_APPEND_DATA) == 0)
					{
						SendStatus(id, ahixb.qpdrt, "Atomic append not supported.");
						return;
					}
				}

				if ((modeflags & (SSH_FXF_ACCESS_BLOCK_READ | SSH_FXF_ACCESS_BLOCK_WRITE | SSH_FXF_ACCESS_BLOCK_DELETE)) != 0)
				{
					SendStatus(id, ahixb.qpdrt, "File locks not supported.");
					return;
				}

			}

			// attributes are parsed but not applied
			var attr = new ChangedAttributes(packetBuffer, _protocolVersion);

			string path = MapPath(requestedPath);
			FileSystemHandle handle = _fileSystem.mfyoo(path, mode, access);
			OpenItem file = AddOpenItem(true, path, handle, append, text);
			SendHandle(id, file.Id);
		}

		void ProcessClose(SshBuffer packetBuffer, int id)
		{
			FileSystemHandle handle;
			OpenItem file = GetOpenItem(packetBuffer, id, out handle);

			if (file != null)
			{
				try
				{
					handle.mubei(true);
				}
				finally
				{
					// Once the subsystem has ended the list has been cleared, so writing to the
					// slot would index past its end.
					lock (_fileHandles)
					{
						if (!_subsystemEnded)
							_fileHandles[file.Id] = null;
					}
				}

				SendOk(id);
			}
		}

		void ProcessRead(SshBuffer packetBuffer, int id)
		{
			OpenItem file;
			IOpenFile handle = GetFileHandle(packetBuffer, id, out file);
			if (handle == null)
				return;

			if (file.Append)
			{
				SendStatus(id, ahixb.qpdrt, "Cannot read in append mode.");
				return;
			}

			long requestedPosition = packetBuffer.ykius();

			// In text mode the client offset is ignored and reads continue from the current
			// position, since text conversion makes byte offsets not match the client's view.
			if (!file.Text)
			{
				// Seeking only when the offset differs avoids a seek per request during sequential
				// transfers.
				if (requestedPosition != file.Position)
				{
					file.Position = handle.mcjpx(FileSeekOrigin.fusvi, requestedPosition);
				}
			}

			// A client may ask for more than fits one packet; the request is capped at
			// MaxDataLength and the client asks again for the rest.
			int count = Math.Min(packetBuffer.obqvw(), MaxDataLength);

			var buffer = _bufferPool.Acquire();
			// The first 13 bytes are reserved for length, type, request id and data length, so
			// file data is read straight into the reply buffer at offset 13 without a copy.
			buffer.ivlpz((2 * 4) + 5 + count); // see Section 4 for packet formatting

			byte[] bytes = buffer.vdwfu();
			int read = 0;
			bool eof = false;
			while (count > 0)
			{
				int bytesRead = handle.klybx(bytes, (2 * 4) + 5 + read, count);
				if (bytesRead == 0)
				{
					eof = true;
					break;
				}

				count -= bytesRead;
				read += bytesRead;
				file.Position += bytesRead;
			}

			// A short read that hit end of file still returns the bytes read; the end-of-file
			// status is sent only when nothing at all was read.
			if (eof)
			{
				if (read == 0)
				{
					SendStatus(id, ahixb.sssbw, "End of file.");
					return;
				}
			}

			// The length field excludes itself: type (1) + id (4) + data length (4) + data, so a
			// 100-byte read gives 109.
			ByteArrayHelper.hyluc(bytes, 0, read + 9);
			const int SSH_FXP_DATA = 103;
			bytes[4] = SSH_FXP_DATA;
			ByteArrayHelper.hyluc(bytes, 5, id);
			ByteArrayHelper.hyluc(bytes, 9, read);

			// Total bytes on the wire minus the 4-byte length field's own header count as in the
			// placeholder: 5 + 4 + 4 + read, e.g. 113 for a 100-byte read.
			buffer.dlrra = 5 + 4 + 4 + read;

			SendBuffer(buffer);
		}

		void ProcessWrite(SshBuffer packetBuffer, int id)
		{
			OpenItem file;
			IOpenFile handle = GetFileHandle(packetBuffer, id, out file);
			if (handle == null)
				return;

			long requestedPosition = packetBuffer.ykius();

			// In append mode every write goes to the current end of the file, whatever offset the
			// client sent.
			if (file.Append)
			{
				file.Position = handle.mcjpx(FileSeekOrigin.ttakq, 0);
			}
			else if (!file.Text)
			{
				if (requestedPosition != file.Position)
					file.Position = handle.mcjpx(FileSeekOrigin.fusvi, requestedPosition);
			}

			// Writing

			int count = packetBuffer.obqvw();

			byte[] array = packetBuffer.vdwfu();
			int dataOffset = packetBuffer.jrdfk;
			int dataLength = packetBuffer.dlrra - dataOffset;

			// The declared count is checked against the bytes actually present, so a negative or
			// oversized count never reads past the packet.
			if (count < 0 || count > dataLength)
			{
				SendStatus(id, ahixb.axcph, "Badly formed packet received.");
				return;
			}

			handle.lpqbd(array, dataOffset, count);

			file.Position += count;

			SendOk(id);
		}

		private void ProcessReadDir(SshBuffer packetBuffer, int id)
		{
			wrrok iterator = GetDirectoryHandle(packetBuffer, id);
			if (iterator == null)
				return;

			// There can be more items than we can send in one packet,
			// so the client asks again for the rest.
			var now = DateTime.Now;
			var packetList = new List<NameItem>();
			var replyPacket = new NamesPacket(packetList);
			int replyPacketLength = 0;
			do
			{
				FileSystemItemInfo item = iterator.zvteo();
				if (item == null)
				{
					// No more items, quit.
					break;
				}

				NameItem entry = ToNameEntry(item, now);
				packetList.Add(entry);
				replyPacketLength += entry.Length;

				// keep the reply below 16 KB and 65 entries
			} while (packetList.Count <= 64 && replyPacketLength < 16384);

			// An empty first batch means the listing is finished.
			if (packetList.Count <= 0)
			{
				SendStatus(id, ahixb.sssbw, "End of directory.");
				return;
			}

			// send the packet immediately
			SendPacket(id, replyPacket);
		}

		void ProcessPathRequest(SshBuffer packetBuffer, int id, gmgnm packetType)
		{
			string requestedPath = ReadPath(packetBuffer);
			string path = MapPath(requestedPath);

			switch (packetType)
			{
				default:
					SendStatus(id, ahixb.qpdrt, "Bad packet type.");
					return;

				case gmgnm.gqahf:
					// this is not a symlink
					SendStatus(id, ahixb.qpdrt, "Not a symlink.");
					return;

				case gmgnm.ddcyd:
					SendStatus(id, ahixb.qpdrt, "Symlinks not supported.");
					return;

				case gmgnm.dsywc:
					_fileSystem.wpuec(path);

					break;

				case gmgnm.ckcwk:
					var attrs = ToItemAttributes(new ChangedAttributes(packetBuffer, _protocolVersion));
					if ((attrs.ixhdt & bsrps.kcvkh) != 0)
					{
						SendStatus(id, ahixb.qpdrt, "Cannot set specified flags.");
						return;
					}

					_fileSystem.qfjex(path);

					break;

				case gmgnm.zdkmm:
					_fileSystem.xycau(path);

					break;

				case gmgnm.nryre:
					SendPacket(id, new NamesPacket(new NameItem(_protocolVersion, path)));
					return;

				case gmgnm.bmosz:
					string newPath = ReadPath(packetBuffer);
					newPath = MapPath(newPath);

					if (_protocolVersion >= 5)
					{
						// see Section 8.3 for flags
						uint flags = packetBuffer.tzbby();
						// With the native flag set the other flags are not checked.
						if ((flags & SSH_FXF_RENAME_NATIVE) == 0)
						{
							if ((flags & UnsupportedRenameFlags) != 0)
							{
								SendStatus(id, ahixb.ybsqd, "Unsupported rename flag.");
								return;
							}

							if ((flags & SSH_FXF_RENAME_OVERWRITE) == 0)
							{
								// Without the overwrite bit a rename onto an existing item is
								// refused with 'already exists'.
								if (_fileSystem.ywyuo(newPath) != null)
								{
									SendStatus(id, ahixb.wslbi, "Already exists.");
									return;
								}
							}
							else if (!string.Equals(path, newPath, _pathMapper.yfxoj ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase)
								&& _fileSystem.ywyuo(path) != null && _fileSystem.ywyuo(newPath) != null)
							{
								// With it an existing target file other than the source is removed
								// first, as the file system renames only onto a free name.
								_fileSystem.wpuec(newPath);
							}
						}
					}

					_fileSystem.jtpfq(path, newPath);

					break;

				case gmgnm.flqir:
					// see Section 7 for file attributes
					var createAttrs = ToItemAttributes(new ChangedAttributes(packetBuffer, _protocolVersion));
					_fileSystem.krbyl(path, createAttrs);

					break;
			}

			SendOk(id);
		}

		void ProcessStat(SshBuffer packetBuffer, int id, gmgnm packetType)
		{
			string filePath;
			switch (packetType)
			{
				case gmgnm.cnxhu:
				case gmgnm.kqokw:
					string requestedPath = ReadPath(packetBuffer);
					filePath = MapPath(requestedPath);
					break;

				case gmgnm.pmtre:
					FileSystemHandle handle;
					OpenItem file = GetOpenItem(packetBuffer, id, out handle);
					if (file == null)
						return;

					filePath = file.Path;
					break;

				default:
					SendStatus(id, ahixb.qpdrt, "Bad packet type.");
					return;
			}

			// Version 4 and later add a flags field that must be consumed, though it is not used.
			if (_protocolVersion >= 4)
			{
				// see Section 5 for flags
				packetBuffer.tzbby();
			}

			// A missing item is reported as 'no such file' instead of throwing.
			FileSystemItemInfo item = _fileSystem.ywyuo(filePath);
			if (item == null)
			{
				SendStatus(id, ahixb.ktxow, "File not found.");
				return;
			}

			ChangedAttributes answer = ToSftpAttributes(item); // see Section 7 for file attributes

			SendPacket(id, new FileAttributesPacket(answer));
		}

		void ProcessFSetStat(SshBuffer packetBuffer, int id)
		{
			FileSystemHandle handle;
			OpenItem file = GetOpenItem(packetBuffer, id, out handle);
			if (file == null)
				return;

			var attrs = ToItemAttributes(new ChangedAttributes(packetBuffer, _protocolVersion));
			handle.mpomr(attrs);

			SendOk(id);
		}

		/// <summary>
		/// An FSYNC@OPENSSH.COM extension.
		/// </summary>
		/// <param name="packetBuffer">A buffer containing the packet.</param>
		/// <param name="id">Packet ID.</param>
		/// <remarks>
		/// This extension forces the contents of an open file to be synchronized with the disk.
		/// </remarks>
		public void dsssz(SshBuffer packetBuffer, int id)
		{
			OpenItem file;
			IOpenFile handle = GetFileHandle(packetBuffer, id, out file);
			if (handle == null)
				return;

			try
			{
				handle.mfvpk();
			}
			catch (NotSupportedException)
			{
				SendStatus(id, ahixb.ybsqd,
					"Extended request not supported on this file system.");
				return;
			}

			SendOk(id);
		}

		string ReadPath(SshBuffer packetBuffer)
		{
			string requestedPath = packetBuffer.iovse(); // see Section 3

			_context.edlpt(Rebex.LogLevel.Verbose, "Resolving path: {0}", requestedPath);

			requestedPath = PathUtil.vigxd(requestedPath, _pathMapper, _symlinkSupport);

			return requestedPath;
		}

		private void SendFileSystemError(int id, FileSystemOperationException e)
		{
			ahixb code;
			switch (e.zxvlx)
			{
				case heexm.tybyh:
					code = ahixb.ktxow;
					break;

				case heexm.harux:
				case heexm.puflz:
					// Clients before version 4 get 'no such file' for both of these kinds.
					code = _protocolVersion < 4 ? ahixb.ktxow : ahixb.iwdma;
					break;

				case heexm.pqstm:
				case heexm.qrxis:
					code = ahixb.ttzks;
					break;

				case heexm.tytil:
					code = ahixb.ggqir;
					break;

				case heexm.xynza:
					code = ahixb.wslbi;
					break;

				case heexm.ewchj:
					// Before version 5 this kind falls back to a generic failure.
					code = _protocolVersion < 5 ? ahixb.qpdrt : ahixb.tdkvu;
					break;

				default:
					code = ahixb.qpdrt;
					break;
			}

			SendStatus(id, code, e.Message);
		}


		/// <summary>
		/// Sends an error message.
		/// </summary>
		/// <param name="id">Packet id.</param>
		/// <param name="statusCode">Status code.</param>
		/// <param name="message">Error message.</param>
		void SendStatus(int id, ahixb statusCode, string message)
		{
			// Older clients do not know codes above 'operation unsupported', so those become a
			// generic failure.
			if (_protocolVersion < 4)
			{
				// codes above 'operation unsupported' are unknown before version 4
				if (statusCode > ahixb.ybsqd)
					statusCode = ahixb.qpdrt;
			}

			SendPacket(id, new StatusPacket(statusCode, message));
		}

		void SendHandle(int requestId, int handleId)
		{
			const int SSH_FXP_HANDLE = 102;

			var buffer = _outputBufferPool.Acquire();
			byte[] bytes = buffer.vdwfu();
			// The length field counts 13 bytes after itself: type 1 + id 4 + handle length 4 +
			// handle 4.
			ByteArrayHelper.hyluc(bytes, 0, 13);
			bytes[4] = SSH_FXP_HANDLE;
			ByteArrayHelper.hyluc(bytes, 5, requestId);
			ByteArrayHelper.hyluc(bytes, 9, 4);
			ByteArrayHelper.hyluc(bytes, 13, handleId);

			buffer.dlrra = 5 + 4 + 4 + 4;

			SendBuffer(buffer);
		}

		void SendOk(int requestId)
		{
			const int SSH_FXP_STATUS = 101;

			var buffer = _outputBufferPool.Acquire();
			byte[] bytes = buffer.vdwfu();
			// 19 = type 1 + id 4 + code 4 + message length 4 + "OK" 2 + tag length 4.
			ByteArrayHelper.hyluc(bytes, 0, 19);
			bytes[4] = SSH_FXP_STATUS;
			ByteArrayHelper.hyluc(bytes, 5, requestId);
			ByteArrayHelper.hyluc(bytes, 9, 0); // status code = success
			ByteArrayHelper.hyluc(bytes, 13, 2); // length of the message "OK"
			bytes[17] = (byte)'O'; // capital O
			bytes[18] = (byte)'K'; // capital K
			ByteArrayHelper.hyluc(bytes, 19, 0); // length of "language tag" - we have no tag = 0

			// The 4-byte length plus its 19 counted bytes.
			buffer.dlrra = 23;

			SendBuffer(buffer);
		}

		/// <summary>
		/// Sends a packet created from <paramref name="packetBody"/>.
		/// </summary>
		/// <param name="id">Request id (<c>null</c> for init packets, not requiring the id).</param>
		/// <param name="packetBody">Packet body (its type, length and id are unset).</param>
		void SendPacket(int? id, Packet packetBody)
		{
			// see Section 4 for packet formatting
			var buffer = _bufferPool.Acquire();
			buffer.okerm = _encoding;
			byte[] array = buffer.vdwfu();
			buffer.dlrra = 0;

			// write length placeholder
			buffer.ywunq(0);

			buffer.zpmsz((byte)packetBody.PacketType);
			if (id != null)
				buffer.ywunq(id.Value);

			packetBody.Dump(buffer);

			int bodyLength = buffer.dlrra;

			// rewrite length placeholder
			bodyLength -= 4;
			// Only the low three bytes of the length are written; byte 0 stays zero from the
			// placeholder, which holds because a pooled buffer is sized at 65549 bytes and any
			// body fits in 24 bits.
			array[1] = (byte)((bodyLength >> 16) & 0xFF);
			array[2] = (byte)((bodyLength >> 8) & 0xFF);
			array[3] = (byte)((bodyLength) & 0xFF);

			bodyLength += 4; // add length of length field
			buffer.dlrra = bodyLength;

			SendBuffer(buffer);
		}

		#region Sending

		private void SendBuffer(SshBuffer buffer)
		{
			byte[] bytes = buffer.vdwfu();
			ArraySegment<byte> segment = new ArraySegment<byte>(bytes, 0, buffer.dlrra);

			// The buffer goes back to the pool only after sending completes; a send error is
			// reported on another thread so the callback never throws.
			brphz(segment, error =>
			{
				try
				{
					buffer.Dispose();
					if (error != null)
						ThreadPoolRunner.lfajz(state => lqbdz(error));
				}
				catch
				{
				}
			});
		}

		/// <summary>
		/// Represents opened directory or file inside this <see cref="SftpSubsystem" />.
		/// </summary>
		class OpenItem
		{
			/// <summary>
			/// Id of the <see cref="OpenItem"/> instance.
			/// </summary>
			public readonly int Id;

			/// <summary>
			/// <see langword="true"/> if the opened item is <see cref="IOpenFile"/>, <see langword="false"/> if it is <see cref="wrrok"/>.
			/// </summary>
			public readonly bool IsFile;

			/// <summary>
			/// Path of the file or collection.
			/// </summary>
			public readonly string Path;

			/// <summary>
			/// Object representing the file or directory.
			/// </summary>
			public readonly FileSystemHandle Handle;

			/// <summary>
			/// <see langword="true" /> if opened in append mode, <see langword="false" /> otherwise.
			/// </summary>
			public readonly bool Append;

			/// <summary>
			/// <see langword="true" /> if opened in text mode, <see langword="false" /> otherwise.
			/// </summary>
			public readonly bool Text;

			/// <summary>
			/// Current position.
			/// </summary>
			public long Position;

			/// <summary>
			/// Initializes a new instance of the <see cref="OpenItem" /> class.
			/// <see cref="Position" /> is initially set to 0.
			/// </summary>
			/// <param name="id">Id of the <see cref="OpenItem"/> instance.</param>
			/// <param name="isFile"><see langword="true"/> if the opened item is <see cref="IOpenFile"/> and <see langword="false"/> if it is <see cref="wrrok"/>.</param>
			/// <param name="path">Path of the file or collection.</param>
			/// <param name="handle">Object representing the file or directory.</param>
			/// <param name="append"><see langword="true" /> if opened in append mode, <see langword="false" /> otherwise.</param>
			/// <param name="text"><see langword="true" /> if opened in text mode, <see langword="false" /> otherwise.</param>
			public OpenItem(int id, bool isFile, string path, FileSystemHandle handle, bool append, bool text)
			{
				this.Id = id;
				this.IsFile = isFile;
				this.Path = path;
				this.Handle = handle;
				this.Append = append;
				this.Text = text;
			}
		}

		/// <summary>
		/// Signals a request the subsystem rejects.
		/// </summary>
		private class SftpRequestException : Exception
		{
			public SftpRequestException(string message) : base(message)
			{
			}
		}

		#endregion
	}
}
