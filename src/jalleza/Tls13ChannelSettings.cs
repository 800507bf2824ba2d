/*
 * Holds the endpoint role, timeouts, allowed protocol versions and scoped services for a TLS 1.3
 * channel, and validates them once in the main constructor. The two shorter constructors fill in
 * TLS 1.3 only, TimeoutInfo.Default and CommonChannelData.Default. All setters are private, so the
 * values are fixed after construction.
 */
namespace jalleza
{
	using System;
	using System.Net.Sockets;

	using Rebex;

	internal class Tls13ChannelSettings
	{
		TimeoutInfo                      timeouts;
		OneOrMany<TlsProtocolVersion>    allowedTlsVersions;
		CommonChannelData                scopedServices;
		
		EndPointRole endPointRole;
		
		public Tls13ChannelSettings(EndPointRole endPointRole)
			:this(endPointRole, TimeoutInfo.Default, (OneOrMany<TlsProtocolVersion>)TlsProtocolVersion.Tls13, CommonChannelData.Default)
		{
		}
		
		public Tls13ChannelSettings(EndPointRole role, TimeoutInfo timeoutInfo)
			:this(role, timeoutInfo, (OneOrMany<TlsProtocolVersion>)TlsProtocolVersion.Tls13, CommonChannelData.Default)
		{
		}
		
		public Tls13ChannelSettings(EndPointRole endPointRole, TimeoutInfo timeouts, OneOrMany<TlsProtocolVersion> allowedTlsVersions, CommonChannelData scopedServices)
		{
			if (timeouts == null)
				throw new ArgumentNullException(nameof(timeouts)); 
			if (scopedServices == null)
				throw new ArgumentNullException(nameof(scopedServices));
			// A role of EndPointRole.None is rejected, so every instance has a concrete role.
			if (endPointRole == EndPointRole.None)
				throw new ArgumentException(nameof(endPointRole));

			// Passes only when the value is not None, a single value equals Tls13, and a list
			// contains at least one Tls13 entry. For example, Many {Tls12, Tls13} passes, while
			// One Tls12 throws.
			if (!allowedTlsVersions.IsNone && 
				(!allowedTlsVersions.IsOne || allowedTlsVersions.One == TlsProtocolVersion.Tls13) &&
				(!allowedTlsVersions.IsMany || allowedTlsVersions.Many.Exists(isTls13)))
			{}
			else
				throw new ArgumentException("TLS 1.3 is not allowed.", nameof(allowedTlsVersions));

			this.EndPointRole                = endPointRole;
			this.Timeouts                    = timeouts;
			this.AllowedTlsVersions          = allowedTlsVersions;
			this.ScopedServices              = scopedServices;
		}
		
		public TimeoutInfo Timeouts
		{
			get{ return this.timeouts; }
			private set{ this.timeouts = value; }
		}
		
		public OneOrMany<TlsProtocolVersion> AllowedTlsVersions
		{
			get{ return this.allowedTlsVersions; }
			private set{ this.allowedTlsVersions = value; }
		}

		public CommonChannelData ScopedServices
		{
			get{ return this.scopedServices; }
			private set{ this.scopedServices = value; }
		}

		public EndPointRole EndPointRole
		{
			get{ return this.endPointRole; }
			private set{ this.endPointRole = value; }
		}

		/// <summary>
		/// Predicate used by Exists in the constructor's version check.
		/// </summary>
		static readonly Func<TlsProtocolVersion, bool> isTls13 = version => version == TlsProtocolVersion.Tls13;
	}
}
