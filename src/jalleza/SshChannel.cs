/*
 * Tracks one SSH channel (its two channel numbers, flow-control windows in each direction, byte
 * counts and status flags) and moves data between the peer and an ISubsystem. Incoming packets
 * arrive through msams, which checks window limits and channel state, hands data to the subsystem
 * and answers channel requests by creating or configuring it. Outgoing data and control messages
 * go through pwatz, kskwo, rzalc and the private enqueue helpers. These fill the single reusable
 * queuestatus packet and pass it to the session. Channel fields are guarded by _lock, and the
 * shared packet by a lock on the packet itself.
 */
using System;
using Rebex;
using Rebex.Net.Protocols.Ssh;

namespace jalleza
{
	internal class SshChannel : IChannelInformation
	{
		private readonly int _localid;
		private readonly int _remoteid;
		
		private readonly queuestatus queue;
		
		private readonly SshSession session;
		private readonly SshConnectionService handler;
		private readonly DateTime created;

		private readonly uint maxbufsize;
		private long l_wsr; // local window size remaining (i will receive)
		/// <summary>
		/// Held as long because msams adds the peer's adjustments to r_wsr and then rejects any
		/// total above uint.MaxValue.
		/// </summary>
		private long r_wsr; // remote window size remaining (i can send)
		private long bytes_in; // accounting
		private long bytes_out; // accounitng
		private channelstatus status;
		private ISubsystem subsystem;
		private string subsystem_name;
		private int height; // terminal 
		private int width;  // terminal

		#region implementing interface mcoqb

		public int localid { get { return _localid; } }
		public int remoteid { get { return _remoteid; } }

		/// <summary>
		/// True once msams has processed the peer's close message.
		/// </summary>
		bool mcoqb.qyxzm { get { return (status & channelstatus.closereceived) == channelstatus.closereceived; } }
		int mcoqb.xhbsf { get { return _localid; } }
		string IChannelInformation.wybdf { get { return subsystem == null ? "none" : subsystem.ktuyf; } }
		ISubsystem IChannelInformation.iglbx { get { return subsystem; } }
		DateTime IChannelInformation.rtyit { get { return created; } }
		long IChannelInformation.wbbuj { get { return bytes_out; } }
		long IChannelInformation.irurg { get { return bytes_in; } }
		string mcoqb.ywyqo { get { return session.cvjdr; } }

		#endregion

		private object _lock = new object();
		
		internal SshChannel( SshSession session, SshConnectionService handler,
			ChannelOpenPacket open, ChannelOpenConfirmationPacket confirmation, bool localOpen)
		{
			// Creation time is kept in UTC for rtyit.
			this.created = DateTime.Now.ToUniversalTime();
			// When localOpen is true, this side sent the open and the peer confirmed it, so the
			// peer's channel number and send window come from the confirmation and ours come from
			// the open; otherwise the roles are swapped.
			if( localOpen)
			{
				this._remoteid = confirmation.SenderChannel;
				this.r_wsr = confirmation.InitialWindowSize;

				this._localid = open.gynuh;
				this.l_wsr = open.InitialWindowSize;
				
				// This implementation has an upper limit for incoming data packets size. We don't have to tell 
				// the peer to send less even if they send more. But we need to have enough buffer space.
				this.maxbufsize = Math.Min(32768u, Math.Max(confirmation.MaximumPacketSize, 256u));				
			}
			else
			{
				this._remoteid = open.gynuh;
				this.r_wsr = open.InitialWindowSize;
				
				this._localid = confirmation.SenderChannel;
				this.l_wsr = confirmation.InitialWindowSize;
				
				// The peer's maximum packet size is clamped to 256..32768, and pwatz never sends a
				// chunk larger than this; example: 100 becomes 256, 65536 becomes 32768, and 8000
				// stays 8000.
				this.maxbufsize = Math.Min(32768u, Math.Max(open.MaximumPacketSize, 256u));
			}
			
			// Every outgoing packet built by the queue starts with the peer's channel number.
			this.queue = new queuestatus(_remoteid);
			this.session = session;
			this.handler = handler;
		}
		
