/*
 * Builds SSH agent protocol requests, sends each one over a new transport connection, and parses
 * the reply. Each public operation rents a pooled buffer, writes a 4-byte length, a type byte and
 * its fields, and hands the buffer to SendMessageAndGetResponse. The generic subclass implements
 * that call by connecting a default TTransport, writing, and reading a length-prefixed reply into
 * another pooled buffer. Send failures come back inside SendMessageResult instead of being thrown.
 * Both buffers are cleared and returned to the pool in each operation's finally.
 */
using System;
using Rebex;
using Rebex.Net;

namespace jalleza {
	internal abstract class SshAgentProtocolClient {
		private int m_connectionTimeoutInMs;
		private SshAuthenticationAgentType m_authenticationAgentType;

		protected abstract SendMessageResult SendMessageAndGetResponse(BufferSegment<byte> message);

		protected int ConnectionTimeoutInMs {
			get { return this.m_connectionTimeoutInMs; }
			private set { this.m_connectionTimeoutInMs = value; }
		}
		
		protected SshAuthenticationAgentType AuthenticationAgentType {
			get { return this.m_authenticationAgentType; }
			private set { this.m_authenticationAgentType = value; }
		}
		
		public const byte SSH_AGENT_FAILURE = 5;
		public const byte SSH_AGENT_SUCCESS = 6;
		public const byte SSH2_AGENTC_REQUEST_IDENTITIES = 11;
		public const byte SSH2_AGENT_IDENTITIES_ANSWER = 12;
		public const byte SSH2_AGENTC_SIGN_REQUEST = 13;
		public const byte SSH2_AGENT_SIGN_RESPONSE = 14;
		public const byte SSH2_AGENTC_REMOVE_IDENTITY = 18;
		public const byte SSH2_AGENTC_REMOVE_ALL_IDENTITIES = 19;

		/// <summary>
		/// On the wire there is one type byte, and a 4-byte length prefix that counts everything
		/// after itself.
		/// </summary>
		public const int MessageTypeSize = 1;
		public const int MessageLengthSize = 4;
		public const int DefaultConnectionTimeoutInMs = 200;

		public const string UnexpectedResponseFormat = "Unexpected response from SSH Agent Protocol. Expected type '{0}', but was '{1}'.";
		public const string FailedToSendRequest = "Sending SSH Agent protocol request message failed. See inner exception for details.";
		public const string ResponseFromAgentIsEmpty = "Response from the SSH agent is empty. Cannot read message length.";
		public const string FailedWithErrorProtocol = "The SSH agent protocol operation failed. See inner exception for details.";

		public const string ResponseMaxSizeExceeded = "SSH Agent protocol response message size exceeded max allowed message size. Current message size: '{0}' bytes. Max allowed size: '{1}' bytes.";
		public const string FailedWithAgentProtocolStatusFailure = "The SSH agent protocol operation failed. SSH Agent returns SSH_AGENT_FAILURE (5) error.";

		[Flags]
		public enum Flags {
			Default = 0,
			OldSignature = 1,
			RSA_SHA_256 = 1 << 1,
			RSA_SHA_512 = 1 << 2,
		}

		/// <summary>
		/// Holds either a parsed reply or the exception from sending. On success,
		/// InputmessageBuffer is the pooled buffer the reader reads from, so it must stay rented
		/// until reading ends and then go back through ReturnBuffer.
		/// </summary>
		protected struct SendMessageResult {
			public uint ResponseMessageSize;
			public BufferSegment<byte> InputmessageBuffer;
			public BinaryMessageReader ResponseMessageReader;
			public Exception Exception;
		}

		protected SshAgentProtocolClient(SshAuthenticationAgentType agentType, int connectionTimeoutInMs = DefaultConnectionTimeoutInMs) {
			AuthenticationAgentType = agentType;
			// A zero or negative timeout falls back to 200 ms.
			ConnectionTimeoutInMs = connectionTimeoutInMs <= 0 ? DefaultConnectionTimeoutInMs : connectionTimeoutInMs;
		}
		
