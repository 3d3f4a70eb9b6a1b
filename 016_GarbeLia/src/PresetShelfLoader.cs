/// <summary>
/// Reads the preset smart bookshelves from an XML application resource and turns each shelf element
/// into a PresetSmartBookShelfWrapper. LoadPresetShelves opens the resource stream, ParseShelves
/// walks two element levels under the root to find shelf elements, and ParseShelf fills one wrapper
/// from the shelf's child elements, looking display names up in the Resources class when the file
/// gives a resource key.
/// </summary>
internal sealed class PresetShelfLoader
{
    public PresetShelfLoader()
    {
    }

    public static System.Collections.Generic.List<Info.GarbeLia.Database.PresetSmartBookShelfWrapper> LoadPresetShelves()
    {
        System.Collections.Generic.List<Info.GarbeLia.Database.PresetSmartBookShelfWrapper> shelves = null;
        // The using block disposes the stream once parsing finishes, whether or not ParseShelves
        // throws.
        using (System.IO.Stream stream = System.Windows.Application.GetResourceStream(new System.Uri(StringDecoder.GetString(-905200761), System.UriKind.Relative)).Stream)
        {
            shelves = ParseShelves(stream);
        }

        return shelves;
    }

    private static System.Collections.Generic.List<Info.GarbeLia.Database.PresetSmartBookShelfWrapper> ParseShelves(System.IO.Stream stream)
    {
        if (stream == null)
        {
            return null;
        }

        System.Collections.Generic.List<Info.GarbeLia.Database.PresetSmartBookShelfWrapper> shelves = new System.Collections.Generic.List<Info.GarbeLia.Database.PresetSmartBookShelfWrapper>();
        try
        {
            System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
            // Document conformance requires a single root element, and the walk below starts from
            // DocumentElement.
            settings.ConformanceLevel = System.Xml.ConformanceLevel.Document;
            System.Xml.XmlReader reader = System.Xml.XmlReader.Create(stream, settings);
            System.Xml.XmlDocument document = new System.Xml.XmlDocument();
            document.Load(reader);
            foreach (System.Xml.XmlNode groupNode in document.DocumentElement.ChildNodes)
            {
                // Element names are lowercased before they are compared, and text, comment and
                // other non-element nodes are skipped at both levels.
                if (groupNode.NodeType == System.Xml.XmlNodeType.Element && groupNode.Name.ToLower() == StringDecoder.GetString(-905200805))
                {
                    foreach (System.Xml.XmlNode shelfNode in groupNode.ChildNodes)
                    {
                        if (shelfNode.NodeType == System.Xml.XmlNodeType.Element && shelfNode.Name.ToLower() == StringDecoder.GetString(-905200844))
                        {
                            shelves.Add(ParseShelf(shelfNode));
                        }
                    }
                }
            }
        }
        catch (System.InvalidOperationException)
        {
        }

        // After an InvalidOperationException, the shelves parsed so far are returned. An
        // XmlException from malformed input is not caught here and reaches the caller.
        return shelves;
    }

    private static Info.GarbeLia.Database.PresetSmartBookShelfWrapper ParseShelf(System.Xml.XmlNode node)
    {
        if (node == null)
        {
            return null;
        }

        Info.GarbeLia.Database.PresetSmartBookShelfWrapper shelf = new Info.GarbeLia.Database.PresetSmartBookShelfWrapper();
        GarbeLia.Properties.Resources resources = new GarbeLia.Properties.Resources();
        foreach (System.Xml.XmlNode child in node.ChildNodes)
        {
            if (child.NodeType == System.Xml.XmlNodeType.Element)
            {
                // Later matching elements overwrite earlier ones, so if a literal name and a
                // resolvable resource name both appear, the one last in the file wins.
                if (child.Name.ToLower() == StringDecoder.GetString(-905200858) && !string.IsNullOrWhiteSpace(child.InnerText))
                {
                    shelf.name = child.InnerText;
                }
                else if (child.Name.ToLower() == StringDecoder.GetString(-905200851) && !string.IsNullOrWhiteSpace(child.InnerText))
                {
                    // The element's text names a property on Resources. A missing property, a
                    // non-string value or an empty result leaves the name unchanged and reports
                    // the key.
                    System.Reflection.PropertyInfo property = resources.GetType().GetProperty(child.InnerText);
                    string localizedName = property != null ? property.GetValue(resources, null) as string : null;
                    if (!string.IsNullOrWhiteSpace(localizedName))
                    {
                        shelf.name = localizedName;
                    }
                    else
                    {
                        Dalneto.Utils.Diagnostics.Report.Error(0, StringDecoder.GetString(-905200891) + child.InnerText);
                    }
                }
                else if (child.Name.ToLower() == StringDecoder.GetString(-905201463))
                {
                    // The condition and the sync id are taken verbatim, empty text included, with
                    // no checks.
                    shelf.condition = child.InnerText;
                }
                else if (child.Name.ToLower() == StringDecoder.GetString(-905201479))
                {
                    shelf.syncId = child.InnerText;
                }
                else if (child.Name.ToLower() == StringDecoder.GetString(-905201494))
                {
                    int section;
                    // Text that is not an integer falls back to 1, so "3" gives 3 while "abc" or
                    // an empty element gives 1. If the element is missing, the field is left
                    // untouched.
                    if (!int.TryParse(child.InnerText, out section))
                    {
                        section = 1;
                    }

                    shelf.lastSection = section;
                }
            }
        }

        // A shelf without a name is still returned, and the missing name is only reported.
        if (string.IsNullOrWhiteSpace(shelf.name))
        {
            Dalneto.Utils.Diagnostics.Report.Error(0, StringDecoder.GetString(-905201508));
        }

        return shelf;
    }
}
