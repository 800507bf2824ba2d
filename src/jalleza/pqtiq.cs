/*
 * Runs one TLS handshake over a dataflow channel and reports its outcome through a shared
 * completion slot. rwntb fills that slot once and sends the first message, which depends on the
 * endpoint role, through the handshakeMessageNode delegate. aivwt then feeds incoming records to
 * ProcessRecordAsync in order, which sends alerts and handshake messages to their handlers; these
 * update handshakeState and finish or fail the slot. Once the slot's task has completed, records
 * only update state and may schedule a detached key-update send. rwntb must run before kddrj or
 * qswqa, which read the slot.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Rebex;
using Rebex.Net;
using Rebex.Net.Tls13;

namespace jalleza
{
	internal class pqtiq : votne, jkwqb, IDisposable
	{
		/// <summary>
		/// Rejects null collaborators and the aktmr.iowgt role; the completion slot starts empty,
		/// so nothing before rwntb can complete the handshake.
		/// </summary>
		public pqtiq(wlqon tlsDataFlowChannel, Func<skwur<scqns>, oexfb, Task<int>> handshakeMessageNode, aktmr endPointRole, mcfqt tlsConnectionInfo, bool disableRecursiveAsyncCalls = false)
		{
			if (tlsDataFlowChannel == null)
			{
				throw new ArgumentNullException("tlsDataFlowChannel");
			}
			if (handshakeMessageNode == null)
			{
				throw new ArgumentNullException("handshakeMessageNode");
			}
			if (tlsConnectionInfo == null)
			{
				throw new ArgumentNullException("tlsConnectionInfo");
			}
			if (endPointRole == aktmr.iowgt)
			{
				throw new ArgumentException("endPointRole");
			}
			this.dataFlowChannel = tlsDataFlowChannel;
			this.handshakeMessageNode = handshakeMessageNode;
			this.endPointRole = endPointRole;
			this.connectionInfo = tlsConnectionInfo;
			this.disableRecursiveAsyncCalls = disableRecursiveAsyncCalls;
			this.handshakeState = xhpwh.biuys;
			this.handshakeCompletion = new mvova<ecutt<skwur<TlsVersion>>>();
			this.disposed = false;
			this.pendingMessageCount = null;
			this.deferredAlert = null;
			this.keyUpdateTrigger = null;
			this.keyUpdateCancellation = null;
		}

		/// <summary>
		/// The getter falls back to DefaultName while no name is set; the setter rejects null and
		/// empty strings, so an unset name never leaks out.
		/// </summary>
		public string qoofb
		{
			get
			{
				this.whzuf();
				string result;
				if ((result = this.name) == null)
				{
					result = pqtiq.DefaultName;
				}
				return result;
			}
			set
			{
				this.whzuf();
				if (string.IsNullOrEmpty(value))
				{
					throw new ArgumentException("value");
				}
				this.name = value;
			}
		}

		/// <summary>
		/// Throws InvalidOperationException with dafzf until rwntb has filled the completion slot.
		/// </summary>
		public Task kddrj
		{
			get
			{
				this.whzuf();
				ecutt<skwur<TlsVersion>> ecutt = this.handshakeCompletion.hzeer;
				if (ecutt == null)
				{
					throw new InvalidOperationException(pqtiq.dafzf);
				}
				return ecutt.woggu;
			}
		}

		public virtual Task<xhpwh> yhopm()
		{
			this.whzuf();
			return xawvf.xiwyr<xhpwh>(this.handshakeState);
		}

		/// <summary>
		/// Repeat calls get the stored task. rwntb is given a fresh ecutt and a predicate that
		/// holds only while the slot is null; the core start runs only when that call returns true,
		/// and otherwise the task of whatever the slot now holds is returned.
		/// </summary>
		public virtual Task<skwur<TlsVersion>> rwntb(gwnlf handshakeSettings)
		{
			this.whzuf();
			if (handshakeSettings == null)
			{
				throw new ArgumentNullException("handshakeSettings");
			}
			ecutt<skwur<TlsVersion>> current = this.handshakeCompletion.hzeer;
			if (current != null)
			{
				return current.woggu;
			}
			if (this.handshakeCompletion.rjpjm(new ecutt<skwur<TlsVersion>>(), (ecutt<skwur<TlsVersion>> p0, ecutt<skwur<TlsVersion>> p1) => p0 == null))
			{
				return this.StartHandshakeCoreAsync(handshakeSettings);
			}
			return this.handshakeCompletion.hzeer.woggu;
		}

		/// <summary>
		/// A single record (pjqil) is processed and returns at once; a list is processed one record
		/// at a time, in order. If the handshake is still open after the list, jlxcb(-2) is called
		/// on the message context. Any failure is logged, fails the handshake and is passed to
		/// mtnix.
		/// </summary>
		public async Task aivwt(skwur<qqyed> records, oexfb message)
		{
			try
			{
				if (records.pjqil)
				{
					await this.ProcessRecordAsync(rgntq.pbzrg<vzbal>(records.hplii), message).ConfigureAwait(false);
					return;
				}
				qqyed recordList = records.sxdnw;
				int count = recordList.qpjvo.Count;
				for (int i = 0; i < count; i++)
				{
					vzbal record = recordList.qpjvo[i];
					await this.ProcessRecordAsync(record, message).ConfigureAwait(false);
				}
				if (!this.kddrj.IsCompleted)
				{
					message.sqwaf.jlxcb(-2);
				}
			}
			catch (Exception exception)
			{
				zjooi.tiagk(message.xpkot, LogLevel.Error, "TLS", "An error occurred during handshake:", exception);
				this.FailHandshake(exception);
				message.sqwaf.mtnix(exception);
			}
		}

		/// <summary>
		/// Waits for the handshake to finish, sends lqyak.yupbz through the node, then waits on the
		/// message context's rluhh; failures are logged and rethrown.
		/// </summary>
		public async Task qswqa()
		{
			this.whzuf();
			await this.kddrj.ConfigureAwait(false);
			try
			{
				oexfb message = await this.dataFlowChannel.oadfv().ConfigureAwait(false);
				await this.handshakeMessageNode(rgntq.ezabi<scqns>(lqyak.yupbz), message).ConfigureAwait(false);
				await message.sqwaf.rluhh.ConfigureAwait(false);
			}
			catch (Exception exception)
			{
				yvseu.xvwxh("HandshakeController-SendNewSessionTicketAsync method failed", exception);
				throw;
			}
		}

		public async Task DisposeAsync()
		{
			Task task = this.ptpck();
			await task.ConfigureAwait(false);
		}

		/// <summary>
		/// Blocks the calling thread until the asynchronous disposal finishes.
		/// </summary>
		public void Dispose()
		{
			xawvf.gbpdv(this.DisposeAsync()).Wait();
		}

		/// <summary>
		/// Cancels any pending key-update wait before marking the object disposed.
		/// </summary>
		protected virtual async Task ptpck()
		{
			CancellationTokenSource cancellationTokenSource = this.keyUpdateCancellation;
			if (cancellationTokenSource != null)
			{
				cancellationTokenSource.Cancel();
			}
			this.disposed = true;
			await azepi.gmauq.ConfigureAwait(false);
		}

		public override string ToString()
		{
			this.whzuf();
			string result;
			if ((result = this.qoofb) == null)
			{
				result = pqtiq.DefaultName;
			}
			return result;
		}

		/// <summary>
		/// Guard called by most public members; it passes the runtime type to yvseu.tzxpl once
		/// disposed is set.
		/// </summary>
		protected virtual void whzuf()
		{
			if (this.disposed)
			{
				yvseu.tzxpl(base.GetType());
			}
		}

		/// <summary>
		/// Role nlzsv sends an asest, every other role an lxgoc. An exception from the node fails
		/// the completion instead of propagating, so the caller always gets the result or exception
		/// from the slot's task.
		/// </summary>
		private async Task<skwur<TlsVersion>> StartHandshakeCoreAsync(gwnlf handshakeSettings)
		{
			oexfb message = await this.dataFlowChannel.oadfv().ConfigureAwait(false);
			scqns item;
			if (this.endPointRole != aktmr.nlzsv)
			{
				item = new lxgoc(handshakeSettings);
			}
			else
			{
				item = new asest(handshakeSettings);
			}
			skwur<scqns> initialMessage = rgntq.ezabi<scqns>(item);
			try
			{
				await this.handshakeMessageNode(initialMessage, message).ConfigureAwait(false);
			}
			catch (Exception exception)
			{
				this.FailHandshake(exception);
			}
			return await this.handshakeCompletion.hzeer.woggu.ConfigureAwait(false);
		}

		/// <summary>
		/// Records that arrive before rwntb are dropped. After completion a record may only update
		/// handshakeState (when vyrhx) and schedule a key update. Otherwise gfthy sends it to the
		/// alert or handshake handler, and a record that completes the handshake also gets a
		/// key-update check.
		/// </summary>
		private async Task ProcessRecordAsync(skwur<vzbal> record, oexfb message)
		{
			try
			{
				this.whzuf();
				if (this.handshakeCompletion.hzeer == null)
				{
					return;
				}
				if (this.handshakeCompletion.hzeer.woggu.IsCompleted)
				{
					if (record.vyrhx)
					{
						this.handshakeState = record.sxdnw.jtjqs;
					}
					this.ScheduleKeyUpdate(record);
					return;
				}
				await record.gfthy<Task>(
					new nuenz<zmviz, Task>(alert => this.ProcessAlertAsync(alert, message.sqwaf)),
					new nuenz<vzbal, Task>(handshakeMessage => this.ProcessHandshakeMessageAsync(handshakeMessage, message))).ConfigureAwait(false);
				if (this.handshakeCompletion.hzeer.woggu.IsCompleted)
				{
					this.ScheduleKeyUpdate(record);
				}
			}
			catch (Exception exception)
			{
				zjooi.tiagk(message.xpkot, LogLevel.Error, "TLS", "An error occurred during handshake:", exception);
				this.FailHandshake(exception);
			}
		}

		/// <summary>
		/// Skips single records, the failed states avjvo and wjcds, and records whose kcwgo.wvusl
		/// is set. The ReferenceEquals check keeps one wait per trigger object; a new trigger
		/// cancels the previous wait before a fresh token source is made.
		/// </summary>
		private void ScheduleKeyUpdate(skwur<vzbal> record)
		{
			if (record.pjqil || record.sxdnw.jtjqs == xhpwh.avjvo || record.sxdnw.jtjqs == xhpwh.wjcds || record.sxdnw.kcwgo.wvusl)
			{
				return;
			}
			nqxuc nqxuc = record.sxdnw.kcwgo.iwipu().blolu;
			if (ReferenceEquals(this.keyUpdateTrigger, nqxuc))
			{
				return;
			}
			if (this.keyUpdateCancellation != null)
			{
				this.keyUpdateCancellation.Cancel();
			}
			this.keyUpdateCancellation = new CancellationTokenSource();
			// The wait on thqsz runs detached via xawvf.njudt, with SendKeyUpdateAsync as its
			// continuation.
			xawvf.njudt(xawvf.ibeoq<upuqb, Task>(jpyad.obiif<upuqb>(nqxuc.thqsz, this.keyUpdateCancellation.Token), this.SendKeyUpdateAsync));
			this.keyUpdateTrigger = nqxuc;
		}

		/// <summary>
		/// Runs detached, so errors are logged and swallowed. A canceled wait, which follows from a
		/// trigger change or disposal, sends nothing.
		/// </summary>
		private async Task SendKeyUpdateAsync(Task<upuqb> maxRecordsReachedTask)
		{
			try
			{
				if (maxRecordsReachedTask.IsCanceled || maxRecordsReachedTask.IsFaulted)
				{
					yvseu.xvwxh("HandshakeController-initiateKeyUpdate maxRecordsReachedTask failed", maxRecordsReachedTask.Exception);
					return;
				}
				oexfb message = await this.dataFlowChannel.oadfv().ConfigureAwait(false);
				await this.handshakeMessageNode(rgntq.ezabi<scqns>(new xitch()), message).ConfigureAwait(false);
			}
			catch (Exception exception)
			{
				yvseu.xvwxh("HandshakeController-initiateKeyUpdate method failed", exception);
			}
		}

		/// <summary>
		/// After completion the message is released with pdzub unless recursion is disabled. Before
		/// completion only the last message of a batch calls pdzub and asks the channel for more
		/// with ftrfj(hhsir.irtsz).
		/// </summary>
		private async Task ProcessHandshakeMessageAsync(vzbal handshakeMessage, oexfb message)
		{
			try
			{
				this.handshakeState = handshakeMessage.jtjqs;
				this.UpdateConnectionState();
				if (this.kddrj.IsCompleted)
				{
					if (!this.disableRecursiveAsyncCalls)
					{
						message.pdzub();
					}
					return;
				}
				if (!this.IsLastPendingMessage(message) || this.disableRecursiveAsyncCalls)
				{
					return;
				}
				message.pdzub();
				await this.dataFlowChannel.ftrfj(hhsir.irtsz).ConfigureAwait(false);
			}
			catch (Exception exception)
			{
				this.FailHandshake(exception);
			}
		}

		/// <summary>
		/// The countdown starts from the context's ncpmi on first use. With ncpmi 3, calls leave 2,
		/// 1, 0, so the third call returns true and resets the counter to null for the next batch.
		/// </summary>
		private bool IsLastPendingMessage(oexfb message)
		{
			if (this.pendingMessageCount == null)
			{
				this.pendingMessageCount = new int?(message.sqwaf.ncpmi);
			}
			this.pendingMessageCount = this.pendingMessageCount - 1;
			if (this.pendingMessageCount != 0)
			{
				return false;
			}
			this.pendingMessageCount = null;
			return true;
		}

		/// <summary>
		/// For vvjes and gzthk, rqmyf runs first. If completing the slot with TLS13 returns false
		/// and the task is already faulted or canceled, mofqw is called. wjcds and avjvo fail with
		/// a null exception, which yields swlsq. Other states change nothing.
		/// </summary>
		private void UpdateConnectionState()
		{
			switch (this.handshakeState)
			{
			case xhpwh.vvjes:
			case xhpwh.gzthk:
				this.connectionInfo.rqmyf();
				if (this.handshakeCompletion.hzeer.stjdu(TlsVersion.TLS13))
				{
					return;
				}
				if (this.handshakeCompletion.hzeer.woggu.IsFaulted || this.handshakeCompletion.hzeer.woggu.IsCanceled)
				{
					this.connectionInfo.mofqw();
				}
				return;
			case xhpwh.wjcds:
			case xhpwh.avjvo:
				this.FailHandshake(null);
				return;
			}
		}

		private async Task ProcessAlertAsync(zmviz alert, nlsol messageContext)
		{
			try
			{
				// A ifdoz alert during state uehja or xjlli is only recorded; the first one is
				// kept, and it fails nothing by itself.
				if (messageContext.hrjeg == upuqb.ifdoz && (this.handshakeState == xhpwh.uehja || this.handshakeState == xhpwh.xjlli))
				{
					if (this.deferredAlert == null)
					{
						this.deferredAlert = alert;
					}
					return;
				}
				// When qcpkw.atquh accepts the alert, the slot completes with the alert itself,
				// after waiting on rluhh when one exists.
				if (qcpkw.atquh(alert))
				{
					if (messageContext.rluhh != null)
					{
						await gydql.uugfn<int>(() => messageContext.rluhh).ConfigureAwait(false);
					}
					this.handshakeCompletion.hzeer.stjdu(alert);
					return;
				}
				// Uses the alert's own exception, or else a Tls13Exception whose text comes from
				// pnxth or defaults to swlsq; an earlier deferred exception is joined to it in an
				// AggregateException.
				Exception ex = alert.xbnnj.uvcmb(new Tls13Exception(alert.pnxth.mrduh<string>((vrbsy o) => o.tpunu(), () => pqtiq.swlsq)));
				if (this.deferredAlert != null && !this.deferredAlert.xbnnj.hzeyb)
				{
					ex = new AggregateException(new Exception[]
					{
						ex,
						this.deferredAlert.xbnnj.iwipu()
					});
				}
				this.FailHandshake(ex);
			}
			catch (Exception ex2)
			{
				this.FailHandshake(ex2);
			}
		}

		/// <summary>
		/// Does nothing before rwntb or after the task has completed, so the first failure wins.
		/// Timeouts found by ytboz.jdqxt get mqneu and the Timeout status.
		/// </summary>
		private void FailHandshake(Exception exception)
		{
			ecutt<skwur<TlsVersion>> ecutt = this.handshakeCompletion.hzeer;
			if (ecutt != null && !ecutt.woggu.IsCompleted)
			{
				if (exception != null)
				{
					yvseu.xvwxh("Handshake task completed - exception: ", exception);
				}
				mzxgl mzxgl = ytboz.jdqxt(exception) ? new mzxgl(pqtiq.mqneu, exception, NetworkSessionExceptionStatus.Timeout) : new mzxgl(pqtiq.GetFailureMessage(exception), exception);
				this.handshakeCompletion.hzeer.tcibw(mzxgl);
			}
		}

		/// <summary>
		/// An exception with message "bad cert" gives "Handshake failed due to: bad cert"; a null
		/// one gives swlsq.
		/// </summary>
		private static string GetFailureMessage(Exception exception)
		{
			if (exception != null)
			{
				return apdrl.esukn("{0}{1}", pqtiq.hlicx, exception.Message);
			}
			return pqtiq.swlsq;
		}

		public const string bytuz = "Could not start handshake. Handshake dataflow node rejected initial message.";

		public const string dafzf = "Handshake task is not available. Use method StartHandshakeAsync first!";

		public const string swlsq = "Handshake failed for unknown reason.";

		public const string hlicx = "Handshake failed due to: ";

		public const string mqneu = "The handshake has timed out.";

		private const string DefaultName = "DataflowHandshakeController";

		private readonly mvova<ecutt<skwur<TlsVersion>>> handshakeCompletion;

		private readonly Func<skwur<scqns>, oexfb, Task<int>> handshakeMessageNode;

		private string name;

		private readonly wlqon dataFlowChannel;

		private volatile bool disposed;

		/// <summary>
		/// Volatile because record handlers write it while yhopm may read it from another thread.
		/// </summary>
		private volatile xhpwh handshakeState;

		/// <summary>
		/// Null between batches; holds the count of messages still expected in the current batch.
		/// </summary>
		private int? pendingMessageCount;

		private readonly aktmr endPointRole;

		private readonly mcfqt connectionInfo;

		private readonly bool disableRecursiveAsyncCalls;

		/// <summary>
		/// Holds the first alert deferred by ProcessAlertAsync until a later alert fails the
		/// handshake.
		/// </summary>
		private zmviz deferredAlert;

		private nqxuc keyUpdateTrigger;

		private CancellationTokenSource keyUpdateCancellation;
	}
}
