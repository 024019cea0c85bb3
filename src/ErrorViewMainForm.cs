using System;
using System.Drawing;
using System.Windows.Forms;

namespace TB5TraceView
{
	// The main window: a row of filter buttons a trace group, and the received traces that the filter shows
	public class ErrorViewMainForm : Form
	{
		private TraceProcessor m_Processor;
		private TraceFilter m_Filter = new TraceFilter();
		private ListBox m_List = new ListBox();
		private int m_Listed;

		public ErrorViewMainForm(TraceProcessor processor)
		{
			m_Processor = processor;
			ClientSize = new Size(700, 500);
			m_List.Dock = DockStyle.Fill;
			m_List.DoubleClick += OnListDoubleClick;
			// The list is added before the rows, so it is docked last and fills only the space the
			// rows leave.
			Controls.Add(m_List);
			// After the loop this holds the last group's row, so Clear goes at the end of that
			// row.
			ToolStrip row = null;
			foreach (EnumTraceGroup group in Enum.GetValues(typeof(EnumTraceGroup)))
			{
				row = new ToolStrip();
				row.Items.Add(new ToolStripLabel(group.ToString()));
				// The shift visits only powers of two from Debug up to Fatal, so each level must
				// be a single bit for its button to appear.
				for (EnumTraceLevel level = EnumTraceLevel.Debug; level <= EnumTraceLevel.Fatal; level = (EnumTraceLevel)((byte)level << 1))
				{
					row.Items.Add(new FilterButton(group, m_Filter, level));
				}
				Controls.Add(row);
			}
			row.Items.Add(new ToolStripButton("Clear", null, delegate { m_Processor.Delete(); }));
			ShowConnected(false);
			// BeginInvoke needs a handle, and the listener thread can raise events before the form
			// is shown.
			CreateHandle();
			m_Filter.m_OnFilterChanged += delegate { RebuildList(); };
			m_Processor.m_OnConnect += delegate { BeginInvoke((MethodInvoker)delegate { ShowConnected(true); }); };
			m_Processor.m_OnDisconnect += delegate { BeginInvoke((MethodInvoker)delegate { ShowConnected(false); }); };
			m_Processor.m_OnMessageAdd += delegate { BeginInvoke((MethodInvoker)ListNewMessages); };
			m_Processor.m_OnDelete += delegate { BeginInvoke((MethodInvoker)RebuildList); };
			// Lists what arrived before the handlers were attached; m_Listed keeps these from
			// being listed twice.
			ListNewMessages();
		}

		private void ShowConnected(bool connected)
		{
			Text = "TB5TraceView - port " + m_Processor.Port + (connected ? " - connected" : " - disconnected");
		}

		private void RebuildList()
		{
			m_List.Items.Clear();
			// Every message is read and filtered again from index 0.
			m_Listed = 0;
			ListNewMessages();
		}

		// Lists the processor's messages that are not looked at yet, those that the filter shows,
		// in one AddRange: under Mono each single Add takes as long as the list is
		private void ListNewMessages()
		{
			// m_Listed counts every message read, shown or not, so a filtered-out message is not
			// read again.
			TraceMessage[] messages = m_Processor.GetMessages(m_Listed);
			m_Listed += messages.Length;
			// A message whose Group has no bits yields 0 and is never shown; one with several bits
			// is shown only if all of them show the level.
			TraceMessage[] shown = Array.FindAll(messages, msg => m_Filter.GetFilterBit(msg.Group, msg.Level) == 2);
			if (shown.Length > 0)
			{
				m_List.Items.AddRange(shown);
			}
		}

		private void OnListDoubleClick(object sender, EventArgs e)
		{
			TraceMessage msg = m_List.SelectedItem as TraceMessage;
			if (msg != null)
			{
				new ApplicationSelector().OpenFile(msg.File, msg.Line);
			}
		}
	}
}