		/// <summary>
		/// Sets localclosed once, optionally queues an exit-status request, then the close message;
		/// a second call, or any call after shutdown, returns without queuing anything.
		/// </summary>
		public void kskwo( int? exit )
		{
			lock( _lock )
			{
				if( (status & channelstatus.localclosed) == channelstatus.localclosed )
					return; // already closed here -> do nothing
				
				if( (status & channelstatus.shutdown) == channelstatus.shutdown )
					return; // already shut down -> do nothing
				
				status |= channelstatus.localclosed; // local close initiated
				
				// The exit-status request is handed to the session ahead of the close message.
				if( exit.HasValue ) 
					enqueue( new ChannelRequestPacket( "exit-status", exit.Value /* exit code*/ ) );
				
				triggerqueue( fpsfw.vptwk /* SSH_MSG_CHANNEL_CLOSE */);
			}
		}
		
		/// <summary>
		/// Queues EOF at most once; afterwards pwatz throws, because its state check requires
		/// eofsent to be clear.
		/// </summary>
		public void rzalc()
		{
			lock( _lock )
			{
				if( (status & channelstatus.eofsent) == channelstatus.eofsent )
					return; // EOF already sent -> do nothing
				
				if( (status & channelstatus.shutdown) == channelstatus.shutdown )
					return; // already shut down -> do nothing
				
				status |= channelstatus.eofsent;
				
				triggerqueue( fpsfw.oesoi /* SSH_MSG_CHANNEL_EOF */);
			}
		}
		
		public int nzwxs( byte[] buffer, int offset, int length )
		                                               		 => pwatz( -1 /* i'm a data packet*/, buffer, offset, length );

		/// <summary>
		/// Splits the data into chunks no larger than maxbufsize or the remaining remote window,
		/// hands each chunk to the session, and returns how many bytes were taken, which can be
		/// fewer than length. Example: length 50000, maxbufsize 32768 and r_wsr 40000 sends 32768
		/// and then 7232, finds the window at 0, and returns 40000, leaving the rest to the caller.
		/// </summary>
		public int pwatz( int stream, byte[] buffer, int offset, int length )
		{
			dzwip.yqzwb( buffer, offset, length );

			int sent = 0;
			
			while( length > 0 )
			{
				int tosend;

				lock( _lock )
				{
					if( (status & channelstatus.shutdown) == channelstatus.shutdown )
						return sent + length; // closing initiated, no more data       <- hack: length == bytes sent
				
					// Data is allowed only when openconfirmsent is set and eofsent is not, so
					// sending before the subsystem is set up or after rzalc throws.
					if( (status & (channelstatus.openconfirmsent | channelstatus.eofsent)) != channelstatus.openconfirmsent )
						throw new SshException( false, jwrva.nvufm, "Data cannot be sent in the current channel state." );
					
					if( r_wsr == 0 )
						return sent; // I can't send anything now
                                   // I could wait until r_wsr != 0 but in this case we send a part only (as much as we can)
					
					tosend = (int)Math.Min( Math.Min( (long)maxbufsize, (long)length ), r_wsr );
					// The window is reserved under _lock before the packet is queued, so
					// concurrent senders cannot together exceed it.
					r_wsr -= tosend;
				}

				// All senders share the queue packet, so filling it and passing it to the session
				// happen under one lock on it; otherwise another thread could overwrite the
				// contents in between.
				lock( queue )
				{
					queue.queue( stream, buffer, offset, tosend );
					session.mamst( queue, null /* no user data are related to this packet*/ );
				}

				sent += tosend;
				bytes_out += tosend;
				offset += tosend;
				length -= tosend;
			}
			return sent;
		}
		
		/// <summary>
		/// Queues a message that has only a type; its body then carries just the peer's channel
		/// number.
		/// </summary>
		void triggerqueue( fpsfw message)
		{
			lock( queue )
			{
				queue.queue( message );
				session.mamst( queue, null /* no user data are related to this packet*/ );
			}
		}
		
		void enqueue( utydw message )
		{
			lock( queue )
			{
				queue.queue( message );
				session.mamst( queue, null /* no user data are related to this packet*/ );
			}
		}

		/// <summary>
		/// Delivers incoming bytes to the subsystem, then lets avlou reopen the local window if the
		/// subsystem has room.
		/// </summary>
		void handledata( byte[] buffer, int offset, int length )
		{
			subsystem.bnkoo( buffer, offset, length );
			avlou();
		}
		
