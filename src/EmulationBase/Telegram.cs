namespace EmulationBase
{
    /// <summary>
    /// Base of every telegram that a node sends along a route. The name tells the receiver which
    /// kind of telegram it holds; the device ids say which slot of the receiver's tables it fills.
    /// </summary>
    public class Telegram
    {
        public string telegram_name;
        public int Mainlevel_0Based_DeviceID;
        public int Sublevel_0Based_DeviceID;

        public Telegram(string name, int channelID, int key)
        {
            telegram_name = name;
        }
    }
}
