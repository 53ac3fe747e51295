/*
 * A telegram with a string payload and an acknowledgement flag starting false; identifiers go to
 * the base.
 */
namespace TelegramVariants
{
    class StatusTelegram : EmulationBase.Telegram
    {
        public bool IsAcknowledged = false;
        public string Payload;

        public StatusTelegram(string uniqueID_, int channelID_, int key_)
            : base(uniqueID_, channelID_, key_)
        {
        }
    }

}
