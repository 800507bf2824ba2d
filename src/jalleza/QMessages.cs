using System;
using System.Collections.Generic;
using Rebex.Net.Protocols.Ssh;

namespace jalleza
{
    /// <summary>
    /// User-authentication request message; one instance carries the fields for exactly one method,
    /// chosen by the constructor or by the method name read from the packet.
    /// </summary>
    internal class lwqrq : SshPacket
    {
        // RFC 4252 - 5.  Authentication Requests
        // string     user name                  (ISO-10646 UTF-8)
        // string     service name               (US-ASCII)
        // string     method name                (US-ASCII)
        // ....       method specific fields

        private string userName; // username
        private string serviceName; // sevicename
        private string methodName; // methodname

        #region 'none'...n/a
        #endregion

        #region 'password'
        private string password;
        // BOOLEAN    FALSE
        // string     plaintext password (ISO-10646 UTF-8)
        // only for 'password'
        private string newPassword;
        // BOOLEAN    TRUE
        // string     plaintext new password (ISO-10646 UTF-8)
        #endregion

        #region 'publickey'
        // BOOLEAN    FALSE
        // string     public key algorithm name
        // string     public key blob
        private string keyAlgorithm; // = keyAlgorithm
        private byte[] keyBlob; // = keyBlob

        // all packets sent before signing have FALSE, then packet is build anew to sign
        // BOOLEAN    TRUE
        // string     public key algorithm name
        // string     public key to be used for authentication
        // string     signature
        private byte[] signature;
        #endregion

        #region 'keyboard-interactive'
        // string     language tag
        // string     submethods, comma-separated list of SSH name-list
        private string[] submethods;
        #endregion

        #region 'gssapi-keyex'
        private byte[] mic; // = mic
        #endregion

        /* SshPacket */
        protected override void rjvay(SshBuffer writer)
        {
            writer.gufjw(this.userName);
            writer.gufjw(this.serviceName);

            // An unrecognized method name is written as "none" with no method fields.
            switch (methodName)
            {
                default:
                    writer.gufjw("none");
                    break;

                case "password":
                    writer.gufjw(this.methodName);
                    // The flag is TRUE only when a new password is present, which tells the reader
                    // whether a second password string follows.
                    writer.xhxwt(this.newPassword != null);
                    writer.gufjw(this.password);
                    if (this.newPassword != null) writer.gufjw(this.newPassword);
                    break;

                case "publickey":
                    writer.gufjw(this.methodName);
                    // The flag is TRUE only when a signature is present; without it the packet
                    // just asks whether the key would be accepted.
                    writer.xhxwt(this.signature != null);
                    writer.gufjw(this.keyAlgorithm);
                    writer.wevyj(this.keyBlob);
                    if (this.signature != null) writer.wevyj(this.signature);
                    break;

                case "keyboard-interactive":
                    writer.gufjw(this.methodName);
                    // Empty language tag, which the format deprecates.
                    writer.gufjw("");
                    writer.pzkmn(this.submethods);
                    break;

                case "gssapi-keyex":
                    writer.gufjw(this.methodName);
                    writer.wevyj(this.mic);
                    break;
            }
        }

        /// <summary>
        /// Initializes new instance to authenticate using the 'none' method.
        /// </summary>
        /// <param name="userName">User's name.</param>
        /// <param name="serviceName">The name of the service the user wants to invoke.</param>
        public lwqrq(string userName, string serviceName) // 'none'
            : base(fpsfw.sydcj)
        {
            this.userName = userName;
            this.serviceName = serviceName;
            methodName = "none";
        }

        /// <summary>
        /// Initializes new instance to authenticate using a password.
        /// </summary>
        /// <param name="userName">User's name.</param>
        /// <param name="serviceName">The name of the service the user wants to invoke.</param>
        /// <param name="password">User's password</param>
        public lwqrq(string userName, string serviceName, string password) // 'password'
            : base(fpsfw.sydcj)
        {
            this.userName = userName;
            this.serviceName = serviceName;
            methodName = "password";
            this.password = password;
        }

        /// <summary>
        /// Initializes new instance to authenticate using a GSSAPI.
        /// </summary>
        /// <param name="userName">User's name.</param>
        /// <param name="serviceName">The name of the service the user wants to invoke.</param>
        /// <param name="mic">Message Integrity Code</param>
        public lwqrq(string userName, string serviceName, byte[] mic)// 'gssapi-keyex'
            : base(fpsfw.sydcj)
        {
            this.userName = userName;
            this.serviceName = serviceName;
            methodName = "gssapi-keyex";
            this.mic = mic;
        }

