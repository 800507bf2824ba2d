/*
 * Models a TLS alert and moves it to and from its two-byte wire form: the level followed by the
 * description. AlertDriver parses a received alert and tags its source as TlsSender,
 * NativeAlertDriver writes one into a RawPacket, and Alert compares level, description and source
 * as a value.
 */
using System.Diagnostics;
using Rebex.Net.Tls13.Helpers;

namespace Rebex.Net.Tls13.AlertProtocol
{
	[DebuggerDisplay("{ToString(),nq}")]
	internal class Alert : System.IEquatable<Alert>
	{
		public const int Size = 2;
		private const string StringFormat = "Alert:{0} (Level:{1}, Source:{2}).";

		public Alert(AlertLevel alertLevel, AlertDescription alertDescription)
			: this(alertLevel, alertDescription, AlertSource.TlsRecipient)
		{ }

		public Alert(AlertLevel alertLevel, AlertDescription alertDescription, AlertSource alertSource)
		{
			alertLevel.ThrowIfEnumIsUnknown();
			alertDescription.ThrowIfEnumIsUnknown();
			// A source whose numeric value is 0 is refused, so every Alert carries an explicit
			// source.
			if (System.Convert.ToInt32(alertSource) == 0)
			{
				throw new System.ArgumentException("alertSource");
			}
			Level = alertLevel;
			Description = alertDescription;
			Source = alertSource;
		}

		public AlertLevel Level { get; private set; }

		public AlertDescription Description { get; private set; }

		public AlertSource Source { get; private set; }

		public bool IsSentByPeer()
		{
			return Source == AlertSource.TlsSender;
		}

		public bool IsReceivedOnLocalhost()
		{
			return Source == AlertSource.TlsRecipient;
		}

		#region << IEquatable >>

		public bool Equals(Alert other)
		{
			if (ReferenceEquals(null, other))
			{
				return false;
			}
			if (ReferenceEquals(this, other))
			{
				return true;
			}
			return Level == other.Level && Description == other.Description && Source == other.Source;
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj))
			{
				return false;
			}
			if (ReferenceEquals(this, obj))
			{
				return true;
			}
			// An exact type match is required, so a subclass instance never equals a plain Alert,
			// even when all fields match.
			return obj.GetType() == GetType() && Equals((Alert)obj);
		}

		public override int GetHashCode()
		{
			// Example: with Level, Description and Source cast to 2, 10 and 1, the hash is (2 *
			// 397) ^ (10 ^ 1) = 794 ^ 11 = 785.
			return ((byte)Level * 397) ^ ((byte)Description ^ (int)Source);
		}

		#endregion

		public string ToStringDescriptionOnly()
		{
			return Description.ToStringEx();
		}

		public override string ToString()
		{
			return "Alert:" + Description.ToStringEx() + ", Level:" + Level.ToStringEx() + ", Source:" + Source.ToStringEx();
		}

		public string ToStringDetails()
		{
			return string.Format(StringFormat, Description.ToStringEx(), Level.ToStringEx(), Source.ToStringEx());
		}
	}

	internal class AlertDriver
	{
		public virtual Alert ReadAlert(IBigEndianReader bigEndianReader)
		{
			if (bigEndianReader == null)
			{
				throw new System.ArgumentNullException("bigEndianReader");
			}
			// The reader must hold exactly Alert.Size bytes, so any other length is rejected
			// before anything is read.
			if (bigEndianReader.Size != 2)
			{
				throw new TlsException("Unexpected alert size.");
			}
			byte alertLevel = bigEndianReader.ReadByte();
			AlertDescription alertDescription = (AlertDescription)bigEndianReader.ReadByte();
			// Parsed alerts are marked TlsSender, so IsSentByPeer returns true for them.
			return new Alert((AlertLevel)alertLevel, alertDescription, AlertSource.TlsSender);
		}
	}

	internal class NativeAlertDriver
	{
		public virtual void WriteAlert(Alert alert, RawPacket rawPacket)
		{
			if (alert == null)
			{
				throw new System.ArgumentNullException("alert");
			}
			if (rawPacket == null)
			{
				throw new System.ArgumentNullException("rawPacket");
			}
			// Only the level and the description are written, in the order ReadAlert expects;
			// Source is not written.
			rawPacket.WriteByte((byte)alert.Level);
			rawPacket.WriteByte((byte)alert.Description);
		}
	}
}
