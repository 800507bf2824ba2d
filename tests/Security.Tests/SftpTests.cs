/*
 * Drives the server's SFTP module end to end with the SSH.NET client against a temporary root
 * folder on the local disk, checking file and directory operations, confinement of paths to the
 * root, authorization and transfer events, and several server settings. Each test builds a
 * TestServer, changes settings and adds event handlers before Listen, then connects. For SFTP
 * versions above 3, RawSftp sends and receives raw SFTP packets over an "sftp" subsystem channel
 * opened through SSH.NET internals by reflection, with Wire encoding the fields. Other tests parse
 * a hand-built names reply, combine paths directly, and serve a user from a custom provider whose
 * file system records every opened path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Rebex.Net.Servers;
using Renci.SshNet;
using Renci.SshNet.Common;
using Renci.SshNet.Sftp;
using Xunit;

namespace Security.Tests
{
	/// <summary>
	/// SFTP through FileServer's SFTP module: the user's root folder on the local disk
	/// (DotNetVirtualFileSystem under capuf and AuthorizingFileSystem), with the server's file events.
	/// </summary>
	public class SftpTests
	{
		/// <summary>
		/// Logs in as tester with password secret, so each test must have added that account before
		/// connecting. The 10 second limits on connecting and on each operation make a stalled
		/// server fail the test instead of blocking it.
		/// </summary>
		private static SftpClient Connect(TestServer server)
		{
			var client = new SftpClient("127.0.0.1", server.Port, "tester", "secret");
			client.ConnectionInfo.Timeout = TimeSpan.FromSeconds(10);
			client.OperationTimeout = TimeSpan.FromSeconds(10);
			client.Connect();
			return client;
		}

		/// <summary>
		/// Sends the text as UTF-8, so "hello world" uploads 11 bytes, the size checked after the
		/// upload.
		/// </summary>
		private static void Upload(SftpClient client, string path, string text)
		{
			client.UploadFile(new MemoryStream(Encoding.UTF8.GetBytes(text)), path);
		}

		/// <summary>
		/// Collects the whole file in memory before decoding it as UTF-8.
		/// </summary>
		private static string Download(SftpClient client, string path)
		{
			var data = new MemoryStream();
			client.DownloadFile(path, data);
			return Encoding.UTF8.GetString(data.ToArray());
		}

		[Fact]
		public void FilesAndDirectoriesWorkInsideTheRoot()
		{
			// No setting changes are needed here, so Listen is chained onto construction; the
			// client is disposed before the server.
			using (var server = new TestServer().WithUser().Listen(FileServerProtocol.Sftp))
			using (var client = Connect(server))
			{
				Assert.Equal("/", client.WorkingDirectory);

				client.CreateDirectory("/docs");
				Upload(client, "/docs/a.txt", "hello world");
				// The virtual path /docs/a.txt maps to docs/a.txt under the server's root folder
				// on disk.
				Assert.Equal("hello world", File.ReadAllText(Path.Combine(server.Root, "docs", "a.txt")));

				// The listing also holds the "." and ".." entries, which are filtered out before
				// comparing.
				Assert.Equal(new[] { "a.txt" }, client.ListDirectory("/docs").Select(f => f.Name).Where(n => n != "." && n != "..").ToArray());
				var attributes = client.GetAttributes("/docs/a.txt");
				Assert.Equal(11, attributes.Size);
				Assert.True(attributes.IsRegularFile);
				Assert.True(client.GetAttributes("/docs").IsDirectory);

				client.RenameFile("/docs/a.txt", "/docs/b.txt");
				Assert.Equal("hello world", Download(client, "/docs/b.txt"));
				Assert.False(client.Exists("/docs/a.txt"));

				client.DeleteFile("/docs/b.txt");
				Assert.False(File.Exists(Path.Combine(server.Root, "docs", "b.txt")));
				client.DeleteDirectory("/docs");
				Assert.False(Directory.Exists(Path.Combine(server.Root, "docs")));
			}
		}

		[Fact]
		public void PathThatClimbsOutStaysInsideTheRoot()
		{
			using (var server = new TestServer().WithUser().Listen(FileServerProtocol.Sftp))
			using (var client = Connect(server))
			{
				// A file beside the root folder, named after it: for a root of .../data this is
				// .../data-outside.txt.
				string outside = Path.Combine(Path.GetDirectoryName(server.Root), Path.GetFileName(server.Root) + "-outside.txt");
				try
				{
					// From the virtual root, "../.." cannot climb higher, so the upload lands
					// inside the root, as the next two assertions check.
					Upload(client, "../../" + Path.GetFileName(outside), "x");
					Assert.False(File.Exists(outside));
					Assert.True(File.Exists(Path.Combine(server.Root, Path.GetFileName(outside))));

					// Changing directory is clamped the same way and leaves the client at "/".
					client.ChangeDirectory("../..");
					Assert.Equal("/", client.WorkingDirectory);
				}
				finally
				{
					// Runs even when an assertion fails, so a file that did escape the root is
					// removed.
					File.Delete(outside);
				}
			}
		}

		[Fact]
		public void PathAccessAuthorizationDeniesUpload()
		{
			using (var server = new TestServer().WithUser())
			{
				var denied = new List<string>();
				// Added before Listen; every request that includes Write is denied and its path
				// recorded.
				server.PathAccessAuthorization += (sender, e) =>
				{
					if ((e.RequestedOperations & FileSystemOperation.Write) != 0)
					{
						denied.Add(e.Path);
						e.Deny();
					}
				};
				server.Listen(FileServerProtocol.Sftp);
				using (var client = Connect(server))
				{
					// The denial reaches the client as a permission-denied status, and no file is
					// created on disk.
					Assert.Throws<SftpPermissionDeniedException>(() => Upload(client, "/up.txt", "x"));
					Assert.False(File.Exists(Path.Combine(server.Root, "up.txt")));
					Assert.Contains("/up.txt", denied);
				}
			}
		}

		[Fact]
		public void TransferEventsReportPathAndSize()
		{
			using (var server = new TestServer().WithUser())
			{
				var events = new List<string>();
				// Handlers append in the order the server raises the events, so the expected list
				// has the upload before the download; FullPath is the local path under the root.
				server.FileUploaded += (sender, e) => events.Add("up " + e.Path + " " + e.FullPath + " " + e.BytesTransferred + " " + e.HasFailed);
				server.FileDownloaded += (sender, e) => events.Add("down " + e.Path + " " + e.BytesTransferred + " " + e.HasFailed);
				server.Listen(FileServerProtocol.Sftp);
				using (var client = Connect(server))
				{
					Upload(client, "/e.txt", "12345");
					Assert.Equal("12345", Download(client, "/e.txt"));
				}
				// Checked after the client is gone; 5 is the byte count of "12345", and False
				// means neither transfer failed.
				Assert.Equal(new[] { "up /e.txt " + Path.Combine(server.Root, "e.txt") + " 5 False", "down /e.txt 5 False" }, events);
			}
		}

		// A handle the client leaves open is closed as failed when the channel ends; the session's
		// Disconnected comes after that, so it marks the point where no report can follow.
		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void AbandonedUploadIsReportedOnlyWhenFailedTransfersAreEnabled(bool enabled)
		{
			using (var server = new TestServer().WithUser())
			using (var disconnected = new System.Threading.ManualResetEventSlim())
			{
				// The theory runs once with failed-transfer events off, expecting no report, and
				// once with them on, expecting one.
				server.Settings.EnableEventsForFailedTransfers = enabled;
				var events = new List<string>();
				// Raised on a server thread, hence the lock around the list here and at the
				// assertion.
				server.FileUploaded += (sender, e) => { lock (events) events.Add(e.Path + " " + e.BytesTransferred + " " + e.HasFailed); };
				server.Disconnected += (sender, e) => disconnected.Set();
				server.Listen(FileServerProtocol.Sftp);
				using (var client = Connect(server))
				{
					// The stream is never closed, so the server's write handle stays open; Flush
					// pushes the 3 bytes to the server before the disconnect.
					var stream = client.OpenWrite("/part.txt");
					stream.Write(new byte[] { 1, 2, 3 }, 0, 3);
					stream.Flush();
					client.Disconnect();
				}
				// Waiting for Disconnected makes sure any report for the abandoned handle has
				// already been raised before the list is checked.
				Assert.True(disconnected.Wait(TimeSpan.FromSeconds(10)));
				lock (events)
					Assert.Equal(enabled ? new[] { "/part.txt 3 True" } : new string[0], events);
			}
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void HiddenItemsAreListedOnlyWhenShown(bool show)
		{
			using (var server = new TestServer().WithUser())
			{
				// With show false only "plain" is listed; the dot-prefixed file stays on disk but
				// is hidden.
				server.Settings.ShowHiddenItems = show;
				File.WriteAllText(Path.Combine(server.Root, ".secret"), "s");
				File.WriteAllText(Path.Combine(server.Root, "plain"), "p");
				server.Listen(FileServerProtocol.Sftp);
				using (var client = Connect(server))
				{
					// Ordinal sorting makes the order fixed: "." sorts before "p".
					var names = client.ListDirectory("/").Select(f => f.Name).Where(n => n != "." && n != "..").OrderBy(n => n, StringComparer.Ordinal).ToArray();
					Assert.Equal(show ? new[] { ".secret", "plain" } : new[] { "plain" }, names);
				}
			}
		}

		[Fact]
		public void InitialVirtualFolderIsTheStartingDirectory()
		{
			using (var server = new TestServer())
			{
				Directory.CreateDirectory(Path.Combine(server.Root, "home"));
				// The "home" folder is created first; the last argument makes it the session's
				// starting directory.
				server.Users.Add("tester", "secret", server.Root, "home");
				server.Listen(FileServerProtocol.Sftp);
				using (var client = Connect(server))
				{
					Assert.Equal("/home", client.WorkingDirectory);
					// A relative path resolves against the starting directory, so the file lands
					// in home under the root.
					Upload(client, "rel.txt", "r");
					Assert.True(File.Exists(Path.Combine(server.Root, "home", "rel.txt")));
				}
			}
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void GetItemInfoNeedsListPermissionOnlyWhenSet(bool required)
		{
			using (var server = new TestServer().WithUser())
			{
				server.Settings.GetItemInfoRequiresListPermission = required;
				File.WriteAllText(Path.Combine(server.Root, "f.txt"), "f");
				// Denies List on every path except "/", so only the request for /f.txt is
				// affected.
				server.PathAccessAuthorization += (sender, e) =>
				{
					if (e.Path != "/")
						e.Deny(FileSystemOperation.List);
				};
				server.Listen(FileServerProtocol.Sftp);
				using (var client = Connect(server))
				{
					// With the setting on, reading attributes needs List permission and fails;
					// with it off, the 1-byte file's size comes back.
					if (required)
						Assert.Throws<SftpPermissionDeniedException>(() => client.GetAttributes("/f.txt"));
					else
						Assert.Equal(1, client.GetAttributes("/f.txt").Size);
				}
			}
		}

		[Fact]
		public void ImpersonationFunctionRunsTheFileOperations()
		{
			using (var server = new TestServer())
			{
				var user = server.Users.Add("tester", "secret", server.Root);
				int calls = 0;
				// The function wraps each file operation the server runs for this user;
				// Interlocked is used because calls come from server threads.
				Func<Func<object>, object> run = action => { System.Threading.Interlocked.Increment(ref calls); return action(); };
				((Rebex.Internal.IUserOptions)user).SetOption("RunImpersonatedFunc", run);
				server.Listen(FileServerProtocol.Sftp);
				using (var client = Connect(server))
				{
					Upload(client, "/i.txt", "imp");
					Assert.Equal("imp", Download(client, "/i.txt"));
					Assert.Single(client.ListDirectory("/"), f => f.Name == "i.txt");
				}
				// Upload, download and listing each pass through the function at least once; the
				// exact number of calls is not fixed.
				Assert.True(calls >= 3);
			}
		}

		[Fact]
		public void LargeFilesAndLongListingsArriveWhole()
		{
			using (var server = new TestServer().WithUser().Listen(FileServerProtocol.Sftp))
			using (var client = Connect(server))
			{
				// 300000 bytes from a seeded generator give the same data on every run, and the
				// transfer must be split into many requests and reassembled in order.
				var data = new byte[300000];
				new Random(1).NextBytes(data);
				client.UploadFile(new MemoryStream(data), "/big.bin");
				Assert.Equal(data, File.ReadAllBytes(Path.Combine(server.Root, "big.bin")));
				var back = new MemoryStream();
				client.DownloadFile("/big.bin", back);
				Assert.Equal(data, back.ToArray());

				Directory.CreateDirectory(Path.Combine(server.Root, "many"));
				// Names file000 to file149; only regular files are counted, which leaves out "."
				// and "..".
				for (int i = 0; i < 150; i++)
					File.WriteAllText(Path.Combine(server.Root, "many", "file" + i.ToString("000") + ".txt"), "x");
				Assert.Equal(150, client.ListDirectory("/many").Count(f => f.IsRegularFile));
			}
		}

		[Fact]
		public void SetStatChangesTimesAndSize()
		{
			using (var server = new TestServer().WithUser().Listen(FileServerProtocol.Sftp))
			using (var client = Connect(server))
			{
				string local = Path.Combine(server.Root, "t.txt");
				File.WriteAllText(local, "0123456789");
				// Whole seconds only, because SFTP version 3 carries times as whole seconds.
				var when = new DateTime(2020, 5, 17, 10, 20, 30, DateTimeKind.Utc);
				client.SetLastWriteTimeUtc("/t.txt", when);
				Assert.Equal(when, File.GetLastWriteTimeUtc(local));
				Assert.Equal(when, client.GetLastWriteTimeUtc("/t.txt"));

				var attributes = client.GetAttributes("/t.txt");
				// Setting Size to 4 truncates the file: "0123456789" becomes "0123".
				attributes.Size = 4;
				client.SetAttributes("/t.txt", attributes);
				Assert.Equal("0123", File.ReadAllText(local));
			}
		}

		[Fact]
		public void FailuresComeBackAsSftpStatus()
		{
			using (var server = new TestServer().WithUser().Listen(FileServerProtocol.Sftp))
			using (var client = Connect(server))
			{
				Directory.CreateDirectory(Path.Combine(server.Root, "d"));
				File.WriteAllText(Path.Combine(server.Root, "d", "in.txt"), "x");
				File.WriteAllText(Path.Combine(server.Root, "other.txt"), "o");

				Assert.Throws<SftpPathNotFoundException>(() => Download(client, "/missing.txt"));
				Assert.Throws<SftpPathNotFoundException>(() => client.GetAttributes("/missing.txt"));
				Assert.Throws<SftpPathNotFoundException>(() => client.ListDirectory("/missing"));
				// Version 3 has no "already exists" or "not empty" code: both come back as Failure.
				Assert.Equal(StatusCode.Failure, Assert.Throws<SftpException>(() => client.CreateDirectory("/d")).StatusCode);
				Assert.Equal(StatusCode.Failure, Assert.Throws<SftpException>(() => client.DeleteDirectory("/d")).StatusCode);
				Assert.Equal(StatusCode.Failure, Assert.Throws<SftpException>(() => client.RenameFile("/other.txt", "/d/in.txt")).StatusCode);
				// Renaming the root itself is refused as a permission error, not as a general
				// failure.
				Assert.Throws<SftpPermissionDeniedException>(() => client.RenameFile("/", "/x"));
				// After the failed operations both files are still on disk and unchanged.
				Assert.Equal("x", File.ReadAllText(Path.Combine(server.Root, "d", "in.txt")));
				Assert.True(File.Exists(Path.Combine(server.Root, "other.txt")));
			}
		}

		/// <summary>SFTP fields: a byte, a big-endian uint32 or int64, or a string with its uint32 length.</summary>
		private static byte[] Wire(params object[] fields)
		{
			// A byte is appended as is, a long as 8 big-endian bytes, a string as its UTF-8 bytes
			// after a uint32 length, and any other value as a uint32: "ab" gives 00 00 00 02
			// followed by the two bytes.
			var data = new List<byte>();
			foreach (object field in fields)
			{
				if (field is byte value)
					data.Add(value);
				else if (field is long number)
					data.AddRange(BitConverter.GetBytes(System.Buffers.Binary.BinaryPrimitives.ReverseEndianness(number)));
				else
				{
					byte[] bytes = field is string text ? Encoding.UTF8.GetBytes(text) : null;
					data.AddRange(BitConverter.GetBytes(System.Buffers.Binary.BinaryPrimitives.ReverseEndianness(bytes == null ? (uint)field : (uint)bytes.Length)));
					data.AddRange(bytes ?? new byte[0]);
				}
			}
			return data.ToArray();
		}

		[Theory]
		[InlineData(3)]
		[InlineData(4)]
		public void NamesReplyIsReadItemByItem(int version)
		{
			// The long name comes before version 4 only, the type byte from 4 on; the first item has
			// its size and two extended pairs.
			object[] Item(string name, uint flags, params object[] rest) =>
				(version < 4 ? new object[] { name, "l" + name, flags } : new object[] { name, flags, (byte)1 }).Concat(rest).ToArray();
			// The reply body is a count of 2 and then two items: "a", whose flags announce the
			// size 7 and the two extended pairs that follow, and "b" with flags 0 and nothing
			// after them.
			byte[] reply = Wire(new object[] { 2u }.Concat(Item("a", 0x80000001u, 7L, 2u, "n1", "d1", "n2", "d2")).Concat(Item("b", 0u)).ToArray());

			var reader = new jalleza.SshBuffer(reply);
			new jalleza.NamesPacket(reader, version);
			Assert.Equal(reply.Length, reader.jrdfk);

			// An item made from a path alone has no attributes.
			Assert.True(new jalleza.NameItem(version, "/b").Length >= 2);
		}

		[Fact]
		public void PathsCombineWithParentSteps()
		{
			// The two cases show a parent step removing the previous segment ("a" plus "../b" is
			// "b"), while from "/" it stays at the root.
			jalleza.PathHelper paths = ((jalleza.IPathFileSystem)new DotNetVirtualFileSystem(FileShare.Read, Encoding.UTF8)).gmlde();

			Assert.Equal("b", paths.lfxtf("a", "../b"));
			Assert.Equal("/b", paths.lfxtf("/", "../b"));
		}

		[Fact]
		public void Version5RenameReplacesAnExistingFileOnlyWithOverwrite()
		{
			using (var server = new TestServer().WithUser())
			{
				// Version 5 is allowed, so RawSftp is needed: the SSH.NET client negotiates only
				// version 3.
				server.Settings.SftpMaxVersion = 5;
				server.Listen(FileServerProtocol.Sftp);
				File.WriteAllText(Path.Combine(server.Root, "a.txt"), "a");
				File.WriteAllText(Path.Combine(server.Root, "b.txt"), "b");
				using (var sftp = new RawSftp(server))
				{
					// INIT is type 1 with version 5; the reply starts with type 2 (VERSION) and
					// the version as a big-endian uint32.
					sftp.Send(1, 5u); // INIT
					Assert.Equal(new byte[] { 2, 0, 0, 0, 5 }, sftp.Receive().Take(5).ToArray());

					// RENAME id, old path, new path, flags; the STATUS reply carries the code after the id.
					sftp.Send(18, 1u, "/a.txt", "/b.txt", 0u);
					// In the STATUS reply, byte 0 is the type and bytes 1 to 4 the id, so the
					// status code is bytes 5 to 8 and byte 8 is its low byte.
					Assert.Equal(11, sftp.Receive()[8]); // already exists
					// The same rename with flags 1 (overwrite) succeeds with status 0 and replaces
					// b.txt with a's content.
					sftp.Send(18, 2u, "/a.txt", "/b.txt", 1u);
					Assert.Equal(0, sftp.Receive()[8]);
				}
				Assert.False(File.Exists(Path.Combine(server.Root, "a.txt")));
				Assert.Equal("a", File.ReadAllText(Path.Combine(server.Root, "b.txt")));
			}
		}

		/// <summary>
		/// An "sftp" subsystem channel of SSH.NET's session, through its internal channel API, for
		/// the SFTP versions above 3 that SSH.NET's own client does not speak.
		/// </summary>
		private sealed class RawSftp : IDisposable
		{
			private readonly SshClient client;
			private readonly object channel;
			private readonly System.Reflection.MethodInfo sendData;
			private readonly List<byte> received = new List<byte>();

			public RawSftp(TestServer server)
			{
				// Reflection reaches SSH.NET's internal session, creates a session channel,
				// subscribes OnData to its DataReceived event, opens the channel and asks for the
				// "sftp" subsystem, which must be accepted.
				client = new SshClient("127.0.0.1", server.Port, "tester", "secret");
				client.Connect();
				var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
				var ssh = typeof(SshClient).Assembly;
				object session = typeof(BaseClient).GetProperty("Session", flags).GetValue(client);
				channel = ssh.GetType("Renci.SshNet.ISession").GetMethod("CreateChannelSession").Invoke(session, null);
				var channelType = ssh.GetType("Renci.SshNet.Channels.IChannel");
				var dataReceived = channelType.GetEvent("DataReceived");
				// OnData takes plain EventArgs and reads Data by reflection, so it can be bound to
				// the event's internal handler type.
				dataReceived.AddEventHandler(channel, Delegate.CreateDelegate(dataReceived.EventHandlerType, this, GetType().GetMethod(nameof(OnData), flags)));
				sendData = channelType.GetMethod("SendData", new[] { typeof(byte[]) });
				var sessionChannel = ssh.GetType("Renci.SshNet.Channels.IChannelSession");
				sessionChannel.GetMethod("Open").Invoke(channel, null);
				Assert.True((bool)sessionChannel.GetMethod("SendSubsystemRequest").Invoke(channel, new object[] { "sftp" }));
			}

			private void OnData(object sender, EventArgs e)
			{
				// Incoming data is appended under the lock, and PulseAll wakes a Receive that is
				// waiting for more bytes.
				var data = (ArraySegment<byte>)e.GetType().GetProperty("Data").GetValue(e);
				lock (received)
				{
					received.AddRange(data);
					System.Threading.Monitor.PulseAll(received);
				}
			}

			/// <summary>Sends a packet of the type with the fields, as <see cref="Wire"/> writes them.</summary>
			public void Send(byte type, params object[] fields)
			{
				byte[] body = Wire(fields);
				// Each packet is framed as a uint32 length that counts the type byte and the body,
				// then the type, then the body: Send(1, 5u) writes 00 00 00 05 01 00 00 00 05.
				sendData.Invoke(channel, new object[] { Wire((uint)body.Length + 1, type).Concat(body).ToArray() });
			}

			/// <summary>Waits for the next packet and returns it without its length.</summary>
			public byte[] Receive()
			{
				lock (received)
				{
					int length;
					// Waits until the 4-byte big-endian length and the full packet are buffered;
					// length is read only once 4 bytes are present, and each wait fails the test
					// after 10 seconds.
					while (received.Count < 4 || received.Count < 4 + (length = received[0] << 24 | received[1] << 16 | received[2] << 8 | received[3]))
						Assert.True(System.Threading.Monitor.Wait(received, TimeSpan.FromSeconds(10)));
					byte[] packet = received.Skip(4).Take(length).ToArray();
					// Removes the consumed frame so the next Receive starts at the following
					// packet.
					received.RemoveRange(0, 4 + length);
					return packet;
				}
			}

			public void Dispose()
			{
				client.Dispose();
			}
		}

		/// <summary>A provider over the local disk, in place of the server's own file system.</summary>
		private sealed class FolderProvider : Rebex.IO.FileSystem.FileSystemProvider, Rebex.IO.FileSystem.IBaseFileSystem, Rebex.IO.FileSystem.IAsyncFileSystem
		{
			/// <summary>
			/// Shared by every RecordingFileSystem this provider returns, since FileSystem makes a
			/// new one on each access.
			/// </summary>
			public readonly List<string> Opened = new List<string>();

			public string Id => "disk";

			/// <summary>
			/// The path is used directly as a local disk path.
			/// </summary>
			public bool DirectoryExists(Rebex.IO.FileSystem.VfsPath path) => Directory.Exists(path.Path);

			public jalleza.IPathFileSystem FileSystem => new RecordingFileSystem(Opened);
		}

		private sealed class RecordingFileSystem : DotNetVirtualFileSystem
		{
			private readonly List<string> opened;

			public RecordingFileSystem(List<string> opened) : base(FileShare.Read, Encoding.UTF8)
			{
				this.opened = opened;
			}

			public override jalleza.IOpenFile mfyoo(string path, jalleza.FileOpenMode mode, jalleza.zeopv access)
			{
				// Opens may come from server threads, so the list is locked before the path is
				// added and the open passed on.
				lock (opened)
					opened.Add(path);
				return base.mfyoo(path, mode, access);
			}
		}

		[Fact]
		public void UserOnAFileSystemProviderIsServedFromIt()
		{
			using (var server = new TestServer())
			{
				string folder = Path.Combine(server.Root, "provided");
				Directory.CreateDirectory(folder);
				var provider = new FolderProvider();
				server.Users.Add(new FileServerUser("tester", "secret", provider, folder));
				// A virtual root folder that does not exist is refused when the user is created,
				// naming virtualRootPath.
				var missing = Assert.Throws<ArgumentException>(() => new FileServerUser("other", "pw", provider, Path.Combine(folder, "missing")));
				Assert.Equal("virtualRootPath", missing.ParamName);

				// Without a virtual root path the user gets the provider's whole file system.
				server.Users.Add(new FileServerUser("whole", "secret", provider, null));

				server.Listen(FileServerProtocol.Sftp);
				using (var client = Connect(server))
					Upload(client, "/p.txt", "provided");
				Assert.Equal("provided", File.ReadAllText(Path.Combine(folder, "p.txt")));
				// Shows the upload went through the provider's file system, opened by the full
				// local path.
				Assert.Contains(Path.Combine(folder, "p.txt"), provider.Opened);

				using (var whole = new SftpClient("127.0.0.1", server.Port, "whole", "secret"))
				{
					whole.Connect();
					// This user sees the provider's whole file system, so the file is addressed by
					// the folder's full local path.
					Upload(whole, folder + "/w.txt", "whole");
				}
				Assert.Equal("whole", File.ReadAllText(Path.Combine(folder, "w.txt")));
			}
		}
	}
}
