/*
 * Holds one parsed trace without changing it. The processor builds it from a tab-split line, the
 * form filters it by Group and Level and opens File at Line, and ToString gives the list text.
 */
namespace TB5TraceView
{
	// One trace from the traced program
	public class TraceMessage
	{
		private EnumTraceGroup m_Group;
		private EnumTraceLevel m_Level;
		private string m_File;
		private int m_Line;
		private string m_Text;

		public TraceMessage(EnumTraceGroup group, EnumTraceLevel level, string file, int line, string text)
		{
			m_Group = group;
			m_Level = level;
			m_File = file;
			m_Line = line;
			m_Text = text;
		}

		public EnumTraceGroup Group
		{
			get
			{
				return m_Group;
			}
		}

		public EnumTraceLevel Level
		{
			get
			{
				return m_Level;
			}
		}

		public string File
		{
			get
			{
				return m_File;
			}
		}

		public int Line
		{
			get
			{
				return m_Line;
			}
		}

		public override string ToString()
		{
			// The text appears only here, for example "Error  Core  main.c(42)  out of memory",
			// and the tests compare against exactly this format.
			return m_Level + "  " + m_Group + "  " + m_File + "(" + m_Line + ")  " + m_Text;
		}
	}
}
