// Stand-in for the Blend SDK assemblies Microsoft.Expression.Interactions and
// Microsoft.Expression.Drawing, which no package registry serves. Own code written from the callers
// in 003, 005 and 017: only the types and members they use. The XAML namespaces the views import
// (ei:, ed:) resolve to this assembly through the definitions below.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/interactions", "Microsoft.Expression.Interactivity.Core")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/interactions", "Microsoft.Expression.Interactivity.Input")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/interactions", "Microsoft.Expression.Interactivity.Media")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/drawing", "Microsoft.Expression.Drawing")]
