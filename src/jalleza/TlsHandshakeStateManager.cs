/*
 * Builds a processor that applies handshake messages to a state object and checks each resulting
 * state change against a descriptor's allowed transitions. A processed message can yield a
 * follow-up message, which the loop runs next, so one call may drive several steps. The loop stops
 * when nothing is pending or the last result fails `vyrhx`. Failures and disallowed transitions
 * move the state through RecoverState instead of throwing, and the final state and last result are
 * returned so the caller can pass the state into the next call.
 */
using System;

namespace jalleza
{
    internal static class TlsHandshakeStateManager
    {
        public const string TransitionNotAllowedMessage = "Handshake transition is not allowed: Initial state {0} - target state {1} - message {2}.";

        private const xhpwh TerminalHandshakeType = (xhpwh)9;

        private static readonly skwur<vzbal> NoResult = new skwur<vzbal>(zmviz.pkrhh(fgfsd<Exception>.qpudl));

        public static Func<scqns, eikrv, eejhj<eikrv, skwur<vzbal>>> CreateProcessor(eikrv initialState, hppih handshakeStateMachine, nocur handshakeStateMachineDescriptor)
        {
            if ((initialState == null ? 0 : 1) == 0)
            {
                throw new ArgumentNullException("initialState");
            }
            if ((handshakeStateMachineDescriptor == null ? 0 : 1) == 0)
            {
                throw new ArgumentNullException("handshakeStateMachineDescriptor");
            }
            // The initial state is checked once, at creation; a failing result throws
            // ArgumentException with its `rsuyq` text.
            skwur<vzbal> initialResult = initialState.uauib(tgodw.knejd);
            if (initialResult.pjqil)
            {
                throw new ArgumentException(initialResult.hplii.rsuyq, "initialState");
            }
            return (message, lastState) =>
            {
                // A null lastState marks the first call, so the captured initialState is used.
                eikrv state = lastState;
                if ((lastState == null ? 0 : 1) == 0)
                {
                    state = initialState;
                }

                fgfsd<scqns> pending = message;
                skwur<vzbal> result = NoResult;
                do
                {
                    scqns current = pending.iwipu();
                    result = current.wilko(state);
                    // On failure, pending is left unchanged, so whether the loop runs again
                    // depends on `vyrhx` of the failed result.
                    if (result.pjqil)
                    {
                        state = RecoverState(result.hplii, handshakeStateMachine, state);
                    }
                    else
                    {
                        vzbal outcome = result.sxdnw;
                        eikrv nextState = outcome.tmxgs;
                        // A disallowed transition replaces the result with a formatted error and
                        // recovers from the target state, not from the current one.
                        if (!handshakeStateMachineDescriptor.qpllc(state, nextState, current))
                        {
                            result = CreateTransitionError(state, nextState, current);
                            state = RecoverState(result.hplii, handshakeStateMachine, nextState);
                        }
                        else if (!nextState.Equals(state))
                        {
                            pending = new tgodw(outcome);
                            state = nextState;
                        }
                        else
                        {
                            // When the state is unchanged, a fragment's `scylc` becomes the next
                            // message only if both `rhbcl` and `clhaa` hold; otherwise nothing is
                            // pending and the loop ends.
                            ilkok<mqlce> fragments = outcome.eseey;
                            if (fragments.rhbcl && fragments.aglwu.scylc.clhaa)
                            {
                                pending = fragments.aglwu.scylc;
                            }
                            else
                            {
                                pending = fgfsd<scqns>.qpudl;
                            }

                            state = nextState;
                        }
                    }

                    if (!pending.hzeyb)
                    {
                        break;
                    }
                }
                while (result.vyrhx);

                return czczk.nddlz<skwur<vzbal>, eikrv>(state, result);
            };
        }

        private static eikrv RecoverState(zmviz error, hppih handshakeStateMachine, eikrv state)
        {
            // States already of the terminal type or of `avjvo` are returned as they are, so
            // repeated failures do not transition again.
            if (state.aqhkk == TerminalHandshakeType || state.aqhkk == xhpwh.avjvo)
            {
                return state;
            }

            eikrv handshakeState;
            // The recovery type depends on `gepoz`: it is `avjvo` unless `gepoz` equals
            // `aktmr.nlzsv`, in which case it is `wjcds`.
            if (state.gepoz != aktmr.nlzsv)
            {
                handshakeState = handshakeStateMachine.pnfvc(state, xhpwh.avjvo);
            }
            else
            {
                handshakeState = handshakeStateMachine.pnfvc(state, xhpwh.wjcds);
            }

            // The new state is applied to itself through `uauib` before it is returned, and the
            // result of that call is ignored.
            handshakeState.uauib(new tgodw(new vzbal(handshakeState)));
            return handshakeState;
        }

        public static bool ShouldHandle(skwur<scqns> message, oexfb context)
        {
            // Errors are always handled, while values are handled only when `qtcjs.ydeyk` is not
            // `bqrsw.pngsu`.
            return message.gfthy<bool>(error => true, value => value.qtcjs.ydeyk != bqrsw.pngsu);
        }

        private static skwur<vzbal> CreateTransitionError(eikrv initialState, eikrv targetState, scqns handshakeMessage)
        {
            // Fills the three placeholders of TransitionNotAllowedMessage with the two `aqhkk`
            // values and the message's `ydguk()` text.
            return rgntq.pbzrg<vzbal>(zmviz.pkrhh(new mzxgl(apdrl.vhwvm(TransitionNotAllowedMessage, initialState.aqhkk, targetState.aqhkk, handshakeMessage.ydguk()))));
        }
    }
}
