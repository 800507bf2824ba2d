/*
 * Static helpers for a TLS 1.3 layer built on Rebex types. One class reads a state's optional
 * error (xbnnj) and optional alert (pnxth), each matched through mrduh with a lambda for a present
 * value and one for absence, to classify cancellations and timeouts, pick the alert to send and
 * build the exception to surface. Another supplies combinators over skwur results, which carry
 * either a success value or a zmviz error state; a selector runs only on success and a failure is
 * passed along. The rest throw disposed or invalid-object exceptions, sum extension lengths and
 * test option flags.
 */
using System;
using System.Threading.Tasks;
using Rebex.Net;
using Rebex.Net.Tls13;
using Rebex.Net.Tls13.AlertProtocol;

namespace jalleza
{
   internal static class qcpkw
   {
      public static bool ksnqq(this zmviz state)
      {
         if (state == null)
         {
            throw new ArgumentNullException("error");
         }
         return state.xbnnj.mrduh<bool>(error => error is pjvab, () => false);
      }

      public static bool atquh(this zmviz state)
      {
         if (state == null)
         {
            throw new ArgumentNullException("error");
         }
         return state.xbnnj.mrduh<bool>(error => error is jthjv, () => false);
      }

      /// <summary>
      /// Order matters: a cancellation raised while context.pflxe was not cancelled is returned
      /// unwrapped, and so is a jthjv; other errors become a general Tls13Exception carrying rsuyq
      /// and the alert, unless ytboz.jdqxt marks them, which yields a timeout exception instead. A
      /// cancellation whose token was cancelled falls through to those later checks and is wrapped.
      /// </summary>
      public static Exception qdqhi(this zmviz state, mhmqw context)
      {
         if (state == null)
         {
            throw new ArgumentNullException("error");
         }
         return state.xbnnj.mrduh<Exception>(
            error =>
            {
               OperationCanceledException operationCanceledException = error as OperationCanceledException;
               if (operationCanceledException != null)
               {
                  if (!context.pflxe.IsCancellationRequested)
                  {
                     return error;
                  }
               }
               if (error is jthjv)
               {
                  return error;
               }
               if (!ytboz.jdqxt(error))
               {
                  return Tls13Exception.CreateGeneralTls13Exception(state.rsuyq, error, state.pnxth);
               }
               return Tls13Exception.CreateTimeoutTls13Exception(error);
            },
            () =>
            {
               // With no error recorded, the description falls back to text derived from the alert
               // when rsuyq is null or empty.
               string description = string.IsNullOrEmpty(state.rsuyq) ? rufdx.rfhhn(state.pnxth) : state.rsuyq;
               return Tls13Exception.CreateGeneralTls13Exception(description, null, state.pnxth);
            });
      }

      /// <summary>
      /// True only for a cancellation not requested through context.pflxe, the same case qdqhi
      /// returns unwrapped.
      /// </summary>
      public static bool vlvbl(this zmviz state, mhmqw context)
      {
         if (state == null)
         {
            throw new ArgumentNullException("error");
         }
         return state.xbnnj.mrduh<bool>(
            error => error is OperationCanceledException && !context.pflxe.IsCancellationRequested,
            () => false);
      }

      /// <summary>
      /// Unlike vlvbl, counts any cancellation, whether or not the token was cancelled.
      /// </summary>
      public static bool onbwv(this zmviz state)
      {
         if (state == null)
         {
            throw new ArgumentNullException("error");
         }
         if (state.xbnnj.hzeyb)
         {
            return state.xbnnj.iwipu() is OperationCanceledException;
         }
         return false;
      }

      /// <summary>
      /// True when the recorded alert is CloseNotify; false when no alert exists.
      /// </summary>
      public static bool mszkj(this zmviz state)
      {
         return state.pnxth.mrduh<bool>(alert => alert.dcsla == AlertDescription.CloseNotify, () => false);
      }

      /// <summary>
      /// Returns the recorded alert, or builds a fatal one whose description is mapped from the
      /// error by xbzjw.wlqdw, or is InternalError when there is no error either.
      /// </summary>
      public static vrbsy ettvt(this zmviz state)
      {
         if (state == null)
         {
            throw new ArgumentNullException("error");
         }
         return state.pnxth.mrduh<vrbsy>(
            alert => alert,
            () => new vrbsy(fpscm.Fatal, state.xbnnj.mrduh<AlertDescription>(error => xbzjw.wlqdw(error), () => AlertDescription.InternalError)));
      }

      /// <summary>
      /// False whenever hcvbf is set; otherwise true when no error exists or the error is anything
      /// other than a cancellation.
      /// </summary>
      public static bool anhil(this zmviz state)
      {
         if (state == null)
         {
            throw new ArgumentNullException("error");
         }
         if (state.hcvbf)
         {
            return false;
         }
         return state.xbnnj.mrduh<bool>(error => !(error is OperationCanceledException), () => true);
      }

