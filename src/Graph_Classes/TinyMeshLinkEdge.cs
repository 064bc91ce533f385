/*
 * A directed radio link between two device vertices that carries the last measured RSSI, with
 * weight 1 passed to the base edge. Its label text and ToString both show that value in dBm.
 */
using System;
using GraphX;

namespace TinyMeshVisualizer.Graph_Classes
{
    public class TinyMeshLinkEdge : EdgeBase<TinyMeshDeviceVertex>
    {
        /// <summary>
        /// Settable so that a link seen again on a later path can take the newer reading in place.
        /// </summary>
        public float RSSI { get; set; }
        public string EdgeLabelText { get { return String.Format("{0} dBm", RSSI); } }

        public TinyMeshLinkEdge(TinyMeshDeviceVertex source, TinyMeshDeviceVertex target, float rssi) : base(source, target, 1)
        {
            RSSI = rssi;
        }

        public override string ToString()
        {
            return string.Format("RSSI: {0} dBm", RSSI);
        }
    }
}
