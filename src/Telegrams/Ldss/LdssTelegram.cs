/*
 * A telegram carrying LDSS data. The payload is built at construction with every argument set to
 * zero.
 */
namespace Telegrams.Ldss
{
  internal class LdssTelegram : EmulationBase.Telegram
  {
    public sim_GC3000XT.tLDSSData LdssData;
    public LdssTelegram(string name, int id, int length) : base(name, id, length)
    {
      LdssData = new sim_GC3000XT.tLDSSData(0u, 0u, 0u, (byte)0, (ushort)0, 0u);
    }
  }
}
