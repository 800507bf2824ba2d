/*
 * Defines client protocol states that wait for a Finished or an Alert message, and adapters that
 * feed pipeline items through such a state. Each state's ProcessProtocolMessage keeps the first
 * message it is interested in, and CreateFailureResult turns that message and the last received
 * record into a ProtocolStateException. ProtocolStatePipeline wraps a state as a pipeline step:
 * messages go to the state until it reports completion, and the item is then replaced by the
 * result of state.Complete.
 */
using System;
using System.Linq;
using Rebex.Net.Tls13.AlertProtocol;
using Rebex.Net.Tls13.Helpers;
using Rebex.Net.Tls13.RecordProtocol;

namespace Rebex.Net.Tls13.State
{
	internal class ProtocolStateClientExpectingFinished : ProtocolStateClient
	{
		public ProtocolStateClientExpectingFinished()
			: base(ProtocolStateCode.ClientExpectingFinished)
		{ }

		public override Option<MessageContent> ReceivedContent
		{
			get
			{
				if (!FinishedMessage.HasValue)
				{
					return Option<MessageContent>.None;
				}
				return FinishedMessage.GetValue().GetContent();
			}
		}

		public override void ProcessProtocolMessage(ReceivedMessage message)
		{
			// ChangeCipherSpec is reported to the base state and then falls through; it is neither
			// an Alert nor a Finished message, so nothing is stored for it.
			if (message.Header.MessageType == ProtocolMessageCode.ChangeCipherSpec)
			{
				OnChangeCipherSpec();
			}
			if (message.Header.MessageType == ProtocolMessageCode.Alert)
			{
				// Only the first alert is kept; later ones are dropped.
				if (AlertMessage.IsNone)
				{
					AlertMessage = (Option<ReceivedMessage>)message;
				}
				return;
			}
			// Anything other than Finished is ignored, as is a second Finished once one is stored.
			if (message.Header.MessageType != ProtocolMessageCode.Finished || FinishedMessage.HasValue)
			{
				return;
			}
			FinishedMessage = (Option<ReceivedMessage>)message;
		}

		protected override StateTransitionResult CreateFailureResult(ProtocolContext context)
		{
			// Expects at least one received record, since Last throws on an empty sequence, and
			// both a stored Finished message and a stored alert.
			RecordFragment lastFragment = context.ReceivedRecords.Last();
			ReadOnlyBuffer<byte> lastData = BufferHelper.Create<byte>(lastFragment.Data, lastFragment.Length);
			byte[] lastBytes = lastData.ToArray();
			ReceivedMessage finishedMessage = FinishedMessage.GetValue();
			ReadOnlyBuffer<byte> alertData = AlertMessage.GetValue().RawData;
			StateTransitionResult result = new StateTransitionResult(
				Option<Alert>.None,
				(Option<Exception>)new ProtocolStateException(StateCode, ReceivedContent.GetValue(), alertData, (ReadOnlyBuffer<byte>)lastBytes),
				true);
			// Disposed only after the exception is built, because ReceivedContent reads from this
			// message.
			finishedMessage.Dispose();
			return result;
		}
	}

	internal class ProtocolStateClientConnectionError : ProtocolStateClient
	{
		public ProtocolStateClientConnectionError()
			: base(ProtocolStateCode.ClientConnectionError)
		{ }

		public override Option<MessageContent> ReceivedContent
		{
			get
			{
				if (!AlertMessage.HasValue)
				{
					return Option<MessageContent>.None;
				}
				Option<MessageContent> content = AlertMessage.GetValue().GetContent();
				// Unlike the Finished state, the alert content is passed through
				// MessageContentHelper.Normalize before it is exposed.
				return OptionExtensions.Map<MessageContent, MessageContent>(content, item => MessageContentHelper.Normalize(item));
			}
		}

		public override void ProcessProtocolMessage(ReceivedMessage message)
		{
			if (message.Header.MessageType == ProtocolMessageCode.ChangeCipherSpec)
			{
				OnChangeCipherSpec();
			}
			if (message.Header.MessageType != ProtocolMessageCode.Alert)
			{
				return;
			}
			if (AlertMessage.IsNone)
			{
				AlertMessage = (Option<ReceivedMessage>)message;
			}
		}

		protected override StateTransitionResult CreateFailureResult(ProtocolContext context)
		{
			RecordFragment lastFragment = context.ReceivedRecords.Last();
			ReadOnlyBuffer<byte> alertData = AlertMessage.GetValue().RawData;
			ReadOnlyBuffer<byte> lastData = BufferHelper.Create<byte>(lastFragment.Data, lastFragment.Length);
			byte[] lastBytes = lastData.ToArray();
			StateTransitionResult result = new StateTransitionResult(
				Option<Alert>.None,
				(Option<Exception>)new ProtocolStateException(StateCode, ReceivedContent.GetValue(), alertData, (ReadOnlyBuffer<byte>)lastBytes),
				true);
			// The alert is disposed last, after ReceivedContent has read from it to build the
			// exception.
			AlertMessage.GetValue().Dispose();
			return result;
		}
	}

	internal static class ProtocolStatePipeline
	{
		public static Func<PipelineItem<ReceivedMessage>, PipelineState, PipelineContext, Pair<PipelineState, PipelineItem<ReceivedMessage>>> ForMessages(ProtocolStateClient state)
		{
			if (state == null)
			{
				throw new ArgumentNullException("state");
			}
			return (item, pipelineState, context) =>
			{
				// Until the state completes, the item passes on unchanged with
				// PipelineState.Continue.
				if (!Process(item.Value, state))
				{
					return Pair.Create<PipelineItem<ReceivedMessage>, PipelineState>(PipelineState.Continue, item);
				}
				return Complete<ReceivedMessage>(state, context);
			};
		}

		public static Func<PipelineItem<ReceivedRecord>, PipelineState, PipelineContext, Pair<PipelineState, PipelineItem<ReceivedRecord>>> ForRecords(ProtocolStateClient state)
		{
			if (state == null)
			{
				throw new ArgumentNullException("state");
			}
			return (item, pipelineState, context) =>
			{
				ReceivedRecord record = item.Value;
				// Consumed messages are skipped; the first message that completes the state ends
				// the loop, so later messages in the record are not processed.
				foreach (MessageEntry entry in record.Messages)
				{
					ReceivedMessage message = entry.Message;
					if (!message.IsConsumed && Process(message, state))
					{
						return Complete<ReceivedRecord>(state, context);
					}
				}
				return Pair.Create<PipelineItem<ReceivedRecord>, PipelineState>(PipelineState.Continue, item);
			};
		}

		private static bool Process(ReceivedMessage message, ProtocolStateClient state)
		{
			// A closed state ignores further messages and never reports completion here.
			if (state.IsClosed)
			{
				return false;
			}
			state.ProcessProtocolMessage(message);
			return state.IsCompleted;
		}

		private static Pair<PipelineState, PipelineItem<TResult>> Complete<TResult>(ProtocolStateClient state, PipelineContext context)
		{
			// The pipeline's UserState is read as a ProtocolContext; the as-cast gives null for
			// any other object.
			ProtocolContext protocolContext = context.UserState as ProtocolContext;
			PipelineItem<TResult> result = PipelineItem.FromStateResult<TResult>(state.Complete(protocolContext));
			return Pair.Create<PipelineItem<TResult>, PipelineState>(PipelineState.Continue, result);
		}
	}
}
