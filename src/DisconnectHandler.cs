/*
 * Callback signature for disconnect notifications, passing the TraceProcessor as Sender.
 */
namespace TB5TraceView
{
	public delegate void DisconnectHandler(TraceProcessor Sender);
}
