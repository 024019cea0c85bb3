/*
 * Holds a Visual Studio version and solution path, plus the automation object when built from a
 * running instance. The string-only constructor leaves Application null.
 */
namespace TB5TraceView
{
	// A running Visual Studio, or the version and solution of one chosen before
	class IDEInstance
	{
		private EnvDTE._DTE m_Application;
		private string m_Version;
		private string m_SolutionFile;

		/// <summary>
		/// Chains to the string constructor first, so the version and solution path are read from
		/// the DTE before the DTE itself is stored.
		/// </summary>
		public IDEInstance(EnvDTE._DTE dte) : this(dte.Version, dte.Solution.FullName)
		{
			m_Application = dte;
		}

		public IDEInstance(string version, string solutionFile)
		{
			m_Version = version;
			m_SolutionFile = solutionFile;
		}

		public EnvDTE._DTE Application
		{
			get
			{
				return m_Application;
			}
		}

		public string Version
		{
			get
			{
				return m_Version;
			}
		}

		public string SolutionFile
		{
			get
			{
				return m_SolutionFile;
			}
		}

		public override string ToString()
		{
			return m_Version + "  " + m_SolutionFile;
		}
	}
}