        /// <summary>
        /// Initializes new instance to authenticate using Keyboard-Interactive.
        /// </summary>
        /// <param name="userName">User's name.</param>
        /// <param name="serviceName">The name of the service the user wants to invoke.</param>
        /// <param name="submethods">SubMethods</param>
        public lwqrq(string userName, string serviceName, string[] submethods) // 'keyboard-interactive'
            : base(fpsfw.sydcj)
        {
            this.userName = userName;
            this.serviceName = serviceName;
            methodName = "keyboard-interactive";
            this.submethods = submethods;
        }

        /// <summary>
        /// Initializes new instance to authenticate using a public key.
        /// </summary>
        /// <param name="userName">User's name.</param>
        /// <param name="serviceName">The name of the service the user wants to invoke.</param>
        /// <param name="keyAlgorithm">Key Algorithm</param>
        /// <param name="keyBlob">Serialized key</param>
        /// <param name="signature">Signature</param>
        public lwqrq(string userName, string serviceName, string keyAlgorithm, byte[] keyBlob, byte[] signature) // 'publickey'
            : base(fpsfw.sydcj)
        {
            this.userName = userName;
            this.serviceName = serviceName;
            methodName = "publickey";
            this.keyAlgorithm = keyAlgorithm;
            this.keyBlob = keyBlob;
            this.signature = signature;
        }

        /// <summary>
        /// Parses the packet body; any read failure becomes a non-public SSH exception with the
        /// original error kept as the inner exception.
        /// </summary>
        public lwqrq(SshBuffer reader)
            : base(fpsfw.sydcj)
        {
            try
            {
                userName = reader.dmwvr();
                serviceName = reader.dmwvr();
                methodName = reader.dmwvr();
                // Unknown method names leave every method-specific field null rather than failing.
                switch (methodName)
                {
                    case "none":
                        // n/a
                        break;

                    case "password":
                        // The boolean must be read before the password because it decides whether
                        // a new password follows it.
                        var isPasswordChange = reader.qjcwy();
                        password = reader.dmwvr();
                        if (isPasswordChange)
                            newPassword = reader.dmwvr(); // only in case of password change (requested by server)
                        break;

                    case "publickey":
                        // The boolean is read first because it decides whether a trailing
                        // signature string follows the key blob.
                        var hasSignature = reader.qjcwy();
                        keyAlgorithm = reader.dmwvr();
                        keyBlob = reader.ltvsr();
                        if (hasSignature)
                            signature = reader.ltvsr();
                        break;

                    case "keyboard-interactive":
                        // never received
                        break;

                    case "gssapi-keyex":
                        mic = reader.ltvsr();
                        break;
                }
            }
            catch (Exception ex)
            {
                throw new SshException(false, jwrva.yypzu, "Error while parsing packet.", ex);
            }
        }


        public string oisso { get { return this.userName; } }
        public string nimkj { get { return this.serviceName; } }
        public string wpexi { get { return this.methodName; } }
        public string gdevr { get { return this.password; } }
        public string byrpb { get { return this.newPassword; } }
        public string xnfyh { get { return this.keyAlgorithm; } }
        public byte[] ubwcs { get { return this.keyBlob; } }
        public byte[] poull { get { return this.signature; } }
        public byte[] bkkjt { get { return this.mic; } }
    }

    /// <summary>
    /// Authentication failure response: the methods that may continue, plus whether the previous
    /// request partly succeeded.
    /// </summary>
    internal class khcqf : SshPacket
    {
        // RFC 4252 - 5.1.  Responses ('user_auth_failure')
        // name-list  authentications that can continue (US-ASCII [RFC3066])
        // boolean    partial success

        private string[] authentications;
        private bool partialSuccess;
        protected override void rjvay(SshBuffer writer)
        {
            writer.pzkmn(this.authentications);
            writer.xhxwt(this.partialSuccess);
        }

        public khcqf(SshBuffer reader)
            : base(fpsfw.mwxsa)
        {
            try
            {
                this.authentications = reader.kpmew();
                this.partialSuccess = reader.qjcwy();
            }
            catch (Exception ex)
            {
                throw new SshException(false, jwrva.yypzu, "Error while parsing packet.", ex);
            }
        }

        /// <summary>
        /// Initializes new instance to obtain possible authentications to the server.
        /// </summary>
        /// <param name="partialSuccess">If <b>true</b>, a preceding user authentication request was successful; however more authentication methods are required.</param>
        /// <param name="possibleAuthentications">Possible authentications to the server.</param>
        public khcqf(bool partialSuccess, params string[] possibleAuthentications) // 'user_auth_failure'
            : base(fpsfw.mwxsa)
        {
            // A null method list is stored as an empty array so the writer always has a list to
            // encode.
            if (possibleAuthentications == null)
                this.authentications = new string[0];
            else
                this.authentications = possibleAuthentications;
            this.partialSuccess = partialSuccess;
        }

