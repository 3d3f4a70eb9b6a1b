/*
 * Returns the annotation storage for a given string id.
 */
namespace GarbeLia.Core.Ebook.Engine.ReadingInfo
{
	public interface IAnnotationStorageFactory
{
	IAnnotationStorage Get(string id);
}
}
