using System.Windows;

namespace TinyMeshVisualizer
{
    public partial class App : Application
    {
    }
}
