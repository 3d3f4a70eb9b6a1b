/*
 * Plain set of on/off flags, one per ebook format. Every flag starts false until it is set, and
 * ActivationManager builds fixed instances of this type.
 */
namespace GarbeLia.Core.Viewer.Models
{
	class EbookFormatCapability
	{
		bool _dotBook;
		bool _xmdf;
		bool _pdf;
		bool _hyC;
		bool _epub;
		bool _omf;
		bool _text;

		public bool DotBook { get => _dotBook; set => _dotBook = value; }
		public bool Xmdf { get => _xmdf; set => _xmdf = value; }
		public bool Pdf { get => _pdf; set => _pdf = value; }
		public bool HyC { get => _hyC; set => _hyC = value; }
		public bool Epub { get => _epub; set => _epub = value; }
		public bool Omf { get => _omf; set => _omf = value; }
		public bool Text { get => _text; set => _text = value; }
	}
}