		public BufferSegment<byte> SignData(SshAuthenticationAgentProtocolPublicKey publicKey, BufferSegment<byte> data, Flags flags = Flags.Default) {
			if (publicKey == null) {
				throw new ArgumentNullException("publicKey");
			}

			var keyBuffer = publicKey.GetPublicKey();
			// message type (1) + length of key buffer (4) + key buffer + length of data (4) + data + flags (4)
			int agentRequestMessageSize = 1 + 4 + keyBuffer.Length + 4 + data.Count + 4;

			var sendMessageBuffer = GetBuffer(agentRequestMessageSize + 4);
			SendMessageResult result = default(SendMessageResult);

			try {
				using (var writer = BinaryCodec.Writers.Create(sendMessageBuffer)) {
					WriteHeader(writer, agentRequestMessageSize, SSH2_AGENTC_SIGN_REQUEST);
					writer.Write(keyBuffer);
					writer.Write(data.Array, data.Offset, data.Count);
					writer.Write((uint)flags);

					// A send failure does not throw here; it arrives in result.Exception, and
					// SendMessageCheck raises it.
					result = SendMessageAndGetResponse(sendMessageBuffer);
					SendMessageCheck(result);

					using (var responseMessageReader = result.ResponseMessageReader) {
						var messageType = responseMessageReader.ReadByte();
						// ProcessResponseType already rejects failure and unknown types; this
						// check narrows the accepted types to the sign response alone.
						ProcessResponseType(messageType);
						if (messageType != SSH2_AGENT_SIGN_RESPONSE) {
							throw new SshException(StringTools.Format(UnexpectedResponseFormat, SSH2_AGENT_SIGN_RESPONSE, messageType));
						}

						// The signature is copied out of the pooled response buffer, because the
						// finally clears and returns that buffer.
						var signature = (BufferSegment<byte>)responseMessageReader.ReadBuffer();
						var signatureCopy = new byte[signature.Count];
						Array.Copy(signature.Array, signature.Offset, signatureCopy, 0, signature.Count);
						return BufferSegment.Create<byte>(signatureCopy);
					}
				}
			} catch (Exception ex) {
				// Every failure inside the try is wrapped again in a protocol SshException;
				// null-argument errors are thrown before the try and stay unwrapped.
				throw new SshException(FailedWithErrorProtocol, ex);
			} finally {
				ReturnBuffer(sendMessageBuffer);
				// If sending was never reached, result is still default, and ReturnBuffer skips
				// its empty buffer.
				ReturnBuffer(result.InputmessageBuffer);
			}
		}
		
		public ItemList<SshAuthenticationAgentProtocolPublicKey> GetPublicKeys() {
			return RequestIdentitiesInternal<SshAuthenticationAgentProtocolPublicKey>();
		}
		
		public ItemList<ISshAgentIdentity> GetIdentities() {
			return RequestIdentitiesInternal<ISshAgentIdentity>();
		}
		
		private ItemList<TReturn> RequestIdentitiesInternal<TReturn>() where TReturn : class {
			// The request is only the type byte, so the prefix holds 1 and five bytes are sent.
			var agentRequestMessageSize = 1;
			var sendMessageBuffer = GetBuffer(agentRequestMessageSize + 4);
			var result = default(SendMessageResult);

			try {
				using (var writer = BinaryCodec.Writers.Create(sendMessageBuffer)) {
					WriteHeader(writer, agentRequestMessageSize, SSH2_AGENTC_REQUEST_IDENTITIES);

					result = SendMessageAndGetResponse(sendMessageBuffer);
					SendMessageCheck(result);

					using (var responseMessageReader = result.ResponseMessageReader) {
						var messageType = responseMessageReader.ReadByte();
						ProcessResponseType(messageType);
						if (messageType != SSH2_AGENT_IDENTITIES_ANSWER) {
							throw new SshException(StringTools.Format(UnexpectedResponseFormat, SSH2_AGENT_IDENTITIES_ANSWER, messageType));
						}

						var numberOfKeys = responseMessageReader.ReadUInt32();
						if (numberOfKeys == 0) {
							return ListTools.Empty<TReturn>();
						}

						// A single key is returned directly as a one-item list; only two or more
						// keys need an array, filled in reply order.
						var isArray = numberOfKeys > 1;
						TReturn[] returns = null;

						if (isArray) {
							returns = new TReturn[numberOfKeys];
						}

						for (var i = 0; i < numberOfKeys; i++) {
							var keyBuffer = responseMessageReader.ReadBuffer();
							var comment = EncodingTools.UTF8.GetString(responseMessageReader.ReadBuffer());

							// Each entry is a key blob followed by a UTF-8 comment; both TReturn
							// types accept this key class, so the as-cast yields a non-null value.
							var val = (object)new SshAuthenticationAgentProtocolPublicKey(keyBuffer, comment, this) as TReturn;
							if (isArray) {
								returns[i] = val;
							} else {
								return (ItemList<TReturn>)val;
							}
						}

						return (ItemList<TReturn>)returns;
					}
				}
			} catch (Exception ex) {
				throw new SshException(FailedWithErrorProtocol, ex);
			} finally {
				ReturnBuffer(sendMessageBuffer);
				ReturnBuffer(result.InputmessageBuffer);
			}
		}

