using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
namespace jalleza
{
    // Represents an entry (single X.509 certificate and its extensions) in the CertificateList sent by a TLS peer.
    internal struct cxygw : IEquatable<cxygw>, vaoeg, IDisposable
    {
        public const string muxmy = "CertificateEntry";

        [CompilerGenerated] [DebuggerBrowsable(DebuggerBrowsableState.Never)] private svggh certificateType;
        [CompilerGenerated] [DebuggerBrowsable(DebuggerBrowsableState.Never)] private holxl<byte> publicKeyInfo;
        [CompilerGenerated] [DebuggerBrowsable(DebuggerBrowsableState.Never)] private holxl<byte> certificateData;
        [CompilerGenerated] [DebuggerBrowsable(DebuggerBrowsableState.Never)] private vaoeg innerExtensions;


        /// <summary>
        /// Initializes a new instance of the <see cref="cxygw"/> struct.
        /// </summary>
        public cxygw(svggh type, holxl<byte> asn1SubjectPublicKeyInfo, holxl<byte> certData, vaoeg extensions)
        {
            // With the default certificate type the certificate data is required; with the other
            // supported type the public key info is required instead, and any other type is
            // rejected.
            if (type == default(svggh) && (certData.ljzfm))
                throw new System.ArgumentNullException("certData");
            if (type == svggh.sbhoe && (asn1SubjectPublicKeyInfo.ljzfm))
                throw new System.ArgumentNullException("asn1SubjectPublicKeyInfo");
            if (type != svggh.sbhoe && type != default(svggh))
                throw new System.ArgumentException("type");

            certificateType = type;
            publicKeyInfo = asn1SubjectPublicKeyInfo;
            certificateData = certData;

            innerExtensions = extensions;
        }

        /// <summary>Gets the type of the certificate.</summary>
        public svggh lzekn { get { return certificateType; } }

        /// <summary>
        /// Gets the ASN.1 SubjectPublicKeyInfo in DER format (if <see cref="lzekn"/> is <see cref="svggh.sbhoe"/>), or an empty collection.
        /// </summary>
        public holxl<byte> nrsmg { get { return publicKeyInfo; } }

        /// <summary>
        /// Gets the data of the certificate in DER format, or an empty collection.
        /// </summary>
        public holxl<byte> brmlm { get { return certificateData; } }

        /// <summary>
        /// If <see cref="lzekn"/> is <see cref="svggh.sbhoe"/>, returns the result of <see cref="nrsmg"/>, otherwise returns the result of <see cref="brmlm"/>.
        /// </summary>
        /// <returns>The result of <see cref="nrsmg"/> or <see cref="brmlm"/>.</returns>
        public holxl<byte> xxjdj()
        {
            if (lzekn == svggh.sbhoe)
                return nrsmg;
            else
                return brmlm;
        }

        /// <summary>
        /// Gets all extensions in this collection.
        /// </summary>
        public IEnumerable<xznkx> gtlil { get { return innerExtensions.gtlil; } }

        /// <inheritdoc />
        public fgfsd<xznkx> srijn { get { return innerExtensions.srijn; } }

        /// <inheritdoc />
        public int lvssb { get { return innerExtensions.lvssb; } }

        /// <summary>
        /// Gets the inner <see cref="vaoeg"/> instance in this struct.
        /// </summary>
        public vaoeg kdros { get { return innerExtensions; } }

        /// <inheritdoc />
        public fgfsd<xznkx> rckuo(noxfr p0)
        {
            return kdros.rckuo(p0);
        }

        /// <inheritdoc />
        public int naisq()
        {
            return kdros.naisq();
        }

        /// <inheritdoc />
        public bool lsfch(noxfr p0)
        {
            return kdros.lsfch(p0);
        }

        /// <inheritdoc />
        public void wyunf(xznkx p0)
        {
            innerExtensions.wyunf(p0);
        }

        /// <inheritdoc />
        public void acnht()
        {
            innerExtensions.acnht();
        }

        /// <summary>
        /// Returns whether this instance is equal to the specified <see cref="cxygw"/> instance.
        /// </summary>
        public bool Equals(cxygw other)
        {
            return lzekn == other.lzekn && nrsmg.Equals(other.nrsmg) && brmlm.Equals(other.brmlm) && gtlil.Equals(other.gtlil);
        }

