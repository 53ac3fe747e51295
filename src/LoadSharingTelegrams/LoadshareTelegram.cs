/*
 * Telegram subtype that carries a tLoadshareData record, created fresh for each telegram; name,
 * address and counter go to the Telegram base.
 */
using System.Runtime.CompilerServices;
using EmulationBase;
using sim_EG3000XT;

namespace LoadSharingTelegrams
{
    class LoadshareTelegram : Telegram
    {
        public tLoadshareData loadshareData;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LoadshareTelegram(string name, int p7InterfaceAddress, int mcCounter) 
            : base(name, p7InterfaceAddress, mcCounter)
        {
            loadshareData = new tLoadshareData();
        }
    }
}
