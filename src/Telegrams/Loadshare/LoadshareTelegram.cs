/*
 * A telegram carrying load-share data in LoadshareData, which the constructor leaves unassigned.
 */
namespace Telegrams.Loadshare
{
  internal class LoadshareTelegram : EmulationBase.Telegram
  {
    public sim_GC3000XT.tLoadshareData LoadshareData;
    public LoadshareTelegram(string name, int id, int length) : base(name, id, length)
    {
    }
  }
}
