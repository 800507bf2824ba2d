/*
 * Shared constants: a channel-name format with one {0} slot, messages for use after shutdown,
 * unexpected calls and overlapping reads or writes, and small integers.
 */
namespace jalleza
{
  internal abstract class aigij
  {
    public const string uqmcd = "Network channel: {0} #";
    public const int qzmra = 0;
    public const string umwyq = "Cannot run operation after shutdown.";
    public const string lazlu = "Unexpected method call.";
    public const int vzdeb = 1;
    public const int cwafh = 1;
    public const string dwyer = "Another read operation is in progress.";
    public const string wefct = "Another write operation is in progress.";
  }
}
