// Stand-in for GraphX, which is not served here: the drawing surface, written from the program's
// calls. It draws plainly: each vertex as its text in a box, each edge as a straight line with a
// label; it routes no edges.
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using GraphX.Logic;
using QuikGraph;

namespace GraphX
{
    public class GraphArea<TVertex, TEdge, TGraph> : Canvas
        where TVertex : class
        where TEdge : IEdge<TVertex>
        where TGraph : IBidirectionalGraph<TVertex, TEdge>
    {
        private readonly List<UIElement> edgeLabels = new List<UIElement>();

        public GXLogicCore<TVertex, TEdge, TGraph> LogicCore { get; set; }

        /// <summary>
        /// Draws LogicCore.Graph anew where LogicCore lays it out, and sizes the area to the drawing.
        /// The stand-in always lays out and draws every vertex and edge; its callers pass true for
        /// each flag.
        /// </summary>
        public void GenerateGraph(bool generateAllEdges, bool dataContextToDataItem, bool relayout)
        {
            Children.Clear();
            edgeLabels.Clear();
            var vertexElements = new Dictionary<TVertex, UIElement>();
            foreach (var vertex in LogicCore.Graph.Vertices)
            {
                var box = new Border
                {
                    Child = new ContentPresenter { Content = vertex },
                    Background = Brushes.White,
                    BorderBrush = Brushes.Black,
                    BorderThickness = new Thickness(1),
                    Padding = new Thickness(4)
                };
                vertexElements[vertex] = AddMeasured(box);
            }

            var rectangles = LogicCore.ComputeLayout(vertexElements.ToDictionary(
                v => v.Key, v => new GraphShape.Size(v.Value.DesiredSize.Width, v.Value.DesiredSize.Height)));
            // The drawing is moved so that its top left corner is at 0,0.
            double left = rectangles.Values.Select(r => r.Left).DefaultIfEmpty().Min();
            double top = rectangles.Values.Select(r => r.Top).DefaultIfEmpty().Min();
            foreach (var vertex in vertexElements)
            {
                SetLeft(vertex.Value, rectangles[vertex.Key].Left - left);
                SetTop(vertex.Value, rectangles[vertex.Key].Top - top);
            }

            foreach (var edge in LogicCore.Graph.Edges)
            {
                var source = rectangles[edge.Source];
                var target = rectangles[edge.Target];
                var line = new Line
                {
                    X1 = source.Left + source.Width / 2 - left,
                    Y1 = source.Top + source.Height / 2 - top,
                    X2 = target.Left + target.Width / 2 - left,
                    Y2 = target.Top + target.Height / 2 - top,
                    Stroke = Brushes.Gray,
                    StrokeThickness = 1.5
                };
                Children.Insert(0, line);

                var label = AddMeasured(new ContentPresenter { Content = edge });
                SetLeft(label, (line.X1 + line.X2 - label.DesiredSize.Width) / 2);
                SetTop(label, (line.Y1 + line.Y2 - label.DesiredSize.Height) / 2);
                label.Visibility = Visibility.Collapsed;
                edgeLabels.Add(label);
            }

            Width = rectangles.Values.Select(r => r.Right).DefaultIfEmpty().Max() - left;
            Height = rectangles.Values.Select(r => r.Bottom).DefaultIfEmpty().Max() - top;
        }

        public void ShowAllEdgesLabels(bool show)
        {
            foreach (var label in edgeLabels)
            {
                label.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Adds the element first, so that the window's data templates apply when it is measured.
        /// </summary>
        private UIElement AddMeasured(UIElement element)
        {
            Children.Add(element);
            element.Measure(new System.Windows.Size(double.PositiveInfinity, double.PositiveInfinity));
            return element;
        }
    }
}