		/// <summary>
		/// Raises the local window to the subsystem's kshvt value once the remaining window has
		/// fallen below half of it, and queues the difference in a window-adjust message. Example:
		/// kshvt 32768 and l_wsr 10000 gives an adjustment of 22768 and sets l_wsr to 32768; with
		/// l_wsr 20000 nothing is sent, so small packets do not each trigger an adjustment.
		/// </summary>
		public void avlou()
		{
			lock( _lock )
			{
				// report window size adjustment
				uint toadjust = 0;
				int change = subsystem.kshvt;
				if( change >= l_wsr && l_wsr < change / 2 )
				{
					toadjust = (uint)(change - l_wsr);
					l_wsr = change;
				}
				
				if( toadjust > 0 )
				{
					//send something: we have space
					enqueue( new ChannelWindowAdjustPacket( toadjust ) );
				}
			}
		}
		
		/// <summary>
		/// Handles shell, exec and subsystem requests; one can succeed only while no status flag is
		/// set and no subsystem exists. The subsystem is created and configured outside _lock, and
		/// any exception becomes the logged error text. On failure, a failure reply is queued if
		/// one was wanted. On success, openconfirmsent is set, which enables pwatz and incoming
		/// data, the initial window is announced through avlou, and success is replied if wanted.
		/// </summary>
		bool trysetupsybsystem( string name, string parameters, bool wantreply )
		{
			lock( _lock )
			{
				if( status != channelstatus.none || subsystem != null )
					return false;
			}

			bool completed = false;
			string error;								
			try
			{
				subsystem = handler.createSubsystem( name, parameters, out error );
				if( subsystem != null )
				{
					// The terminal name and size from an earlier pty-req reach the subsystem
					// before pyugy; without a pty-req the name is null and both sizes are 0.
					subsystem.qnjjn( subsystem_name, width, height );
					subsystem.pyugy( this, parameters);
					completed = true;
				}					
			}
			catch(Exception ex)
			{
				error = ex.ToString();
			}
			
			if( !completed )
			{
				session.sggmq( LogLevel.Error, "Error while initializing subsystem ({0}{1}{2}): {3}", name, parameters == null ? "" : ", ", parameters, error );
				if(wantreply)
					triggerqueue( fpsfw.qvncv /* failure */ );
				
				return false;
			}				

			lock( _lock )
			{
				status |= channelstatus.openconfirmsent;
				subsystem.igfio();					
				avlou();
				
				if(wantreply)
					triggerqueue( fpsfw.fikzf /* SSH_MSG_CHANNEL_SUCCESS */ );
			}
			return true;
		}

		/// <summary>
		/// Attaches a subsystem supplied by the caller instead of one the peer requested; it
		/// follows the same state checks and window setup as trysetupsybsystem but queues no reply,
		/// and null throws.
		/// </summary>
		internal bool cxxin(ISubsystem subsystem)
		{
			if( subsystem == null)
				throw new ArgumentNullException("subsystem");
			
			lock(_lock)
			{
				if( status != channelstatus.none )
					return false; // subsystem setup not allowed here
				
				if( this.subsystem != null )
					return false; // a subsystem has been already setup
			}
			
			this.subsystem = subsystem;		
			
			lock(_lock)
			{
				status |= channelstatus.openconfirmsent;
				subsystem.igfio();					
				avlou();
			}
			return true;
		}

