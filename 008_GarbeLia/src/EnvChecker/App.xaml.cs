using System.Windows;

namespace GarbeLia.EnvChecker
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public sealed partial class App : Application
    {
    }
}
