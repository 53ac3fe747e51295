/*
 * A node type with one boolean and two integer parameters, each registered under a fixed name
 * together with the widget of its own user control that shows it. initVisu runs the base setup
 * first and then hands the same name to the control.
 */
using System.Runtime.CompilerServices;
using System.Windows;

namespace EmulationBase
{
    /// <summary>
    /// A mains connection between the nodes NodeId_A and NodeId_B, switched by its breaker.
    /// </summary>
    public class LS6Mains : Node
    {
        public para_bool Breakerstate;
        public para_int NodeId_A;
        public para_int NodeId_B;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LS6Mains()
        {
            // This must come first, because each registration below casts theControl to reach a
            // widget, and a null control would throw there.
            theControl = new UserControlLS6Mains();

            // Passing the field by ref lets the registration write the field itself.
            PARAMETER_BOOL("Breakerstate", ref Breakerstate, ((UserControlLS6Mains)theControl).checkboxWithPicsBreakerstate);
            PARAMETER_INTE("NodeId_A", ref NodeId_A, ((UserControlLS6Mains)theControl).numericUpDownNodeId_A);
            PARAMETER_INTE("NodeId_B", ref NodeId_B, ((UserControlLS6Mains)theControl).numericUpDownNodeId_B);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void initVisu(string name, Thickness margin)
        {
            base.initVisu(name, margin);
            ((UserControlLS6Mains)theControl).name = name;
        }
    }
}