      public static bool nfqbo(this zmviz state)
      {
         if (state == null)
         {
            throw new ArgumentNullException("error");
         }
         return state.pnxth.mrduh<bool>(alert => alert.dcsla == AlertDescription.BadRecordMac, () => false);
      }

      /// <summary>
      /// Applies the same ytboz.jdqxt test that makes qdqhi build a timeout exception; false when
      /// no error is recorded.
      /// </summary>
      public static bool dgygj(this zmviz state)
      {
         if (state == null)
         {
            throw new ArgumentNullException("error");
         }
         if (state.xbnnj.hzeyb)
         {
            return ytboz.jdqxt(state.xbnnj.iwipu());
         }
         return false;
      }
   }
}
namespace jalleza
{
   /// <summary>
   /// Each combinator checks pjqil first and, on failure, returns a result holding the same hplii
   /// error state retyped to the new result type, so selectors see only the success value sxdnw.
   /// </summary>
   internal static class rgntq
   {
      /// <summary>
      /// Turns an error state into a failed result by a cast; ezabi does the same for a success
      /// value.
      /// </summary>
      public static skwur<TResult> pbzrg<TResult>(this zmviz error)
      {
         return (skwur<TResult>)error;
      }

      public static skwur<TResult> ezabi<TResult>(this TResult value)
      {
         return (skwur<TResult>)value;
      }

      /// <summary>
      /// The selector's plain return is cast into a successful result. Example: a success holding 2
      /// with x =&gt; x + 1 gives a success holding 3, while a failure skips the selector.
      /// </summary>
      public static skwur<TRR> tvmil<TR, TRR>(this skwur<TR> result, nuenz<TR, TRR> selector)
      {
         if (result.pjqil)
         {
            return new skwur<TRR>(result.hplii);
         }
         return (skwur<TRR>)selector(result.sxdnw);
      }

      /// <summary>
      /// Like tvmil, but a failure's error state is first passed through errorSelector before being
      /// cast back into a result.
      /// </summary>
      public static skwur<TRR> oovxp<TR, TRR>(this skwur<TR> result, nuenz<zmviz, zmviz> errorSelector, nuenz<TR, TRR> selector)
      {
         if (result.pjqil)
         {
            return (skwur<TRR>)errorSelector(result.hplii);
         }
         return (skwur<TRR>)selector(result.sxdnw);
      }

      public static skwur<TRR> sqyov<TR, TRR>(this skwur<TR> result, nuenz<TR, TRR> selector)
      {
         return result.tvmil<TR, TRR>(selector);
      }

      /// <summary>
      /// Maps with two extra arguments handed to the selector after the value; chvov below does the
      /// same with one.
      /// </summary>
      public static skwur<TRR> eaxbo<TR, TA1, TA2, TRR>(this skwur<TR> result, Func<TR, TA1, TA2, TRR> selector, TA1 arg1, TA2 arg2)
      {
         if (result.pjqil)
         {
            return new skwur<TRR>(result.hplii);
         }
         return (skwur<TRR>)selector(result.sxdnw, arg1, arg2);
      }

      public static skwur<TRR> chvov<TR, TA1, TRR>(this skwur<TR> result, Func<TR, TA1, TRR> selector, TA1 arg1)
      {
         if (result.pjqil)
         {
            return new skwur<TRR>(result.hplii);
         }
         return (skwur<TRR>)selector(result.sxdnw, arg1);
      }

      /// <summary>
      /// Chains a step that can itself fail: the selector's result is returned as is, so its
      /// failure becomes the chain's failure.
      /// </summary>
      public static skwur<TRR> iwtjg<TR, TRR>(this skwur<TR> result, nuenz<TR, skwur<TRR>> selector)
      {
         if (result.pjqil)
         {
            return new skwur<TRR>(result.hplii);
         }
         return selector(result.sxdnw);
      }

      public static skwur<TRR> kaizd<TR, TRR>(this skwur<TR> result, nuenz<TR, skwur<TRR>> selector)
      {
         return result.iwtjg(selector);
      }

      /// <summary>
      /// Runs two steps in sequence; the first failure, outer then inner, ends the chain, and on
      /// success resultSelector combines both values. Example: outer 4, inner 5 and (a, b) =&gt; a
      /// * b give a success holding 20.
      /// </summary>
      public static skwur<TRRR> nijzc<TR, TRR, TRRR>(this skwur<TR> result, nuenz<TR, skwur<TRR>> selector, Func<TR, TRR, TRRR> resultSelector)
      {
         if (result.pjqil)
         {
            return new skwur<TRRR>(result.hplii);
         }
         skwur<TRR> inner = selector(result.sxdnw);
         if (inner.pjqil)
         {
            return new skwur<TRRR>(inner.hplii);
         }
         return (skwur<TRRR>)resultSelector(result.sxdnw, inner.sxdnw);
      }

