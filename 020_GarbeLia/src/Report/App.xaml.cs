using System.Windows;

namespace GarbeLia.Report
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public sealed partial class App : Application
    {
    }
}
