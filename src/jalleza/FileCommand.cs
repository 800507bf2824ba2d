/*
 * Runs a small set of shell file commands (ls/dir, rm, mv, cp, mkdir, rmdir, passwd) against the
 * shell's IPathFileSystem, using the command name and parsed command line given to the
 * constructor. kecpr sends control to one handler chosen by the name. Handlers report failure by
 * setting the shared error and exit fields or by throwing, and kecpr turns both into one printed
 * message and an exit code. Path operands are resolved against the shell's working directory.
 * SplitLast splits off a last segment containing * or ? so it can be expanded through a directory
 * enumeration. rm, and mv/cp with --force over an existing target, share the recursive RemoveFile.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Rebex.IO;

namespace jalleza
{
    internal class FileCommand : ProcessBase
    {
        private readonly ShellContext shell;
        /// <summary>
        /// Command name as typed; it selects the handler in kecpr and prefixes every printed
        /// message.
        /// </summary>
        private readonly string tarstore;
        private readonly CommandLine args;
        private readonly dhctl home;
        private readonly string cwd;
        private readonly IPathFileSystem fs;
        private readonly PathHelper pp;
        /// <summary>
        /// Message for the user; when it is non-null after the handler returns, kecpr prints it
        /// after the command name.
        /// </summary>
        private string error;
        /// <summary>
        /// Exit status handed to vowlf; it stays 0 on success, and kecpr raises it to 127 when a
        /// message is set but no handler chose a code.
        /// </summary>
        private int exit;

        public FileCommand(ShellContext shell, string command, CommandLine arguments)
            : base(shell)
        {
            this.shell = shell;
            this.tarstore = command;
            this.args = arguments;
            this.home = shell.tzzya;
            this.cwd = shell.bkkra;
            this.fs = shell.jfesr;
            this.pp = fs.gmlde();
            // Holds one character when both values are equal, otherwise both, so trimming and
            // searching below treat either character as a path separator.
            this.slash_chars = pp.yxbdk == pp.zbsie ? new char[]{ pp.yxbdk } : new char[]{ pp.yxbdk, pp.zbsie };
        }

        /// <summary>
        /// A command name that is not in the switch does nothing and ends with exit 0.
        /// </summary>
        protected override void kecpr()
        {
            try
            {
                switch (tarstore)
                {
                    case "ls":
                    case "dir":
                        FileList();
                        break;
                    case "rm":
                        FileDelete();
                        break;
                    case "mv":
                        FileMove();
                        break;
                    case "cp":
                        FileCopy();
                        break;
                    case "mkdir":
                        FileMakeDir();
                        break;
                    case "rmdir":
                        FileRemoveDir();
                        break;
                    case "passwd":
                        FilePasswd();
                        break;
                }
            }
            catch (Exception x)
            {
                // Trailing spaces, newlines and periods are stripped so the message reads as one
                // clause after the prefix.
                error = "error in `" + tarstore + "': " + x.Message.TrimEnd(' ', '\n', '.');
                exit = 127;
            }

            if (error != null)
            {
                WriteLine("{0}: {1}", new object[] { tarstore, error });
                // The same-file and into-itself checks, CheckMove and FilePasswd set only the
                // message, so they end with 127 here; handlers that set 1 keep it.
                if (exit == 0)
                    exit = 127;
            }

            // Reached on every path, since handler exceptions are caught above.
            vowlf(exit);
        }

        private void FilePasswd()
        {
            error = "Password changing not supported yet.";
        }

        private void FileMakeDir()
        {
            // -p and --parents are looked up among the option names and both create missing
            // parents.
            bool p_option = args.giqnc.Contains("p") || args.giqnc.Contains("parents");
            foreach (string arg in args.jahtp)
            {
                string norm = pp.lfxtf(cwd, arg);
                norm = norm.TrimEnd(slash_chars);
                // A path made only of separators trims to empty and is skipped without an error.
                if (norm.Length == 0)
                    continue;
                if (!p_option)
                {
                    // Without -p the creation is not wrapped in MkDir, so any exception reaches
                    // kecpr and stops the remaining operands.
                    fs.qfjex(norm);
                    continue;
                }

                // Each separator after index 0 marks a parent prefix to create if missing;
                // starting the search at pos + 1 skips a leading root separator. For /a/b/c the
                // prefixes /a and /a/b are checked, then /a/b/c itself is created.
                int pos = 0;
                while (true)
                {
                    pos = norm.IndexOfAny(slash_chars, pos + 1);
                    if (pos == -1)
                    {
                        MkDir(norm);
                        break;
                    }

                    string n = norm.Substring(0, pos);
                    if (fs.ywyuo(n) == null)
                        MkDir(n);
                }
            }
        }

        /// <summary>
        /// Creates one directory, swallowing only the FileSystemOperationException whose code
        /// equals heexm.xynza; any other failure is rethrown to kecpr.
        /// </summary>
        private void MkDir(string path)
        {
            try
            {
                fs.qfjex(path);
            }
            catch (FileSystemOperationException x)
            {
                if (x.zxvlx != heexm.xynza)
                    throw;
            }
        }

        /// <summary>
        /// Removes each operand in order with no type check; the first exception aborts the rest
        /// and is reported by kecpr.
        /// </summary>
        private void FileRemoveDir()
        {
            foreach (string arg in args.jahtp)
            {
                string dst = pp.lfxtf(cwd, arg);
                fs.xycau(dst);
            }
        }

        private void FileCopy()
        {
            FileMove_Or_Copy(false);
        }

        private void FileMove()
        {
            FileMove_Or_Copy(true);
        }

        /// <summary>
        /// Shared by mv and cp. The operand list is changed here: the target is removed from it
        /// before the remaining entries are treated as sources.
        /// </summary>
        private void FileMove_Or_Copy(bool move)
        {
            int num_operands = args.jahtp.Count;
            if (num_operands < 2)
            {
                error = "missing operand";
                exit = 1;
                return;
            }

            string action = move ? "move" : "copy";
            string dst = args.ofyan("target-directory");

            // With -t the option's value is not used; the first operand becomes the target, so cp
            // -t d a b copies a and b into d. Giving both -t and --target-directory is rejected.
            if (args.ofyan("t") != null)
            {
                if (dst != null)
                {
                    error = "duplicate target";
                    exit = 1;
                    return;
                }

                dst = args.jahtp[0];
                args.jahtp.RemoveAt(0);
            }

            // Otherwise the last operand is the target, so cp a b c copies a and b into c.
            if (dst == null)
            {
                int idx = args.jahtp.Count - 1;
                dst = args.jahtp[idx];
                args.jahtp.RemoveAt(idx);
            }

            bool verboze = args.ofyan("v") != null || args.ofyan("verbose") != null;
            bool force = args.ofyan("f") != null || args.ofyan("force") != null;
            bool interactive = args.ofyan("i") != null || args.ofyan("interactive") != null;
            // The unresolved target text is kept for messages that quote what the user typed.
            string print_dst = dst;
            dst = pp.lfxtf(cwd, dst);
            FileSystemItemInfo dst_info = fs.ywyuo(dst);
            // Several sources need an existing directory target. With one source, an existing
            // directory, an existing file or a missing target is accepted, and any other existing
            // item type is rejected by name.
            if (args.jahtp.Count > 1)
            {
                if (dst_info == null || dst_info.mkfgb != ItemType.Directory)
                {
                    error = apdrl.esukn(
                        "cannot {0}: Target `{1}' is not a directory",
                        action, dst);
                    exit = 1;
                    return;
                }
            }
            else if (dst_info != null && dst_info.mkfgb == ItemType.Directory)
            {
                // ok
            }
            else if (dst_info != null && dst_info.mkfgb != ItemType.File)
            {
                error = apdrl.vhwvm("cannot {0}: Target `{1}' is {2}",
                    action, dst, dst_info.mkfgb.ToString().ToLower(CultureInfo.InvariantCulture));
                exit = 1;
                return;
            }

            // Sources are handled in order and the loop stops at the first failure, so earlier
            // sources stay copied or moved. dst_info is looked up once before the loop.
            foreach (string arg in args.jahtp)
            {
                string src = pp.lfxtf(cwd, arg);

                FileSystemItemInfo src_info = fs.ywyuo(src);
                if (src_info == null)
                {
                    error = apdrl.esukn(
                        "cannot {0} `{1}': No such file or directory",
                        action, src);
                    exit = 1;
                    return;
                }

                string target = dst;

                // A directory source goes inside an existing directory target under its own name;
                // when the target is missing, the target path itself becomes the new directory.
                if (src_info.mkfgb == ItemType.Directory)
                {
                    if (dst_info != null)
                    {
                        if (dst_info.mkfgb != ItemType.Directory)
                        {
                            error = apdrl.esukn("cannot {0} `{1}': Target is a file",
                                action, src);
                            exit = 1;
                            return;
                        }

                        target = pp.lfxtf(dst, src_info.azxnf);
                    }

                    // Resolved path strings are compared exactly. This message sets no exit code,
                    // so kecpr reports 127.
                    if (src == target || (src == dst))
                    {
                        error = apdrl.vhwvm(
                            "cannot {0} a directory `{1}' into itself `{2}'",
                            action, arg, print_dst);
                        return;
                    }
                }
                else if (src_info.mkfgb != ItemType.File)
                {
                    error = apdrl.vhwvm("cannot {0} `{1}': Is {2}",
                        action, src, src_info.mkfgb.ToString().ToLower(CultureInfo.InvariantCulture));
                    exit = 1;
                    return;
                }
                else if (dst_info != null && dst_info.mkfgb == ItemType.Directory)
                {
                    target = pp.lfxtf(dst, src_info.azxnf);
                }

                if (src == target)
                {
                    // The format uses only arguments 1 and 2, so the action word does not appear
                    // in this message.
                    error = apdrl.vhwvm("`{1}' and `{2}' are the same file", action, arg, print_dst);
                    return;
                }

                if (!CheckMove(action, src, target, verboze, force, interactive))
                    return;

                // tgztt runs for cp and jtpfq for mv, both given the resolved source and the final
                // target path.
                if (!move)
                    fs.tgztt(src, target);
                else
                    fs.jtpfq(src, target);

                if (verboze)
                    WriteLine(apdrl.vhwvm("`{1}' -> `{2}'", action, src, target), new object[0]);
            }
        }

        /// <summary>
        /// Returns true when nothing exists at dst. An existing target is refused unless -f is
        /// given without -i, so -i refuses rather than prompts. With -f alone the existing item,
        /// even a whole directory tree, is removed through RemoveFile with recursion on before the
        /// copy or move.
        /// </summary>
        private bool CheckMove(string action, string src, string dst, bool verbose, bool force, bool interactive)
        {
            FileSystemItemInfo dst_info = fs.ywyuo(dst);
            if (dst_info == null)
                return true;

            if (interactive || !force)
            {
                error = apdrl.vhwvm("cannot {0} `{1}': Target `{2}' already exists",
                    action, src, dst);
                return false;
            }

            return RemoveFile(dst, dst_info, verbose, true, true);
        }

        /// <summary>
        /// -v, -f and -r/-R/--recursive are read as flags. Each operand is resolved and removed in
        /// order, and the first failure sets exit 1 and leaves later operands untouched.
        /// </summary>
        private void FileDelete()
        {
            string verbose_option = args.ofyan("v");
            bool verbose = verbose_option != null || args.ofyan("verbose") != null;
            bool force = args.ofyan("f") != null || args.ofyan("force") != null;
            bool recursive = args.ofyan("r") != null || args.ofyan("R") != null || args.ofyan("recursive") != null;

            if (args.jahtp.Count == 0)
            {
                error = "missing operand";
                exit = 1;
                return;
            }

            foreach (string arg in args.jahtp)
            {
                string path = pp.lfxtf(cwd, arg);
                if (!RemoveFile(path, null, verbose, force, recursive))
                {
                    exit = 1;
                    return;
                }
            }
        }

        /// <summary>
        /// Removes one path, which may end in a wildcard pattern, and returns false after setting
        /// error. item, when given, is the already known info for path and saves a lookup. A
        /// directory is emptied through a recursive call on its own path plus a separator and *,
        /// which sends its contents through the wildcard branch before the directory itself is
        /// removed.
        /// </summary>
        private bool RemoveFile(string path, FileSystemItemInfo item, bool verbose, bool force, bool recursive)
        {
            string last;

            path = SplitLast(path, out last);
            if (last != null)
            {
                FileSystemItemInfo folder_item = null;
                wrrok en = fs.fpkzo(path, last);
                try
                {
                    while (true)
                    {
                        FileSystemItemInfo child = en.zvteo();
                        if (child == null)
                            break;

                        string child_name = child.azxnf;
                        if (child_name == ".")
                            continue;
                        if (child_name == "..")
                            continue;

                        // Without recursion, matched directories are skipped and only the first is
                        // remembered, so matching files still get removed before that directory is
                        // reported.
                        if (!recursive && child.mkfgb == ItemType.Directory)
                        {
                            if (folder_item == null)
                                folder_item = child;
                            continue;
                        }

                        string child_path = pp.lfxtf(path, child_name);
                        if (!RemoveFile(child_path, child, verbose, force, recursive))
                            return false;
                    }
                }
                finally
                {
                    // Sits in finally so it runs on every exit from the loop, including the early
                    // false return and exceptions.
                    en.mubei(true);
                }

                // For recursive removal, or when no directory matched, the wildcard is done.
                // Otherwise the remembered directory falls through to the checks below, where the
                // Directory case without recursion reports it and returns false.
                if (recursive || folder_item == null)
                    return true;

                path = pp.lfxtf(path, "../" + folder_item.azxnf);
                item = folder_item;
            }

            if (item == null)
                item = fs.ywyuo(path);
            if (item == null)
            {
                error = "cannot remove `" + path + "': No such file or directory";
                return false;
            }

            // Items with the reparse-point or read-only attribute are refused before any deletion;
            // inside a recursive removal this refusal stops the whole operation.
            if ((item.pfbdi & FileItemAttributes.vnkyh) != 0)
            {
                error = "cannot remove `" + path + "': Is a reparse point";
                return false;
            }

            if ((item.pfbdi & FileItemAttributes.lttyr) != 0)
            {
                error = "cannot remove `" + path + "': Is read-only";
                return false;
            }

            switch (item.mkfgb)
            {
                case ItemType.File:
                    fs.wpuec(path);
                    if (verbose)
                        WriteLine("removed `" + path + "'", new object[0]);
                    break;

                case ItemType.Directory:
                    if (!recursive)
                    {
                        error = "cannot remove `" + path + "': Is a directory";
                        return false;
                    }

                    // For a directory /x/y this builds /x/y, a separator and *, so the recursive
                    // call enumerates its contents; the directory is removed only after they are
                    // gone.
                    string dir_path = pp.lfxtf(path, "");
                    dir_path += pp.yxbdk + "*";
                    if (!RemoveFile(dir_path, null, verbose, force, recursive))
                        return false;

                    fs.xycau(path);
                    if (verbose)
                        WriteLine("removed `" + path + "'", new object[0]);
                    break;

                default:
                    error = "cannot remove `" + path + "': Is " + item.mkfgb.ToString().ToLower(CultureInfo.InvariantCulture);
                    return false;
            }

            return true;
        }

        private static readonly char[] wildcards = new char[] { '*', '?' };
        private readonly char[] slash_chars;

        private string SplitLast(string path, out string last)
        {
            int last_idx = path.LastIndexOfAny(slash_chars);
            if (path.IndexOfAny(wildcards, last_idx + 1) <= last_idx)
            {
                last = null;
                return path;
            }

            last = path.Substring(last_idx + 1);
            // A pattern in the root keeps the root separator as its folder.
            path = path.Substring(0, last_idx == 0 ? 1 : last_idx);
            return path;
        }

        private void FileList()
        {
            string client;
            shell.yjwfr.TryGetValue("SSH_CLIENT", out client);
            // Passed to the line formatter; it is set when the SSH_CLIENT variable starts with
            // WinSCP.
            bool winscp = client != null && client.StartsWith("WinSCP");

            // 0 lists names only, 1 is -l, and 2 is --full-time, which wins when both are given.
            int format = 0;
            if (args.ofyan("full-time") != null)
                format = 2;
            else if (args.ofyan("l") != null)
                format = 1;

            IEnumerable<string> items;
            // With no operands the working directory is listed.
            if (args.jahtp.Count == 0)
                items = new string[] { cwd };
            else
                items = args.jahtp;

            // One timestamp is taken for all lines, so every entry is formatted against the same
            // current time.
            DateTime now = DateTime.Now;
            StringBuilder buf = new StringBuilder();
            foreach (string arg in items)
            {
                string path = pp.lfxtf(cwd, arg);
                string last;
                path = SplitLast(path, out last);

                FileSystemItemInfo folder_item;
                if (last == null)
                {
                    folder_item = fs.ywyuo(path);
                    // A missing operand is skipped silently, with no message and no exit code.
                    if (folder_item == null)
                        continue;

                    // A non-directory is printed as one line, while a directory is listed by
                    // enumerating * inside it.
                    if (folder_item.mkfgb != ItemType.Directory)
                    {
                        buf.Length = 0;
                        PathUtil.kdpnl(buf, folder_item, now, winscp, home, format);
                        buf.Append('\n');
                        Write(buf.ToString(), new object[0]);
                        continue;
                    }

                    last = "*";
                }

                wrrok en = fs.fpkzo(path, last);
                try
                {
                    while (true)
                    {
                        FileSystemItemInfo child = en.zvteo();
                        if (child == null)
                            break;

                        // Only the short format hides . and ..; the long formats list them.
                        if (format == 0)
                        {
                            string n = child.azxnf;
                            if (n == ".")
                                continue;
                            if (n == "..")
                                continue;
                        }

                        // The builder is shared, so it is cleared before each line, and each line
                        // is written as soon as it is built.
                        buf.Length = 0;
                        PathUtil.kdpnl(buf, child, now, winscp, home, format);
                        buf.Append('\n');
                        Write(buf.ToString(), new object[0]);
                    }
                }
                finally
                {
                    en.mubei(true);
                }
            }
        }
    }
}
