/*
 * Maps TLS protocol enumeration values to display names, descriptions and related enum values,
 * parses text names back into values, and checks raw values against the members the code
 * recognises. Checks come in two forms: EnsureDefined overloads throw a TlsUndefinedValueException
 * built by CreateUndefinedValueException, while IsDefined overloads return false. For unlisted
 * values, name lookups fall back either to a hex string from ToHex or to the fixed text Unknown.
 * The parse methods lowercase their input and return Unknown or an empty Optional instead of
 * throwing. CreateCipher combines a suite table with GetProtocol and GetKeyExchangeAlgorithm to
 * build a TlsCipher. The class holds no fields, so every method depends only on its arguments.
 */
using System;
using Rebex.Net;
using Rebex.Net.Tls13;
using Rebex.Security.Certificates;
using AlertDescription = Rebex.Net.Tls13.AlertProtocol.AlertDescription;

namespace TinySftpServer.Tls
{
    /// <summary>
    /// Conversions, validation and display names for TLS protocol values.
    /// </summary>
    internal static class TlsEnumHelper
    {
        /// <summary>
        /// Passes byte count 0, which no case in the two-argument overload matches, so the default
        /// branch applies and the result has at least four hex digits: 5 becomes "0x0005".
        /// </summary>
        private static string ToHex(int value)
        {
            return ToHex(value, 0);
        }

        /// <summary>
        /// Picks the minimum digit count from byteCount at two digits per byte, so 1, 2, 3 and 4
        /// give 2, 4, 6 and 8 digits, and any other count falls back to 4. The width is a minimum,
        /// not a cap: ToHex(0x12345, 2) yields "0x12345", while ToHex(0x1D, 4) yields "0x0000001D".
        /// </summary>
        private static string ToHex(int value, int byteCount)
        {
            switch (byteCount)
            {
                case 1:
                    return StringUtil.Format("0x{0:X2}", value);
                case 2:
                    return StringUtil.Format("0x{0:X4}", value);
                case 3:
                    return StringUtil.Format("0x{0:X6}", value);
                case 4:
                    return StringUtil.Format("0x{0:X8}", value);
                default:
                    // Byte count 2 and the fallback share the X4 format, so ToHex(v) and ToHex(v,
                    // 2) always produce identical text.
                    return StringUtil.Format("0x{0:X4}", value);
            }
        }

        /// <summary>
        /// Builds the exception that every EnsureDefined overload throws. The value arrives boxed,
        /// and the X format applied to a boxed enum prints its underlying number in hex, so the
        /// message carries the raw value rather than a member name.
        /// </summary>
        private static TlsUndefinedValueException CreateUndefinedValueException(object value)
        {
            return new TlsUndefinedValueException(StringUtil.Format("The value is not defined (0x{0:X}).", value));
        }

        /// <summary>
        /// Builds a TlsCipher from the negotiated version, key exchange group and suite. The suite
        /// switch fills in algorithm, mode and key size, and the version and group go through
        /// GetProtocol and GetKeyExchangeAlgorithm. Example: Tls13, X25519 and
        /// TLS_AES_256_GCM_SHA384 give AES, GCM, key size 32, TLS13 and ECDHE.
        /// </summary>
        public static TlsCipher CreateCipher(TlsVersion version, TlsNamedGroup group, StandardCipherSuite suite)
        {
            // These defaults stay in place for a suite outside the five cases: the default
            // algorithm value, mode None and key size 0. No exception is raised here.
            // EnsureDefined(StandardCipherSuite) accepts exactly these five suites.
            TlsBulkCipherAlgorithm algorithm = default(TlsBulkCipherAlgorithm);
            TlsBulkCipherMode mode = TlsBulkCipherMode.None;
            int keySize = 0;

            switch (suite)
            {
                case StandardCipherSuite.TLS_AES_128_GCM_SHA256:
                    algorithm = TlsBulkCipherAlgorithm.AES;
                    mode = TlsBulkCipherMode.GCM;
                    // Key sizes are in bytes: 16 bytes is the 128-bit key named in the suite, and
                    // 32 bytes is the 256-bit key.
                    keySize = 16;
                    break;
                case StandardCipherSuite.TLS_AES_256_GCM_SHA384:
                    algorithm = TlsBulkCipherAlgorithm.AES;
                    mode = TlsBulkCipherMode.GCM;
                    keySize = 32;
                    break;
                case StandardCipherSuite.TLS_CHACHA20_POLY1305_SHA256:
                    algorithm = TlsBulkCipherAlgorithm.Chacha20Poly1305;
                    mode = TlsBulkCipherMode.GCM;
                    keySize = 32;
                    break;
                // The two CCM suites set only the algorithm and key size, so their mode stays
                // None. The two differ only in the suite value, not in anything passed on to
                // TlsCipher.
                case StandardCipherSuite.TLS_AES_128_CCM_SHA256:
                    algorithm = TlsBulkCipherAlgorithm.AES;
                    keySize = 16;
                    break;
                case StandardCipherSuite.TLS_AES_128_CCM_8_SHA256:
                    algorithm = TlsBulkCipherAlgorithm.AES;
                    keySize = 16;
                    break;
            }

            // Both lookups fall back to a None value instead of throwing, so an unknown version or
            // group still yields a cipher object.
            TlsProtocol protocol = GetProtocol(version);
            TlsKeyExchangeAlgorithm keyExchange = GetKeyExchangeAlgorithm(group);
            // Only algorithm, mode, key size (passed twice), protocol and key exchange come from
            // the inputs; every other argument is a fixed constant. Two ciphers built from the
            // same three inputs therefore carry identical values.
            return new TlsCipher(algorithm, TlsMacAlgorithm.None, mode, 0, keySize, keySize, 0, 0, 0, 0, protocol, keyExchange, TlsCipherSuiteId.NULL, SignatureHashAlgorithm.MD5, false);
        }

