/*
 * Pairs a name and type string with a start address and a Node, each set once by the constructor
 * and kept in public fields.
 */
using System;

namespace EmulationBase
{
    public class ModbusMapping
    {
        public string Type;
        public string Name;
        public int startaddress;
        public Node relatedNode;
        public ModbusMapping(string Type_, string Name_, int startaddress_, Node relatedNode_)
        {
            Type = Type_;
            Name = Name_;
            startaddress = startaddress_;
            relatedNode = relatedNode_;
        }
    }
}
