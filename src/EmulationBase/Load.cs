/*
 * A node type with one integer parameter bound to a spinner of its user control; initVisu passes
 * the given name on to the control.
 */
using System.Runtime.CompilerServices;
using System.Windows;

namespace EmulationBase
{
    /// <summary>
    /// A consumer whose load is set on its spinner.
    /// </summary>
    public class Load : Node
    {
        public para_int LoadValue;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Load()
        {
            theControl = new UserControlLoad();

            // The parameter is registered as "Load", not under the field name LoadValue.
            PARAMETER_INTE("Load", ref LoadValue, ((UserControlLoad)theControl).numericUpDownLoad);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void initVisu(string name, Thickness margin)
        {
            base.initVisu(name, margin);
            ((UserControlLoad)theControl).name = name;
        }
    }
}
