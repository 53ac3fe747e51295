namespace Telegrams2
{
    /// <summary>
    /// Analog value of a unit: its label, scale factor, offset and whether it is enabled.
    /// </summary>
    class AnalogTelegram : EmulationBase.Telegram
    {
        public string Label;
        public double ScaleFactor;
        public double Offset;
        public bool IsEnabled;

        public AnalogTelegram(string uniqueID_, int channelID_, int key_)
            : base(uniqueID_, channelID_, key_)
        {
        }
    }
}
