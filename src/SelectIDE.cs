/*
 * Builds a dialog that lists the given items in a ListBox, with OK and Cancel buttons that set its
 * DialogResult. The caller reads SelectedIndex after the dialog closes.
 */
using System.Collections;
using System.Windows.Forms;

namespace TB5TraceView
{
	// Asks which of several running Visual Studio instances opens the file
	class SelectIDE : Form
	{
		private ListBox m_List = new ListBox();

		public SelectIDE(ArrayList ideInstances)
		{
			Text = "Select Visual Studio";
			m_List.Dock = DockStyle.Fill;
			m_List.Items.AddRange(ideInstances.ToArray());
			// Needs at least one item: setting index 0 on an empty list throws.
			m_List.SelectedIndex = 0;
			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			Button cancel = new Button();
			cancel.Text = "Cancel";
			cancel.DialogResult = DialogResult.Cancel;
			FlowLayoutPanel buttons = new FlowLayoutPanel();
			buttons.Dock = DockStyle.Bottom;
			buttons.AutoSize = true;
			buttons.FlowDirection = FlowDirection.RightToLeft;
			// RightToLeft flow puts Cancel at the right edge and OK to its left.
			buttons.Controls.AddRange(new Control[] { cancel, ok });
			Controls.Add(m_List);
			Controls.Add(buttons);
			// Enter acts as OK and Escape as Cancel.
			AcceptButton = ok;
			CancelButton = cancel;
		}

		public int SelectedIndex
		{
			get
			{
				return m_List.SelectedIndex;
			}
		}
	}
}
