/*
 * Emulates a tie whose closed state is a checkbox-bound parameter. On every fourth execute call it
 * writes that state and the TargetToRight text into each routed T_IO2CON status telegram and
 * passes the telegram to that target's delegate. Telegrams it receives get no reply.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using TelegramVariants;

namespace EmulationBase
{
    public class DynamicTie : Node
    {
        public para_bool Breakerstate;
        /// <summary>
        /// Stays null until assigned from outside; whatever it holds is copied into Payload on each
        /// send.
        /// </summary>
        public string TargetToRight;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DynamicTie()
        {
            theControl = new UserControlDynamicTie();

            // getFields yields the name "Breakerstate " with a trailing space, the value "false",
            // the unit "-" and this tooltip. The name is not numeric, so no Modbus address is
            // added.
            PARAMETER_BOOL("Breakerstate = \"false\"     [-]    \"To close the tie\"",ref Breakerstate,((UserControlDynamicTie)theControl).checkboxWithPicsBreakerstate);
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
            // base.execute must run first because it advances the phase counter. Rate 160 holds
            // only when the counter wraps to 0, which happens on every fourth call.
            if (isRategroup(160))
            {
                foreach (RouterDescript theTarget in targets)
                {
                    switch (theTarget.telegram.telegram_name)
                    {
                        // The cast means a T_IO2CON target whose telegram is not a StatusTelegram
                        // throws InvalidCastException.
                        case "T_IO2CON":
                            ((StatusTelegram)theTarget.telegram).IsAcknowledged = Breakerstate.Value;
                            ((StatusTelegram)theTarget.telegram).Payload = TargetToRight;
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
            ((UserControlDynamicTie)theControl).name = name;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void setTooltip(Control ctrl, string tooltipText)
        {
            if (ctrl.GetType() == typeof(checkboxWithPics))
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
