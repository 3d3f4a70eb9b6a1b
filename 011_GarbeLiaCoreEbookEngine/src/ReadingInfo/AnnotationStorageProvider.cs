/*
 * Static annotation storage factory; while it is null, annotation managers run without storage.
 */
namespace GarbeLia.Core.Ebook.Engine.ReadingInfo
{
	public class AnnotationStorageProvider
	{
		public static IAnnotationStorageFactory Factory { get; set; }
	}
}
