/*
 * A telegram carrying group data, which the constructor leaves unassigned.
 */
namespace Telegrams.Group
{
  internal class GroupTelegram : EmulationBase.Telegram
  {
    public sim_GC3000XT.tGroupData GroupData;
    public GroupTelegram(string name, int id, int length) : base(name, id, length)
    {
    }
  }
}