        /// <summary>
        /// Returns whether obj is a <see cref="cxygw"/> instance with the same properties as this instance.
        /// </summary>
        public override bool Equals(object obj)
        {
            return (obj != null && obj is cxygw && Equals((cxygw)obj));
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        public override int GetHashCode()
        {
            return (((((int)lzekn * 397) ^ nrsmg.GetHashCode()) * 397) ^ brmlm.GetHashCode()) * 397 ^ gtlil.GetHashCode();
        }

        /// <summary>
        /// Returns the best-effort log-friendly textual representation of this object.
        /// This string is safe to be written to logs as it doesn't contain any sensitive information such as secret keys or passwords.
        /// </summary>
        public override string ToString()
        {
            return pkoax.lazxq(this, new yprga()).ToString();
        }


        public void Dispose()
        {
            // Disposing a default instance is allowed because the extension collection may be
            // null.
            vaoeg tmp = innerExtensions;

            if (tmp != null)
                tmp.Dispose();
        }
    }

    // A class (defined by the RFC as an extension) holding any additional information to continue a TLS handshake.
    internal class dbudv : xznkx, System.IEquatable<dbudv>
    {
        public const int urwhm = 1;
        public const int bxkbd = 0xffff;

        [CompilerGenerated] [DebuggerBrowsable(DebuggerBrowsableState.Never)] private tcsvd cookieValue;

        ushort payloadLength = 0;

        /// <summary>Initializes a new instance of the <see cref="dbudv" /> class.</summary>
        public dbudv(tcsvd cookieExtensionValue, bqrsw handshakeMessageType)
            : base(noxfr.mvpfu, handshakeMessageType)
        {
            cookieValue = cookieExtensionValue;
        }

        /// <summary>Initializes a new instance of the <see cref="dbudv" /> class, pre-filling it with raw (binary) data.</summary>
        public dbudv(holxl<byte> extensionData, bqrsw handshakeMessageType)
            : base(noxfr.mvpfu, extensionData, handshakeMessageType)
        {
            ParseExtensionData();
        }

        /// <summary>
        /// Gets the cookie.
        /// </summary>
        public holxl<byte> xqlci { get { return cookieValue.qufbw; } }

        private void ParseExtensionData()
        {
            using (var reader = iakhx.rjapa.quept(tnxey))
            {
                // The first read consumes the outer extension length prefix; requiring at least 4
                // covers the inner 2-byte cookie length plus one cookie byte, so a 3-byte outer
                // length is rejected before the cookie is read.
                if (reader.xopel() < 4) //at least ushort length + cookie of nonzero length
                    throw new lxyxa("Invalid raw (byte[]) data for extension.");

                // The inner length must lie in 1..0xffff; zero is rejected here, matching the rule
                // in the value wrapper that the cookie is never empty.
                ushort tmp = reader.xopel();
                if (tmp < urwhm || tmp > bxkbd)
                    throw new lxyxa("Invalid raw (byte[]) data for extension.");

                cookieValue = new tcsvd(reader.yvfzs(tmp));

                // Any bytes left after the cookie make the extension invalid, so a declared outer
                // length larger than the cookie plus its prefix fails here.
                if ((!fqvye.joydr(reader) ? 0 : 1) == 0) //reader consumed all data shorter than its buffer
                    throw new lxyxa("Invalid raw (byte[]) data for extension.");
            }
        }

        /// <summary>Determines whether the specified <see cref="dbudv" />, is equal to this instance.</summary>
        public bool Equals(dbudv other)
        {
            return xqlci.Equals(other.xqlci);
        }

        /// <summary>Determines whether the specified <see cref="System.Object" />, is equal to this instance.</summary>
        public override bool Equals(object obj)
        {
            return obj != null && obj is dbudv && Equals((dbudv)obj);
        }

        /// <summary>Returns a hash code for this instance.</summary>
        public override int GetHashCode()
        {
            return xqlci.GetHashCode();
        }

        protected override void mocls(SshBuffer p0)
        {
            // The payload length written here is the value cached by the length computation, so
            // that computation must run before this method; otherwise zero is written as the
            // length prefix.
            p0.xgiaf(payloadLength);
            p0.xgiaf((ushort)cookieValue.qufbw.enwcm);

            ofmxc.bsnqn(p0, cookieValue.qufbw);
        }

        protected override ushort oxkhu()
        {
            // The payload is the 2-byte cookie length plus the cookie bytes; a 10-byte cookie
            // gives 12.
            payloadLength = (ushort)(cookieValue.qufbw.enwcm + 2);
            return payloadLength;
        }
    }

    internal class jdvzd : xznkx, System.IEquatable<jdvzd>
    {
        //it is implicit that we use uint to always encode the value as a 4-byte int
        [CompilerGenerated] [DebuggerBrowsable(DebuggerBrowsableState.Never)] private uint? earlyDataSize;

        private ushort payloadLength = 0;

