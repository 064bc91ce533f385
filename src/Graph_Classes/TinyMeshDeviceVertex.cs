/*
 * Represents one mesh device as a graph vertex. The device type comes from bits 16–23 of the
 * network address. When no name is given, a display name is built from the type number and the
 * address's low 16 bits. ToString supplies the vertex label.
 */
using System;

namespace TinyMeshVisualizer.Graph_Classes
{
    public class TinyMeshDeviceVertex : GraphX.VertexBase
    {
        /// <summary>
        /// Values are the three-digit model numbers used in generated names and by the view model's
        /// address parser; unknown is the fallback when no prefix matches.
        /// </summary>
        public enum DeviceType
        {
            unknown = 0,
            MobilityMonitor = 31,
            Receiver = 90,
            ReceiverPoE = 92,
            Repeater = 91
        }

        private DeviceType Type;

        public string DeviceName { get; set; }
        public UInt32 NetworkAddress { get; set; }

        public TinyMeshDeviceVertex(UInt32 networkAddress, string deviceName = "")
            : base()
        {
            NetworkAddress = networkAddress;
            DeviceName = deviceName;

            try
            {
                // The prefix in bits 16–23 maps 1 to Receiver, 2 to Repeater, 3 to MobilityMonitor
                // and 4 to ReceiverPoE; any other prefix leaves Type at unknown (0).
                if ((networkAddress & 0xFF0000) == 0x030000)
                    Type = DeviceType.MobilityMonitor;
                else if ((networkAddress & 0xFF0000) == 0x010000)
                    Type = DeviceType.Receiver;
                else if ((networkAddress & 0xFF0000) == 0x040000)
                    Type = DeviceType.ReceiverPoE;
                else if ((networkAddress & 0xFF0000) == 0x020000)
                    Type = DeviceType.Repeater;

                // Example: 0x0204D2 gives Repeater (91) and low word 1234, so the name becomes
                // 091.xx.1234; the middle part is always the literal xx.
                if (DeviceName == "")
                    DeviceName = String.Format("{0:000}.{1}.{2:0000}", (int)Type, "xx", networkAddress & 0xFFFF);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public override string ToString()
        {
            if (String.IsNullOrEmpty(DeviceName))
            {
                return Type.ToString();
            }
            else
            {
                // Type on the first line and the name in parentheses on the second.
                return String.Format("{0}\n({1})", Type, DeviceName);
            }
        }
    }
}
