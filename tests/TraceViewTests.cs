/*
 * Runs the processor, the filter and the main window together over real loopback TCP, with each
 * test on its own fixed port. Send waits for the disconnect event and then pumps the message loop,
 * so the work the form queues with BeginInvoke has run before the asserts.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using TB5TraceView;
using Xunit;

public class TraceViewTests
{
	[Fact]
	public void FilterButtonsOfTheRowsChooseWhatTheWindowLists()
	{
		TraceProcessor processor = new TraceProcessor(47311);
		processor.Start();
		using (ErrorViewMainForm form = new ErrorViewMainForm(processor))
		{
			form.Show();
			Send(processor, "Core\tError\tmain.c\t42\tout of memory\nApi\tError\tapi.c\t7\tfailed\n");
			ListBox list = form.Controls.OfType<ListBox>().Single();
			Assert.Equal(2, list.Items.Count);
			// This clears Error for Core only. The rebuilt list keeps just the Api trace, and All
			// shows unchecked because only some groups still show Error.
			ErrorButton(form, "Core").PerformClick();
			Assert.Equal("Error  Api  api.c(7)  failed", list.Items.Cast<object>().Single().ToString());
			Assert.False(ErrorButton(form, "Core").Checked);
			Assert.True(ErrorButton(form, "Api").Checked);
			Assert.False(ErrorButton(form, "All").Checked);
			// Clicking All while it is unchecked sets Error for every group, which brings both
			// traces back.
			ErrorButton(form, "All").PerformClick();
			Assert.True(ErrorButton(form, "Core").Checked);
			Assert.True(ErrorButton(form, "All").Checked);
			Assert.Equal(2, list.Items.Count);
			// A second click on the checked All clears Error everywhere, so nothing is listed.
			ErrorButton(form, "All").PerformClick();
			Assert.False(ErrorButton(form, "Api").Checked);
			Assert.Empty(list.Items);
			// Error is restored for all groups first, so the empty list afterwards comes from
			// Delete and not from the filter.
			ErrorButton(form, "All").PerformClick();
			processor.Delete();
			// The form answers Delete by queueing RebuildList with BeginInvoke; DoEvents runs it.
			Application.DoEvents();
			Assert.Empty(list.Items);
		}
	}

	[Fact]
	public void ProcessorReceivesTracesAndSkipsMalformedLines()
	{
		TraceProcessor processor = new TraceProcessor(47312);
		int connects = 0;
		List<TraceMessage> added = new List<TraceMessage>();
		processor.m_OnConnect += delegate { connects++; };
		processor.m_OnMessageAdd += delegate(TraceMessage msg, object sender) { added.Add(msg); };
		processor.Start();
		// Of the four lines, the second has too few fields and the third has a non-numeric line
		// number, so only the first and fourth are added. The fourth uses a numeric level and
		// keeps its extra tab in the text.
		Send(processor, "Core\tError\tmain.c\t42\tout of memory\nCore\tError\tmain.c\nCore\tError\tmain.c\tx\tno line\nApi\t2\tapi.c\t7\tcalled\topen\n");
		Assert.Equal(1, connects);
		Assert.Equal(2, added.Count);
		Assert.Equal(new[] { "Error  Core  main.c(42)  out of memory", "Info  Api  api.c(7)  called\topen" }, added.Select(msg => msg.ToString()));
		// GetMessages(0) returns every received message in arrival order.
		Assert.Equal(added, processor.GetMessages(0));
	}

	[Fact]
	public void GetFilterBitTellsWhetherNoneSomeOrAllGroupsOfTheMaskShowTheLevel()
	{
		TraceFilter filter = new TraceFilter();
		int changes = 0;
		filter.m_OnFilterChanged += delegate { changes++; };
		Assert.Equal(2, filter.GetFilterBit(EnumTraceGroup.All, EnumTraceLevel.Debug));
		// After this, Core and Api give 0 for Debug and Api with Stack gives 1, since Stack still
		// shows Debug; Info is untouched.
		filter.ClearFilterBit(EnumTraceGroup.Core | EnumTraceGroup.Api, EnumTraceLevel.Debug);
		Assert.Equal(0, filter.GetFilterBit(EnumTraceGroup.Core | EnumTraceGroup.Api, EnumTraceLevel.Debug));
		Assert.Equal(1, filter.GetFilterBit(EnumTraceGroup.Api | EnumTraceGroup.Stack, EnumTraceLevel.Debug));
		Assert.Equal(2, filter.GetFilterBit(EnumTraceGroup.Core, EnumTraceLevel.Info));
		filter.SetFilterBit(EnumTraceGroup.Api, EnumTraceLevel.Debug);
		Assert.Equal(1, filter.GetFilterBit(EnumTraceGroup.Core | EnumTraceGroup.Api, EnumTraceLevel.Debug));
		// Only these two changes are counted, because the constructor's own change fires before
		// the handler is attached.
		Assert.Equal(2, changes);
	}

	// The Error button of the form's row for the group
	private static FilterButton ErrorButton(Form form, string group)
	{
		// Finds the row whose first item, its label, matches the group, then takes that row's
		// fourth FilterButton.
		return form.Controls.OfType<ToolStrip>().Single(row => row.Items[0].Text == group).Items.OfType<FilterButton>().ElementAt(3);
	}

	// Sends the text to the processor's port, waits until the sender is seen to close, and lets the window handle the events
	private static void Send(TraceProcessor processor, string text)
	{
		ManualResetEvent closed = new ManualResetEvent(false);
		// The handler is subscribed before connecting so the disconnect cannot be missed. Each
		// call adds one more handler.
		processor.m_OnDisconnect += delegate { closed.Set(); };
		using (TcpClient client = new TcpClient("127.0.0.1", processor.Port))
		{
			byte[] bytes = Encoding.UTF8.GetBytes(text);
			client.GetStream().Write(bytes, 0, bytes.Length);
		}
		// The wait is capped at five seconds, so a lost connection fails the test instead of
		// hanging it.
		Assert.True(closed.WaitOne(5000));
		Application.DoEvents();
	}
}
