using System;
using System.Windows.Forms;

namespace TB5TraceView
{
	static class Program
	{
		// args[0]: the TCP port that traces are received on, 4711 when none is given
		[STAThread]
		static void Main(string[] args)
		{
			// A non-numeric argument makes int.Parse throw; arguments after the first are ignored.
			TraceProcessor processor = new TraceProcessor(args.Length > 0 ? int.Parse(args[0]) : 4711);
			// Started before the form, so a port already in use fails before any window appears.
			processor.Start();
			Application.Run(new ErrorViewMainForm(processor));
		}
	}
}
