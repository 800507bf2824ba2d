using System;
using System.IO;
using System.Linq;
using Rebex.Net.Servers;
using Renci.SshNet;
using Xunit;

namespace Security.Tests
{
	/// <summary>
	/// The virtual shell through SSH.NET: exec, an interactive session, SCP and the ShellCommand event.
	/// </summary>
	public class ShellTests
	{
		private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);

		private static SshClient Connect(TestServer server, string user = "tester")
		{
			var client = new SshClient("127.0.0.1", server.Port, user, "secret");
			client.ConnectionInfo.Timeout = Timeout;
			client.Connect();
			return client;
		}

		private static SshCommand Run(SshClient client, string commandLine)
		{
			SshCommand command = client.CreateCommand(commandLine);
			command.CommandTimeout = Timeout;
			command.Execute();
			return command;
		}

		private static ScpClient ConnectScp(TestServer server)
		{
			var client = new ScpClient("127.0.0.1", server.Port, "tester", "secret");
			client.ConnectionInfo.Timeout = Timeout;
			client.OperationTimeout = Timeout;
			client.Connect();
			return client;
		}

		/// <summary>
		/// Reads until the server closes the channel: SSH.NET can deadlock when a ShellStream is
		/// disposed while the server's close arrives.
		/// </summary>
		private static void AwaitClose(ShellStream shell)
		{
			while (shell.ReadLine(Timeout) != null)
			{
			}
		}

		private static string Disk(TestServer server, string path)
		{
			return File.ReadAllText(Path.Combine(server.Root, path));
		}

		/// <summary>Runs an scp end with the given input; returns its output with NUL shown as '0'.</summary>
		private static string RunScp(SshClient client, string commandLine, string input)
		{
			SshCommand command = client.CreateCommand(commandLine);
			command.CommandTimeout = Timeout;
			IAsyncResult running = command.BeginExecute();
			using (Stream stdin = command.CreateInputStream())
			{
				byte[] data = System.Text.Encoding.ASCII.GetBytes(input);
				stdin.Write(data, 0, data.Length);
			}
			command.EndExecute(running);
			return command.Result.Replace('\0', '0');
		}

		[Fact]
		public void ExecRunsCommandsAndReportsUnknownOnes()
		{
			using (var server = new TestServer().WithUser().Listen(FileServerProtocol.Shell))
			using (var client = Connect(server))
			{
				SshCommand pwd = Run(client, "pwd");
				Assert.Equal("/\n", pwd.Result);
				Assert.Equal(0, pwd.ExitStatus);

				SshCommand ls = Run(client, "mkdir d; ls");
				Assert.True(Directory.Exists(Path.Combine(server.Root, "d")));
				Assert.Equal("d\n", ls.Result);
				Assert.Equal(0, ls.ExitStatus);

				// An empty quoted argument at the end of the line counts, as it does before a space.
				Assert.Equal("a  b\na \n", Run(client, "echo a '' b; echo a ''").Result);

				SshCommand unknown = Run(client, "frobnicate x");
				Assert.Equal("-sh: Command 'frobnicate' not supported.\n", unknown.Result);
				Assert.Equal(127, unknown.ExitStatus);
			}
		}

		[Fact]
		public void InteractiveShellChangesDirectory()
		{
			using (var server = new TestServer().WithUser().Listen(FileServerProtocol.Shell))
			using (var client = Connect(server))
			{
				Directory.CreateDirectory(Path.Combine(server.Root, "sub"));
				using (ShellStream shell = client.CreateShellStream("xterm", 80, 24, 0, 0, 4096))
				{
					Assert.NotNull(shell.Expect("Welcome to", Timeout));
					Assert.NotNull(shell.Expect("tester@", Timeout));
					shell.WriteLine("cd sub");
					shell.WriteLine("pwd");
					Assert.NotNull(shell.Expect("\r\n/sub\r\n", Timeout));
				}
			}
		}

		[Fact]
		public void ScpUploadsAndDownloadsFolderRecursively()
		{
			using (var server = new TestServer().WithUser().Listen(FileServerProtocol.Shell))
			{
				string local = Path.Combine(server.Root, "..", Path.GetFileName(server.Root) + "-local");
				try
				{
					Directory.CreateDirectory(Path.Combine(local, "up", "inner"));
					File.WriteAllText(Path.Combine(local, "up", "a.txt"), "alpha");
					File.WriteAllText(Path.Combine(local, "up", "inner", "b.txt"), "beta");
					Directory.CreateDirectory(Path.Combine(server.Root, "target"));

					using (var scp = ConnectScp(server))
					{
						scp.Upload(new DirectoryInfo(Path.Combine(local, "up")), "/target");
						Assert.Equal("alpha", Disk(server, "target/a.txt"));
						Assert.Equal("beta", Disk(server, "target/inner/b.txt"));

						scp.Download("/target", new DirectoryInfo(Path.Combine(local, "down")));
						Assert.Equal("alpha", File.ReadAllText(Path.Combine(local, "down", "a.txt")));
						Assert.Equal("beta", File.ReadAllText(Path.Combine(local, "down", "inner", "b.txt")));
					}
				}
				finally
				{
					Directory.Delete(local, true);
				}
			}
		}

