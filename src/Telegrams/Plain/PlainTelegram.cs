/*
 * A telegram subclass with no fields beyond the base name, id and length.
 */
namespace Telegrams.Plain
{
  internal class PlainTelegram : EmulationBase.Telegram
  {
    public PlainTelegram(string name, int id, int length) : base(name, id, length)
    {
    }
  }
}
