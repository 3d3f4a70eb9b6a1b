/*
 * Declares the contract for a book's annotations and bookmarks. Callers read the Annotation list
 * and CanAnnotate, then add, edit, update or remove entries, either through a pair of serialized
 * character indexes with text, color and mark type, or through an Annotation object.
 * AnnotationUpdated is a plain EventHandler event.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using GarbeLia.Core.Ebook.Engine;
using GarbeLia.Core.Ebook.Engine.ReadingInfo;

namespace GarbeLia.Core.Viewer.Models
{
	interface IBookmark
	{
		event EventHandler AnnotationUpdated;

		List<Annotation> Annotations { get; }
		bool CanAnnotate { get; }
		Annotation AddAnnotation( string serializedCharIndex1, string serializedCharIndex2, string text, string comment, System.Windows.Media.Color color, ANNOTATION_TYPE markType );
		void UpdateAnnotation( Annotation annotation );
		void RemoveAnnotation( Annotation annotation );
		void EditAnnotationComment( string serializedCharIndex1, string serializedCharIndex2, string text, Color color, ANNOTATION_TYPE markType );
		void EditAnnotationComment(Annotation annotation);
		void RemoveBookmark(GarbeLia.Core.Ebook.Engine.ReadingInfo.Bookmark bookmark);
	}
}
