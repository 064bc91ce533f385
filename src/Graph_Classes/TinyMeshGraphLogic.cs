/*
 * GraphX logic core typed for the mesh graph; its algorithms are configured by the view model.
 */
using GraphX.Logic;

namespace TinyMeshVisualizer.Graph_Classes
{
    public class TinyMeshGraphLogic : GXLogicCore<TinyMeshDeviceVertex, TinyMeshLinkEdge, TinyMeshGraph>
    {
        public TinyMeshGraphLogic()
            : base()
        {
        }
    }
}