		/// <summary>
		/// Dispatches one incoming channel message; protocol violations throw SshException with
		/// true as the first argument, and any message after the peer's close is rejected.
		/// </summary>
		internal void msams( fpsfw messageType, SshBuffer message, int sequencenumber )
		{
			if( (status & channelstatus.closereceived) == channelstatus.closereceived )
				throw new SshException( true, jwrva.yypzu, "Received packet in an unsuitable channel state." );
			
			switch( messageType )
			{
				case fpsfw.pghcx: // SSH_MSG_CHANNEL_WINDOW_ADJUST
					uint tmpw = message.tzbby();
					lock( _lock )
					{
						r_wsr += tmpw;
						// Example: r_wsr 4294967000 plus an adjustment of 1000 exceeds
						// uint.MaxValue and throws.
						if( r_wsr > uint.MaxValue )
							throw new SshException( true, jwrva.yypzu, "Remote window size overflow." );								
					}
					break;
					
				case fpsfw.hcnkc: // SSH_MSG_CHANNEL_EXTENDED_DATA
				case fpsfw.xsyzq: // SSH_MSG_CHANNEL_DATA
					// the extended data type is skipped, only one stream is used for IO
					if( messageType == fpsfw.hcnkc )
						message.obqvw(); // dataTypeCode
					int extlen = message.obqvw();
					
					// A zero-length payload skips the state check, window accounting and delivery.
					if(extlen == 0)
						return;
					
					// The declared length must fit within dlrra minus jrdfk of the message buffer
					// before any bytes are used.
					if( extlen < 0 || extlen > message.dlrra - message.jrdfk )
						throw new SshException( true, jwrva.yypzu, "Received invalid data length." );
					
					lock( _lock )
					{
						// Data is accepted only after openconfirmsent is set and before the peer's
						// EOF.
						if( (status & (channelstatus.openconfirmsent | channelstatus.remoteclose)) != channelstatus.openconfirmsent )
							throw new SshException( true, jwrva.yypzu, "Received data in an unsuitable channel state." );
					
						// The peer may not exceed the window this side granted; for example, l_wsr
						// 1000 with extlen 1500 throws.
						if( extlen > l_wsr )
							throw new SshException( true, jwrva.yypzu, "Received too much data, exceeding the local window size." );
						
						l_wsr -= extlen;
						bytes_in += extlen;
					}

					// Delivery reads from jrdfk, so the buffer is advanced by mtljn only
					// afterwards.
					handledata( message.vdwfu(), message.jrdfk, extlen );
					
					message.mtljn( extlen );
					break;
					
				case fpsfw.oesoi: // SSH_MSG_CHANNEL_EOF
					lock( _lock )
					{
						if( (status & channelstatus.remoteclose) == channelstatus.remoteclose )
							throw new SshException( true, jwrva.yypzu, "Received EOF in an unsuitable channel state." );
					
						status |= channelstatus.remoteclose;
					
						// Without a subsystem there is nothing to notify, so the channel is closed
						// from this side at once.
						if( subsystem == null )
						{
							// kskwo takes _lock again; this works because C# locks are reentrant
							// for the thread that holds them.
							kskwo( default(int?) /* skip exit code */);
							return;
						}
					}
					
					subsystem.zcwta();
					break;
					
				case fpsfw.vptwk: // SSH_MSG_CHANNEL_CLOSE
					lock( _lock )
					{
						if( (status & channelstatus.closereceived) ==  channelstatus.closereceived )
							throw new SshException( true, jwrva.yypzu, "Received EOF in an unsuitable channel state." );
						
						status |= channelstatus.closereceived;
						if( subsystem == null )
							return;
					}
					
					subsystem.pnoij();
					break;

				case fpsfw.aqefc: // SSH_MSG_CHANNEL_REQUEST
				{
					ChannelRequestPacket req = new ChannelRequestPacket( message );
					session.sggmq( LogLevel.Debug, "Received SSH_MSG_CHANNEL_REQUEST: {0}('{1}').", req.RequestType, req.Argument );
					bool success;
					switch( req.RequestType )
					{
						case "shell":
							success = trysetupsybsystem( null, null, req.WantReply );
							break;
						
						case "exec":
							success = trysetupsybsystem( null, req.Argument, req.WantReply );
							break;
						
						case "subsystem":
							success = trysetupsybsystem( req.Argument, null, req.WantReply );
							break;
						
						case "pty-req":
							// A pty-req is accepted only before a subsystem exists and only with
							// valid dimensions; its argument is kept as the terminal name for
							// later qnjjn calls.
							success = subsystem == null && parsetermquery( req );
							if( success )
							{
								subsystem_name = req.Argument;
								if(req.WantReply)
									triggerqueue(fpsfw.fikzf);
							}
							break;
						
						case "window-change":
							// window-change requires an earlier pty-req, detected by
							// subsystem_name being set; the new size reaches the subsystem only if
							// one already exists.
							success = subsystem_name != null && parsetermquery( req );
							if( success )
							{
								if( subsystem != null )
									subsystem.qnjjn( subsystem_name, width, height );
								
								if(req.WantReply)
									triggerqueue(fpsfw.fikzf);
							} 
							break;
						
						default: // unknown request
							success = false;
							break;
					}

					// Unknown or rejected requests get a failure reply only when the peer asked
					// for a reply.
					if( !success && req.WantReply )
						triggerqueue( fpsfw.qvncv /* SSH_MSG_CHANNEL_FAILURE */ );
					break;
				}
				
				case fpsfw.fikzf: // SSH_MSG_CHANNEL_SUCCESS
				// Success or failure replies from the peer are treated as a protocol error.
				case fpsfw.qvncv: // SSH_MSG_CHANNEL_FAILURE
					throw new SshException( true, jwrva.yypzu, "Unexpected packet received." );
					
				default:
					// Unknown message types are answered with an unimplemented packet carrying the
					// received sequence number.
					session.mamst( new UnimplementedPacket( sequencenumber ), null );
					break;
			}
		}
		