		[Fact]
		public void ShellCommandHandlerAnswersCustomCommand()
		{
			using (var server = new TestServer().WithUser())
			{
				server.ShellCommand += (sender, e) =>
				{
					if (e.Command == "greet")
						e.Action = (args, console) =>
						{
							console.WriteLine("hello {0} in {1}", args[0], console.CurrentPath);
							return 3;
						};
				};
				server.Listen(FileServerProtocol.Shell);
				using (var client = Connect(server))
				{
					SshCommand greet = Run(client, "greet world");
					Assert.Equal("hello world in /\n", greet.Result);
					Assert.Equal(3, greet.ExitStatus);
					Assert.Equal("/\n", Run(client, "pwd").Result);
				}
			}
		}

		[Fact]
		public void FileCommandsWorkOnTheUsersFolder()
		{
			using (var server = new TestServer().WithUser().Listen(FileServerProtocol.Shell))
			using (var client = Connect(server))
			{
				File.WriteAllText(Path.Combine(server.Root, "a.txt"), "A");
				File.WriteAllText(Path.Combine(server.Root, "b.txt"), "B");
				File.WriteAllText(Path.Combine(server.Root, "c.log"), "C");

				// A ';' right after a command ends it, and a pattern in the root lists from "/".
				string[] listed = Run(client, "pwd;ls *.txt").Result.Split('\n');
				Assert.Equal(new[] { "", "/", "a.txt", "b.txt" }, listed.OrderBy(line => line, StringComparer.Ordinal));
				Assert.StartsWith("-rw-r--r-- 1 tester users          1 ", Run(client, "dir -l c.log").Result);

				Assert.Equal(0, Run(client, "mkdir -p x/y; cp a.txt x/y; mv b.txt x/moved.txt").ExitStatus);
				Assert.Equal("A", Disk(server, "x/y/a.txt"));
				Assert.Equal("B", Disk(server, "x/moved.txt"));
				Assert.False(File.Exists(Path.Combine(server.Root, "b.txt")));

				SshCommand exists = Run(client, "cp c.log x/moved.txt");
				Assert.Equal("cp: cannot copy `/c.log': Target `/x/moved.txt' already exists\n", exists.Result);
				Assert.Equal(127, exists.ExitStatus);
				Run(client, "cp -f c.log x/moved.txt");
				Assert.Equal("C", Disk(server, "x/moved.txt"));

				SshCommand notEmpty = Run(client, "rmdir x");
				Assert.Equal(127, notEmpty.ExitStatus);
				Assert.StartsWith("rmdir: error in `rmdir': ", notEmpty.Result);
				SshCommand isDir = Run(client, "rm x");
				Assert.Equal("rm: cannot remove `/x': Is a directory\n", isDir.Result);
				Assert.Equal(1, isDir.ExitStatus);

				Assert.Equal(0, Run(client, "rm *.txt; rm -r x; rm c.log").ExitStatus);
				Assert.Empty(Directory.GetFileSystemEntries(server.Root));

				SshCommand passwd = Run(client, "passwd");
				Assert.Equal("passwd: Password changing not supported yet.\n", passwd.Result);
				Assert.Equal(127, passwd.ExitStatus);
			}
		}

		[Fact]
		public void ShellTextsComeFromSettingsAndUserShellType()
		{
			using (var server = new TestServer().WithUser())
			{
				server.Users.Add("limited", "secret", server.Root, ShellType.Empty);
				server.Settings.ShellHostName = "box";
				server.Settings.ShellName = "Box Shell";
				server.Settings.ShellPrompt = "[{USERNAME} {CURRENTPATH}]# ";
				server.Settings.ShellWelcomeMessage = "Hi there";
				server.Listen(FileServerProtocol.Shell);
				using (var client = Connect(server))
				{
					Assert.Equal("box\nBox Shell\ntester\nusers\n/ tester\n", Run(client, "hostname; uname; whoami; groups; echo $HOME $USER").Result);
					Assert.Contains("HOSTNAME=box\n", Run(client, "set").Result);
					Assert.StartsWith("Supported commands:\n", Run(client, "help").Result);
					SshCommand cd = Run(client, "cd nowhere");
					Assert.Equal("cd: No such directory.\n", cd.Result);
					Assert.Equal(1, cd.ExitStatus);

					using (ShellStream shell = client.CreateShellStream("xterm", 80, 24, 0, 0, 4096))
					{
						Assert.NotNull(shell.Expect("Hi there\r\n[tester /]# ", Timeout));
						shell.WriteLine("exit");
						Assert.NotNull(shell.Expect("Disconnecting...", Timeout));
						AwaitClose(shell);
					}
				}

				using (var client = Connect(server, "limited"))
				{
					SshCommand ls = Run(client, "ls");
					Assert.Equal("-sh: Command 'ls' not supported.\n", ls.Result);
					Assert.Equal(127, ls.ExitStatus);
					Assert.Equal(0, Run(client, "exit").ExitStatus);
				}
			}
		}

