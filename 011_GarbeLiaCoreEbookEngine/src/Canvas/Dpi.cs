/*
 * Holds a dots-per-inch value; Scale divides it by 96, so 144 DPI gives 1.5.
 */
namespace GarbeLia.Core.Ebook.Engine.Canvas
{
	public class Dpi
	{
		public const double Default = 96.0;

		public double Value
		{
			get;
			set;
		}

		public double Scale
		{
			get
			{
				return Value / 96.0;
			}
		}

		public Dpi()
			: this(96.0)
		{
		}

		public Dpi(double val)
		{
			Value = val;
		}
	}
}
