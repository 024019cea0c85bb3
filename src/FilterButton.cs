/*
 * A toolbar toggle button bound to one trace level within a group mask of a TraceFilter. Clicking
 * it sets or clears that filter bit, and with Shift held it also covers neighbouring levels. It
 * subscribes to the filter's change event, so its checked and enabled state follows the filter
 * even when something else edits it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TB5TraceView
{
    class FilterButton : ToolStripButton
    {
        private TraceFilter m_Filter;
        private EnumTraceGroup m_GroupMask;
        private EnumTraceLevel m_Level;
        /// <summary>
        /// Level and mask are stored before Filter is assigned because the setter calls updateView,
        /// which reads both.
        /// </summary>
        public FilterButton(EnumTraceGroup groupMask, TraceFilter filter, EnumTraceLevel level) : base()
        {
            this.Image = GetButtonImage(level);
            this.Click += new System.EventHandler(this.OnFilterButtonClick);

            m_Level = level;
            m_GroupMask = groupMask;
            Filter = filter;
        }
        protected override void Dispose(bool disposing)
        {
            // Assigning null through the property unsubscribes from the filter's event and
            // disables the button before base disposal.
            Filter = null;
            base.Dispose(disposing);
        }

        public TraceFilter Filter
        {
            get
            {
                return m_Filter;
            }
            set
            {
                // The old filter is detached before the new one is attached, so the button never
                // listens to two filters at once.
                if (m_Filter != null)
                {
                    m_Filter.m_OnFilterChanged -= OnFilterChanged;
                }
                m_Filter = value;
                if (m_Filter != null)
                {
                    m_Filter.m_OnFilterChanged += OnFilterChanged;
                }
                updateView();
            }
        }
        private void OnFilterButtonClick(Object sender, EventArgs e)
        {
            
            if (m_Filter != null)
            {
                if (Checked)
                {

                    // Only Shift alone counts; Shift combined with Ctrl or Alt takes the
                    // single-level path.
                    if (Control.ModifierKeys == Keys.Shift)
                    {
                        // Walks downward from this level, halving the byte value each step until
                        // it reaches None, clearing each bit on the way.
                        for (EnumTraceLevel level = m_Level; level != EnumTraceLevel.None; level = (EnumTraceLevel)((byte)level >> 1))
                        {
                            m_Filter.ClearFilterBit(m_GroupMask, level);
                        }
                    }
                    else
                    {
                        m_Filter.ClearFilterBit(m_GroupMask, m_Level);
                    }
                    Checked = false;
                }
                else
                {
                    Checked = true;
                    if (Control.ModifierKeys == Keys.Shift)
                    {
                        // Walks upward from this level, doubling the byte value while it stays at
                        // or below Fatal, setting each bit on the way.
                        for (EnumTraceLevel level = m_Level; level <= EnumTraceLevel.Fatal; level = (EnumTraceLevel)((byte)level << 1))
                        {
                            m_Filter.SetFilterBit(m_GroupMask, level);
                        }
                    }
                    else
                    {
                        m_Filter.SetFilterBit(m_GroupMask, m_Level);
                    }
                }
            }
        }
        private Bitmap GetButtonImage(EnumTraceLevel level)
        {
            switch (level)
            {
                case EnumTraceLevel.Debug: return TB5TraceView.Properties.Resources.DebugFilterButton;
                case EnumTraceLevel.Info: return TB5TraceView.Properties.Resources.InfoFilterButton;
                case EnumTraceLevel.Warning: return TB5TraceView.Properties.Resources.WarningFilterButton;
                case EnumTraceLevel.Error: return TB5TraceView.Properties.Resources.ErrorFilterButton;
                case EnumTraceLevel.Fatal: return TB5TraceView.Properties.Resources.FatalFilterButton;
                default: break;
            }

            // Any level not listed, such as None, leaves the button without an image.
            return null;
        }
        public void updateView()
        {
            if (m_Filter != null)
            {
                Enabled = true;
                // The button is checked only when GetFilterBit returns exactly 2; any other result
                // leaves it unchecked.
                Checked = (2 == m_Filter.GetFilterBit(m_GroupMask, m_Level));
            }
            else
            {
                Enabled = false;
            }
        }
        private void OnFilterChanged(TraceFilter src)
        {
            updateView();
        }
    }
}
