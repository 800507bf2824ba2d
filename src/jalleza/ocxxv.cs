/*
 * Represents a path value that is compared, hashed and prefix-tested case-insensitively on its
 * normalized text carsb, while also keeping the text it was built from (qbncw) and an absolute
 * form (typzl). Any string converts to it implicitly; the empty string gives the special empty
 * path (wxgmm), for which most queries return empty results or the value itself rather than
 * throwing. Parsing, normalization and joining are delegated to hrjln, and the segment list from
 * fxyae is cached on first use. Static helpers join parts through hrjln and cast the resulting
 * string back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rebex.IO.FileSystem;

namespace jalleza
{
    internal sealed class ocxxv : IEquatable<ocxxv>, IEnumerable<string>, System.Collections.IEnumerable
    {
        public const char gkarl = '/';
        public const char sokwj = ':';
        public const char wcsat = '.';
        private const string RootExtensionMessage = "Could not add extension to the root path.";
        public const string zvlpk = "Invalid Path - ";
        private static readonly string[] EmptySegments = new string[0];
        /// <summary>
        /// Filled lazily by fxyae; null until the first segment request.
        /// </summary>
        private string[] cachedSegments;
        private readonly bool isRoot;
        private readonly string originalPath;
        private readonly string absolutePath;
        private readonly NodePath associatedNodePath;
        private static readonly IEqualityComparer<ocxxv> PathComparerInstance = new ocxxv.PathComparer();
        /// <summary>
        /// Shared empty-path instance, also returned by jxooy for root and by moety for the empty
        /// path.
        /// </summary>
        public static ocxxv tvrbr = new ocxxv(string.Empty);

        /// <summary>
        /// Forwards to a static setting on hrjln, so it is process-wide state rather than per
        /// instance.
        /// </summary>
        public static bool fbcnb
        {
            get
            {
                return hrjln.olwbo;
            }
            set
            {
                hrjln.olwbo = value;
            }
        }

        public bool wxgmm { get; private set; }

        /// <summary>
        /// Equality and hash codes are computed from this text, so it must not change while the
        /// path is a key in a hashed collection.
        /// </summary>
        public string carsb { get; set; }

        public string bwsef
        {
            get
            {
                if (!wxgmm)
                    return hrjln.gprrf(carsb);
                return string.Empty;
            }
        }

        public bool xftzv
        {
            get
            {
                return isRoot;
            }
        }

        public string typzl
        {
            get
            {
                return absolutePath;
            }
        }

        public string qbncw
        {
            get
            {
                return originalPath;
            }
        }

        /// <summary>
        /// Last parsed segment; root reports "/" and a path with no segments reports empty.
        /// </summary>
        public string vkpva
        {
            get
            {
                if (wxgmm)
                    return string.Empty;
                if (xftzv)
                    return "/";
                string[] strArray = fxyae();
                if (strArray.Length > 0)
                    return strArray[strArray.Length - 1];
                return string.Empty;
            }
        }

        /// <summary>
        /// Takes hrjln.xguhw of the normalized text and maps the sentinel string it can return to
        /// empty, comparing case-insensitively.
        /// </summary>
        public string palpv
        {
            get
            {
                if (wxgmm)
                    return string.Empty;
                if (xftzv)
                    return "/";
                string str = hrjln.xguhw(carsb);
                if (str.Equals("*______EOF______*", StringComparison.OrdinalIgnoreCase))
                    return string.Empty;
                return str;
            }
        }

        /// <summary>
        /// Rebuilds a path from bwsef with the ':' separator appended, normalized through
        /// hrjln.wqwih; the empty path yields tvrbr.
        /// </summary>
        public ocxxv moety
        {
            get
            {
                if (!wxgmm)
                    return (ocxxv)hrjln.wqwih(bwsef + ":");
                return ocxxv.tvrbr;
            }
        }

        public bool jagvq
        {
            get
            {
                return !string.IsNullOrEmpty(podxy);
            }
        }

        public IEnumerable<string> colwc
        {
            get
            {
                return fxyae();
            }
        }

        /// <summary>
        /// Root and the empty path both give the empty path here rather than a parent.
        /// </summary>
        public ocxxv jxooy
        {
            get
            {
                if (wxgmm || hrjln.zpltg(carsb))
                    return ocxxv.tvrbr;
                return (ocxxv)hrjln.ekmvc(carsb);
            }
        }

        public string podxy
        {
            get
            {
                if (!wxgmm)
                    return hrjln.reoez(carsb);
                return string.Empty;
            }
        }

        public static IEqualityComparer<ocxxv> znwtk
        {
            get
            {
                return PathComparerInstance;
            }
        }

        public static char[] bciar
        {
            get
            {
                return hrjln.okbdk;
            }
        }

        /// <summary>
        /// Zero-based index into the parsed segments; an out-of-range index throws from the array
        /// access.
        /// </summary>
        public string this[int index]
        {
            get
            {
                return fxyae()[index];
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IEnumerator<string> GetEnumerator()
        {
            return ((IEnumerable<string>)fxyae()).GetEnumerator();
        }

        /// <summary>
        /// Ordinal, case-insensitive comparison of the normalized text, so "A/b" and "a/B" are
        /// equal; GetHashCode uses the same rule.
        /// </summary>
        public bool Equals(ocxxv other)
        {
            if (other != null)
                return other.carsb.Equals(carsb, StringComparison.OrdinalIgnoreCase);
            return false;
        }

        public int aeipe()
        {
            if (!wxgmm)
                return fxyae().Length;
            return 0;
        }

        /// <summary>
        /// Returns the path made of the first subPathIndex + 1 segments by cutting carsb after
        /// their summed lengths plus one separator between each pair: if the segments are a, bc, d,
        /// index 1 takes 1 + 2 + 1 = 4 characters. The last index returns this; the empty path
        /// accepts only 0, and any other index outside 0..count-1 throws.
        /// </summary>
        public ocxxv wggzy(int subPathIndex)
        {
            if (wxgmm && subPathIndex == 0)
                return this;
            int length = aeipe() - 1;
            if (subPathIndex < 0 || subPathIndex > length)
                throw new ArgumentOutOfRangeException(nameof(subPathIndex));
            if (subPathIndex == length)
                return this;
            int num1 = subPathIndex + 1;
            string[] strArray = fxyae();
            int length1 = num1 - 1;
            for (int index = 0; index < num1; ++index)
                length1 += strArray[index].Length;
            return (ocxxv)carsb.Substring(0, length1);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (this == obj)
                return true;
            if (obj.GetType() == this.GetType())
                return this.Equals((ocxxv)obj);
            return false;
        }

        /// <summary>
        /// Uses the same case-insensitive comparer as Equals(ocxxv), so equal paths hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(carsb);
        }

        /// <summary>
        /// The empty path ignores the part and returns itself; otherwise a null or empty part
        /// throws before hrjln.hvekk joins it.
        /// </summary>
        public ocxxv kxmnv(string pathPart)
        {
            if (wxgmm)
                return this;
            if (string.IsNullOrEmpty(pathPart))
                throw new ArgumentException(nameof(pathPart));
            return (ocxxv)hrjln.hvekk(carsb, pathPart);
        }

        /// <summary>
        /// Adds a leading dot when one is missing and drops one trailing dot from
        /// hrjln.ihrvn(carsb), so if that gives "name." then "txt" yields "name.txt" rather than
        /// "name..txt".
        /// </summary>
        public ocxxv okidc(string extension)
        {
            if (wxgmm)
                return this;
            // Checked before the extension argument, so root throws even when the extension is
            // empty.
            if (isRoot)
                throw new NodePathException(RootExtensionMessage);
            if (string.IsNullOrEmpty(extension))
                throw new ArgumentException(nameof(extension));
            string str = extension;
            if (str[0] != '.')
                str = "." + str;
            string path = hrjln.ihrvn(carsb);
            if (path[path.Length - 1] == '.')
                path = path.Substring(0, path.Length - 1);
            return (ocxxv)(path + str);
        }

        /// <summary>
        /// Passes the result of julgn to okidc, so okidc's empty-path and root rules apply to that
        /// result.
        /// </summary>
        public ocxxv yvnfm(string extension)
        {
            return julgn().okidc(extension);
        }

        /// <summary>
        /// Only a non-root path that reports an extension is rebuilt, from hrjln.ekmvc normalized
        /// by wqwih followed by hrjln.xguhw; otherwise the same instance comes back.
        /// </summary>
        public ocxxv julgn()
        {
            if (jagvq && !hrjln.zpltg(carsb))
                return (ocxxv)(hrjln.wqwih(hrjln.ekmvc(carsb)) + hrjln.xguhw(carsb));
            return this;
        }

        /// <summary>
        /// Built from the original text, not carsb; the constructor calls it to seed typzl.
        /// </summary>
        public string xdghm()
        {
            if (wxgmm)
                return string.Empty;
            return "/" + hrjln.nvatn(originalPath);
        }

        /// <summary>
        /// Plain case-insensitive string prefix on the normalized text, comparing characters rather
        /// than segments. An empty other path matches only an empty path, and an empty path never
        /// starts with a non-empty one.
        /// </summary>
        public bool ufafq(ocxxv otherPath)
        {
            if (otherPath == null)
                throw new ArgumentNullException(nameof(otherPath));
            if (otherPath.wxgmm)
                return wxgmm;
            if (wxgmm)
                return false;
            return carsb.StartsWith(otherPath.carsb, StringComparison.OrdinalIgnoreCase);
        }

        public static bool operator ==(ocxxv left, ocxxv right)
        {
            return object.Equals(left, right);
        }

        public static bool operator !=(ocxxv left, ocxxv right)
        {
            return !object.Equals(left, right);
        }

        public override string ToString()
        {
            return qbncw;
        }

        public static explicit operator string(ocxxv path)
        {
            return path.qbncw;
        }

        public static implicit operator ocxxv(string path)
        {
            return new ocxxv(path);
        }

        public static ocxxv ancdr(params string[] parts)
        {
            return (ocxxv)hrjln.bnltr(parts);
        }

        public static ocxxv qujcl(ocxxv basePath, params string[] parts)
        {
            return (ocxxv)hrjln.bnltr(xanpa.qvasg<string>(parts, basePath.qbncw).ToArray<string>());
        }

        public static ocxxv bahms(string basePath, params string[] parts)
        {
            return (ocxxv)hrjln.vogba(xanpa.qvasg<string>(parts, basePath).ToArray<string>());
        }

        public static ocxxv rkmik(string first, string second, string third)
        {
            return (ocxxv)hrjln.bpkdr(first, second, third);
        }

        public static ocxxv mexzo(string first, string second)
        {
            return (ocxxv)hrjln.hvwxu(first, second);
        }

        public static ocxxv tyjdf(string first, string second, NodePath nodePath)
        {
            return new ocxxv(hrjln.hvwxu(first, second), nodePath);
        }

        public NodePath hyykl()
        {
            return associatedNodePath;
        }

        /// <summary>
        /// Treats null like the empty path.
        /// </summary>
        public static bool avrhm(ocxxv path)
        {
            if (!(path == null))
                return path.wxgmm;
            return true;
        }

        /// <summary>
        /// Parses once and publishes with CompareExchange so only the first array computed is
        /// stored; a thread that loses the race still returns its own array. When the parse
        /// result's ljzfm flag is set, the shared empty array is used. The array is returned
        /// directly, so callers must not modify it.
        /// </summary>
        internal string[] fxyae()
        {
            string[] segments = cachedSegments;
            if (segments == null)
            {
                holxl<string> parsed = hrjln.nbxvx(carsb);
                segments = !parsed.ljzfm ? parsed.rbpmn() : EmptySegments;
                System.Threading.Interlocked.CompareExchange(ref cachedSegments, segments, null);
                return segments;
            }
            return segments;
        }

        public ocxxv(string stringPath)
            : this(stringPath, null)
        {
        }

        /// <summary>
        /// Null throws; the empty string builds the empty path with every string empty, isRoot
        /// false and no NodePath.
        /// </summary>
        internal ocxxv(string stringPath, NodePath nodePath)
        {
            if (stringPath == null)
                throw new ArgumentNullException(nameof(stringPath));
            if (stringPath.Equals(string.Empty))
            {
                wxgmm = true;
                carsb = string.Empty;
                originalPath = string.Empty;
                absolutePath = string.Empty;
            }
            else
            {
                // Normalizes first, then validates the normalized text; failure throws
                // NodePathException whose message holds zvlpk and the raw input.
                string str = hrjln.wqwih(stringPath);
                if (!hrjln.djgoj(str))
                    throw new NodePathException(apdrl.esukn("{0}{1}.", zvlpk, stringPath));
                originalPath = stringPath;
                isRoot = hrjln.zpltg(str);
                carsb = str;
                absolutePath = xdghm();
                // Chooses hrjln.ihrvn or hrjln.wqwih for the absolute form based on hrjln.vmujc of
                // the original text; root always uses wqwih.
                absolutePath = !hrjln.vmujc(originalPath) && !isRoot ? hrjln.ihrvn(absolutePath) : hrjln.wqwih(absolutePath);
                // For root the stored original text is replaced by the normalized form, after
                // typzl was already derived from the raw input.
                if (isRoot)
                    originalPath = str;
                // Created last, so the NodePath receives a path whose fields are all set.
                associatedNodePath = nodePath ?? new NodePath(this);
            }
        }

        /// <summary>
        /// Compares normalized text case-insensitively; a null carsb hashes to 0.
        /// </summary>
        private sealed class PathComparer : IEqualityComparer<ocxxv>
        {
            public bool Equals(ocxxv firstPath, ocxxv secondPath)
            {
                if (firstPath == secondPath)
                    return true;
                if (firstPath == null || secondPath == null)
                    return false;
                if (firstPath.GetType() != secondPath.GetType())
                    return false;
                return string.Equals(firstPath.carsb, secondPath.carsb, StringComparison.OrdinalIgnoreCase);
            }

            public int GetHashCode(ocxxv obj)
            {
                if (obj.carsb == null)
                    return 0;
                return StringComparer.OrdinalIgnoreCase.GetHashCode(obj.carsb);
            }
        }
    }
}
