/*
 * A telegram that adds one double measurement; its constructor passes every identifier to the
 * base.
 */
namespace TelegramMeasures
{   
    class MeasurementTelegram : EmulationBase.Telegram
    {
        public double MeasuredValue;

        public MeasurementTelegram(string uniqueID_, int channelID_, int key_)
            : base(uniqueID_, channelID_, key_)
        {
        }
    }
}
