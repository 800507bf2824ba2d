/*
 * Parser contract that turns a byte span, plus context, state and options, into a result.
 */
namespace scuxq
{
    internal interface IMessageParser
    {
        lquyk<rgzne> Parse(xxntc<byte> data, mzahw<mhiuo> context, mzahw<zhxlf> state, eebsi options);
    }
}
