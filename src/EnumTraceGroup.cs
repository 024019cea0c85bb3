/*
 * Trace groups as bit flags, one bit each, so groups can be combined.
 */
namespace TB5TraceView
{
	public enum EnumTraceGroup : uint
	{
		Core = 1u,
		Api = 2u,
		Stack = 4u,
		DiagnosticInformation = 8u,
		Statistics = 0x10u,
		User1 = 0x100u,
		User2 = 0x200u,
		User3 = 0x400u,
		User4 = 0x800u,
		/// <summary>
		/// All sets the low sixteen bits, which covers every group above.
		/// </summary>
		All = 0xFFFFu
	}
}
