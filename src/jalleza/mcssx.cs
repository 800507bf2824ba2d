/*
 * Eight methods returning lsome results of scqns or a derived TMessage, from holxl<byte> input or
 * a yqgfp, some also taking a vtodc; lcqsz returns a bare scqns.
 */
namespace jalleza
{
	internal interface mcssx
	{
		/// <summary>
		/// The generic forms constrain TMessage to scqns, so each result type is scqns or a
		/// subtype.
		/// </summary>
		lsome<TMessage> burjp<TMessage>(holxl<byte> p0) where TMessage : scqns;

		lsome<scqns> rdqpn(holxl<byte> p0);

		lsome<scqns> knqpt(holxl<byte> p0, jalleza.vtodc p1);

		lsome<scqns> phqtd(yqgfp p0, jalleza.vtodc p1);

		lsome<TMessage> qwlzv<TMessage>(yqgfp p0, jalleza.vtodc p1) where TMessage : scqns;

		lsome<scqns> kyzdo(holxl<byte> p0);

		lsome<scqns> ahcwp(yqgfp p0);

		scqns lcqsz(yqgfp p0, jalleza.vtodc p1);
	}
}
