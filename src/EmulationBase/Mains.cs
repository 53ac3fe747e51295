/*
 * A node type with a single boolean parameter bound to a checkbox of its user control; initVisu
 * names the control after the base setup.
 */
using System.Runtime.CompilerServices;
using System.Windows;

namespace EmulationBase
{
    /// <summary>
    /// The mains connection, switched by its breaker.
    /// </summary>
    public class Mains : Node
    {
        public para_bool Breakerstate;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Mains()
        {
            // This must be set before the cast below reads the checkbox from it.
            theControl = new UserControlMains();

            PARAMETER_BOOL("Breakerstate", ref Breakerstate, ((UserControlMains)theControl).checkboxWithPicsBreakerstate);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void initVisu(string name, Thickness margin)
        {
            base.initVisu(name, margin);
            ((UserControlMains)theControl).name = name;
        }
    }
}
