using System.Windows;
using System.Windows.Threading;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
    }
}