		public void RemoveAllIdentities() {
			int agentRequestMessageSize = 1;
			var sendMessageBuffer = GetBuffer(agentRequestMessageSize + 4);
			SendMessageResult result = default(SendMessageResult);

			try {
				using (var writer = BinaryCodec.Writers.Create(sendMessageBuffer)) {
					WriteHeader(writer, agentRequestMessageSize, SSH2_AGENTC_REMOVE_ALL_IDENTITIES);

					result = SendMessageAndGetResponse(sendMessageBuffer);
					SendMessageCheck(result);

					// No specific reply type is required: a failure reply throws, and success or
					// either answer type is accepted.
					using (var responseMessageReader = result.ResponseMessageReader) {
						var messageType = responseMessageReader.ReadByte();
						ProcessResponseType(messageType);
					}
				}
			} catch (Exception ex) {
				throw new SshException(FailedWithErrorProtocol, ex);
			} finally {
				ReturnBuffer(sendMessageBuffer);
				ReturnBuffer(result.InputmessageBuffer);
			}
		}

		public void RemoveIdentity(SshAuthenticationAgentProtocolPublicKey sshAutAgentKey) {
			if (sshAutAgentKey == null) {
				throw new ArgumentNullException("sshAutAgentKey");
			}

			var keyBuffer = sshAutAgentKey.GetPublicKey();
			// message type (1) + length of key buffer (4) + key buffer
			int agentRequestMessageSize = 1 + 4 + keyBuffer.Length;
			var sendMessageBuffer = GetBuffer(agentRequestMessageSize + 4);
			SendMessageResult result = default(SendMessageResult);

			try {
				using (var writer = BinaryCodec.Writers.Create(sendMessageBuffer)) {
					WriteHeader(writer, agentRequestMessageSize, SSH2_AGENTC_REMOVE_IDENTITY);
					writer.Write(keyBuffer);

					result = SendMessageAndGetResponse(sendMessageBuffer);
					SendMessageCheck(result);

					using (var responseMessageReader = result.ResponseMessageReader) {
						var messageType = responseMessageReader.ReadByte();
						ProcessResponseType(messageType);
					}
				}
			} catch (Exception ex) {
				throw new SshException(FailedWithErrorProtocol, ex);
			} finally {
				ReturnBuffer(sendMessageBuffer);
				ReturnBuffer(result.InputmessageBuffer);
			}
		}

		/// <summary>
		/// The segment is zeroed before its array goes back, so key and reply bytes do not stay in
		/// the shared pool; an empty segment is ignored, which lets callers return buffers that
		/// were never rented.
		/// </summary>
		protected static void ReturnBuffer(BufferSegment<byte> buffer) {
			if (buffer.IsEmpty) {
				return;
			}

			SegmentTools.Clear<byte>(buffer);
			BufferManager<byte>.Shared.ReturnBuffer(buffer.Array, false);
		}

		/// <summary>
		/// The segment is cut to the requested size, so writers and the transport see exactly size
		/// bytes.
		/// </summary>
		private static BufferSegment<byte> GetBuffer(int size) {
			var array = BufferManager<byte>.Shared.RentBuffer(size);
			return BufferSegment.Create<byte>(array, 0, size);
		}

		/// <summary>
		/// Checks the result of sending the SSH Agent protocol message.
		/// </summary>
		/// <param name="r">The result.</param>
		/// <exception cref="SshException">Thrown if request fails.</exception>
		private static void SendMessageCheck(SendMessageResult r) {
			if (r.Exception == null) {
				return;
			}
			
			throw new SshException(FailedToSendRequest, r.Exception);
		}


