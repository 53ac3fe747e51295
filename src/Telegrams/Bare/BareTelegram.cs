/*
 * A telegram subclass that adds nothing to the base name, id and length.
 */
namespace Telegrams.Bare
{
  internal class BareTelegram : EmulationBase.Telegram
  {
    public BareTelegram(string name, int id, int length) : base(name, id, length)
    {
    }
  }
}