        /// <summary>
        /// Enumerates possible authentications to the server.
        /// </summary>
        public string[] onmkc { get { return this.authentications; } }
        /// <summary>
        /// If <b>true</b>, a preceding user authentication request was successful; however more authentication methods are required.
        /// </summary>
        public bool uxmyh { get { return this.partialSuccess; } }
    }

    /// <summary>
    /// Authentication success message; it has no body.
    /// </summary>
    internal class limvs : SshPacket
    {
        // RFC 4252 - 5.1.  Responses ('user_auth_success')
        // n/a

        protected override void rjvay(SshBuffer writer)
        {
        }

        public limvs()
            : base(fpsfw.orcbp)
        {
        }
    }

    /// <summary>
    /// Banner shown to the client; the language tag is written empty and discarded when read.
    /// </summary>
    internal class anvqn : SshPacket
    {
        // RFC 4252 - 5.4.  Banner Message
        // string    banner message in ISO-10646 UTF-8 encoding [RFC3629]
        // string    language tag [RFC3066]
        private string message;
        protected override void rjvay(SshBuffer writer)
        {
            writer.gufjw(this.message);
            writer.gufjw(""); // language tag (ignored)
        }

        public anvqn(SshBuffer reader)
            : base(fpsfw.abcrl)
        {
            try
            {
                this.message = reader.dmwvr();
                reader.dmwvr(); // Language tag is ignored.
            }
            catch (Exception ex)
            {
                throw new SshException(false, jwrva.yypzu, "Error while parsing packet.", ex);
            }
        }

        /// <summary>
        /// Initializes a new instance to display the message on server side to the client.
        /// </summary>
        /// <param name="message">A message that will be displayed to the client at the discretion of the client's software. </param>
        public anvqn(string message)
            : base(fpsfw.abcrl)
        {
            this.message = message;
        }

        /// <summary>
        /// A message that will be displayed to the client at the discretion of the client at the client.
        /// </summary>
        public string agkoh { get { return this.message; } }
    }

    /// <summary>
    /// Public-key acceptance reply: echoes the algorithm and key blob the server would accept.
    /// </summary>
    internal class zizds : SshPacket
    {
        // RFC 4252 - 7.  Public Key Authentication Method: "publickey"
        // string    public key algorithm name
        // string    public key to be used for authentication
        private string keyAlgorithm;
        private byte[] keyBlob;
        protected override void rjvay(SshBuffer writer)
        {
            writer.gufjw(this.keyAlgorithm);
            writer.wevyj(this.keyBlob);
        }

        /// <summary>
        /// Initializes new instance to obtaining ability to authenticate using an SSH key.
        /// </summary>
        /// <param name="keyAlgorithm">String containing the public key algorithm name for use with generating and verifying the signature</param>
        /// <param name="keyBlob">A public key blob or null.</param>
        public zizds(string keyAlgorithm, byte[] keyBlob)
            : base(fpsfw.dxypt)
        {
            this.keyAlgorithm = keyAlgorithm;
            this.keyBlob = keyBlob;
        }

        public zizds(SshBuffer reader)
            : base(fpsfw.dxypt)
        {
            try
            {
                keyAlgorithm = reader.dmwvr();
                keyBlob = reader.ltvsr();
            }
            catch (Exception ex)
            {
                throw new SshException(false, jwrva.yypzu, "Error while parsing packet.", ex);
            }
        }
    }

    /// <summary>
    /// Keyboard-interactive information request with parallel arrays of prompts and echo flags.
    /// </summary>
    internal class rfrtz : SshPacket
    {
        // RFC 4256 4256 - 3.2.  Request
        // string    name (ISO-10646 UTF-8)
        // string    instruction (ISO-10646 UTF-8)
        // string    language tag (deprecated)
        // int       num-prompts
        // where for each prompt:
        //     string    prompt        (ISO-10646 UTF-8)
        //     boolean   echo
        private string name;
        private string instruction;
        private string languageTag;
        private string[] prompts;
        private bool[] echos;
        protected override void rjvay(SshBuffer writer)
        {
            writer.gufjw(this.name);
            writer.gufjw(this.instruction);
            writer.gufjw(""); // language tag = "" (ignored)
            // The count comes from prompts, so echos must be at least as long; the constructor
            // enforces equal lengths.
            var num = this.prompts.Length;
            writer.xdiih((uint)num);
            for (var n = 0; n < num; n++)
            {
                var prompt = this.prompts[n];
                // A null prompt is sent as an empty string so the element count still matches
                // num-prompts.
                if (prompt == null)
                    prompt = "";
                writer.gufjw(prompt);
                writer.xhxwt(this.echos[n]);
            }
        }

