/*
 * Callback signature that receives the raising TraceProcessor as its only argument.
 */
namespace TB5TraceView
{
	public delegate void ConnectHandler(TraceProcessor Sender);
}