        /// <summary>
        /// Sorts groups into the elliptic-curve and finite-field families: four groups map to ECDHE
        /// and five to DHE. X448, the brainpool groups, Unknown and any other value are not listed
        /// and return None.
        /// </summary>
        private static TlsKeyExchangeAlgorithm GetKeyExchangeAlgorithm(TlsNamedGroup group)
        {
            switch (group)
            {
                case TlsNamedGroup.Secp256r1:
                case TlsNamedGroup.Secp384r1:
                case TlsNamedGroup.Secp521r1:
                case TlsNamedGroup.X25519:
                    return TlsKeyExchangeAlgorithm.ECDHE;
                case TlsNamedGroup.Ffdhe2048:
                case TlsNamedGroup.Ffdhe3072:
                case TlsNamedGroup.Ffdhe4096:
                case TlsNamedGroup.Ffdhe6144:
                case TlsNamedGroup.Ffdhe8192:
                    return TlsKeyExchangeAlgorithm.DHE;
                default:
                    return TlsKeyExchangeAlgorithm.None;
            }
        }

        /// <summary>
        /// Translates between the two version enums case by case. Only the four listed versions,
        /// which are also the ones IsDefined(TlsVersion) accepts, get a protocol; anything else
        /// maps to None.
        /// </summary>
        private static TlsProtocol GetProtocol(TlsVersion version)
        {
            switch (version)
            {
                case TlsVersion.Tls10:
                    return TlsProtocol.TLS10;
                case TlsVersion.Tls11:
                    return TlsProtocol.TLS11;
                case TlsVersion.Tls12:
                    return TlsProtocol.TLS12;
                case TlsVersion.Tls13:
                    return TlsProtocol.TLS13;
                default:
                    return TlsProtocol.None;
            }
        }

        /// <summary>
        /// Extension method that chooses the alert for a certificate that was not accepted. Accept
        /// is a success value with no matching alert, so passing it throws
        /// InvalidOperationException; this must be called only for a rejected certificate. Several
        /// outcomes share an alert: CommonNameMismatch, RevocationCheckFailed, UnknownServerName
        /// and any unlisted value all give CertificateUnknown, while Unsupported and
        /// UnsupportedSignatureAlgorithm both give UnsupportedCertificate.
        /// </summary>
        public static AlertDescription ToAlertDescription(this TlsCertificateAcceptance acceptance)
        {
            switch (acceptance)
            {
                case TlsCertificateAcceptance.Accept:
                    throw new InvalidOperationException("Invalid use of method.");
                case TlsCertificateAcceptance.CommonNameMismatch:
                    return AlertDescription.CertificateUnknown;
                case TlsCertificateAcceptance.RevocationCheckFailed:
                    return AlertDescription.CertificateUnknown;
                case TlsCertificateAcceptance.UnsupportedSignatureAlgorithm:
                    return AlertDescription.UnsupportedCertificate;
                case TlsCertificateAcceptance.Bad:
                    return AlertDescription.BadCertificate;
                case TlsCertificateAcceptance.Unsupported:
                    return AlertDescription.UnsupportedCertificate;
                case TlsCertificateAcceptance.Revoked:
                    return AlertDescription.CertificateRevoked;
                case TlsCertificateAcceptance.Expired:
                    return AlertDescription.CertificateExpired;
                case TlsCertificateAcceptance.UnknownAuthority:
                    return AlertDescription.UnknownCa;
                // UnknownServerName shares the default branch, so an acceptance value with no case
                // of its own also maps to CertificateUnknown rather than throwing.
                case TlsCertificateAcceptance.UnknownServerName:
                default:
                    return AlertDescription.CertificateUnknown;
            }
        }

        /// <summary>
        /// Accepts the ten groups that ParseNamedGroup parses and GetDescription describes by name.
        /// Brainpool groups, which GetName can still name, and Unknown fall through to the throw.
        /// </summary>
        public static void EnsureDefined(TlsNamedGroup group)
        {
            switch (group)
            {
                case TlsNamedGroup.Secp256r1:
                case TlsNamedGroup.Secp384r1:
                case TlsNamedGroup.Secp521r1:
                case TlsNamedGroup.X25519:
                case TlsNamedGroup.X448:
                case TlsNamedGroup.Ffdhe2048:
                case TlsNamedGroup.Ffdhe3072:
                case TlsNamedGroup.Ffdhe4096:
                case TlsNamedGroup.Ffdhe6144:
                case TlsNamedGroup.Ffdhe8192:
                    return;
            }
            throw CreateUndefinedValueException(group);
        }

        /// <summary>
        /// Parses a group name without regard to case, for example "X25519" or "SECP384R1", by
        /// lowering it and matching the same lowercase spellings GetName produces for these ten
        /// groups. Null, empty and unrecognised names all return Unknown rather than throwing, so
        /// callers detect failure by that value. A brainpool name or a hex string from GetName also
        /// returns Unknown.
        /// </summary>
        public static TlsNamedGroup ParseNamedGroup(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return TlsNamedGroup.Unknown;
            }