        /// <summary>Initializes a new instance of the <see cref="jdvzd" /> class.</summary>
        public jdvzd(uint? maxEarlyDataSize, bqrsw handshakeType)
            : base(noxfr.pchll, handshakeType)
        {
            earlyDataSize = maxEarlyDataSize;
        }

        /// <summary>Initializes a new instance of the <see cref="jdvzd" /> class, pre-filling it with raw (binary) data.</summary>
        public jdvzd(holxl<byte> extensionData, bqrsw handshakeType)
            : base(noxfr.pchll, extensionData, handshakeType)
        {
            ParseExtensionData();
        }

        /// <summary>
        /// The maximum size of "early data" that will be transfered by a peer during this handshake, or <c>null</c> to indicate lack of such extension in the handhake message.
        /// </summary>
        public uint? vvupw { get { return earlyDataSize; } }

        private void ParseExtensionData()
        {
            using (var reader = iakhx.rjapa.quept(tnxey))
            {
                // The extension length decides the shape: zero means the extension carries no
                // limit and the value stays null, any other length is read as a single 4-byte
                // unsigned integer.
                ushort len = reader.xopel();

                this.earlyDataSize = (len != 0 ? (uint?)reader.tzbby() : null);

                // Trailing bytes after the optional 4-byte value are rejected, so a length other
                // than 0 or 4 fails here or in the read above.
                if ((!fqvye.joydr(reader) ? 0 : 1) == 0) //reader consumed all data shorter than its buffer
                    throw new lxyxa("Invalid raw (byte[]) data for extension.");
            }
        }

        /// <summary>Determines whether the specified <see cref="jdvzd" />, is equal to this instance.</summary>
        public bool Equals(jdvzd other)
        {
            // Comparing HasValue as well keeps a null limit distinct from an explicit limit of
            // zero.
            return this.vvupw.GetValueOrDefault() == other.vvupw.GetValueOrDefault() && this.vvupw.HasValue == other.vvupw.HasValue;
        }

        /// <summary>Determines whether the specified <see cref="System.Object" />, is equal to this instance.</summary>
        public override bool Equals(object obj)
        {
            return obj != null && obj is jdvzd && Equals((jdvzd)obj);
        }

        /// <summary>Returns a hash code for this instance.</summary>
        public override int GetHashCode()
        {
            return this.vvupw.GetHashCode();
        }

        protected override ushort oxkhu()
        {
            // A present limit always occupies exactly 4 bytes; an absent one writes an empty
            // payload with only the zero length prefix.
            payloadLength = (ushort)(this.earlyDataSize.HasValue ? 4 : 0);
            return payloadLength;
        }

        protected override void mocls(SshBuffer p0)
        {
            // Relies on the length computation having run first to fill the cached payload length.
            p0.xgiaf(payloadLength);

            if (this.earlyDataSize.HasValue)
                p0.xdiih(this.earlyDataSize.Value);
        }
    }

    // base class for all extensions in a TLS handshake
    //
    // This class and its subclasses are structured to support immutability.
    internal abstract class xznkx : System.IEquatable<xznkx>
    {
        public const ushort eptxx = 4;

        [CompilerGenerated] [DebuggerBrowsable(DebuggerBrowsableState.Never)] private System.Nullable<ushort> tlsLength;
        [CompilerGenerated] [DebuggerBrowsable(DebuggerBrowsableState.Never)] private holxl<byte> rawData;
        [CompilerGenerated] [DebuggerBrowsable(DebuggerBrowsableState.Never)] private noxfr type;
        [CompilerGenerated] [DebuggerBrowsable(DebuggerBrowsableState.Never)] private bqrsw handshake;


        /// <summary>
        /// This virtual method returns the byte length of the extension payload (extension data), including the length prefix.
        /// It is called when no explicit length is given by the caller via <see cref="ntcwi"/>.
        /// </summary>
        /// <returns>The byte length of the extension payload.</returns>
        protected abstract ushort oxkhu();


        /// <summary>
        /// This virtual method is intended to write the payload after the extension header (type octet).
        /// It is called only when <see cref="tnxey"/> is empty.
        /// </summary>
        /// <param name="p0">The output binary stream.</param>
        protected abstract void mocls(SshBuffer p0);


        /// <summary>Initializes a new instance of the <see cref="xznkx"/> class.</summary>
        /// <param name="extensionType">Type of the extension.</param>
        /// <param name="handshakeType">Type of the handshake this instance belongs to.</param>
        protected xznkx(noxfr extensionType, bqrsw handshakeType)
        {
            type = extensionType;
            handshake = handshakeType;
        }

