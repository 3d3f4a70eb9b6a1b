namespace GarbeLia.Two.CustomResources
{
    /// <summary>
    /// MyResources
    /// </summary>
    public partial class MyResources : global::System.Windows.ResourceDictionary, global::System.Windows.Markup.IComponentConnector
    {
    }
}