		/// <summary>
		/// A failure reply throws. Success, identities answer and sign response pass, and the
		/// caller checks which one it needs. Any other type throws, with success named as the
		/// expected type.
		/// </summary>
		private static void ProcessResponseType(byte messageType) {
			switch (messageType) {
				case SSH_AGENT_FAILURE:
					throw new SshException(FailedWithAgentProtocolStatusFailure);
				case SSH_AGENT_SUCCESS:
				case SSH2_AGENT_IDENTITIES_ANSWER:
				case SSH2_AGENT_SIGN_RESPONSE:
					return;
			}

			throw new SshException(StringTools.Format(UnexpectedResponseFormat, SSH_AGENT_SUCCESS, messageType));
		}

		/// <summary>
		/// The size passed must already include the type byte written after it.
		/// </summary>
		private static void WriteHeader(BinaryMessageWriter writer, int messageSize, byte messageType) {
			writer.Write(messageSize);
			writer.Write(messageType);
		}
	}

	/// <summary>
	/// TTransport is created with default(TTransport), so its default value must be able to
	/// connect, as the MSUtils struct's is; each request opens, uses and disposes its own
	/// connection.
	/// </summary>
	internal class SshAgentProtocolClient<TTransport> : SshAgentProtocolClient where TTransport : IAgentTransport {
		public SshAgentProtocolClient(SshAuthenticationAgentType agentType, int connectionTimeoutInMs = DefaultConnectionTimeoutInMs)
			: base(agentType, connectionTimeoutInMs) {
		}

		protected override SendMessageResult SendMessageAndGetResponse(BufferSegment<byte> message) {
			var transport = default(TTransport);
			var responseBuffer = BufferSegment<byte>.Empty;

			try {
				transport.Connect(AuthenticationAgentType, ConnectionTimeoutInMs);
				transport.Write(message);

				// Reading starts with an 8192-byte buffer and only the 4-byte length, looping
				// because one Read may return fewer bytes.
				responseBuffer = BufferSegment.Create<byte>(BufferManager<byte>.Shared.RentBuffer(8192));
				var remaining = responseBuffer.Slice(0, 4);
				var readingLength = true;
				uint messageSize = 0;

				do {
					int bytesRead = transport.Read(remaining);
					if (bytesRead == 0 && readingLength) {
						throw new SshException(ResponseFromAgentIsEmpty);
					}
					// Zero bytes while reading the body means the agent closed the pipe early.
					if (bytesRead == 0) {
						throw new System.IO.EndOfStreamException();
					}

					remaining = remaining.Slice(bytesRead);
					// Once the length is in, replies over 65540 bytes are rejected. A body that
					// with its prefix exceeds 8192 bytes moves to a larger buffer: a 10000-byte
					// body gets a 10004-byte buffer, with the length copied to its front.
					if (remaining.IsEmpty && readingLength) {
						messageSize = BitConverterEx.ReadUInt32(responseBuffer.Array, 0);
						if (messageSize > 65540) {
							throw new SshException(StringTools.Format(ResponseMaxSizeExceeded, messageSize, 65540));
						}

						int size = (int)messageSize;
						if (messageSize + 4 > 8192) {
							var largerBuffer = BufferSegment.Create<byte>(BufferManager<byte>.Shared.RentBuffer(size + 4), 0, size + 4);
							var lengthPart = responseBuffer.Slice(0, 4);
							lengthPart.CopyTo(largerBuffer);
							ReturnBuffer(responseBuffer);
							responseBuffer = largerBuffer;
						}

						// From here the loop fills exactly messageSize bytes after the prefix; a
						// length of zero leaves nothing to read and ends the loop.
						remaining = responseBuffer.Slice(4, (int)messageSize);
						readingLength = false;
					}
				} while (!remaining.IsEmpty);

				// The reader covers only the body, so callers start at the type byte; the caller
				// owns responseBuffer from here and returns it.
				var reader = BinaryCodec.Readers.Create(responseBuffer.Slice(4, (int)messageSize));

				var result = default(SendMessageResult);
				result.ResponseMessageSize = messageSize;
				result.InputmessageBuffer = responseBuffer;
				result.ResponseMessageReader = reader;
				return result;
			} catch (Exception ex) {
				// On failure the reply buffer is returned here, and the exception is passed back
				// instead of thrown.
				ReturnBuffer(responseBuffer);
				return new SendMessageResult { Exception = ex };
			} finally {
				// The connection is disposed on every path, success included.
				transport.Dispose();
			}
		}
	}
}
