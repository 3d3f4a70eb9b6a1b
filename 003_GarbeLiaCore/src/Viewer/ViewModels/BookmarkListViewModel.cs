/*
 * Two enums for the left panel: one names three list kinds, the other two content types, table of
 * contents and bookmark.
 */
using System.Windows;
using GarbeLia.Core.Ebook.Engine.ReadingInfo;
using GarbeLia.Core.Viewer.Models;
using GarbeLia.Core.Viewer.Properties;

namespace GarbeLia.Core.Viewer.ViewModels
{
	enum LEFT_PANEL_TYPE
	{
		PANEL_TABLE_OF_CONTENTS_LIST,
		PANEL_BOOKMARK_LIST,
		PANEL_ANNOTATION_LIST,
	}

	enum LEFTPANEL_TYPE
	{
		TYPE_TABLEOFCONTENT,
		TYPE_BOOKMARK,
	}
}
