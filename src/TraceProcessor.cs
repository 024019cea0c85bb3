/*
 * Accepts one TCP sender at a time on a background thread and parses each line into a
 * TraceMessage. Each message is appended to a list guarded by a lock on the list itself. The
 * connect, add and disconnect events fire on that listener thread, while Delete fires on its
 * caller's thread, so subscribers must marshal to the UI themselves. Readers page through the list
 * with GetMessages, passing a running count.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace TB5TraceView
{
	// Receives traces on a TCP port, one a line: Group<TAB>Level<TAB>File<TAB>Line<TAB>Text
	public class TraceProcessor
	{
		public event ConnectHandler m_OnConnect;
		public event DisconnectHandler m_OnDisconnect;
		public event MessageAddHandler m_OnMessageAdd;
		public event DeleteHandler m_OnDelete;
		private List<TraceMessage> m_Messages = new List<TraceMessage>();
		private int m_Port;

		public TraceProcessor(int port)
		{
			m_Port = port;
		}

		public int Port
		{
			get
			{
				return m_Port;
			}
		}

		// The messages received since the last Delete, from the index on
		public TraceMessage[] GetMessages(int index)
		{
			lock (m_Messages)
			{
				// Clamping turns a count left over from before a Delete into an empty result
				// rather than an exception; for example, index 5 with 3 messages returns nothing.
				int start = Math.Min(index, m_Messages.Count);
				return m_Messages.GetRange(start, m_Messages.Count - start).ToArray();
			}
		}

		public void Start()
		{
			TcpListener listener = new TcpListener(IPAddress.Any, m_Port);
			// The port is bound here, on the caller's thread, so a port already in use throws from
			// Start.
			listener.Start();
			Thread thread = new Thread(() => Listen(listener));
			// A background thread lets the process exit when the window closes, even though the
			// accept loop never ends.
			thread.IsBackground = true;
			thread.Start();
		}

		public void Delete()
		{
			lock (m_Messages)
			{
				m_Messages.Clear();
			}
			m_OnDelete?.Invoke(this);
		}

		private void Listen(TcpListener listener)
		{
			while (true)
			{
				// Connections are served one after another; a second sender waits in the accept
				// backlog until the first one disconnects.
				using (TcpClient client = listener.AcceptTcpClient())
				{
					m_OnConnect?.Invoke(this);
					try
					{
						StreamReader reader = new StreamReader(client.GetStream());
						for (string line = reader.ReadLine(); line != null; line = reader.ReadLine())
						{
							TraceMessage msg = Parse(line);
							if (msg != null)
							{
								lock (m_Messages)
								{
									m_Messages.Add(msg);
								}
								// Raised after the lock is released.
								m_OnMessageAdd?.Invoke(msg, this);
							}
						}
					}
					catch (IOException)
					{
						// the sender went away without closing
					}
				}
				m_OnDisconnect?.Invoke(this);
			}
		}

		// null when the line is not a trace
		private static TraceMessage Parse(string line)
		{
			// A limit of five fields keeps any further tabs inside the text. Enum.TryParse also
			// accepts numeric strings such as "2" for the level.
			string[] fields = line.Split(new char[] { '\t' }, 5);
			EnumTraceGroup group;
			EnumTraceLevel level;
			int lineNumber;
			if (fields.Length == 5 && Enum.TryParse(fields[0], out group) && Enum.TryParse(fields[1], out level) && int.TryParse(fields[3], out lineNumber))
			{
				return new TraceMessage(group, level, fields[2], lineNumber, fields[4]);
			}
			return null;
		}
	}
}
