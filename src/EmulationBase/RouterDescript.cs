/*
 * Pairs a Telegram with the name of the node it goes to; the constructor leaves the ID and
 * delegate unset.
 */
using System.Windows;

namespace EmulationBase
{
    public class RouterDescript
    {
        public Telegram telegram;
        public string targetnode_name;
        public int targetnode_ID;
        public MyStandardDelegate targetnode_delegate;

        public RouterDescript(Telegram telegram_, string targetnode_)
        {
            telegram = telegram_;
            targetnode_name = targetnode_;
        }
    }
}
