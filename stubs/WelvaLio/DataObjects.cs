// Stand-in for the maker's client library, which can't be had here: the data objects the server's
// answers carry, written from the program's calls.
namespace WelvaLioServerCiLib.Data_Objects
{
    public class OnlineDevice
    {
        public uint NetworkAddress { get; set; }
        /// <summary>
        /// "" where the device has no name.
        /// </summary>
        public string DeviceName { get; set; }
    }

    /// <summary>
    /// One hop of a packet's path: the device it reached and the signal at which that device heard it.
    /// </summary>
    public class TinyMeshHop
    {
        public uint UID { get; set; }
        public int RSSI { get; set; }
    }
}
