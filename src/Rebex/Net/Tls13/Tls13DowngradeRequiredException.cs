using System;
using System.Runtime.Serialization;
using System.Threading.Tasks;

namespace Rebex.Net.Tls13
{
    /// <summary>
    /// TLS 1.3 - downgrade required.
    /// </summary>
    internal class Tls13DowngradeRequiredException : Tls13Exception
    {
        #region constants

        /// <summary>
        /// Message marking an re-attempt of the entire handshake process due to the need for protocol version downgrade.
        /// </summary>
        public new const string DefaultMessage = "TLS 1.3 - downgrade required.";

        #endregion

        #region fields

        /// <summary>
        /// Holds the ClientHello exactly as sent, so the handshake can be replayed byte for byte at
        /// the older version. The constructor never stores an empty segment here.
        /// </summary>
        private BufferSegment _clientHelloRawData;
        private EndPointRole _endPointRole;
        private TlsVersion _requestedTlsVersion;
        /// <summary>
        /// Data already read from the channel before the downgrade was detected. It is fed back
        /// into the replayed handshake so that no received bytes are lost.
        /// </summary>
        private BufferSegment _replayReceivedData;
        /// <summary>
        /// This is the only field the public constructor leaves unset. It stays null until the
        /// internal setter assigns it.
        /// </summary>
        private Task _task;

        #endregion

        #region $ public Tls13DowngradeRequiredException(EndPointRole endPointRole, TlsVersion requestedTlsVersion, BufferSegment clientHelloRawData, BufferSegment replayReceivedData)

        /// <summary>
        /// Initializes a new instance of the <see cref="Tls13DowngradeRequiredException"/> class with the specified arguments.
        /// </summary>
        /// <param name="endPointRole">The EndPoint role of the <b>TLS</b> party.</param>
        /// <param name="requestedTlsVersion">The TLS protocol version, which downgrade negotiation is required for.</param>
        /// <param name="clientHelloRawData"><b>ClientHello</b> message, to be used for conversation protocol version downgrade replay.</param>
        /// <param name="replayReceivedData">Received TLS channel data, to be used for conversation protocol version downgrade replay.</param>
        /// <exception cref="System.ArgumentException">
        ///   <para><i>endPointRole</i> is not set.</para>
        ///   <para>-or-</para>
        ///   <para><i>clientHelloRawData</i> has zero-length.</para>
        ///   <para>-or-</para>
        ///   <para><i>replayReceivedData</i> has zero-length.</para>
        /// </exception>
        public Tls13DowngradeRequiredException(EndPointRole endPointRole, TlsVersion requestedTlsVersion, BufferSegment clientHelloRawData, BufferSegment replayReceivedData)
            : base(DefaultMessage)
        {
            // A replay needs to know which side resends the ClientHello and which side consumes
            // the received data, so an unset role is rejected.
            if (endPointRole == EndPointRole.None)
                throw new ArgumentException("endPointRole");

            // Replay cannot restart without the original ClientHello, so an empty segment is
            // refused here rather than failing later during the retry.
            if (clientHelloRawData.IsEmpty)
                throw new ArgumentException("clientHelloRawData");

            // An empty replay buffer is also refused, which means this exception is only raised
            // after some channel data has arrived.
            if (replayReceivedData.IsEmpty)
                throw new ArgumentException("replayReceivedData");

            // Assignment happens only after all three checks pass, so a constructed instance never
            // carries a None role or an empty segment.
            _endPointRole = endPointRole;
            _requestedTlsVersion = requestedTlsVersion;
            _replayReceivedData = replayReceivedData;
            _clientHelloRawData = clientHelloRawData;
        }
        #endregion

        #region $ protected Tls13DowngradeRequiredException(SerializationInfo info, StreamingContext context)
        /// <summary>
        /// Initializes a new instance of the <see cref="Tls13DowngradeRequiredException"/> class with serialized data.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="StreamingContext"/> that contains contextual information about the source or destination.</param>
        protected Tls13DowngradeRequiredException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        #endregion

        #region $ public BufferSegment ClientHelloRawData { get; private set; }

        /// <summary>
        /// Gets the <b>ClientHello</b> message raw data, to be used for conversation protocol version downgrade replay.
        /// </summary>
        /// <value>
        /// TLS <b>ClientHello</b> message.
        /// </value>
        public BufferSegment ClientHelloRawData
        {
            // Returns the stored segment as it is, without copying it first.
            get { return _clientHelloRawData; }
            private set { _clientHelloRawData = value; }
        }
        #endregion

        #region $ public override TlsError Type { get; }

        /// <summary>
        /// Gets the type of the Tls13Exception, which describes the TLS procedure in which this
        /// exception was thrown.
        /// </summary>
        /// <value>
        /// Type of the Tls13Exception.
        /// </value>
        public override TlsError Type { get { return TlsError.Downgrade; } }
        #endregion

        #region $ public EndPointRole EndPointRole { get; private set; }
        /// <summary>
        /// Gets the EndPoint role of the TLS party for which this exception is being thrown.
        /// </summary>
        /// <value>
        /// EndPoint role of the TLS party.
        /// </value>
        public EndPointRole EndPointRole
        {
            get { return _endPointRole; }
            // The setter is private and nothing in this class calls it, so the value stays fixed
            // after construction.
            private set { _endPointRole = value; }
        }
        #endregion

        #region $ public TlsVersion RequestedTlsVersion { get; private set; }

        /// <summary>
        /// Gets the TLS protocol version, which downgrade negotiation is required for.
        /// </summary>
        /// <value>
        /// TLS protocol version.
        /// </value>
        public TlsVersion RequestedTlsVersion
        {
            get { return _requestedTlsVersion; }
            // RequestedTlsVersion is not validated in the constructor. Any value the caller passes
            // is stored as given.
            private set { _requestedTlsVersion = value; }
        }
        #endregion

        #region $ public BufferSegment ReplayReceivedData { get; private set; }
        /// <summary>
        /// Gets the TLS received conversation data, to be used for protocol version downgrade replay.
        /// </summary>
        /// <value>
        /// <see cref="BufferSegment"/> containing raw data of the received TLS conversation.
        /// </value>
        public BufferSegment ReplayReceivedData
        {
            get { return _replayReceivedData; }
            // Like the other private setters, this one is not used inside the class. The value is
            // read-only after construction.
            private set { _replayReceivedData = value; }
        }
        #endregion

        #region public Task Task { get; internal set; }

        /// <summary>
        /// Gets or sets TLS task, which caused the downgrade exception.
        /// </summary>
        public Task Task
        {
            get { return _task; }
            // The setter is internal so code in the same assembly can attach the task after the
            // exception is created. Until that happens, the getter returns null.
            internal set { _task = value; }
        }
        #endregion

    }
}
