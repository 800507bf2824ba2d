using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using Rebex.Net.Protocols.Ssh;

namespace Rebex.Net.Protocols.Sftp
{
	/// <summary>
	/// Handles all messages related to the SSH connection service (RFC4254).
	/// </summary>
	internal abstract class msggetter : sshserviceprotocolhandler
	{
		readonly object _lock;
		sshsession session;

		/// <summary>
		/// Ids reserved but not yet registered map to null, so code that walks the values must skip
		/// null entries.
		/// </summary>
		readonly Dictionary<int, headercache> channels;
		readonly sshsubsystemviewer subsystemViewer;
		int localchannelid;
		
		public override string name { get { return "ssh-connection"; } }
		
		public override sshchannelinformation[] getChannels()
		{
			var ret = new List<sshchannelinformation>();
			
			lock( _lock )
			{
				foreach( var channel in channels.Values )
					ret.Add( channel );
			}
			
			return ret.ToArray();
		}
		
		public msggetter( sshsubsystemviewer provider )
		{
			_lock = new object();
			channels = new Dictionary<int, headercache>();
			
			this.subsystemViewer = provider;
		}

		/// <summary>
		/// Takes the next free id and stores it with a null entry, so the same id cannot be handed
		/// out twice before registration.
		/// </summary>
		internal int reserveChannelId()
		{
			lock( _lock )
			{
				int id;
				do
				{
					id = localchannelid++;
				} while( channels.ContainsKey( id ) );
				channels.Add( id, null );
				return id;
			}
		}

		internal void registerChannel( int id, headercache channel )
		{
			lock( _lock )
			{
				channels[id] = channel;
			}
		}

		internal void unregisterChannel( int id )
		{
			lock( _lock )
			{
				if( !channels.ContainsKey( id ) )
					throw new SshException( true, ssherrors.protocolerror, string.Format( CultureInfo.InvariantCulture, "Channel {0} does not exist.", id ) );
				
				channels.Remove( id );
			}
		}

		internal headercache getChannel( int channelId )
		{
			lock( _lock )
			{
				headercache channel;
				if( !channels.TryGetValue( channelId, out channel ) )
					throw new SshException( true, ssherrors.protocolerror, string.Format( CultureInfo.InvariantCulture, "Channel {0} does not exist.", channelId ) );
				
				return channel;
			}
		}

		protected internal override void initialize( sshsession session )
		{
			this.session = session;
		}

		/// <summary>
		/// Shuts down every registered channel and then forgets all ids, including ones only
		/// reserved.
		/// </summary>
		protected internal override void release()
		{
			lock( _lock )
			{
				foreach(var channel in channels.Values)
				{
					if( channel != null )
					{
						session.log( LogLevel.Verbose, string.Format( CultureInfo.InvariantCulture, "Shutting down channel {0}.", channel.localid ) );
						channel.shutdown();
					}
				}
				channels.Clear();
			}
		}
		
		internal sshsubsystembase createSubsystem(string name, string parameters, out string error)
										            => subsystemViewer.createInstance(name, parameters, out error);
		
		protected bool addSubsystem(string name, int maximumInstances, Action<sshsubsystembase> subsystemCtor)
										            => subsystemViewer.addStandardSubsystem(name, maximumInstances, subsystemCtor);
		
		protected bool removeSubsystem(string name, int maximumInstances)
		                                            => subsystemViewer.removeStandardSubsystem(name, maximumInstances);
		
		protected bool addSocksConnection(System.Net.Sockets.Socket socket, out int v)
												      => subsystemViewer.addSocksConnection(socket, out v);

		protected SftpSocksSubsystem connectToSocksSocket(System.Net.Sockets.Socket socket, int id)
												      => subsystemViewer.connectToSocksConnection(socket, id);
		
		internal object getAuthLock(){return subsystemViewer.getAuthLock();}
    }
}
