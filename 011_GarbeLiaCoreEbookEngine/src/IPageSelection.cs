/*
 * A page selection: its selected text and a round-trippable string form.
 */
namespace GarbeLia.Core.Ebook.Engine
{
    public interface IPageSelection
    {
        string SelectedText { get; }

        string Serialize();

        void Deserialize(string serializedData);
    }
}
