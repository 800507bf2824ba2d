/*
 * Socket contract with a settable Timeout, Receive and Send over buffer slices that return an int,
 * and Close.
 */
namespace jalleza
{
	internal interface IStreamSocket
	{
		int Timeout { get; set; }

		bool cvqga(int p0);

		int Receive(byte[] buffer, int offset, int count);

		int Send(byte[] buffer, int offset, int count);

		void Close();
	}
}
