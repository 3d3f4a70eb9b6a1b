/*
 * Holds a DPI value, with Scale measured against 96: 144 gives a Scale of 1.5, and setting Scale
 * to 1.25 stores 120.
 */
namespace GarbeLia.Core.Viewer.Models
{
	class Dpi
	{
		public const double Default = 96.0;

		public Dpi() : this(Default) { }

		public Dpi(double val)
		{
			Value = val;
		}

		public double Value { set; get; }

		public double Scale
		{
			set
			{
				Value = value * Default;
			}
			get
			{
				return Value / Default;
			}
		}
	}
}
