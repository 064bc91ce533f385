/*
 * Builds the window, makes a view model that is given this window its data context, then calls the
 * view model's Connect; two getters hand out the graph area and zoom control.
 */
using System.Windows;
using GraphX;
using TinyMeshVisualizer.Graph_Classes;
using TinyMeshVisualizer.ViewModel;

namespace TinyMeshVisualizer
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            var viewModel = new MainWindowViewModel(this);
            DataContext = viewModel;
            viewModel.Connect();
        }

        public TinyMeshGraphArea getGraphArea()
        {
            return graphArea;
        }

        public ZoomControl getZoomControl()
        {
            return zoomControl;
        }
    }
}
