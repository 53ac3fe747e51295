namespace EmulationBase
{
    /// <summary>
    /// One register access handed from the Modbus server to the main window: a read or a write
    /// of value at address.
    /// </summary>
    public class CallbackData
    {
        public CallbackCommand command;
        public int address;
        public int value;
    }
}
