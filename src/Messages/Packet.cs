using System.Collections.Generic;

namespace Messages
{
    /// <summary>
    /// One Modbus TCP frame as the server and the client read and write it: Unit is the MBAP
    /// transaction id, Function the unit id, StartAddress the function code (3, 4, 6 or 16),
    /// E0wMafrrr9 the first register, Quantity the register count (for function 6 the written value)
    /// and Values the register values.
    /// </summary>
    class Packet
    {
        public int Unit;
        public int Function;
        public int StartAddress;
        public int E0wMafrrr9;
        public int Quantity;
        public List<int> Values = new List<int>();
    }
}
