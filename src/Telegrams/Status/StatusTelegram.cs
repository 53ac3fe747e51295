/*
 * A status telegram holding a priority, a level, enabled, ready and alert flags, and analog
 * entries keyed by name. The constructor sets none of these fields.
 */
using System.Collections.Generic;

namespace Telegrams.Status
{
  internal class StatusTelegram : EmulationBase.Telegram
  {
    public int Priority;
    public double Level;
    public Dictionary<string, Telegrams2.AnalogTelegram> Entries;
    public bool IsEnabled;
    public bool IsReady;
    public bool IsAlert;
    public StatusTelegram(string name, int id, int length) : base(name, id, length)
    {
    }
  }
}
