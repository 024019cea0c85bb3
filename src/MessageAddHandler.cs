/*
 * Callback signature carrying one TraceMessage plus an untyped Sender object.
 */
namespace TB5TraceView
{
	public delegate void MessageAddHandler(TraceMessage msg, object Sender);
}
