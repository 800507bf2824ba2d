/*
 * Exposes a string and an int, takes setup arguments, an mcoqb with a string, and byte slices
 * through bnkoo.
 */
namespace jalleza
{
	internal interface ISubsystem
	{
		string ktuyf { get; }

		int kshvt { get; }

		void qnjjn(string p0, int p1, int p2);

		void pyugy(mcoqb p0, string p1);

		void igfio();

		void bnkoo(byte[] p0, int p1, int p2);

		void zcwta();

		void pnoij();
	}
}
