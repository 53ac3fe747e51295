/*
 * Adapts parameter values to the text, integer, boolean and double views defined by para_xx.
 * para_double keeps its own copy of the number. When UseAssociatedControls is on and a control is
 * attached, it also mirrors that number into a NumericSpinner or UserControlScaledDouble on the
 * control's dispatcher thread, and InitAssociatedControl pushes the stored value in once.
 * para_string only stores text.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting;
using System.Windows.Controls;
using System.Windows.Threading;

namespace EmulationBase
{
    public class para_double : para_xx
    {
        private double currentValue;

        public double Value
        {
            get
            {
                if (UseAssociatedControls && associatedControl != null)
                {
                    // Only an exact NumericSpinner is read back. A UserControlScaledDouble is
                    // written but never read, so for it the getter returns currentValue, as it
                    // also does for subclasses, which the exact type test does not match.
                    if (associatedControl.GetType() == typeof (NumericSpinner))
                    {
                        var associatedControl = (NumericSpinner) this.associatedControl;
                        var ret               = 0.0;
                        if (associatedControl.Scale1000)
                        {
                            // Invoke runs the read on the control's UI thread and blocks until it
                            // is done; with Scale1000 the spinner shows thousands, so a NumValue
                            // of 3 reads as 3000.0.
                            associatedControl.Dispatcher.Invoke(() => { ret = associatedControl.NumValue*1000.0; });
                        }
                        else
                        {
                            associatedControl.Dispatcher.Invoke(() => { ret = associatedControl.NumValue; });
                        }
                        return ret;
                    }
                }

                return currentValue;
            }
            set
            {
                currentValue = value;

                if (UseAssociatedControls && associatedControl != null)
                {
                    if (associatedControl.GetType() == typeof (NumericSpinner))
                    {
                        var associatedControl = (NumericSpinner) this.associatedControl;
                        if (associatedControl.Scale1000)
                        {
                            // The int cast truncates: 2500.0 becomes 2, so reading through the
                            // spinner then gives 2000.0, while currentValue keeps 2500.0.
                            associatedControl.Dispatcher.Invoke(() =>
                                                                associatedControl.NumValue = (int) (value/1000));
                        }
                        else
                        {
                            associatedControl.Dispatcher.Invoke(() => associatedControl.NumValue = (int) value);
                        }
                    }
                    else
                    {
                        if (associatedControl.GetType() == typeof (UserControlScaledDouble))
                        {
                            var associatedControl = (UserControlScaledDouble) this.associatedControl;
                            associatedControl.Dispatcher.Invoke(() => associatedControl.NumValue = value);
                        }
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public para_double(double val_, object associatedControl_)
        {
            // Value is assigned before the control is attached here, so this only fills
            // currentValue; InitAssociatedControl later copies it into the control.
            Value             = val_;
            associatedControl = associatedControl_;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string get_asText()
        {
            return Value.ToString(CultureInfo.InvariantCulture);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Int32 get_asInt()
        {
            // Inverse of set_fromInt: the value is divided by ModbusFactor and truncated, so with
            // a factor of 10 a stored 1234.5 gives 123.
            return (int) (Value/ModbusFactor);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool get_asBool()
        {
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override double get_asDouble()
        {
            return Value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool set_fromText(String value, bool final)
        {
            try
            {
                // With the invariant culture a dot is the decimal separator; null, empty or
                // non-numeric text throws, and the method then returns false with the value
                // unchanged.
                var cur = Double.Parse(value, CultureInfo.InvariantCulture);
                // Writing only on change spares a blocking dispatcher call when the value is the
                // same.
                if (Value != cur)
                {
                    Value = cur;
                }

                return true;
            }
            catch (Exception excp)
            {
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool set_fromInt(Int32 value, bool final)
        {
            var cur = (double) value;
            // Multiplying by ModbusFactor undoes the division in get_asInt.
            cur *= ModbusFactor;
            if (Value != cur) Value = cur;

            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void InitAssociatedControl()
        {
            if (UseAssociatedControls && associatedControl != null)
            {
                // Tag is a once-only marker. The first call re-assigns the stored value so the
                // setter pushes it into the control, then sets Tag so later calls do nothing. The
                // attached object must be a WPF Control, or the cast throws.
                if (((Control) associatedControl).Tag == null)
                {
                    Value                      = currentValue;
                    ((Control) associatedControl).Tag = true;
                }
            }
        }
    }

    /// <summary>
    /// Holds plain text with no link to a control. The integer and double views are always 0, and
    /// an integer that is set is stored as its decimal text, e.g. 42 as "42".
    /// </summary>
    public class para_string : para_xx
    {
        private String currentValue;

        public String Value
        {
            get { return currentValue; }
            set { currentValue = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public para_string(String val_, object associatedControl_)
        {
            Value             = val_;
            associatedControl = associatedControl_;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override String get_asText()
        {
            return Value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Int32 get_asInt()
        {
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool get_asBool()
        {
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override double get_asDouble()
        {
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool set_fromText(String value, bool final)
        {
            Value = value;
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool set_fromInt(Int32 value, bool final)
        {
            Value = value.ToString();
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void InitAssociatedControl()
        {
        }
    }
}