        /// <summary>Initializes a new instance of the <see cref="xznkx" /> class, pre-filling it with raw (binary) data that represents the extension data, type and the length.</summary>
        protected xznkx(noxfr extensionType, holxl<byte> extensionData, bqrsw handshakeType)
        {
            type = extensionType;
            rawData = extensionData;
            handshake = handshakeType;
            // For raw data the cached length is the data plus a 2-byte length prefix, unlike the
            // other constructor, which adds 4 for the type and length fields; a 6-byte payload
            // caches 8 here.
            tlsLength = (ushort)(2 + extensionData.enwcm); //2 is length of the ExtensionData.Count property
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="xznkx"/> class.
        /// </summary>
        /// <param name="extensionType">Type of the extension.</param>
        /// <param name="extensionTlsLength">Byte length of the extension payload (extension data), including the length prefix, but the total length of the extension is 4 bytes longer than this value because it doesn't include the size of the type octet.</param>
        /// <param name="handshakeType">Type of the handshake of which extensions is this instance is a part.</param>
        protected xznkx(noxfr extensionType, bqrsw handshakeType, ushort extensionTlsLength)
            : this(extensionType, extensionTlsLength)
        {
            handshake = handshakeType;
        }

        protected xznkx(noxfr extensionType, ushort extensionTlsLength)
        {
            type = extensionType;
            // The given payload length excludes the 2-byte type and 2-byte length fields, so 4 is
            // added; a payload length of 10 yields 14.
            tlsLength = (ushort)(4 + extensionTlsLength); //4 is length of the type octet (2 B) and value length (2 B)
            handshake = bqrsw.gybzq;
        }

        /// <summary>Gets the type of the extension.</summary>
        public noxfr qramj
        {
            get { return type; }
        }

        /// <summary>Gets a value indicating whether this extension is defined by the RFC.</summary>
        public bool sogdu
        {
            get { return sfwow.mmlae(type); }
        }

        /// <summary>Gets the extension raw (binary) data.</summary>
        public holxl<byte> tnxey { get { return rawData; } }

        /// <summary>Gets a value indicating whether this instance can be serialized by the library when requested.
        /// RFC-defined extensions return <c>true</c>, the extension wrapping all unknown binary data returns <c>false</c>.</summary>
        public virtual bool lmsyn
        {
            get { return true; }
        }

        /// <summary>
        /// Returns the byte length of this extension object, including the size of the type octet (2 bytes) and the length prefix of the extension payload (extension data).
        /// </summary>
        /// <returns>Byte count that this extension object occupies in the binary representation.</returns>
        public ushort ntcwi()
        {
            // The first call caches the computed length in the nullable field, so later calls
            // return the same value even if the payload changes afterwards.
            return (tlsLength ?? (tlsLength = xqiba())).GetValueOrDefault();
        }

        /// <summary>
        /// Gets the type of the handshake this extension belongs to.
        /// </summary>
        public bqrsw seiod
        {
            get { return handshake; }
        }

        /// <summary>
        /// Appends a TLS serialization of this object to a stream representing a TLS protocol.
        /// </summary>
        /// <param name="p0">the stream where to write to.</param>
        public void cnjie(SshBuffer p0)
        {
            if (p0 == null)
                throw new System.ArgumentNullException("packetStream");

            //skip unknown encrypted extensions
            if (!this.lmsyn) return;

            // The type field must precede the payload; the payload writer then emits the length
            // prefix itself.
            this.xusgq(p0);
            this.WritePayload(p0);
        }

        /// <summary>
        /// This method writes the type octed that identifies this extension (and the purpose of its payload) to the binary stream.
        /// It is always called first by <see cref="cnjie"/> (before <see cref="mocls(SshBuffer)"/>).
        /// </summary>
        /// <param name="p0">The output binary stream.</param>
        public void xusgq(SshBuffer p0)
        {
            p0.xgiaf((ushort)this.type);
        }

        /// <summary>
        /// Creates a clone of this extension. If <see cref="lmsyn"/> returns false or raw data is present, the returned instance is this instance (no cloning is done).
        /// </summary>
        public xznkx dbrfz()
        {
            // Instances built from raw data, or ones that cannot be serialized, are returned as-is
            // instead of being copied through a serialize and reparse round trip.
            if ((rawData.ljzfm ? 0 : 1) != 0
                  || !this.lmsyn //this extension represent encrypted data
                   ) return this;

            using (var writer = iakhx.fyfhv.kdzgu())
            {
                WritePayload(writer);
                // Reparsing through the factory gives the clone the concrete subclass matching the
                // extension type.
                return igcft(this.type, writer.agdby(), this.handshake);
            }
        }

        /// <summary>Determines whether the specified <see cref="xznkx" />, is equal to this instance.</summary>
        public bool Equals(xznkx other)
        {
            // Equality uses only the type and the raw bytes, so two instances built from values
            // rather than raw data compare equal whenever their types match.
            return this.qramj == other.qramj && this.rawData.Equals(other.rawData);
        }

        public TExtension vipvh<TExtension>() where TExtension : xznkx
        {
            return (this as TExtension);
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;

            xznkx tmp = obj as xznkx;
            return tmp != null && Equals(tmp);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        public override int GetHashCode()
        {
            return this.rawData.GetHashCode() * 397 ^ (ushort)this.qramj;
        }

        /// <summary>
        /// Returns the best-effort log-friendly textual representation of this object.
        /// This string is safe to be written to logs as it doesn't contain any sensitive information such as secret keys or passwords.
        /// </summary>
        public override string ToString()
        {
            return apdrl.esukn("{0}: data=byte[{1}]", sfwow.icnpp(this.qramj), tnxey.enwcm);
        }

        /// <summary>
        /// Returns the total length of this extension, i.e. the result of <see cref="oxkhu"/> plus 4 bytes for the type octet and the length prefix.
        /// Its return value is cached by <see cref="ntcwi"/>.
        /// </summary>
        protected virtual ushort? xqiba()
        {
            return (ushort)(4 + oxkhu());
        }

        private void WritePayload(SshBuffer p0)
        {
            // Raw data, when present, is written verbatim and the subclass payload writer is
            // skipped.
            if (!this.rawData.ljzfm)
            {
                ofmxc.bsnqn(p0, this.rawData);
                return;
            }

            // Computing the payload length here also fills the subclass's cached payload length,
            // which its payload writer emits as the length prefix.
            if (tlsLength == null) //the value of the length octet is unknown beforehand
            {
                tlsLength = xqiba();
            }

            mocls(p0);
        }

        public static xznkx igcft(noxfr p0, holxl<byte> p1, bqrsw p2)
        {
            // The default extension type maps to its own wrapper instead of passing through the
            // switch.
            if (p0 == default(noxfr))
                return new tlegj(p1, p2);

            switch (p0)
            {
                case noxfr.wbism:
                    // The key share extension has three shapes: one handshake type uses the list
                    // form, otherwise a body longer than 4 bytes uses one parser and a body of at
                    // most 4 bytes another.
                    if (p2 == bqrsw.diwkx)
                        return new gdcqp(p1, p2);
                    else if (p1.enwcm > 4)
                        return new apanv(p1, p2);
                    else
                        return new oupvj(p1, p2);
                case noxfr.ivpim: return new hjtro(p1, p2);
                case noxfr.wswir: return new xfksx(p1, p2);
                case noxfr.boorw: return new gujyw(p0, p1, p2);
                case noxfr.gcxko: return new jolhu(p1, p2);
                case noxfr.gvlom: return new rpsrr(p1, p2);
                case noxfr.sqnaf: return new gujyw(p0, p1, p2);
                case noxfr.kaljs: return new kpjiz(p1, p2);
                case noxfr.mfkxa: return new iniky(p1, p2);
                case noxfr.mvpfu: return new dbudv(p1, p2);
                case noxfr.cvydg: return new xexfo(p1, p2);
                case noxfr.pchll: return new jdvzd(p1, p2);
                case noxfr.sibxl: return new lvrfl(p1, p2);
                // Types with no dedicated class fall back to a generic wrapper that keeps the raw
                // bytes.
                default: return new fwuez(p0, p1, p2);
            }
        }
    }

    /// <summary>
    /// Implements a container of TLS extensions, each extension being defined by the RFC or an implementation-specific extension.
    /// </summary>
    /// <remarks>
    /// <para>This class is a dictionary of extensions where extension types made of 16 bits are the dictionary's keys, and the individual
    /// definitions of the extensions, or classes derived from <see cref="xznkx"/>, are the values.</para>
    /// </remarks>
    internal class juoml : wnorh<noxfr, xznkx>, vaoeg, IDisposable
    {
        private readonly hxkrp<juoml> pool;

        /// <summary>
        /// A log-friendly message for inability to put an extension to the collection.
        /// The caller is responsible for logging, here only for this string.
        /// </summary>
        public const string akhmf = @"HandshakeExtensionsOwner - Extension {0} could not be added to extension collection. Check that the handshake message contains only one extension of the same type.";

        private const string ReplaceNotFoundMessage = "Could not find to be replaced extension.";
        private const int PoolSize = 50;
        private static vaoeg emptyCollection = new EmptyExtensionCollection();
        /// <summary>
        /// Pool-created instances keep a reference to the shared pool, so disposing them hands them
        /// back; instances from the public constructor have no pool and are only cleared.
        /// </summary>
        private static hxkrp<juoml> sharedPool = new hxkrp<juoml>(PoolSize, () => new juoml(sharedPool));

        private System.Nullable<int> cachedLength;
        private int cachedCount;
        private bool disposed;

        /// <summary>Initializes a new instance of the <see cref="juoml" /> class.</summary>
        public juoml()
            : base()
        {
            disposed = false;
        }

        private juoml(hxkrp<juoml> objectPool)
        {
            pool = objectPool;

            disposed = false;
        }

        /// <inheritdoc />
        public IEnumerable<xznkx> gtlil
        {
            get { return ryhlb; }
        }

        /// <inheritdoc />
        public fgfsd<xznkx> srijn
        {
            // The last element of the ordered list is returned, so this reflects insertion order,
            // with replacements keeping their original position.
            get { return (ryhlb.Count != 0 ? (fgfsd<xznkx>)ryhlb[ryhlb.Count - 1] : fgfsd<xznkx>.qpudl); }
        }

        /// <inheritdoc />
        public int lvssb
        {
            get { return Count; }
        }

        /// <summary>
        /// Gets the <see cref="vaoeg"/> objet instance whose <see cref="vaoeg.lvssb"/> property always returns 0 (i.e. an empty extension collection).
        /// </summary>
        public static vaoeg gpjmv
        {
            get { return emptyCollection; }
        }

        /// <inheritdoc />
        public fgfsd<xznkx> rckuo(noxfr p0)
        {
            return hpgxy.klroj(ygtqh, p0);
        }

        /// <inheritdoc />
        public int naisq()
        {
            // The cached length is reused only while the count is unchanged; an in-place
            // replacement with the same count relies on the explicit invalidation in the replace
            // method.
            if (cachedLength.HasValue && cachedCount == lvssb)
                return cachedLength.Value;

            cachedCount = lvssb;
            cachedLength = ComputeLength();
            return cachedLength.Value;
        }

        /// <inheritdoc />
        public bool lsfch(noxfr p0)
        {
            return ContainsKey(p0);
        }

        /// <summary>
        /// Replaces the extension of the same type with the provided value. If there is no extension with this type in the current collection, the method throws.
        /// </summary>
        /// <param name="p0">The extension to add to the collection.</param>
        /// <exception cref="System.ArgumentException"><paramref name="p0" /> added extension with the same type but the original extension is not present in this collection.</exception>
        public void wyunf(xznkx p0)
        {
            InvalidateLength();

            fgfsd<xznkx> p_oldStuff = hpgxy.klroj(ygtqh, p0.qramj);
            // Replacing requires an existing entry of the same type; a missing one throws instead
            // of adding.
            if (p_oldStuff.wvusl) throw new System.ArgumentException(ReplaceNotFoundMessage);

            // The new extension takes the old one's list position so the serialized order is
            // preserved, and the dictionary entry is removed before adding because adding an
            // existing key throws.
            int index = ryhlb.IndexOf(p_oldStuff.iwipu());
            ryhlb[index] = p0;
            ygtqh.Remove(p0.qramj);

            ygtqh.Add(p0.qramj, p0);
        }

        /// <inheritdoc />
        public void acnht()
        {
            // Callers use this after changing an extension in place so the next length query
            // recomputes.
            InvalidateLength();
        }

        /// <summary>
        /// Adds the <paramref name="p0" /> extension to the current extension collection.
        /// </summary>
        /// <param name="p0">The extension to add to the collection.</param>
        public void tmips(xznkx p0)
        {
            Add(p0.qramj, p0);
        }

        /// <summary>
        /// Adds the <paramref name="p0" /> extension to the current extension collection.
        /// </summary>
        /// <param name="p0">The <see cref="xznkx"/> object to add.</param>
        public void qbmih(xznkx p0)
        {
            try
            {
                this.Add(p0.qramj, p0);
            }
            catch (System.ArgumentException ex)
            {
                // A duplicate type makes the dictionary add throw; it is rethrown with the
                // log-friendly message naming the extension type.
                throw new fymfq(apdrl.kmceu(akhmf, p0.qramj), ex);
            }
        }

        public void clkza()
        {
            // Resetting the disposed flag lets a pooled instance be disposed, and returned to the
            // pool, again after reuse.
            this.cachedLength = null;
            this.disposed = false;
        }

        public void Dispose()
        {
            // Repeated disposal is ignored, so one instance is never returned to the pool twice.
            if (this.disposed) return;

            // The collection is emptied before it can go back to the pool, so a reused instance
            // starts with no extensions.
            this.Clear();

            if (this.pool != null && bcodt.ghsjb)
            {
                this.pool.dgiyf(this);
            }

            this.disposed = true;
        }

        public static juoml vidrx()
        {
            var tmp = sharedPool.lyutz();
            // Instances come out of the pool still marked disposed, so they must be reset before
            // being handed out.
            tmp.clkza();
            return tmp;
        }

        private int ComputeLength()
        {
            int tmp = 0;
            using (var tmp2 = this.Values.GetEnumerator())
            {
                while (tmp2.MoveNext())
                {
                    var ext = tmp2.Current;
                    // Each extension contributes its full size including the 4-byte type and
                    // length header; the sum is an int and is not limited to the 16-bit range.
                    tmp += ext.ntcwi();
                }
            }

            return tmp;
        }

        private void InvalidateLength()
        {
            this.cachedLength = null;
        }

        private class EmptyExtensionCollection : vaoeg, IDisposable
        {
            public IEnumerable<xznkx> gtlil
            {
                get { return System.Linq.Enumerable.Empty<xznkx>(); }
            }

            public fgfsd<xznkx> srijn
            {
                get { return fgfsd<xznkx>.qpudl; }
            }

            public int lvssb
            {
                get { return 0; }
            }

            public fgfsd<xznkx> rckuo(noxfr p0)
            {
                return fgfsd<xznkx>.qpudl;
            }

            public int naisq()
            {
                return 0;
            }

            public bool lsfch(noxfr p0)
            {
                return false;
            }

            public void wyunf(xznkx p0)
            {
                /*no-op*/
            }

            public void acnht()
            {
                /*no-op*/
            }

            public void Dispose()
            {
                /*no-op*/
            }
        }
    }

    internal class gdcqp : xznkx, System.IEquatable<gdcqp>
    {
        [CompilerGenerated] [DebuggerBrowsable(DebuggerBrowsableState.Never)] private ilkok<llidg> shares;

        private ushort payloadLength;
        private int sharesLength;

        /// <summary>Initializes a new instance of the <see cref="gdcqp" /> class.</summary>
        public gdcqp(ilkok<llidg> clientShares, bqrsw handshakeType)
            : base(noxfr.wbism, handshakeType)
        {
            shares = clientShares;
        }

        /// <summary>Initializes a new instance of the <see cref="gdcqp" /> class from the raw (binary) form.</summary>
        public gdcqp(holxl<byte> extensionData, bqrsw handshakeType)
            : base(noxfr.wbism, extensionData, handshakeType)
        {
            ParseExtensionData();
        }

        /// <summary>
        /// Gets the client shares.
        /// </summary>
        public ilkok<llidg> sanmx
        {
            get { return shares; }
        }

        void ParseExtensionData()
        {
            using (var reader = iakhx.rjapa.quept(tnxey))
            {
                // The outer extension length must be at least 2 to hold the list length prefix; an
                // empty key share list is still allowed.
                if (reader.xopel() < sizeof(ushort)) //list of key shares can be empty
                    throw new lxyxa("Invalid raw (byte[]) data for extension.");

                this.shares = (ilkok<llidg>)ReadShares(reader);

                // Trailing bytes after the share list make the extension invalid.
                if ((!fqvye.joydr(reader) ? 0 : 1) == 0) //reader consumed all data shorter than its buffer
                    throw new lxyxa("Invalid raw (byte[]) data for extension.");
            }
        }

        /// <summary>Determines whether the specified <see cref="System.Object" />, is equal to this instance.</summary>
        /// <returns><c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.</returns>
        public override bool Equals(object obj)
        {
            return obj != null && obj is gdcqp && Equals((gdcqp)obj);
        }

        /// <summary>Determines whether the specified <see cref="gdcqp" />, is equal to this instance.</summary>
        /// <returns><c>true</c> if the specified <see cref="gdcqp" /> is equal to this instance; otherwise, <c>false</c>.</returns>
        public bool Equals(gdcqp other)
        {
            return this.sanmx.Equals(other.sanmx);
        }

        /// <summary>Returns a hash code for this instance.</summary>
        /// <returns>A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.</returns>
        public override int GetHashCode()
        {
            return this.sanmx.GetHashCode();
        }

        protected override ushort oxkhu()
        {
            // The sum is reset on each call so recomputing does not add onto an earlier total.
            this.sharesLength = 0;
            using (var ks = this.sanmx.eihgm())
            {
                while (ks.MoveNext()) this.sharesLength += ks.Current.jhnth();
            }
            // The payload is the 2-byte list length plus all entries; two entries of 36 and 69
            // bytes give 105 + 2 = 107.
            payloadLength = (ushort)(this.sharesLength + 2);
            return payloadLength;
        }

        protected override void mocls(SshBuffer p0)
        {
            // The payload length and list length written here come from the length computation,
            // which must run first.
            p0.xgiaf(payloadLength);
            p0.xgiaf((ushort)this.sharesLength);

            using (var cks = this.sanmx.eihgm())
            {
                while (cks.MoveNext())
                {
                    cks.Current.nkxwc(p0);
                }
            }
        }

        static holxl<llidg> ReadShares(yqgfp p0)
        {
            ushort peer_key_shares_bytes_len = p0.xopel();

            // A zero list length yields the empty list without invoking the entry reader.
            return peer_key_shares_bytes_len != 0 ? fqvye.hadkk(p0, shareReader, peer_key_shares_bytes_len)
                                                  : holxl<llidg>.oyfgx;
        }

        static llidg ReadShare(yqgfp p0)
        {
            return llidg.qodkr(p0);
        }

        [CompilerGenerated] [DebuggerBrowsable(DebuggerBrowsableState.Never)] private static System.Func<yqgfp, llidg> shareReader = ReadShare;
    }

    //Represents a KeyShareEntry from RFC 8446.
    internal struct llidg : System.IEquatable<llidg>
    {
        public const int zzmma = 1;
        public const int mpzof = 0xffff;

        [CompilerGenerated] [DebuggerBrowsable(DebuggerBrowsableState.Never)] private hbjdx group;
        [CompilerGenerated] [DebuggerBrowsable(DebuggerBrowsableState.Never)] private holxl<byte> keyExchangeData;
        [CompilerGenerated] [DebuggerBrowsable(DebuggerBrowsableState.Never)] private bool initialized;

        public llidg(hbjdx namedGroup, holxl<byte> keyExchange)
        {
            if (keyExchange.ljzfm)
                throw new System.ArgumentNullException("keyExchange");

            group = namedGroup;
            keyExchangeData = keyExchange;

            initialized = true;
        }

        /// <summary>
		/// Represents the <c>named_group</c> field of the <c>KeyShareEntry</c> struct per RFC 8446.
		/// </summary>
        public hbjdx nmtti { get { return group; } }

        /// <summary>
		/// Represents the <c>key_exchange</c> field of the <c>KeyShareEntry</c> struct per RFC 8446.
		/// </summary>
        public holxl<byte> cnupz { get { return keyExchangeData; } }

        /// <summary>
        /// Gets a value indicating whether this object is initialized by a caller, i.e. whether it contains meaningful data.
        /// </summary>
        public bool srtfx { get { return initialized; } }

        /// <summary>
		/// Returns the length of this object in the TLS serialization, including the length prefix of the key exchange.
		/// </summary>
		/// <returns>At least 4 (two 2-byte fields followed by the variable-length key exchange).</returns>
        public ushort jhnth()
        {
            // Each entry is a 2-byte group, a 2-byte length and the key bytes; a 32-byte key gives
            // 36.
            return (ushort)(4 + cnupz.enwcm); //named group + prefix of 2 bytes + actual key share
        }

        /// <summary>
		/// Appends a TLS serialization of this object to a stream representing a TLS protocol.
		/// </summary>
		/// <param name="p0">the stream where to write to.</param>
        public void nkxwc(SshBuffer p0)
        {
            if (p0 == null)
                throw new System.ArgumentNullException("stream");

            //this throws an exception if the default-constructed struct is being serialized, but allows any valid state of this struct to be serialized
            if (!this.srtfx)
                yvseu.utmgo<llidg>();

            p0.xgiaf((ushort)this.nmtti);
            p0.xgiaf((ushort)cnupz.enwcm); // cnupz.Count must be non-zero
            ofmxc.bsnqn(p0, cnupz); // key_exchange (fixed contents)
        }

        public static llidg qodkr(yqgfp p0)
        {
            if (p0 == null)
                throw new System.ArgumentNullException("bigEndianReader");

            var svg = p0.xopel();
            ushort lenght = p0.xopel();
            // The key exchange length must be 1..0xffff, so empty key data is rejected before
            // reading.
            if (lenght < zzmma || lenght > mpzof)
                throw new lxyxa("Invalid raw (byte[]) data for extension.");

            var data = p0.yvfzs(lenght);

            return new llidg((hbjdx) svg, data);
        }

        public bool Equals(llidg other)
        {
            // Initialization is part of equality, so a default-constructed entry never equals a
            // constructed one.
            return srtfx == other.srtfx && (nmtti == other.nmtti && cnupz.Equals(other.cnupz));
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;

            return obj != null && obj is llidg && Equals((llidg)obj);
        }

        public override int GetHashCode()
        {
            return ((this.srtfx.GetHashCode() * 397) ^ (ushort)this.nmtti) * 397 ^ cnupz.GetHashCode();
        }
    }
}
