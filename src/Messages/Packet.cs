using System.Collections.Generic;

namespace Messages
{
    /// <summary>
    /// One Modbus TCP frame as the server and the client read and write it: the MBAP transaction
    /// id, the unit id, the function code (3, 4, 6 or 16), the first register, the register count
    /// (for function 6 the written value) and the register values.
    /// </summary>
    class Packet
    {
        public int TransactionId;
        public int UnitId;
        public int FunctionCode;
        public int StartAddress;
        public int Quantity;
        public List<int> Values = new List<int>();
    }
}
