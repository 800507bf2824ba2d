using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace jalleza
{
    /// <summary>
    /// A request that carries no data; its payload is always empty and it holds only a list of
    /// streams.
    /// </summary>
    internal class EmptyRequest : mhmqw, qqyed, stkty {

        /// <summary>
        /// Streams associated with this request.
        /// </summary>
        private readonly List<vzbal> streams;

        /// <summary>
        /// Initializes a new instance of the <see cref="EmptyRequest"/> class.
        /// </summary>
        /// <param name="requestBuffer">Buffer holding request for processing.</param>
        /// <param name="connectionId">Connection that requested this request.</param>
        /// <param name="requestId">Identification of the request within the connection.</param>
        /// <param name="dataFlowCts">Cancellation token source that is used to cancel all data processing operations related to this request.</param>
        public EmptyRequest(holxl<byte> requestBuffer, int connectionId, long requestId, CancellationTokenSource dataFlowCts)
            : base(upuqb.amfgc, requestBuffer, connectionId, requestId, dataFlowCts) {
                // Each instance starts with its own empty stream list; the list is never replaced
                // afterwards, only its contents change.
                this.streams = new List<vzbal>();
            }

        /// <summary>
        /// Initializes a new instance of the <see cref="EmptyRequest"/> class.
        /// </summary>
        /// <param name="requestBuffer">Buffer holding the request.</param>
        /// <param name="taskCompletionSource">Task completion source that needs to be completed upon successful completion of the request.</param>
        /// <param name="connectionId">Connection that requested this request.</param>
        /// <param name="requestId">Identification of the request within the connection.</param>
        /// <param name="cancellationToken">The cancellation token that is used to cancel the request.</param>
        /// <param name="dataFlowCts">Cancellation token source that is used to cancel all data processing operations related to this request.</param>
        public EmptyRequest(holxl<byte> requestBuffer, ecutt<int> taskCompletionSource, int connectionId, int requestId, CancellationToken cancellationToken, CancellationTokenSource dataFlowCts)
            : base(upuqb.amfgc, requestBuffer, taskCompletionSource, connectionId, requestId, cancellationToken, dataFlowCts, -1) {
                // The -1 passed to the base constructor goes with this overload only; the first
                // overload does not supply it.
                this.streams = new List<vzbal>();
            }

        /// <summary>
        /// Dispatches to the handler's method for this request type, returning whatever task that
        /// handler produces.
        /// </summary>
        Task stkty.rfcuf(wlqon p0) {
            return p0.pgwqv(this);
        }

        mhmqw qqyed.byhop {
            get { return this; }
        }

        hdzqm qqyed.tsaec {
            get { return hdzqm.qesab; }
        }

        /// <summary>
        /// There is no associated object for this request, so callers must accept null here.
        /// </summary>
        ibywh qqyed.bbepb {
            get { return null; }
        }

        bool qqyed.aghlb {
            get { return false; }
        }

        /// <summary>
        /// Always an empty byte sequence, in keeping with a request that carries no data.
        /// </summary>
        holxl<byte> qqyed.alcna {
            get { return holxl<byte>.oyfgx; }
        }

        /// <summary>
        /// Streams associated with this request.
        /// </summary>
        public List<vzbal> Streams {
            get { return streams; }
        }
    }
}
