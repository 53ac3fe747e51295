using System.Net.Sockets;

namespace EmulationBase
{
    /// <summary>
    /// Receive state of one Modbus client connection: its socket and the buffer read into.
    /// </summary>
    public class StateObject
    {
        public Socket workSocket;
        public byte[] buffer = new byte[1024];
    }
}
