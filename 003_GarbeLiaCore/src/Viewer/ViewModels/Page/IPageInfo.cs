/*
 * Declares the page information a view reads: the current index, page and character totals, page
 * size, font scale, magnification, spacing, text and page direction, effect and display flags.
 * Events report changes to the index, the effect and the nombre state. Title and CurrentIndex are
 * the only members with setters.
 */
using System;
using GarbeLia.Core.Ebook.Engine;
using GarbeLia.Core.Ebook.Engine.PageElement;
using GarbeLia.Core.Viewer.Models;

namespace GarbeLia.Core.Viewer.ViewModels.Page
{
	interface IPageInfo
	{
		event EventHandler<CurrentIndexChangedEventArgs> CurrentIndexChanged;
		event EventHandler PageEffectChanged;
		event EventHandler NombreStateChanged;

		string Title { get; set; }
		IPageIndex CurrentIndex { get; set; }
		int CurrentPageNum { get; }
		int TotalPages { get; }
		long TotalCharacters { get; }
		double Width { get; }
		double Height { get; }
		double FontScale { get; }
		double Magnification { get; }
		SpacingLevel LineSpacing { get; }
		SpacingLevel Margin { get; }
		FlowDirection TextDirection { get; }
		bool IsPageDirectionRightToLeft { get; }
		PageEffect PageEffect { get; }
		bool EnableNombre { get; }
		bool IgnorePageBreak { get; }
		bool MacCompatible { get; }
		bool IsReflowing { get; }
		bool NoCache { get; }
	}
}
