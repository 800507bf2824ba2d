/*
 * Splits, joins and normalizes path strings under a separator scheme fixed at construction: a main
 * and an alternate directory separator, a volume separator, a set of invalid characters and three
 * flags. lfxtf is the main routine. It rejects invalid characters through hpejh and detects roots
 * through IsRooted. It then splits both inputs on either separator, resolves "." and "..", and
 * joins the result with yxbdk.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.IO;
using System.Runtime.CompilerServices;
using Rebex;
using Rebex.IO;

namespace jalleza
{
    internal class PathHelper
    {
        /// <summary>
        /// Kept by reference from the constructor; ejnno returns this same array, so a caller's
        /// changes to it affect later hpejh checks.
        /// </summary>
        private readonly char[] invalidPathChars;
        /// <summary>
        /// Holds both separators, so every split and separator search accepts either kind in the
        /// input.
        /// </summary>
        private readonly char[] trimChars;

        public PathHelper(char directorySeparatorChar, char altDirectorySeparatorChar, char volumeSeparatorChar, bool caseSensitive, bool supportsFileSync, char[] invalidPathChars, bool allowBackslashInFileName)
        {
            yxbdk = directorySeparatorChar;
            zbsie = altDirectorySeparatorChar;
            VolumeSeparatorChar = volumeSeparatorChar;
            yfxoj = caseSensitive;
            ckzpq = supportsFileSync;
            vfuox = allowBackslashInFileName;
            this.invalidPathChars = invalidPathChars;
            // Built after yxbdk and zbsie are assigned, since it reads them.
            this.trimChars = new char[] { yxbdk, zbsie };
        }

        public char yxbdk { get; private set; }
        public char zbsie { get; private set; }
        public char VolumeSeparatorChar { get; private set; }
        public bool yfxoj { get; private set; }
        public bool ckzpq { get; private set; }
        public bool vfuox { get; private set; }

        public char[] ejnno()
        {
            return invalidPathChars;
        }

        public bool hpejh(string path)
        {
            if (path == null)
                throw new ArgumentNullException("path");

            // Any single invalid character makes the whole path invalid; an empty set never
            // matches.
            if (path.IndexOfAny(invalidPathChars) >= 0)
                return true;

            return false;
        }

        public bool IsRooted(string path)
        {
            if (path == null)
                return false;

            if (path.Length == 0)
                return false;

            // A leading separator of either kind makes the path rooted.
            if (path[0] == yxbdk || path[0] == zbsie)
                return true;

            // The volume check is skipped when the volume separator equals a directory separator,
            // since it would then match any path holding a separator; otherwise it may appear
            // anywhere, so "C:x" counts as rooted.
            if (VolumeSeparatorChar != yxbdk && VolumeSeparatorChar != zbsie)
            {
                if (path.IndexOf(VolumeSeparatorChar) >= 0)
                    return true;
            }

            return false;
        }

        public string nltae(string path)
        {
            if (path == null)
                throw new ArgumentNullException("path");

            // For example, "a/b" gives "b", "a/b/" gives "." and "b" gives "b".
            int sepIndex = path.LastIndexOfAny(trimChars);
            if (sepIndex < 0)
                return path;

            sepIndex++;
            if (sepIndex == path.Length)
                return ".";

            return path.Substring(sepIndex);
        }

        public string lfxtf(string path, string relativePath)
        {
            if (path == null)
                throw new ArgumentNullException("path");
            if (relativePath == null)
                throw new ArgumentNullException("relativePath");

            if (hpejh(path))
                throw new FileSystemOperationException(heexm.puflz, "Path contains invalid characters.");
            if (hpejh(relativePath))
                throw new FileSystemOperationException(heexm.puflz, "Path contains invalid characters.");

            List<string> names = new List<string>(8);
            string rootPrefix;
            string rootPath;
            bool assertParse;

            // A rooted relativePath replaces path entirely; setting relativePath to null stops it
            // from being appended again below.
            if (IsRooted(relativePath))
            {
                int sepIndex = relativePath.IndexOfAny(trimChars);
                // A rooted path needs a separator after its prefix, so "C:x" is rejected here.
                if (sepIndex < 0)
                    throw new FileSystemOperationException(heexm.puflz, "Invalid relative path.");

                rootPrefix = relativePath.Substring(0, sepIndex);
                path = relativePath.Substring(sepIndex + 1);
                relativePath = null;

                // The prefix is "" for a path starting with a separator, which makes the final
                // join restore that leading separator.
                names.Add(rootPrefix);
                assertParse = true;
            }
            else if (IsRooted(path))
            {
                int sepIndex = path.IndexOfAny(trimChars);
                if (sepIndex < 0)
                    throw new FileSystemOperationException(heexm.puflz);

                rootPrefix = path.Substring(0, sepIndex);
                rootPath = path.Substring(sepIndex + 1);

                names.Add(rootPrefix);

                path = rootPath;
                assertParse = true;
            }
            else
            {
                assertParse = false;
            }

            // Doubled or trailing separators yield empty segments, which the loop below drops.
            if (path.Length > 0)
                names.AddRange(path.Split(trimChars));

            if (relativePath != null)
            {
                if (relativePath.Length > 0)
                    names.AddRange(relativePath.Split(trimChars));
            }

            // The loop starts past the root prefix, so the empty prefix of a path like "/" is not
            // dropped as an empty segment.
            for (int i = assertParse ? 1 : 0; i < names.Count; i++)
            {
                string name = names[i];

                if ((name != null && name.Length == 0) || name == ".")
                {
                    names.RemoveAt(i);
                    i--;
                    continue;
                }

                if (name == "..")
                {
                    // A ".." at the first position after the root, or first of all when unrooted,
                    // cannot go higher and is dropped, so "/../a" gives "/a".
                    if (i <= (assertParse ? 1 : 0))
                    {
                        names.RemoveAt(i);
                        i--;
                        continue;
                    }

                    // For path "/a/b" and relativePath "../c", names is "", a, b, .., c; at i = 3
                    // this drops b and .., leaving "", a, c, which joins to "/a/c".
                    names.RemoveRange(i - 1, 2);
                    i -= 2;
                }
            }

            if (names.Count == 0)
                return "";

            // Only the root prefix is left: an empty name after it makes the join end with a
            // separator, so "/" stays "/" and "C:" becomes "C:".
            if (names.Count == 1 && assertParse)
                names.Add("");

            return string.Join(yxbdk.ToString(), names.ToArray());
        }

        public string gqcji(string path)
        {
            // When both separators are the same character there is nothing to replace.
            if (yxbdk != zbsie)
            {
                path = path.Replace(zbsie, yxbdk);
            }

            return path;
        }
    }
}
