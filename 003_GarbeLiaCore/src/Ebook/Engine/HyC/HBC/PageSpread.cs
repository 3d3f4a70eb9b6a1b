/*
 * Three enums that name the binding direction, a half or spread page, and a first or second half
 * position.
 */
namespace GarbeLia.Core.Ebook.Engine.HyC.HBC
{
	enum BindingDirection
	{
		Right,
		Left,
	}

	enum PageSpread
	{
		Half,
		Spread,
	}

	enum PagePosition
	{
		None,
		FirstHalf,
		SecondHalf,
	}

}
