/*
 * Emulates a tie that is always closed. On every fourth execute call it marks each routed T_IO2CON
 * status telegram acknowledged, sets its Payload to TargetToRight and hands it to the target's
 * delegate. It defines no parameters and answers received telegrams with null.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using TelegramVariants;

namespace EmulationBase
{
    public class FixedTie : Node
    {
        /// <summary>
        /// Null until set from outside, in which case each sent Payload is null.
        /// </summary>
        public string TargetToRight;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FixedTie()
        {
            theControl = new UserControlFixedTie();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Delegatedata ReceivedByDelegate(Delegatedata data)
        {
            Delegatedata result = null;

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void execute()
        {
            base.execute();
            // Runs after base.execute has advanced the phase counter, so the first call sees 4 and
            // is skipped; the fourth call wraps the counter to 0 and sends.
            if (isRategroup(160))
            {
                foreach (RouterDescript theTarget in targets)
                {
                    switch (theTarget.telegram.telegram_name)
                    {
                        case "T_IO2CON":
                            ((StatusTelegram)theTarget.telegram).IsAcknowledged = true;
                            ((StatusTelegram)theTarget.telegram).Payload = TargetToRight;
                            // A target without a delegate still gets the updated telegram object,
                            // but no call.
                            if (theTarget.targetnode_delegate != null)
                            {
                                theTarget.targetnode_delegate(new Delegatedata(name, theTarget.telegram.telegram_name, theTarget.telegram));
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void initVisu(string name, Thickness margin)
        {
            base.initVisu(name, margin);
            ((UserControlFixedTie)theControl).name = name;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void setTooltip(Control ctrl, string tooltipText)
        {
            if(ctrl.GetType()==typeof(checkboxWithPics))
            {
                ((checkboxWithPics)ctrl).theImage.ToolTip = tooltipText;
            }
            else
            {
                ctrl.ToolTip = tooltipText;
            }
        }
    }
}