		[Fact]
		public void ScpRules()
		{
			using (var server = new TestServer().WithUser().Listen(FileServerProtocol.Scp))
			using (var client = Connect(server))
			{
				File.WriteAllText(Path.Combine(server.Root, "a.txt"), "A");
				Directory.CreateDirectory(Path.Combine(server.Root, "d"));
				File.WriteAllText(Path.Combine(server.Root, "d", "b.txt"), "B");

				// A wildcard sends the matching files of its folder, the root too, without -r.
				Assert.Equal("C0700 1 a.txt\nA0", RunScp(client, "scp -f *", "\0\0\0\0"));
				Assert.Equal("C0700 1 b.txt\nB0", RunScp(client, "scp -f /d/*.txt", "\0\0\0\0"));

				// A name from the client cannot leave the target folder.
				Assert.Equal("0\u0001scp: ../evil: Invalid file name\n", RunScp(client, "scp -t /d", "C0644 1 ../evil\n"));

				using (var scp = ConnectScp(server))
				{
					var error = Assert.Throws<Renci.SshNet.Common.ScpException>(() => scp.Download("/missing", Stream.Null));
					Assert.Equal("scp: /missing: No such file or directory", error.Message);

					// -p sends the times first (T line).
					string local = Path.Combine(server.Root, "..", Path.GetFileName(server.Root) + ".up");
					File.WriteAllText(local, "new");
					File.SetLastWriteTimeUtc(local, new DateTime(2001, 2, 3, 4, 5, 6, DateTimeKind.Utc));
					scp.Upload(new FileInfo(local), "/d/up.txt");
					File.Delete(local);
					Assert.Equal("new", Disk(server, "d/up.txt"));
					Assert.Equal(new DateTime(2001, 2, 3, 4, 5, 6, DateTimeKind.Utc), File.GetLastWriteTimeUtc(Path.Combine(server.Root, "d", "up.txt")));
				}
			}
		}

		[Fact]
		public void ShellCommandHandlerRules()
		{
			using (var server = new TestServer().WithUser())
			{
				server.Users.Add("limited", "secret", server.Root, ShellType.Empty);
				server.ShellCommand += (sender, e) =>
				{
					switch (e.Command)
					{
						case "note":
							e.WriteLine("noted {0}", e.RawArguments);
							e.ExitCode = 4;
							break;
						case "fail":
							e.Action = (args, console) => throw new InvalidOperationException("broken.");
							break;
						case "ls":
							throw new InvalidOperationException("handler fault");
						case "sh":
							e.Action = (args, console) =>
							{
								console.Write("name? ");
								string name = console.ReadLine();
								console.Write("pin? ");
								console.ReadLine(true);
								console.Write("again? ");
								console.WriteLine("bye {0} {1} {2}", name, console.HasPseudoTerminal, console.ReadLine());
								return 0;
							};
							break;
						case "lines":
							e.Action = (args, console) =>
							{
								string line;
								while ((line = console.ReadLine()) != null)
									console.WriteLine("[{0}]", line);
								return 0;
							};
							break;
					}
				};
				server.Listen(FileServerProtocol.Shell);
				using (var client = Connect(server, "limited"))
				{
					// A handler that writes answers the command with its exit code, even where the
					// user's shell type offers no commands.
					SshCommand note = Run(client, "note a  \"b c\"");
					Assert.Equal("noted a  \"b c\"\n", note.Result);
					Assert.Equal(4, note.ExitStatus);

					SshCommand fail = Run(client, "fail");
					Assert.Equal("fail: error in `fail': broken\n", fail.Result);
					Assert.Equal(127, fail.ExitStatus);
				}

				using (var client = Connect(server))
				{
					// A throwing handler leaves the command to the shell.
					File.WriteAllText(Path.Combine(server.Root, "f"), "");
					Assert.Equal("f\n", Run(client, "ls").Result);

					// Input without a terminal: a last line without its newline comes once, and a
					// character outside the basic plane arrives whole.
					SshCommand lines = client.CreateCommand("lines");
					lines.CommandTimeout = Timeout;
					IAsyncResult running = lines.BeginExecute();
					using (Stream stdin = lines.CreateInputStream())
					{
						byte[] data = System.Text.Encoding.UTF8.GetBytes("a\U0001F600\nb");
						stdin.Write(data, 0, data.Length);
					}
					lines.EndExecute(running);
					Assert.Equal("[a\U0001F600]\n[b]\n", lines.Result);

					// "sh" takes over the whole interactive session; Up recalls the name, not the
					// masked pin.
					using (ShellStream shell = client.CreateShellStream("xterm", 80, 24, 0, 0, 4096))
					{
						Assert.NotNull(shell.Expect("name? ", Timeout));
						shell.WriteLine("joe");
						Assert.NotNull(shell.Expect("pin? ", Timeout));
						shell.WriteLine("1234");
						Assert.NotNull(shell.Expect("again? ", Timeout));
						shell.Write("\u001b[A\r");
						string shown = shell.Expect("bye joe True joe", Timeout);
						Assert.NotNull(shown);
						Assert.DoesNotContain("1234", shown);
						AwaitClose(shell);
					}
				}
			}
		}
	}
}
