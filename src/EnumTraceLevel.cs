/*
 * Severity levels where each level except None is a distinct bit.
 */
namespace TB5TraceView
{
	public enum EnumTraceLevel : byte
	{
		None,
		Debug,
		Info,
		Warning = 4,
		Error = 8,
		Fatal = 0x10
	}
}
