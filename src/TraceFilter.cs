namespace TB5TraceView
{
	// Which trace levels are shown, for each of the 16 group bits of EnumTraceGroup
	public class TraceFilter
	{
		public event OnFilterChanged m_OnFilterChanged;
		/// <summary>
		/// One level mask per group bit.
		/// </summary>
		private byte[] m_Levels = new byte[16];

		// A new filter shows everything
		public TraceFilter()
		{
			// A keep of 0 and an add of 0xFF set every level bit. No handler is attached yet, so
			// this change is never reported.
			ChangeFilterBits(EnumTraceGroup.All, 0, 0xFF);
		}

		public void SetFilterBit(EnumTraceGroup groupMask, EnumTraceLevel level)
		{
			ChangeFilterBits(groupMask, 0xFF, (byte)level);
		}

		public void ClearFilterBit(EnumTraceGroup groupMask, EnumTraceLevel level)
		{
			// Keeps every other level bit; for a level of 0x04 the keep is 0xFB.
			ChangeFilterBits(groupMask, (byte)~level, 0);
		}

		// 0: the level is shown for none of the mask's groups, 1: for some, 2: for all
		public int GetFilterBit(EnumTraceGroup groupMask, EnumTraceLevel level)
		{
			int groups = 0;
			int shown = 0;
			for (int bit = 0; bit < 16; bit++)
			{
				if (((uint)groupMask >> bit & 1) != 0)
				{
					groups++;
					if ((m_Levels[bit] & (byte)level) != 0)
					{
						shown++;
					}
				}
			}
			// For example, a mask of two groups where one shows the level gives 1; a mask without
			// bits gives 0.
			return shown == 0 ? 0 : (shown == groups ? 2 : 1);
		}

		private void ChangeFilterBits(EnumTraceGroup groupMask, int keep, int add)
		{
			for (int bit = 0; bit < 16; bit++)
			{
				if (((uint)groupMask >> bit & 1) != 0)
				{
					// & binds tighter than |, so this is (old & keep) | add.
					m_Levels[bit] = (byte)(m_Levels[bit] & keep | add);
				}
			}
			// Raised once per call, even when no byte changed.
			m_OnFilterChanged?.Invoke(this);
		}
	}
}
