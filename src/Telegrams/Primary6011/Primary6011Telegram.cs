/*
 * A telegram holding t6011Data in PrimaryData, default-constructed whenever the telegram is
 * created.
 */
namespace Telegrams.Primary6011
{
  internal class Primary6011Telegram : EmulationBase.Telegram
  {
    public sim_GC3000XT.t6011Data PrimaryData;
    public Primary6011Telegram(string name, int id, int length) : base(name, id, length)
    {
      PrimaryData = new sim_GC3000XT.t6011Data();
    }
  }
}
