/*
 * Directed mesh graph whose vertices are devices and whose edges are RSSI links.
 */
using QuikGraph;

namespace TinyMeshVisualizer.Graph_Classes
{
    public class TinyMeshGraph : BidirectionalGraph<TinyMeshDeviceVertex, TinyMeshLinkEdge>
    {
    }
}
