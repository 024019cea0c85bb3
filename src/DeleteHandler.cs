/*
 * Callback signature for delete notifications, passing the TraceProcessor as Sender.
 */
namespace TB5TraceView
{
	public delegate void DeleteHandler(TraceProcessor Sender);
}