        public rfrtz(SshBuffer reader)
            : base(fpsfw.dxypt)
        {
            try
            {
                name = reader.dmwvr();
                instruction = reader.dmwvr();
                languageTag = reader.dmwvr(); // Language tag is ignored.
                // The prompt count comes straight from the packet; each iteration reads one prompt
                // and one echo flag, and a short packet fails inside the try.
                var num = reader.obqvw();
                var promptList = new List<string>();
                var echoList = new List<bool>();
                for (var n = 0; n < num; n++)
                {
                    promptList.Add(reader.dmwvr());
                    echoList.Add(reader.qjcwy());
                }
                prompts = promptList.ToArray();
                echos = echoList.ToArray();
            }
            catch (Exception ex)
            {
                throw new SshException(false, jwrva.yypzu, "Error while parsing packet.", ex);
            }
        }

        public rfrtz(
            string name,
            string instructions,
            string[] prompts,
            bool[] echos)
            : base(fpsfw.dxypt)
        {
            this.name = name;
            instruction = instructions;
            languageTag = "";
            this.prompts = prompts;
            this.echos = echos;

            // Prompts and echo flags pair by index, so lengths must match; a mismatch throws after
            // the fields are already assigned.
            if (this.prompts.Length != this.echos.Length)
                throw new SshException(false, jwrva.nvufm, "Number of prompts and echos mismatch.");
        }
        /// <summary>
        /// Name of the request to be displayed to the user.
        /// </summary>
        public string kxice { get { return this.name; } }
        /// <summary>
        ///  Instructionss to be displayed to the user.
        /// </summary>
        public string ockxy { get { return this.instruction; } }
        /// <summary>
        /// Prompts to be displayed to the user.
        /// </summary>
        public string[] uqscb { get { return this.prompts; } }
        /// <summary>
        /// Echo values.
        /// </summary>
        public bool[] focip { get { return this.echos; } }
    }

    /// <summary>
    /// Keyboard-interactive response: a count followed by that many response strings.
    /// </summary>
    internal class shwhl : SshPacket
    {
        // RFC4256 - 3.4.  Response
        // int       num-responses
        // where for each response:
        // string    response (ISO-10646 UTF-8)
        private string[] responses;
        protected override void rjvay(SshBuffer writer)
        {
            var num = this.responses.Length;
            writer.xdiih((uint)num);
            for (var n = 0; n < this.responses.Length; n++)
                writer.gufjw(this.responses[n]);
        }

        /// <summary>
        /// Lets a subclass supply its own body without a responses array.
        /// </summary>
        protected shwhl()
            : base(fpsfw.rbhyl)
        {
        }

        public shwhl(SshBuffer reader)
            : base(fpsfw.rbhyl)
        {
            try
            {
                var num = reader.obqvw();
                var responseList = new List<string>();
                for (var n = 0; n < num; n++)
                    responseList.Add(reader.dmwvr());
                this.responses = responseList.ToArray();
            }
            catch (Exception ex)
            {
                throw new SshException(false, jwrva.yypzu, "Error while parsing packet.", ex);
            }
        }

        /// <summary>
        /// Initializes new instance to send responses to the requests that contained in SSH_MSG_USERAUTH_INFO_REQUEST packet.
        /// </summary>
        /// <param name="responses">Responses to send to the server.</param>
        public shwhl(params string[] responses)
            : base(fpsfw.rbhyl)
        {
            this.responses = responses;
        }

        /// <summary>
        /// Responses to send to the server.
        /// </summary>
        public string[] xiyxz { get { return this.responses; } }
    }

    /// <summary>
    /// Sends one password as a single keyboard-interactive response, encoded as count 1 followed by
    /// the password.
    /// </summary>
    internal class clqjo : shwhl
    {
        // RFC 4252 - 6.  Password Authentication Method: "password"
        // string    plaintext password (ISO-10646 UTF-8)
        private string password;
        protected override void rjvay(SshBuffer writer)
        {
            writer.xdiih(1u);
            writer.gufjw(this.password);
        }

        /// <summary>
        /// Initializes new instance to send authentication password to server.
        /// </summary>
        /// <param name="password">User's password.</param>
        public clqjo(string password)
        {
            this.password = password;
        }
    }
}
