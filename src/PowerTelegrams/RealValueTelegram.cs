namespace PowerTelegrams
{
    /// <summary>
    /// Telegram carrying one real value, such as a power in kW.
    /// </summary>
    class RealValueTelegram : EmulationBase.Telegram
    {
        public double RealValue;

        public RealValueTelegram(string uniqueID_, int channelID_, int key_)
            : base(uniqueID_, channelID_, key_)
        {
        }
    }
}
