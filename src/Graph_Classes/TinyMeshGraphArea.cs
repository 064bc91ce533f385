/*
 * GraphX drawing area typed to the mesh graph's vertex and edge classes.
 */
using GraphX;

namespace TinyMeshVisualizer.Graph_Classes
{
    public class TinyMeshGraphArea : GraphArea<TinyMeshDeviceVertex, TinyMeshLinkEdge, TinyMeshGraph>
    {
        public TinyMeshGraphArea() : base()
        {
        }
    }
}
