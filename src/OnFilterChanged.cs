/*
 * Callback signature for filter changes, receiving the TraceFilter as src.
 */
namespace TB5TraceView
{
	public delegate void OnFilterChanged(TraceFilter src);
}
