/*
 * Immutable Argon2 settings (variant, memory, iterations, parallelism) with value equality over
 * all four fields and the encoded-name mapping used when formatting.
 */
using System;

namespace jalleza
{
	internal class Argon2Parameters : IEquatable<Argon2Parameters>
	{
		private int _memorySizeInKb;
		private int _iterations;
		private int _degreeOfParallelism;
		private ilcso _type;

		public Argon2Parameters(ilcso type, int memorySizeInKB, int iterations, int degreeOfParallelism)
		{
			MemorySizeInKB = memorySizeInKB;
			Iterations = iterations;
			DegreeOfParallelism = degreeOfParallelism;
			Type = type;
		}

		public int MemorySizeInKB
		{
			get
			{
				return _memorySizeInKb;
			}
			private set
			{
				_memorySizeInKb = value;
			}
		}

		public int Iterations
		{
			get
			{
				return _iterations;
			}
			private set
			{
				_iterations = value;
			}
		}

		public int DegreeOfParallelism
		{
			get
			{
				return _degreeOfParallelism;
			}
			private set
			{
				_degreeOfParallelism = value;
			}
		}

		public ilcso Type
		{
			get
			{
				return _type;
			}
			private set
			{
				_type = value;
			}
		}

		public string TypeAsFriendlyString
		{
			get
			{
				switch (Type)
				{
					case ilcso.tyazg:
						return "argon2d";
					case ilcso.qyfww:
						return "argon2i";
					case ilcso.byjxg:
						return "argon2id";
					default:
						throw new ArgumentOutOfRangeException();
				}
			}
		}

		public bool Equals(Argon2Parameters other)
		{
			if (ReferenceEquals(other, null))
			{
				return false;
			}
			if (ReferenceEquals(this, other))
			{
				return true;
			}
			// All four fields must match; this overload accepts subclasses, while Equals(object)
			// below requires the exact same runtime type.
			if (MemorySizeInKB == other.MemorySizeInKB && Iterations == other.Iterations && DegreeOfParallelism == other.DegreeOfParallelism)
			{
				return Type == other.Type;
			}
			return false;
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			if (ReferenceEquals(this, obj))
			{
				return true;
			}
			if (obj.GetType() == GetType())
			{
				return Equals((Argon2Parameters)obj);
			}
			return false;
		}

		public override int GetHashCode()
		{
			// Folds the fields with multiplier 397 and XOR in the same order that Equals compares
			// them, so equal instances hash alike; overflow wraps unless the build enables checked
			// arithmetic.
			return ((MemorySizeInKB * 397 ^ Iterations) * 397 ^ DegreeOfParallelism) * 397 ^ (int)Type;
		}

		public override string ToString()
		{
			// Lists iterations before memory, unlike the constructor order.
			return apdrl.xrqkm("Type: {0}, Iterations: {1}, DegreeOfParallelism: {2}, MemorySizeInKB: {3}", new object[]
			{
				Type, Iterations, DegreeOfParallelism, MemorySizeInKB
			});
		}
	}
}
