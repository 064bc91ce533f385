/*
 * Checks that a device vertex given an empty name takes its type and name from its network
 * address, that a given name is kept, and that its text is the type over the bracketed name.
 */
using TinyMeshVisualizer.Graph_Classes;
using Xunit;

namespace TinyMeshVisualizer.Tests
{
    public class TinyMeshDeviceVertexTests
    {
        /// <summary>
        /// For example, 0x030011 shows its 0x11 as 0017, while a top byte of 0x05, matched by no
        /// row, gives unknown and 000.
        /// </summary>
        [Theory]
        [InlineData(0x010017u, "", "090.xx.0023", "Receiver\n(090.xx.0023)")]
        [InlineData(0x020005u, "", "091.xx.0005", "Repeater\n(091.xx.0005)")]
        [InlineData(0x030011u, "", "031.xx.0017", "MobilityMonitor\n(031.xx.0017)")]
        [InlineData(0x040001u, "", "092.xx.0001", "ReceiverPoE\n(092.xx.0001)")]
        [InlineData(0x050001u, "", "000.xx.0001", "unknown\n(000.xx.0001)")]
        [InlineData(0x010017u, "Room 12", "Room 12", "Receiver\n(Room 12)")]
        public void TypeAndNameComeFromTheNetworkAddress(uint networkAddress, string givenName, string expectedName, string expectedText)
        {
            var vertex = new TinyMeshDeviceVertex(networkAddress, givenName);

            Assert.Equal(expectedName, vertex.DeviceName);
            Assert.Equal(expectedText, vertex.ToString());
        }
    }
}
