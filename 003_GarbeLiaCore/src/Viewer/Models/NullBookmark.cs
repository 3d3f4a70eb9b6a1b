/*
 * Do-nothing IBookmark that Controller.Bookmark falls back to; it reports no annotation support
 * and ignores every change request.
 */
using System;
using System.Collections.Generic;
using GarbeLia.Core.Ebook.Engine;
using GarbeLia.Core.Ebook.Engine.ReadingInfo;
using System.Windows.Media;

namespace GarbeLia.Core.Viewer.Models
{
	/// <summary>
	/// Do nothing.
	/// </summary>
	class NullBookmark : IBookmark
	{
		/// <summary>
		/// This class never raises the event.
		/// </summary>
		public event EventHandler AnnotationUpdated;

		/// <summary>
		/// A new empty list is built on every read, so items added to it are lost.
		/// </summary>
		public List<Annotation> Annotations { get { return new List<Annotation>(); } }

		public bool CanAnnotate => false;

		/// <summary>
		/// Returns null instead of an annotation, consistent with CanAnnotate being false.
		/// </summary>
		public Annotation AddAnnotation(string serializedCharIndex1, string serializedCharIndex2, string text, string comment, Color color, ANNOTATION_TYPE markType)
		{
			return null;
		}

		public void UpdateAnnotation(Annotation annotation) { }
		public void RemoveAnnotation(Annotation annotation) { }
        public void EditAnnotationComment(string serializedCharIndex1, string serializedCharIndex2, string text, Color color, ANNOTATION_TYPE markType) { }
        public void EditAnnotationComment(Annotation annotation) { }

		public void RemoveBookmark(Ebook.Engine.ReadingInfo.Bookmark bookmark) { }

	}
}
