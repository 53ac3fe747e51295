/*
 * A telegram carrying a t6003Data payload in ReadData, default-constructed with each telegram.
 */
namespace Telegrams.Data6003
{
  internal class Data6003Telegram : EmulationBase.Telegram
  {
    public sim_EG3000XT.t6003Data ReadData;
    public Data6003Telegram(string name, int id, int length) : base(name, id, length)
    {
      ReadData = new sim_EG3000XT.t6003Data();
    }
  }
}
