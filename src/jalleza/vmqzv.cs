/*
 * Holds the fixed English message texts for socket, TLS handshake, certificate-verification,
 * timeout and concurrent I/O errors as compile-time string constants. Because they are const, each
 * value is copied into the code that uses it when that code is compiled, so changing a text takes
 * effect only once its users are rebuilt. Several texts contain composite-format placeholders such
 * as {0}, {1} and {2} and read correctly only after being formatted with the matching number of
 * arguments; the rest are complete sentences. The class holds no state and cannot be instantiated
 * from outside.
 */
namespace jalleza
{
    using System.Net.Sockets;
    using System.Threading;

    internal class vmqzv
    {
        public const string mbfyj = "Cannot change parameters that are being used for a socket at the moment.";
        /// <summary>
        /// The {0} slot sits directly after "End", so the formatting argument is joined to that
        /// word to form a method name; used unformatted, the literal braces would appear in the
        /// message.
        /// </summary>
        public const string lqayo = "End{0} was already called for this operation.";
        public const string njrem = "Only stream sockets are supported.";
        public const string rqofy = "Non-blocking sockets are not supported.";
        public const string mjrrd = "Only TCP sockets are supported.";
        public const string zdpcb = "Unable to listen on a secured socket.";
        public const string plcum = "Socket is already secured.";
        public const string blams = "Socket has not been secured yet.";
        public const string mosos = "This session was already added into session cache.";
        public const string fwxki = "An exception in secure communication has occurred.";
        public const string yvfie = "TLS/SSL protocol version not specified or not allowed.";
        public const string eeyiz = "Server is trying to use a version of TLS/SSL protocol that is not enabled at the client.";
        public const string tchhy = "Server is trying to use a version of TLS/SSL protocol that is not supported by the client.";
        public const string qxpdr = "Server is trying to use a curve that is not supported by the client.";
        /// <summary>
        /// Takes one argument, placed between "use" and "protocol"; syftr below has the same shape
        /// but names the server as the side that has not enabled it.
        /// </summary>
        public const string pangh = "Server is trying to use {0} protocol that is not enabled at the client.";
        public const string bnfsq = "Server is trying to use a higher version of the TLS/SSL protocol that requested by the client.";
        public const string xdhbc = "Client is trying to use a version of TLS/SSL protocol that is not enabled at the server.";
        public const string syftr = "Client is trying to use {0} protocol that is not enabled at the server.";
        public const string ouswm = "Unsupported TLS/SSL protocol version.";
        public const string tpjxf = "Unsupported cipher suite.";
        public const string jntgk = "Unexpected cipher suite.";
        public const string cztre = "Unsupported MAC algorithm.";
        public const string grwqu = "Unsupported algorithm.";
        public const string spodf = "Unexpected algorithm.";
        public const string wnlyj = "Unsupported entity.";
        public const string eebsp = "Unsupported key.";
        public const string kctkb = "Unexpected input.";
        public const string kvtnz = "Renegotiation rejected by the remote connection end.";
        public const string aqqcj = "Secure renegotiation failure.";
        public const string lbbjk = "Negotiation failure.";
        public const string laulf = "Only PKCS #1 padding scheme is supported for client certificate authentication in TLS 1.2.";
        public const string xqrus = "Received Finished, but the preceding ChangeCipherSpec was missing.";
        public const string jumiq = "Received unknown handshake message.";
        /// <summary>
        /// One argument naming the message; formatting with "Finished" gives "Invalid Finished
        /// message."
        /// </summary>
        public const string zkgeb = "Invalid {0} message.";
        public const string aqmmu = "Message with invalid SessionID.";
        public const string ckggv = "Invalid Finished verify data.";
        public const string goqnc = "Client provided no supported cipher.";
        public const string gxmzz = "All usable cipher suites have been disabled.";
        public const string uiqrj = "All usable elliptic curves have been disabled.";
        public const string lldlz = "TLS 1.3 requires elliptic curve cryptography, which needs a plugin on this platform. See https://docs.vendor.example/kb/elliptic-curve-plugins/ for more information.";
        public const string atgxd = "All usable signature algorithms have been disabled.";
        public const string pohzf = "Client only supports the deprecated SSL 2.0 protocol";
        /// <summary>
        /// One argument; formatting with "ChangeCipherSpec" gives "Received unexpected
        /// ChangeCipherSpec."
        /// </summary>
        public const string rzghy = "Received unexpected {0}.";
        public const string tqyed = "Received unencrypted application data.";
        public const string rxyaf = "Received unsupported and deprecated SSL 2.0 message.";
        public const string ufpvh = "Connection was closed by the remote connection end.";
        public const string udxpn = "Socket was closed.";
        /// <summary>
        /// Pairs with lqayo above: both build the method name from "End" plus the {0} argument, one
        /// reporting a repeated call and this one a wrong argument.
        /// </summary>
        public const string jfcak = "Invalid argument for End{0} method.";
        public const string mcwmf = "An exception occurred in certificate verifier.";
        public const string tjhwu = "An exception occurred in certificate request handler.";
        /// <summary>
        /// From here through srymg, each rejection text starts with {0}, so the argument supplies
        /// the sentence's leading word saying whose certificate was rejected.
        /// </summary>
        public const string abdxs = "{0} certificate was rejected by the verifier because it is bad (certificate is corrupt, contains signatures that do not verify correctly, etc.).";
        public const string iufoo = "{0} certificate was rejected by the verifier because of invalid key usage.";
        public const string wzfnk = "{0} certificate was rejected by the verifier because it is unsupported.";
        public const string vobyc = "{0} certificate was rejected by the verifier because it is revoked.";
        public const string cooyj = "{0} certificate was rejected by the verifier because it has expired.";
        public const string dlmra = "{0} certificate was rejected by the verifier because of an unknown certificate authority.";
        /// <summary>
        /// The only text with three slots: {0} is the leading subject as in the neighbouring texts,
        /// {1} the certificate's common name and {2} the host name, the last two shown in single
        /// quotes; the \' escapes yield plain apostrophes.
        /// </summary>
        public const string fxsvq = "{0} certificate was rejected by the verifier because the certificate\'s common name \'{1}\' does not match the hostname \'{2}\'.";
        public const string srymg = "{0} certificate was rejected by the verifier because of other problem.";
        /// <summary>
        /// Here {0} sits mid-sentence before "certificate", unlike the rejection texts above where
        /// it opens the sentence.
        /// </summary>
        public const string ptwyr = "Unable to perform revocation check of the {0} certificate.";
        public const string lovng = "{0} certificate signature algorithm is not supported on this platform.";
        public const string bqcis = "Certificate\'s common name could not be verified because the target host name is unknown.";
        /// <summary>
        /// devkw and qhwhb share one form and differ only in the sender they name, with {0} filled
        /// by what was received.
        /// </summary>
        public const string devkw = "Received {0} from a client.";
        public const string qhwhb = "Received {0} from a server.";
        public const string wzxaa = "Received ServerHelloDone, but the certificate was not received from the server.";
        public const string gxgzr = "Received unexpected server certificate while negotiating anonymous cipher.";
        public const string lqoys = "Received unsuitable server certificate.";
        public const string olvom = "Received ServerHelloDone, but another handshake is already pending.";
        public const string quofb = "Unable to verify ServerKeyExchange signature.";
        public const string mirdb = "ServerKeyExchange message was not sent by the server.";
        public const string dmjcr = "Invalid key length for exportable cipher.";
        public const string yjizh = "Silent unprotect is not possible at the moment, because sending or receiving is in progress.";
        public const string geaom = "The operation was not completed within the specified time limit.";
        public const string yzpyc = "Timeout is out of range of valid values.";
        public const string bkfpb = "The chain is empty.";
        public const string tosvc = "The first certificate in the chain does not have an associated private key.";
        public const string ksobi = "The operation is not supported on the underlying socket type.";
        public const string ouebg = "Ephemeral Diffie-Hellman prime received from the server is considered weak.";
        public const string gozkf = "Unsupported curve.";
        public const string shjiu = "Specified server certificate has no associated private key.";
        public const string hiken = "Server certificate was not specified.";
        public const string yulyl = "Invalid extension data.";
        public const string cbzot = "ClientHello.ServerName extension is invalid.";
        public const string zivyx = "ClientHello.ApplicationLayerProtocolNegotiation extension is invalid.";
        public const string gocmv = "ServerHello.ApplicationLayerProtocolNegotiation extension is invalid.";
        public const string cwbvs = "Another Receive operation is in progress.";
        public const string xxmsd = "Another Send operation is in progress.";
        /// <summary>
        /// aacyn and bizmt both state a TLS 1.3 requirement; bizmt additionally requires the socket
        /// to be on the server side.
        /// </summary>
        public const string aacyn = "This operation requires TLS 1.3 or higher.";
        public const string bizmt = "This operation requires server-side TLS 1.3 socket.";

        /// <summary>
        /// Empty private constructor; because the class is not declared static, this is what keeps
        /// other code from creating instances.
        /// </summary>
        private vmqzv()
        {
        }
    }
}