            // ToLowerInvariant makes the match independent of the current culture, so a name
            // parses the same way on every machine.
            switch (name.ToLowerInvariant())
            {
                case "secp256r1":
                    return TlsNamedGroup.Secp256r1;
                case "secp384r1":
                    return TlsNamedGroup.Secp384r1;
                case "secp521r1":
                    return TlsNamedGroup.Secp521r1;
                case "x25519":
                    return TlsNamedGroup.X25519;
                case "x448":
                    return TlsNamedGroup.X448;
                case "ffdhe2048":
                    return TlsNamedGroup.Ffdhe2048;
                case "ffdhe3072":
                    return TlsNamedGroup.Ffdhe3072;
                case "ffdhe4096":
                    return TlsNamedGroup.Ffdhe4096;
                case "ffdhe6144":
                    return TlsNamedGroup.Ffdhe6144;
                case "ffdhe8192":
                    return TlsNamedGroup.Ffdhe8192;
                default:
                    return TlsNamedGroup.Unknown;
            }
        }

        /// <summary>
        /// Accepts close_notify and the twenty-six listed alert descriptions, and throws
        /// TlsUndefinedValueException for any other value. Zero is tested through a byte cast
        /// before the switch, so it passes without being one of the listed members.
        /// GetName(AlertDescription) names exactly the same set.
        /// </summary>
        public static void EnsureDefined(AlertDescription description)
        {
            // close_notify
            if ((byte)description == 0)
            {
                return;
            }

            switch (description)
            {
                case AlertDescription.Unexpected_Message:
                case AlertDescription.BadRecordMac:
                case AlertDescription.RecordOverflow:
                case AlertDescription.HandshakeFailure:
                case AlertDescription.BadCertificate:
                case AlertDescription.UnsupportedCertificate:
                case AlertDescription.CertificateRevoked:
                case AlertDescription.CertificateExpired:
                case AlertDescription.CertificateUnknown:
                case AlertDescription.IllegalParameter:
                case AlertDescription.UnknownCa:
                case AlertDescription.AccessDenied:
                case AlertDescription.DecodeError:
                case AlertDescription.DecryptError:
                case AlertDescription.ProtocolVersion:
                case AlertDescription.InsufficientSecurity:
                case AlertDescription.InternalError:
                case AlertDescription.InappropriateFallback:
                case AlertDescription.UserCanceled:
                case AlertDescription.MissingExtension:
                case AlertDescription.UnsupportedExtension:
                case AlertDescription.UnrecognizedName:
                case AlertDescription.BadCertificateStatusResponse:
                case AlertDescription.UnknownPskIdentity:
                case AlertDescription.CertificateRequired:
                case AlertDescription.NoApplicationProtocol:
                    return;
            }
            throw CreateUndefinedValueException(description);
        }

        /// <summary>
        /// True only for the Server end; every other TlsConnectionEnd value counts as not server.
        /// </summary>
        internal static bool IsServer(TlsConnectionEnd end)
        {
            return end == TlsConnectionEnd.Server;
        }

        /// <summary>
        /// Only Warning and Fatal pass, matching the two names GetName(TlsAlertLevel) knows; every
        /// other level value throws.
        /// </summary>
        public static void EnsureDefined(TlsAlertLevel level)
        {
            switch (level)
            {
                case TlsAlertLevel.Warning:
                case TlsAlertLevel.Fatal:
                    return;
            }
            throw CreateUndefinedValueException(level);
        }

        /// <summary>
        /// Delegates to IsDefined, so the throwing check and the non-throwing check always accept
        /// the same four content types.
        /// </summary>
        public static void EnsureDefined(TlsContentType type)
        {
            if (!IsDefined(type))
            {
                throw CreateUndefinedValueException(type);
            }
        }

