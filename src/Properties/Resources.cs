/*
 * Loads the filter button images from PNG resources embedded with the Resources type. Every getter
 * builds a new Bitmap on each read, so the caller owns the image it gets.
 */
using System.Drawing;

namespace TB5TraceView.Properties
{
	// The filter buttons' images: placeholder PNGs embedded from this folder
	internal class Resources
	{
		/// <summary>
		/// The resource name is looked up relative to the namespace of Resources, so each PNG must
		/// be embedded under that namespace.
		/// </summary>
		internal static Bitmap DebugFilterButton
		{
			get
			{
				return new Bitmap(typeof(Resources), "DebugFilterButton.png");
			}
		}

		internal static Bitmap InfoFilterButton
		{
			get
			{
				return new Bitmap(typeof(Resources), "InfoFilterButton.png");
			}
		}

		internal static Bitmap WarningFilterButton
		{
			get
			{
				return new Bitmap(typeof(Resources), "WarningFilterButton.png");
			}
		}

		internal static Bitmap ErrorFilterButton
		{
			get
			{
				return new Bitmap(typeof(Resources), "ErrorFilterButton.png");
			}
		}

		internal static Bitmap FatalFilterButton
		{
			get
			{
				return new Bitmap(typeof(Resources), "FatalFilterButton.png");
			}
		}
	}
}
