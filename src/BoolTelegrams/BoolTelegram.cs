namespace BoolTelegrams
{
    /// <summary>
    /// Telegram carrying one on/off status.
    /// </summary>
    class BoolTelegram : EmulationBase.Telegram
    {
        public bool Status;

        public BoolTelegram(string uniqueID_, int channelID_, int key_)
            : base(uniqueID_, channelID_, key_)
        {
        }
    }
}
