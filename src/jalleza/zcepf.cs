/*
 * Pairs signature bytes with their algorithm. Construction rejects an algorithm of 0 but accepts
 * any signature value, and only the constructor sets the algorithm.
 */
using System;

namespace jalleza
{
	internal class zcepf
	{
		[hzafr]
		private holxl<byte> signatureBytes;

		private oklsv algorithm;

		public zcepf(holxl<byte> signature, oklsv signatureAlgorithm)
		{
			if (signatureAlgorithm == 0)
			{
				throw new ArgumentException("signatureAlgorithm");
			}
			this.kbsbh = signatureAlgorithm;
			this.signatureBytes = signature;
		}

		public holxl<byte> wourp
		{
			get
			{
				return this.signatureBytes;
			}
		}

		public oklsv kbsbh
		{
			get
			{
				return this.algorithm;
			}
			private set
			{
				this.algorithm = value;
			}
		}
	}
}