        /// <summary>
        /// Accepts the four listed record content types and returns false for any other value.
        /// GetName(TlsContentType) names the same four.
        /// </summary>
        public static bool IsDefined(TlsContentType type)
        {
            switch (type)
            {
                case TlsContentType.ChangeCipherSpec:
                case TlsContentType.Alert:
                case TlsContentType.Handshake:
                case TlsContentType.ApplicationData:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Checks extension types in two stages: first the named switch, then a numeric range check
        /// on the raw 16-bit value for anything the switch did not list.
        /// </summary>
        public static bool IsDefined(TlsExtensionType type)
        {
            switch (type)
            {
                case TlsExtensionType.ServerName:
                case TlsExtensionType.MaxFragmentLength:
                case TlsExtensionType.StatusRequest:
                case TlsExtensionType.SupportedGroups:
                case TlsExtensionType.SignatureAlgorithms:
                case TlsExtensionType.UseSrtp:
                case TlsExtensionType.Heartbeat:
                case TlsExtensionType.ApplicationLayerProtocolNegotiation:
                case TlsExtensionType.SignedCertificateTimestamp:
                case TlsExtensionType.ClientCertificateType:
                case TlsExtensionType.ServerCertificateType:
                case TlsExtensionType.Padding:
                    return true;
            }

            // pre_shared_key .. psk_key_exchange_modes, certificate_authorities .. key_share
            ushort value = (ushort)type;
            // Both bounds are inclusive and 46 sits between the two ranges, so 44 or 50 return
            // true while 40, 46 and 52 return false. KeyShare, Cookie and the other types that
            // GetName names are not in the switch above, so whether they pass depends only on
            // their numeric values falling in these ranges.
            return (value >= 41 && value <= 45) || (value >= 47 && value <= 51);
        }

        /// <summary>
        /// Accepts the sixteen signature schemes that GetName names and ParseSignatureScheme
        /// parses; any other value throws TlsUndefinedValueException.
        /// </summary>
        public static void EnsureDefined(TlsSignatureScheme scheme)
        {
            switch (scheme)
            {
                case TlsSignatureScheme.RsaPkcs1Sha1:
                case TlsSignatureScheme.EcdsaSha1:
                case TlsSignatureScheme.RsaPkcs1Sha256:
                case TlsSignatureScheme.EcdsaSecp256r1Sha256:
                case TlsSignatureScheme.RsaPkcs1Sha384:
                case TlsSignatureScheme.EcdsaSecp384r1Sha384:
                case TlsSignatureScheme.RsaPkcs1Sha512:
                case TlsSignatureScheme.EcdsaSecp521r1Sha512:
                case TlsSignatureScheme.RsaPssRsaeSha256:
                case TlsSignatureScheme.RsaPssRsaeSha384:
                case TlsSignatureScheme.RsaPssRsaeSha512:
                case TlsSignatureScheme.Ed25519:
                case TlsSignatureScheme.Ed448:
                case TlsSignatureScheme.RsaPssPssSha256:
                case TlsSignatureScheme.RsaPssPssSha384:
                case TlsSignatureScheme.RsaPssPssSha512:
                    return;
            }
            throw CreateUndefinedValueException(scheme);
        }

        /// <summary>
        /// Accepts the eleven listed handshake message types, plus a numeric range of pseudo
        /// message values checked on the raw byte.
        /// </summary>
        public static void EnsureDefined(TlsHandshakeType type)
        {
            switch (type)
            {
                case TlsHandshakeType.ClientHello:
                case TlsHandshakeType.ServerHello:
                case TlsHandshakeType.NewSessionTicket:
                case TlsHandshakeType.EndOfEarlyData:
                case TlsHandshakeType.EncryptedExtensions:
                case TlsHandshakeType.Certificate:
                case TlsHandshakeType.CertificateRequest:
                case TlsHandshakeType.CertificateVerify:
                case TlsHandshakeType.Finished:
                case TlsHandshakeType.KeyUpdate:
                case TlsHandshakeType.MessageHash:
                    return;
            }

            // pseudo messages
            byte value = (byte)type;
            // The range 111 through 118 is inclusive on both ends, so eight values are accepted by
            // number alone, without being matched to named members.
            if (value >= 111 && value <= 118)
            {
                return;
            }
            throw CreateUndefinedValueException(type);
        }

        /// <summary>
        /// Only the two request values pass; anything else throws.
        /// </summary>
        internal static void EnsureDefined(TlsKeyUpdateRequest request)
        {
            switch (request)
            {
                case TlsKeyUpdateRequest.UpdateNotRequested:
                case TlsKeyUpdateRequest.UpdateRequested:
                    return;
            }
            throw CreateUndefinedValueException(request);
        }

        /// <summary>
        /// Accepts exactly the five suites that CreateCipher, GetName and GetDescription handle by
        /// name.
        /// </summary>
        internal static void EnsureDefined(StandardCipherSuite suite)
        {
            switch (suite)
            {
                case StandardCipherSuite.TLS_AES_128_GCM_SHA256:
                case StandardCipherSuite.TLS_AES_256_GCM_SHA384:
                case StandardCipherSuite.TLS_CHACHA20_POLY1305_SHA256:
                case StandardCipherSuite.TLS_AES_128_CCM_SHA256:
                case StandardCipherSuite.TLS_AES_128_CCM_8_SHA256:
                    return;
            }
            throw CreateUndefinedValueException(suite);
        }

        /// <summary>
        /// Unlisted direction values get the fixed text Unknown rather than their number.
        /// </summary>
        internal static string GetName(TlsTrafficDirection direction)
        {
            switch (direction)
            {
                case TlsTrafficDirection.Invalid:
                    return "Invalid";
                case TlsTrafficDirection.Receive:
                    return "Receive";
                case TlsTrafficDirection.Send:
                    return "Send";
                case TlsTrafficDirection.Other:
                    return "Other";
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Returns the fixed strings below as written. Unlisted values give Unknown without the raw
        /// number, so different invalid requests look the same in output.
        /// </summary>
        internal static string GetName(TlsKeyUpdateRequest request)
        {
            switch (request)
            {
                case TlsKeyUpdateRequest.UpdateNotRequested:
                    return "UpdateNoRequested";
                case TlsKeyUpdateRequest.UpdateRequested:
                    return "UpdateRequested";
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Names the listed message types, including three pseudo members. Any unlisted value gives
        /// the fixed text Unknown with no number, so different unnamed types look the same in
        /// output.
        /// </summary>
        internal static string GetName(TlsHandshakeType type)
        {
            switch (type)
            {
                case TlsHandshakeType.ClientHello:
                    return "ClientHello";
                case TlsHandshakeType.ServerHello:
                    return "ServerHello";
                case TlsHandshakeType.NewSessionTicket:
                    return "NewSessionTicket";
                case TlsHandshakeType.EndOfEarlyData:
                    return "EndOfEarlyData";
                case TlsHandshakeType.EncryptedExtensions:
                    return "EncryptedExtensions";
                case TlsHandshakeType.Certificate:
                    return "Certificate";
                case TlsHandshakeType.CertificateRequest:
                    return "CertificateRequest";
                case TlsHandshakeType.CertificateVerify:
                    return "CertificateVerify";
                case TlsHandshakeType.Finished:
                    return "Finished";
                case TlsHandshakeType.KeyUpdate:
                    return "KeyUpdate";
                case TlsHandshakeType.PseudoClientStartHandshake:
                    return "PseudoClientStartHandshake";
                case TlsHandshakeType.PseudoClientDisconnect:
                    return "PseudoClientDisconnect";
                case TlsHandshakeType.PseudoEmpty:
                    return "PseudoEmpty";
                case TlsHandshakeType.MessageHash:
                    return "MessageHash";
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// These two names are lowercase, unlike the PascalCase used by most other name lookups
        /// here. Unlisted methods give Unknown.
        /// </summary>
        internal static string GetName(TlsCompressionMethod method)
        {
            switch (method)
            {
                case TlsCompressionMethod.Null:
                    return "null";
                case TlsCompressionMethod.Deflate:
                    return "deflate";
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Names known groups in the lowercase form that ParseNamedGroup accepts. Values outside
        /// the first switch are then cast to TlsBrainpoolGroup, which keeps the number and changes
        /// only the enum type, so the three brainpool curves can be named. Anything else falls back
        /// to a four-digit hex string.
        /// </summary>
        public static string GetName(TlsNamedGroup group)
        {
            switch (group)
            {
                case TlsNamedGroup.Secp256r1:
                    return "secp256r1";
                case TlsNamedGroup.Secp384r1:
                    return "secp384r1";
                case TlsNamedGroup.Secp521r1:
                    return "secp521r1";
                case TlsNamedGroup.X25519:
                    return "x25519";
                case TlsNamedGroup.X448:
                    return "x448";
                case TlsNamedGroup.Ffdhe2048:
                    return "ffdhe2048";
                case TlsNamedGroup.Ffdhe3072:
                    return "ffdhe3072";
                case TlsNamedGroup.Ffdhe4096:
                    return "ffdhe4096";
                case TlsNamedGroup.Ffdhe6144:
                    return "ffdhe6144";
                case TlsNamedGroup.Ffdhe8192:
                    return "ffdhe8192";
            }

            switch ((TlsBrainpoolGroup)group)
            {
                case TlsBrainpoolGroup.BrainpoolP256r1:
                    return "brainpoolp256r1";
                case TlsBrainpoolGroup.BrainpoolP384r1:
                    return "brainpoolp384r1";
                case TlsBrainpoolGroup.BrainpoolP512r1:
                    return "brainpoolp512r1";
                default:
                    // Example: a group value of 0x0ABC matches neither switch and is returned as
                    // "0x0ABC". ParseNamedGroup gives Unknown for such a string.
                    return ToHex((ushort)group, 2);
            }
        }

        /// <summary>
        /// Returns the full suite identifiers. Unknown suites print as four-digit hex, so distinct
        /// unknown values remain distinguishable.
        /// </summary>
        public static string GetName(StandardCipherSuite suite)
        {
            switch (suite)
            {
                case StandardCipherSuite.TLS_AES_128_GCM_SHA256:
                    return "TLS_AES_128_GCM_SHA256";
                case StandardCipherSuite.TLS_AES_256_GCM_SHA384:
                    return "TLS_AES_256_GCM_SHA384";
                case StandardCipherSuite.TLS_CHACHA20_POLY1305_SHA256:
                    return "TLS_CHACHA20_POLY1305_SHA256";
                case StandardCipherSuite.TLS_AES_128_CCM_SHA256:
                    return "TLS_AES_128_CCM_SHA256";
                case StandardCipherSuite.TLS_AES_128_CCM_8_SHA256:
                    return "TLS_AES_128_CCM_8_SHA256";
                default:
                    return ToHex((ushort)suite, 2);
            }
        }

        /// <summary>
        /// Returns human-readable text. Unlike GetName, an unknown suite here gives the fixed text
        /// Unknown with no number.
        /// </summary>
        internal static string GetDescription(StandardCipherSuite suite)
        {
            switch (suite)
            {
                case StandardCipherSuite.TLS_AES_128_GCM_SHA256:
                    return "AES with 128-bit key in GCM mode, SHA-256";
                case StandardCipherSuite.TLS_AES_256_GCM_SHA384:
                    return "AES with 256-bit key in GCM mode, SHA-384";
                case StandardCipherSuite.TLS_CHACHA20_POLY1305_SHA256:
                    return "ChaCha20-Poly1305, SHA-256";
                case StandardCipherSuite.TLS_AES_128_CCM_SHA256:
                    return "AES with 128-bit key in CCM mode, SHA-256";
                case StandardCipherSuite.TLS_AES_128_CCM_8_SHA256:
                    return "AES with 128-bit key in CCM-8 mode, SHA-256";
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Returns identifier-style names with an underscore; GetDescription returns the form with
        /// a space.
        /// </summary>
        public static string GetName(TlsVersion version)
        {
            switch (version)
            {
                case TlsVersion.Tls10:
                    return "TLS_1.0";
                case TlsVersion.Tls11:
                    return "TLS_1.1";
                case TlsVersion.Tls12:
                    return "TLS_1.2";
                case TlsVersion.Tls13:
                    return "TLS_1.3";
                default:
                    // Uses the one-argument ToHex, whose byte count 0 falls to the four-digit
                    // default, so a value of 0x0ABC prints as "0x0ABC" and small values are
                    // zero-padded.
                    return ToHex((ushort)version);
            }
        }

        /// <summary>
        /// Unknown versions reuse the hex text from ToHex after a TLS prefix, for example "TLS
        /// 0x0ABC".
        /// </summary>
        internal static string GetDescription(TlsVersion version)
        {
            switch (version)
            {
                case TlsVersion.Tls10:
                    return "TLS 1.0";
                case TlsVersion.Tls11:
                    return "TLS 1.1";
                case TlsVersion.Tls12:
                    return "TLS 1.2";
                case TlsVersion.Tls13:
                    return "TLS 1.3";
                default:
                    return StringUtil.Format("TLS {0}", ToHex((ushort)version));
            }
        }

        /// <summary>
        /// Returns the snake_case names that ParsePskKeyExchangeMode accepts. The fallback passes a
        /// byte through the one-argument ToHex, so an unknown mode 5 prints with four digits as
        /// "0x0005".
        /// </summary>
        public static string GetName(PskKeyExchangeMode mode)
        {
            switch (mode)
            {
                case PskKeyExchangeMode.PskKe:
                    return "psk_ke";
                case PskKeyExchangeMode.PskDheKe:
                    return "psk_dhe_ke";
                default:
                    return ToHex((byte)mode);
            }
        }

        /// <summary>
        /// Unknown modes combine the word Unknown with the same four-digit hex text, for example
        /// "Unknown 0x0005".
        /// </summary>
        internal static string GetDescription(PskKeyExchangeMode mode)
        {
            switch (mode)
            {
                case PskKeyExchangeMode.PskKe:
                    return "PSK-only";
                case PskKeyExchangeMode.PskDheKe:
                    return "PSK with (EC)DHE";
                default:
                    return StringUtil.Format("Unknown {0}", ToHex((byte)mode));
            }
        }

        /// <summary>
        /// Unlisted certificate types give the fixed text Unknown without their number.
        /// </summary>
        internal static string GetName(TlsCertificateType type)
        {
            switch (type)
            {
                case TlsCertificateType.X509:
                    return "X509";
                case TlsCertificateType.OpenPgp:
                    return "OpenPGP";
                case TlsCertificateType.RawPublicKey:
                    return "RawPublicKey";
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Produces the snake_case scheme names. These sixteen strings are exactly the inputs
        /// ParseSignatureScheme maps back, so GetName followed by ParseSignatureScheme returns the
        /// original scheme for every listed value. Other values print as four-digit hex, which
        /// parses to None.
        /// </summary>
        public static string GetName(TlsSignatureScheme scheme)
        {
            switch (scheme)
            {
                case TlsSignatureScheme.RsaPkcs1Sha1:
                    return "rsa_pkcs1_sha1";
                case TlsSignatureScheme.EcdsaSha1:
                    return "ecdsa_sha1";
                case TlsSignatureScheme.RsaPkcs1Sha256:
                    return "rsa_pkcs1_sha256";
                case TlsSignatureScheme.EcdsaSecp256r1Sha256:
                    return "ecdsa_secp256r1_sha256";
                case TlsSignatureScheme.RsaPkcs1Sha384:
                    return "rsa_pkcs1_sha384";
                case TlsSignatureScheme.EcdsaSecp384r1Sha384:
                    return "ecdsa_secp384r1_sha384";
                case TlsSignatureScheme.RsaPkcs1Sha512:
                    return "rsa_pkcs1_sha512";
                case TlsSignatureScheme.EcdsaSecp521r1Sha512:
                    return "ecdsa_secp521r1_sha512";
                case TlsSignatureScheme.RsaPssRsaeSha256:
                    return "rsa_pss_rsae_sha256";
                case TlsSignatureScheme.RsaPssRsaeSha384:
                    return "rsa_pss_rsae_sha384";
                case TlsSignatureScheme.RsaPssRsaeSha512:
                    return "rsa_pss_rsae_sha512";
                case TlsSignatureScheme.Ed25519:
                    return "ed25519";
                case TlsSignatureScheme.Ed448:
                    return "ed448";
                case TlsSignatureScheme.RsaPssPssSha256:
                    return "rsa_pss_pss_sha256";
                case TlsSignatureScheme.RsaPssPssSha384:
                    return "rsa_pss_pss_sha384";
                case TlsSignatureScheme.RsaPssPssSha512:
                    return "rsa_pss_pss_sha512";
                default:
                    return ToHex((ushort)scheme, 2);
            }
        }

        /// <summary>
        /// The fallback passes byte count 4, which gives eight hex digits, so an unlisted mode 7
        /// prints as "0x00000007".
        /// </summary>
        public static string GetName(TlsCertificateChainMode mode)
        {
            switch (mode)
            {
                case TlsCertificateChainMode.WithoutRoot:
                    return "WithoutRoot";
                case TlsCertificateChainMode.LeafOnly:
                    return "LeafOnly";
                case TlsCertificateChainMode.CurrentChain:
                    return "CurrentChain";
                case TlsCertificateChainMode.WithRoot:
                    return "WithRoot";
                default:
                    return ToHex((int)mode, 4);
            }
        }

        /// <summary>
        /// Names extension types in two passes: first the current types, then the value cast to
        /// TlsLegacyExtensionType for the two legacy types, and four-digit hex for anything else.
        /// The legacy cast only relabels the number, so it matches only when the raw value equals
        /// one of those legacy members and was not already matched by the first switch.
        /// </summary>
        internal static string GetName(TlsExtensionType type)
        {
            switch (type)
            {
                case TlsExtensionType.ServerName:
                    return "ServerName";
                case TlsExtensionType.MaxFragmentLength:
                    return "MaxFragmentLength";
                case TlsExtensionType.StatusRequest:
                    return "StatusRequest";
                case TlsExtensionType.SupportedGroups:
                    return "SupportedGroups";
                case TlsExtensionType.SignatureAlgorithms:
                    return "SignatureAlgorithms";
                case TlsExtensionType.UseSrtp:
                    return "UseSrtp";
                case TlsExtensionType.Heartbeat:
                    return "Heartbeat";
                case TlsExtensionType.ApplicationLayerProtocolNegotiation:
                    return "ApplicationLayerProtocolNegotiation";
                case TlsExtensionType.SignedCertificateTimestamp:
                    return "SignedCertificateTimestamp";
                case TlsExtensionType.ClientCertificateType:
                    return "ClientCertificateType";
                case TlsExtensionType.ServerCertificateType:
                    return "ServerCertificateType";
                case TlsExtensionType.Padding:
                    return "Padding";
                case TlsExtensionType.KeyShare:
                    return "KeyShare";
                case TlsExtensionType.PreSharedKey:
                    return "PreSharedKey";
                case TlsExtensionType.EarlyData:
                    return "EarlyData";
                case TlsExtensionType.SupportedVersions:
                    return "SupportedVersions";
                case TlsExtensionType.Cookie:
                    return "Cookie";
                case TlsExtensionType.PskKeyExchangeModes:
                    return "PskKeyExchangeModes";
                case TlsExtensionType.CertificateAuthorities:
                    return "CertificateAuthorities";
                case TlsExtensionType.OidFilters:
                    return "OidFilters";
                case TlsExtensionType.PostHandshakeAuth:
                    return "PostHandshakeAuth";
            }

            switch ((TlsLegacyExtensionType)type)
            {
                case TlsLegacyExtensionType.EcPointFormats:
                    return "ECPointFormats";
                case TlsLegacyExtensionType.RenegotiationInfo:
                    return "RenegotiationInfo";
                default:
                    return ToHex((ushort)type, 2);
            }
        }

        /// <summary>
        /// Mirrors EnsureDefined(AlertDescription). Zero is named CloseNotify through the byte
        /// check before the switch, and the same twenty-six members get PascalCase names.
        /// </summary>
        internal static string GetName(AlertDescription description)
        {
            // close_notify
            if ((byte)description == 0)
            {
                return "CloseNotify";
            }

            switch (description)
            {
                case AlertDescription.Unexpected_Message:
                    return "UnexpectedMessage";
                case AlertDescription.BadRecordMac:
                    return "BadRecordMac";
                case AlertDescription.RecordOverflow:
                    return "RecordOverflow";
                case AlertDescription.HandshakeFailure:
                    return "HandshakeFailure";
                case AlertDescription.BadCertificate:
                    return "BadCertificate";
                case AlertDescription.UnsupportedCertificate:
                    return "UnsupportedCertificate";
                case AlertDescription.CertificateRevoked:
                    return "CertificateRevoked";
                case AlertDescription.CertificateExpired:
                    return "CertificateExpired";
                case AlertDescription.CertificateUnknown:
                    return "CertificateUnknown";
                case AlertDescription.IllegalParameter:
                    return "IllegalParameter";
                case AlertDescription.UnknownCa:
                    return "UnknownCa";
                case AlertDescription.AccessDenied:
                    return "AccessDenied";
                case AlertDescription.DecodeError:
                    return "DecodeError";
                case AlertDescription.DecryptError:
                    return "DecryptError";
                case AlertDescription.ProtocolVersion:
                    return "ProtocolVersion";
                case AlertDescription.InsufficientSecurity:
                    return "InsufficientSecurity";
                case AlertDescription.InternalError:
                    return "InternalError";
                case AlertDescription.InappropriateFallback:
                    return "InappropriateFallback";
                case AlertDescription.UserCanceled:
                    return "UserCanceled";
                case AlertDescription.MissingExtension:
                    return "MissingExtension";
                case AlertDescription.UnsupportedExtension:
                    return "UnsupportedExtension";
                case AlertDescription.UnrecognizedName:
                    return "UnrecognizedName";
                case AlertDescription.BadCertificateStatusResponse:
                    return "BadCertificateStatusResponse";
                case AlertDescription.UnknownPskIdentity:
                    return "UnknownPskIdentity";
                case AlertDescription.CertificateRequired:
                    return "CertificateRequired";
                case AlertDescription.NoApplicationProtocol:
                    return "NoApplicationProtocol";
                default:
                    // Byte count 1 gives two hex digits, so an unlisted description 200 becomes
                    // "Unknown 0xC8".
                    return StringUtil.Format("Unknown {0}", ToHex((byte)description, 1));
            }
        }

        /// <summary>
        /// Only Warning and Fatal have names, the same two that EnsureDefined(TlsAlertLevel)
        /// accepts; other levels give Unknown.
        /// </summary>
        internal static string GetName(TlsAlertLevel level)
        {
            switch (level)
            {
                case TlsAlertLevel.Warning:
                    return "Warning";
                case TlsAlertLevel.Fatal:
                    return "Fatal";
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Unlisted sources give the fixed text Unknown.
        /// </summary>
        internal static string GetName(TlsAlertSource source)
        {
            switch (source)
            {
                case TlsAlertSource.Local:
                    return "Local";
                case TlsAlertSource.Remote:
                    return "Remote";
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Names the same four content types that IsDefined(TlsContentType) accepts; others give
        /// Unknown.
        /// </summary>
        internal static string GetName(TlsContentType type)
        {
            switch (type)
            {
                case TlsContentType.ChangeCipherSpec:
                    return "ChangeCipherSpec";
                case TlsContentType.Alert:
                    return "Alert";
                case TlsContentType.Handshake:
                    return "Handshake";
                case TlsContentType.ApplicationData:
                    return "ApplicationData";
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Takes a nullable group, and a null group returns "No key exchange" before the switch is
        /// reached. The ten known groups get a description of their family and size. Any other
        /// value, brainpool included, gives Unknown with four-digit hex, for example "Unknown
        /// 0x0ABC".
        /// </summary>
        internal static string GetDescription(TlsNamedGroup? group)
        {
            if (!group.HasValue)
            {
                return "No key exchange";
            }

            switch (group.Value)
            {
                case TlsNamedGroup.Secp256r1:
                    return "ECDH with secp256r1";
                case TlsNamedGroup.Secp384r1:
                    return "ECDH with secp384r1";
                case TlsNamedGroup.Secp521r1:
                    return "ECDH with secp521r1";
                case TlsNamedGroup.X25519:
                    return "ECDH with X25519";
                case TlsNamedGroup.X448:
                    return "ECDH with X448";
                case TlsNamedGroup.Ffdhe2048:
                    return "Diffie-Hellman with 2048-bit prime";
                case TlsNamedGroup.Ffdhe3072:
                    return "Diffie-Hellman with 3072-bit prime";
                case TlsNamedGroup.Ffdhe4096:
                    return "Diffie-Hellman with 4096-bit prime";
                case TlsNamedGroup.Ffdhe6144:
                    return "Diffie-Hellman with 6144-bit prime";
                case TlsNamedGroup.Ffdhe8192:
                    return "Diffie-Hellman with 8192-bit prime";
                default:
                    return StringUtil.Format("Unknown {0}", ToHex((ushort)group.Value, 2));
            }
        }

        /// <summary>
        /// Accepts the same two modes that GetName, GetDescription and ParsePskKeyExchangeMode
        /// handle by name.
        /// </summary>
        public static bool IsDefined(PskKeyExchangeMode mode)
        {
            return mode == PskKeyExchangeMode.PskKe || mode == PskKeyExchangeMode.PskDheKe;
        }

        /// <summary>
        /// Accepts the four versions that GetProtocol maps to a protocol; every other value returns
        /// false.
        /// </summary>
        public static bool IsDefined(TlsVersion version)
        {
            switch (version)
            {
                case TlsVersion.Tls10:
                case TlsVersion.Tls11:
                case TlsVersion.Tls12:
                case TlsVersion.Tls13:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Parses the two names GetName produces, ignoring case by lowering with the invariant
        /// culture. Null, empty and unknown input all give an empty Optional instead of throwing,
        /// so a missing name and a misspelt name look the same to the caller.
        /// </summary>
        public static Optional<PskKeyExchangeMode> ParsePskKeyExchangeMode(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return Optional<PskKeyExchangeMode>.None;
            }

            switch (name.ToLowerInvariant())
            {
                case "psk_ke":
                    return (Optional<PskKeyExchangeMode>)PskKeyExchangeMode.PskKe;
                case "psk_dhe_ke":
                    return (Optional<PskKeyExchangeMode>)PskKeyExchangeMode.PskDheKe;
                default:
                    return Optional<PskKeyExchangeMode>.None;
            }
        }

        /// <summary>
        /// Parses the sixteen scheme names GetName produces, ignoring case, so
        /// "RSA_PSS_RSAE_SHA256" yields RsaPssRsaeSha256. Null, empty or unmatched input, including
        /// the hex text GetName returns for unlisted schemes, gives an empty Optional.
        /// </summary>
        public static Optional<TlsSignatureScheme> ParseSignatureScheme(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return Optional<TlsSignatureScheme>.None;
            }

            switch (name.ToLowerInvariant())
            {
                case "rsa_pkcs1_sha256":
                    return (Optional<TlsSignatureScheme>)TlsSignatureScheme.RsaPkcs1Sha256;
                case "rsa_pkcs1_sha384":
                    return (Optional<TlsSignatureScheme>)TlsSignatureScheme.RsaPkcs1Sha384;
                case "rsa_pkcs1_sha512":
                    return (Optional<TlsSignatureScheme>)TlsSignatureScheme.RsaPkcs1Sha512;
                case "ecdsa_secp256r1_sha256":
                    return (Optional<TlsSignatureScheme>)TlsSignatureScheme.EcdsaSecp256r1Sha256;
                case "ecdsa_secp384r1_sha384":
                    return (Optional<TlsSignatureScheme>)TlsSignatureScheme.EcdsaSecp384r1Sha384;
                case "ecdsa_secp521r1_sha512":
                    return (Optional<TlsSignatureScheme>)TlsSignatureScheme.EcdsaSecp521r1Sha512;
                case "rsa_pss_rsae_sha256":
                    return (Optional<TlsSignatureScheme>)TlsSignatureScheme.RsaPssRsaeSha256;
                case "rsa_pss_rsae_sha384":
                    return (Optional<TlsSignatureScheme>)TlsSignatureScheme.RsaPssRsaeSha384;
                case "rsa_pss_rsae_sha512":
                    return (Optional<TlsSignatureScheme>)TlsSignatureScheme.RsaPssRsaeSha512;
                case "ed25519":
                    return (Optional<TlsSignatureScheme>)TlsSignatureScheme.Ed25519;
                case "ed448":
                    return (Optional<TlsSignatureScheme>)TlsSignatureScheme.Ed448;
                case "rsa_pss_pss_sha256":
                    return (Optional<TlsSignatureScheme>)TlsSignatureScheme.RsaPssPssSha256;
                case "rsa_pss_pss_sha384":
                    return (Optional<TlsSignatureScheme>)TlsSignatureScheme.RsaPssPssSha384;
                case "rsa_pss_pss_sha512":
                    return (Optional<TlsSignatureScheme>)TlsSignatureScheme.RsaPssPssSha512;
                case "rsa_pkcs1_sha1":
                    return (Optional<TlsSignatureScheme>)TlsSignatureScheme.RsaPkcs1Sha1;
                case "ecdsa_sha1":
                    return (Optional<TlsSignatureScheme>)TlsSignatureScheme.EcdsaSha1;
                default:
                    return Optional<TlsSignatureScheme>.None;
            }
        }
    }
}
