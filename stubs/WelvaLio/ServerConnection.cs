// Stand-in for the maker's client library and its server, which can't be had here: it answers the
// program's calls from a network file (TinyMeshNetwork.txt, next to the program; the README gives
// its format), each call off the UI thread as a server round trip would be.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using WelvaLioServerCiLib.Data_Objects;

namespace WelvaLioServerCiLib
{
    public class ServerConnection
    {
        public const string NetworkFileName = "TinyMeshNetwork.txt";

        private class Device
        {
            public uint NetworkAddress;
            /// <summary>
            /// The next device toward the gateway; null for a gateway.
            /// </summary>
            public uint? NextHop;
            /// <summary>
            /// The signal at which the next hop hears this device, in dBm.
            /// </summary>
            public int RSSI;
            public bool Online;
            public string Name;
        }

        private class Institution
        {
            public string Name;
            public Dictionary<uint, Device> Devices = new Dictionary<uint, Device>();
        }

        /// <summary>
        /// The institution id is the index in this list.
        /// </summary>
        private readonly List<Institution> institutions = new List<Institution>();

        /// <summary>
        /// Reads the whole network file; a line it can't read fails with its number.
        /// </summary>
        public ServerConnection(string fileName)
        {
            Institution institution = null;
            int lineNumber = 0;
            foreach (var fileLine in File.ReadLines(fileName))
            {
                lineNumber++;
                var line = fileLine.Split('#')[0].Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    institution = new Institution { Name = line.Substring(1, line.Length - 2).Trim() };
                    institutions.Add(institution);
                    continue;
                }

                var fields = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (fields.Length == 0)
                {
                    continue;
                }
                uint address;
                uint nextHop = 0;
                int rssi;
                if (institution == null || fields.Length < 4
                    || !UInt32.TryParse(fields[0], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out address)
                    || (fields[1] != "-" && !UInt32.TryParse(fields[1], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out nextHop))
                    || !Int32.TryParse(fields[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out rssi)
                    || (fields[3] != "online" && fields[3] != "offline"))
                {
                    throw new FormatException(String.Format("{0}, line {1}: expected '[institution]' or, below one, 'address next-hop rssi online|offline [name]'", fileName, lineNumber));
                }
                institution.Devices.Add(address, new Device
                {
                    NetworkAddress = address,
                    NextHop = fields[1] == "-" ? (uint?)null : nextHop,
                    RSSI = rssi,
                    Online = fields[3] == "online",
                    Name = String.Join(" ", fields.Skip(4))
                });
            }
        }

        public Task<List<string>> GetAvailableInstitutions()
        {
            return Task.Run(() => institutions.Select(i => i.Name).ToList());
        }

        public Task<List<OnlineDevice>> GetOnlineDevices(int institution)
        {
            return Task.Run(() => GetInstitution(institution).Devices.Values
                .Where(d => d.Online)
                .Select(d => new OnlineDevice { NetworkAddress = d.NetworkAddress, DeviceName = d.Name })
                .ToList());
        }

        /// <summary>
        /// The hops a packet takes from the device to the gateway, in order; a gateway gives none.
        /// Without ping only an online device answers, with ping every device in the file does.
        /// </summary>
        public Task<List<TinyMeshHop>> GetTinyMeshPacketPath(int institution, uint networkAddress, bool ping)
        {
            return Task.Run(() =>
            {
                var devices = GetInstitution(institution).Devices;
                Device device;
                if (!devices.TryGetValue(networkAddress, out device) || !(ping || device.Online))
                {
                    throw new InvalidOperationException(String.Format("Device {0:X6} does not answer", networkAddress));
                }

                var hops = new List<TinyMeshHop>();
                while (device.NextHop.HasValue)
                {
                    Device next;
                    // A path longer than the device count runs in a circle.
                    if (!devices.TryGetValue(device.NextHop.Value, out next) || hops.Count == devices.Count)
                    {
                        throw new InvalidOperationException(String.Format("The path from device {0:X6} reaches no gateway", networkAddress));
                    }
                    hops.Add(new TinyMeshHop { UID = next.NetworkAddress, RSSI = device.RSSI });
                    device = next;
                }
                return hops;
            });
        }

        private Institution GetInstitution(int institution)
        {
            if (institution < 0 || institution >= institutions.Count)
            {
                throw new ArgumentOutOfRangeException("institution", String.Format("Unknown institution id {0}", institution));
            }
            return institutions[institution];
        }
    }
}
