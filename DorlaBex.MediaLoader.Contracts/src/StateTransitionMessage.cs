/*
 * A message type plus optional untyped data; the one-argument constructor chains to the
 * two-argument one with null data, and neither value is checked.
 */
using DorlaBex.Callezo.Core;

namespace DorlaBex.MediaLoader.Contracts
{
	public class StateTransitionMessage
	{
		public StateTransitionMessage(StateTransitionMessageType messageType)
			: this (messageType, null)
		{
		}

		public StateTransitionMessage(StateTransitionMessageType messageType, object messageData)
		{
			MessageType = messageType;
			MessageData = messageData;
		}

		public StateTransitionMessageType MessageType { get; private set; }
		public object MessageData { get; private set; }
	}
}
