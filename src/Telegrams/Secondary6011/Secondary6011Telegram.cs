/*
 * A telegram holding t6011Data in SecondaryData, default-constructed whenever the telegram is
 * created.
 */
namespace Telegrams.Secondary6011
{
  internal class Secondary6011Telegram : EmulationBase.Telegram
  {
    public sim_GC3000XT.t6011Data SecondaryData;
    public Secondary6011Telegram(string name, int id, int length) : base(name, id, length)
    {
      SecondaryData = new sim_GC3000XT.t6011Data();
    }
  }
}
