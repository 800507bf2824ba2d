using System;
using System.Linq;

namespace Rebex.Security.Authentication
{
	// Represents data about communication channel.
	internal sealed class ChannelBinding : IEquatable<ChannelBinding>
	{
		private jalleza.fyjwg specification;

		private byte[] bindingData;

		// Specifies the type of this binding.
		public ChannelBindingType Type { get => tiyys.riqtw; }

		internal jalleza.fyjwg tiyys { get => specification; private set => specification = value; }

		// Gets the binding data as byte array.
		public byte[] BindingData { get => bindingData; private set => bindingData = value; }

		//
		// Summary:
		//     Indicates if the binding data is Empty.
		public bool IsEmpty => BindingData.Length == 0;

		/// <summary>
		/// The two known types map to shared specification instances. Any other value throws
		/// ArgumentException from the fyjwg constructor.
		/// </summary>
		public ChannelBinding(ChannelBindingType bindingType, byte[] bindingData)
			: this(jalleza.fyjwg.rdlww(bindingType), bindingData)
		{
		}

		internal ChannelBinding(jalleza.fyjwg specification, byte[] bindingData)
		{
			if (specification == null)
			{
				throw new ArgumentNullException("specification");
			}
			if (bindingData == null)
			{
				throw new ArgumentNullException("bindingData");
			}
			tiyys = specification;
			BindingData = bindingData;
		}

		public bool Equals(ChannelBinding other)
		{
			if (other == null)
			{
				return false;
			}
			// == is not overloaded here, so this is a reference check.
			if (this == other)
			{
				return true;
			}
			if (tiyys.Equals(other.tiyys))
			{
				return BindingData.SequenceEqual(other.BindingData);
			}
			return false;
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			if (this == obj)
			{
				return true;
			}
			if (obj is ChannelBinding)
			{
				return Equals((ChannelBinding)obj);
			}
			return false;
		}

		public override int GetHashCode()
		{
			return tiyys.GetHashCode() * 397 ^ DataHash(BindingData);
		}

		private static int DataHash(byte[] data)
		{
			unchecked
			{
				int hash = 17;
				foreach (byte b in data)
				{
					hash = hash * 31 + b;
				}
				return hash;
			}
		}

		//
		// Summary:
		//     Returns a string that represents the current object.
		//
		//
		// Returns:
		//     A string that represents the current object.
		public override string ToString()
		{
			return jalleza.apdrl.esukn("Specification: {0}, IsEmpty: {1}", tiyys, IsEmpty);
		}

		// Data with channel binding data
		// Specification of the channel binding
		internal static ChannelBinding yawmo(jalleza.fyjwg specification, byte[] bindingData)
		{
			// The result is the ASCII prefix followed by the data. For example, "tls-unique:" (11
			// bytes) plus 12 data bytes gives 23 bytes.
			byte[] array2 = new byte[specification.ifbtd.Length + bindingData.Length];
			specification.ifbtd.CopyTo(array2, 0);
			bindingData.CopyTo(array2, specification.ifbtd.Length);
			return new ChannelBinding(specification, array2);
		}

		internal static ChannelBinding nitch(jalleza.fyjwg specification)
		{
			// Unlike yawmo, this adds no prefix to okxbb.rvetm.
			return new ChannelBinding(specification, jalleza.okxbb.rvetm);
		}
	}
}