		/// <summary>
		/// Accepts only sizes from 2 to 999 in both directions; width takes the column count and
		/// height the row count. Example: 80 columns and 24 rows gives width 80 and height 24,
		/// while 1 column is rejected and nothing is stored.
		/// </summary>
		bool parsetermquery( ChannelRequestPacket pty)
		{
			int h = (int)pty.ColumnCount/*columns*/;
			int w = (int)pty.RowCount/*rows*/;
			
			if( h <= 1 || h >= 1000 || w <= 1 || w >= 1000 )
				return false;

			width = h;
			height = w;
			
			return true;
		}

		/// <summary>
		/// Marks the channel shut down, after which kskwo and rzalc return silently and pwatz
		/// reports the data as sent; any subsystem is then told to close after _lock is released.
		/// </summary>
		internal void shutdown()
		{
			lock( _lock )
			{
				status |= channelstatus.shutdown;
				if(subsystem == null)
					return;
			}
			
			subsystem.pnoij();
		}
		
		/// <summary>
		/// One packet object reused for every outgoing message of the channel; each queue overload
		/// replaces the previous content and sets the message type in enpkj. rjvay writes the
		/// peer's channel number, then either the wrapped message or the data length and bytes,
		/// with the stream id written first for extended data.
		/// </summary>
		private class queuestatus : SshPacket
		{
			private readonly int remoteid;
			private utydw msg;
			private int stream;
			private byte[] data;
			private int doffset;
			private int dlength;

			protected override void rjvay( SshBuffer replyMessage )
			{
				replyMessage.ywunq( remoteid );

				if(msg != null)
				{
					msg.ofrex(replyMessage);
					return;
				}

				if(data != null)
				{
					// Stream -1 marks ordinary data, which has no type code field.
					if(stream != -1)
						replyMessage.ywunq( stream );
					replyMessage.ywunq( dlength );
					replyMessage.cdsyd( data, doffset, dlength );
				}
			}
			
			public queuestatus(int remoteid) : base(default(fpsfw))
			{
				this.remoteid = remoteid;
			}
			
			public void queue( utydw msg)
			{
				this.msg = msg;
				data = null;
				enpkj = msg.lpawa;
			}
			
			public void queue( fpsfw msg)
			{
				this.msg = null;
				data = null; // overrides data packet
				enpkj = msg;
			}

			public void queue(int streamId, byte[] buffer, int offset, int length )
			{
				dzwip.yqzwb( buffer, offset, length );

				msg = null;
				this.stream = streamId;
				this.data = buffer;
				this.doffset = offset;
				this.dlength = length;
				
				if(streamId == -1)
					this.enpkj = fpsfw.xsyzq;
				else
					this.enpkj = fpsfw.hcnkc;
			}

			/// <summary>
			/// False only when the queued content is a ChannelRequestPacket whose WantReply is
			/// false; all other content gives true.
			/// </summary>
			public override bool avrqy
			{
				get
				{
					if( msg == null )
						return true;
					
					ChannelRequestPacket pty = msg as ChannelRequestPacket;
					if( pty == null )
						return true;
					
					return pty.WantReply;
				}
			}
		}
		
		private enum channelmode
		{
			primary = 0,
			secondary = 1,
		}

		/// <summary>
		/// What has happened on the channel so far; the flags only ever get set.
		/// </summary>
		[Flags]
		private enum channelstatus
		{
			none = 0,
			openconfirmsent = 1,
			eofsent = 2,
			remoteclose = 4,
			localclosed = 8,
			closereceived = 16,
			shutdown = 32,
		}
	}
}