      /// <summary>
      /// This and the following methods chain with one to five extra arguments, passed after the
      /// value to a selector that returns its own result.
      /// </summary>
      public static skwur<TRR> whpga<TR, TA1, TRR>(this skwur<TR> result, Func<TR, TA1, skwur<TRR>> selector, TA1 arg1)
      {
         if (result.pjqil)
         {
            return new skwur<TRR>(result.hplii);
         }
         return selector(result.sxdnw, arg1);
      }

      public static skwur<TRR> nbjaf<TR, TA1, TA2, TRR>(this skwur<TR> result, Func<TR, TA1, TA2, skwur<TRR>> selector, TA1 arg1, TA2 arg2)
      {
         if (result.pjqil)
         {
            return new skwur<TRR>(result.hplii);
         }
         return selector(result.sxdnw, arg1, arg2);
      }

      public static skwur<TRR> cspjv<TR, TA1, TA2, TA3, TRR>(this skwur<TR> result, Func<TR, TA1, TA2, TA3, skwur<TRR>> selector, TA1 arg1, TA2 arg2, TA3 arg3)
      {
         if (result.pjqil)
         {
            return new skwur<TRR>(result.hplii);
         }
         return selector(result.sxdnw, arg1, arg2, arg3);
      }

      public static skwur<TRR> jlxok<TR, TA1, TA2, TA3, TA4, TRR>(this skwur<TR> result, Func<TR, TA1, TA2, TA3, TA4, skwur<TRR>> selector, TA1 arg1, TA2 arg2, TA3 arg3, TA4 arg4)
      {
         if (result.pjqil)
         {
            return new skwur<TRR>(result.hplii);
         }
         return selector(result.sxdnw, arg1, arg2, arg3, arg4);
      }

      public static skwur<TRR> jthas<TR, TA1, TA2, TA3, TA4, TA5, TRR>(this skwur<TR> result, Func<TR, TA1, TA2, TA3, TA4, TA5, skwur<TRR>> selector, TA1 arg1, TA2 arg2, TA3 arg3, TA4 arg4, TA5 arg5)
      {
         if (result.pjqil)
         {
            return new skwur<TRR>(result.hplii);
         }
         return selector(result.sxdnw, arg1, arg2, arg3, arg4, arg5);
      }
   }
}
namespace jalleza
{
   internal class yvseu
   {
      /// <summary>
      /// Always throws; the message is formatted through apdrl.kmceu with the type's full name, and
      /// utmgo below does the same for its generic argument.
      /// </summary>
      public static void tzxpl(Type type)
      {
         throw new ObjectDisposedException(null, apdrl.kmceu("TLS 1.3: Cannot access a disposed instance ({0}).", type.FullName));
      }

      public static void utmgo<TObject>()
      {
         throw new InvalidOperationException(apdrl.kmceu("TLS 1.3: Object is not valid ({0}).", typeof(TObject).FullName));
      }

      public static void ydzvc(Exception error)
      {
         yvseu.xvwxh(null, error);
      }

      public static void xvwxh(string message, Exception error)
      {
         Exception current = error;
         if (current is AggregateException)
         {
            current = current.InnerException;
         }
         if (current == null || current is jthjv)
         {
            return;
         }
         if (current is TaskCanceledException && current.InnerException == null)
         {
            return;
         }
         if (!(current is mzxgl) && !(current is Tls13Exception))
         {
            return;
         }
         current = current.InnerException;
         if (current == null || current is jthjv)
         {
            return;
         }
         if (current is TaskCanceledException)
         {
            _ = current.InnerException;
         }
      }
   }
}
namespace jalleza
{
   internal static class vprta
   {
      /// <summary>
      /// Sums the encoded size of a list of extensions: each adds a fixed 3 + 2 bytes plus the
      /// enwcm of its xxjdj data and its naisq(). Example: enwcm 10 and naisq 4 add 19; an empty
      /// list gives 0. The using disposes the enumerator even when the loop throws.
      /// </summary>
      public static int oyqql(this holxl<cxygw> extensions)
      {
         int length = 0;
         using (holxl<cxygw>.ltgne enumerator = extensions.gqswt())
         {
            while (enumerator.MoveNext())
            {
               cxygw extension = enumerator.Current;
               holxl<byte> data = extension.xxjdj();
               length += 3 + data.enwcm + 2 + extension.naisq();
            }
         }
         return length;
      }

      /// <summary>
      /// True only when every bit in options is also set in parameters.Options; asking for two
      /// flags with one set leaves the masked value different, so the result is false. An options
      /// value of zero always yields true.
      /// </summary>
      public static bool lrtgm(this TlsParameters parameters, TlsOptions options)
      {
         if (parameters == null)
         {
            throw new ArgumentNullException("parameters");
         }
         return (parameters.Options & options) == options;
      }
   }
}
