/*
 * Holds typed parameter objects under two separate keys, a name and a Modbus address, and converts
 * their values between int, uint, bool, double and text. A parameter is registered in each
 * dictionary separately, so it can be reachable by name only, by address only, or both. The two
 * reports at the end join these indexes back together. Each concrete parameter keeps a private
 * stored value. When visualization is on and a WPF control is attached, that control is treated as
 * the live value, and every read and write goes through the control's Dispatcher. A parameter is
 * built with its value first and its control second, then InitAssociatedControl copies the stored
 * value into the control once.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace EmulationBase
{
    public class Parameterlist
    {
        /// <summary>
        /// Name index; it also supplies the names in ModbusWithText and the keys scanned by
        /// getParaWithDatabaseindex.
        /// </summary>
        public Dictionary<string, para_xx> Parameters_fromName;

        /// <summary>
        /// Filled only through Add_Modbusaddress; a parameter missing here cannot be found by the
        /// address getters and does not appear in ModbusWithText.
        /// </summary>
        private Dictionary<int, para_xx> Parameters_fromModbusaddress;

        public Parameterlist()
        {
            Parameters_fromName = new Dictionary<string, para_xx>();
            Parameters_fromModbusaddress = new Dictionary<int, para_xx>();
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException on a duplicate name, so registering a name twice
        /// fails instead of replacing the earlier parameter.
        /// </summary>
        public void Add(string nam, para_xx par)
        {
            Parameters_fromName.Add(nam, par);
        }

        /// <summary>
        /// A duplicate address also throws. Nothing links this entry to the name index, so the same
        /// object must be added to both dictionaries to be found both ways.
        /// </summary>
        public void Add_Modbusaddress(int addr, para_xx par)
        {
            Parameters_fromModbusaddress.Add(addr, par);
        }

        /// <summary>
        /// Returns null for an unknown name instead of throwing; a null name makes TryGetValue
        /// throw ArgumentNullException.
        /// </summary>
        public para_xx Get_fromName(string nam)
        {
            para_xx parameter = null;

            Parameters_fromName.TryGetValue(nam, out parameter);

            return parameter;
        }

        /// <summary>
        /// An unknown name yields 0, which callers cannot tell apart from a parameter that holds 0.
        /// </summary>
        public int Get_int_fromName(string nam)
        {
            if (Parameters_fromName.TryGetValue(nam, out para_xx parameter))
                return parameter.get_asInt();
            else
                return 0;
        }

        /// <summary>
        /// Reuses get_asInt and casts the result, so in an unchecked context a stored -1 comes back
        /// as 4294967295. Unknown names give 0.
        /// </summary>
        public uint Get_uint_fromName(string nam)
        {
            if (Parameters_fromName.TryGetValue(nam, out para_xx parameter))
                return (uint)parameter.get_asInt();
            else
                return 0;
        }

        /// <summary>
        /// For a para_int this is always false, because that type's get_asBool ignores its value.
        /// </summary>
        public bool Get_bool_fromName(string nam)
        {
            para_xx parameter = null;

            if (Parameters_fromName.TryGetValue(nam, out parameter))
                return parameter.get_asBool();
            else
                return false;
        }

        /// <summary>
        /// A para_bool gives 1 or 0 here; unknown names give 0.
        /// </summary>
        public double Get_double_fromName(string nam)
        {
            if (Parameters_fromName.TryGetValue(nam, out para_xx parameter))
                return parameter.get_asDouble();
            else
                return 0;
        }

        /// <summary>
        /// Null when no parameter was registered at that address.
        /// </summary>
        public para_xx Get_fromModbusaddress(int addr)
        {
            para_xx parameter = null;

            Parameters_fromModbusaddress.TryGetValue(addr, out parameter);

            return parameter;
        }

        public int Get_int_fromModbusaddress(int addr)
        {
            if (Parameters_fromModbusaddress.TryGetValue(addr, out para_xx parameter))
                return parameter.get_asInt();
            else
                return 0;
        }

        /// <summary>
        /// Builds one row per address entry in the form [address, name, Modbus factor]. The name is
        /// found by a linear scan of the name index using Equals. None of the shown parameter types
        /// override Equals, so only the same object matches. The first match wins, and a parameter
        /// with no name entry leaves line[1] null. Rows follow dictionary enumeration order.
        /// </summary>
        public List<string[]> ModbusWithText()
        {
            List<string[]> txt = new List<string[]>();
            string[] line;
            foreach (KeyValuePair<int, para_xx> kvp in Parameters_fromModbusaddress)
            {
                line = new string[3];
                line[0] = kvp.Key.ToString();
                // Invariant culture keeps the decimal point fixed, so a factor of 0.5 is written
                // "0.5" on any locale.
                line[2] = kvp.Value.ModbusFactor.ToString(System.Globalization.CultureInfo.InvariantCulture);
                foreach (KeyValuePair<string, para_xx> kvpN in Parameters_fromName)
                    if (kvpN.Value.Equals(kvp.Value))
                    {
                        line[1] = kvpN.Key;
                        break;
                    }
                txt.Add(line);
            }

            return txt;
        }

        /// <summary>
        /// Collects every name-indexed parameter whose key contains '@'. The digit part of the
        /// pattern may be empty, so a bare '@' also matches. The integer is parsed from what is
        /// left after each '@' and its following digits are removed: "17@2" becomes "17", giving
        /// 17. If that remainder is not an integer, int.Parse throws and the whole call fails.
        /// </summary>
        public List<System.Tuple<string, int, para_xx>> getParaWithDatabaseindex()
        {
            List<System.Tuple<string, int, para_xx>> para1 = new List<System.Tuple<string, int, para_xx>>();
            Regex rgx;
            foreach (KeyValuePair<string, para_xx> kvp in Parameters_fromName)
            {
                rgx = new Regex("@[0-9]*");
                if (rgx.IsMatch(kvp.Key))
                    para1.Add((new System.Tuple<string, int, para_xx>(kvp.Key, int.Parse(rgx.Replace(kvp.Key, "")), kvp.Value)));
            }
            return para1;
        }
    }


    /// <summary>
    /// Every value accessor in the subclasses goes through their Value property, so the choice
    /// between control and stored value is made in one place per type.
    /// </summary>
    public abstract class para_xx
    {
        
        private double ModbusFactor_;


        /// <summary>
        /// Defaults to 1 in the constructor and is reported as the third column of ModbusWithText.
        /// </summary>
        public double ModbusFactor
        {
            get
            {
                return ModbusFactor_;
            }
            set
            {
                ModbusFactor_ = value;
            }
        }        
        /// <summary>
        /// Captured from MainWindow.VISUALIZATION when the object is built; later changes to that
        /// flag do not affect parameters that already exist.
        /// </summary>
        public bool UseAssociatedControls;
        public object associatedControl;

        /// <summary>
        /// Runs before the subclass constructor, so associatedControl is still null when the
        /// subclass first sets Value.
        /// </summary>
        public para_xx()
        {
            this.ModbusFactor = 1;
            this.UseAssociatedControls = MainWindow.VISUALIZATION;
            this.associatedControl = null;
        }

        public abstract string get_asText();
        /// <summary>
        /// Implementations return false instead of throwing when the text cannot be parsed.
        /// </summary>
        public abstract bool set_fromText(string value, bool final);

        public abstract bool set_fromInt(int value, bool final);

        public abstract int get_asInt();

        public abstract bool get_asBool();

        public abstract double get_asDouble();

        /// <summary>
        /// Copies the stored value into the attached control, once per control.
        /// </summary>
        public abstract void InitAssociatedControl();
    }

    /// <summary>
    /// Integer parameter that can mirror a NumericSpinner, UserControlComboBox, ComboBox or
    /// UserControlScaledDouble.
    /// </summary>
    public class para_int : para_xx
    {
        /// <summary>
        /// Holds the last value written through Value. Reads return it when visualization is off or
        /// no matching control is attached.
        /// </summary>
        private int val_Storage;

        public int Value
        {
            // With a matching control attached, the control is read instead of val_Storage, so
            // edits made in the UI are seen without being copied back. Type tests use exact
            // GetType equality, so a subclass of these controls falls through to val_Storage. A
            // UserControlScaledDouble is written to by the setter but not read here.
            // Dispatcher.Invoke blocks until the UI thread has run the read.
            get
            {
                if (UseAssociatedControls)
                    if (associatedControl != null)
                    {
                        if (associatedControl.GetType() == typeof(NumericSpinner))
                        {
                            int val_ = 0;
                            ((NumericSpinner)associatedControl).Dispatcher.Invoke(() =>
                            {
                                val_ = ((NumericSpinner)associatedControl).NumValue;

                            });
                            return val_;
                        }
                        else if (associatedControl.GetType() == typeof(UserControlComboBox))
                        {
                            int val_ = 0;
                            ((UserControlComboBox)associatedControl).Dispatcher.Invoke(() =>
                            {
                                // A combo box reports its selected index, which is -1 when nothing
                                // is selected.
                                val_ = ((UserControlComboBox)associatedControl).SelectedIndex;

                            });
                            return val_;
                        }
                        else if (associatedControl.GetType() == typeof(ComboBox))
                        {
                            int val_ = 0;
                            ((ComboBox)associatedControl).Dispatcher.Invoke(() =>
                            {
                                val_ = ((ComboBox)associatedControl).SelectedIndex;

                            });
                            return val_;
                        }
                    }

                return val_Storage;
            }
            set
            {
                // Stored first, so val_Storage stays current even when a control update follows.
                val_Storage = value;
                if (UseAssociatedControls)
                    if (associatedControl != null)
                    {
                        if (associatedControl.GetType() == typeof(NumericSpinner))
                        {
                            ((NumericSpinner)associatedControl).Dispatcher.Invoke(() =>
                            {
                                ((NumericSpinner)associatedControl).NumValue = val_Storage;

                            });
                        }
                        else if (associatedControl.GetType() == typeof(UserControlComboBox))
                        {
                            ((UserControlComboBox)associatedControl).Dispatcher.Invoke(() =>
                            {
                                ((UserControlComboBox)associatedControl).SelectedIndex = val_Storage;

                            });
                        }
                        else if (associatedControl.GetType() == typeof(ComboBox))
                        {
                            ((ComboBox)associatedControl).Dispatcher.Invoke(() =>
                            {
                                ((ComboBox)associatedControl).SelectedIndex = val_Storage;

                            });
                        }
                        else if (associatedControl.GetType() == typeof(UserControlScaledDouble))
                        {
                            var control = (UserControlScaledDouble) associatedControl;
                            control.Dispatcher.Invoke(() =>
                            {
                                // The lambda reads val_Storage when it runs on the UI thread,
                                // which Invoke does before returning.
                                control.NumValue = val_Storage;
                            });
                        }
                    }
            }
        }

        /// <summary>
        /// The value is set before the control is assigned, so it lands only in val_Storage;
        /// InitAssociatedControl later copies it into the control.
        /// </summary>
        public para_int(int val_, object associatedControl_)
        {
            this.Value = val_;

            this.associatedControl = associatedControl_;
        }

        public override string get_asText()
        {
            return Value.ToString();
        }

        public override int get_asInt()
        {
            return Value;
        }

        public override bool get_asBool()
        {
            return false;
        }

        public override double get_asDouble()
        {
            return Value;
        }

        /// <summary>
        /// The final argument is not consulted. int.Parse uses the current culture. Any exception,
        /// such as a bad format, overflow or null text, becomes false and leaves the value
        /// unchanged.
        /// </summary>
        public override bool set_fromText(string value, bool final)
        {
            try
            {
                int val_ = int.Parse(value);

                // Comparing first skips a Dispatcher round trip and a control write when nothing
                // changes. The comparison itself reads the control when one is attached.
                if (Value != val_)
                    Value = val_;

                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Always reports success, since any int is a valid value.
        /// </summary>
        public override bool set_fromInt(int value, bool final)
        {
            if (Value != value)
                Value = value;

            return true;
        }


        /// <summary>
        /// Tag serves as a done-marker. A control whose Tag is null receives val_Storage once and
        /// is then tagged true, so a later call, or another parameter using the same control, does
        /// not overwrite it. The control is cast to Control, which throws for any other kind of
        /// object.
        /// </summary>
        public override void InitAssociatedControl()
        {
            if (UseAssociatedControls &&
                associatedControl != null
                &&
                ((Control)associatedControl).Tag == null)
            {
                // Assigning Value passes val_Storage through the setter, which performs the typed
                // control update.
                Value = val_Storage;
                ((Control)associatedControl).Tag = true;
            }
        }
    }

    /// <summary>
    /// Boolean parameter that can mirror a CheckBox or a checkboxWithPics, with the same storage
    /// and control rules as para_int.
    /// </summary>
    public class para_bool : para_xx
    {
        private bool val_Storage;

        public bool Value
        {
            get
            {
                if (UseAssociatedControls)
                    if (associatedControl != null)
                    {

                        if (associatedControl.GetType() == typeof(CheckBox))
                        {
                            bool val_ = false;
                            ((CheckBox)associatedControl).Dispatcher.Invoke(() =>
                            {
                                // An indeterminate (null) check state reads as false.
                                val_ = ((CheckBox)associatedControl).IsChecked ?? false;

                            });
                            return val_;
                        }
                        else if (associatedControl.GetType() == typeof(checkboxWithPics))
                        {
                            bool val_ = false;
                            ((checkboxWithPics)associatedControl).Dispatcher.Invoke(() =>
                            {
                                val_ = ((checkboxWithPics)associatedControl).Checked;

                            });
                            return val_;
                        }
                    }

                return val_Storage;
            }
            set
            {
                val_Storage = value;
                if (UseAssociatedControls)
                    if (associatedControl != null)
                    {
                        if (associatedControl.GetType() == typeof(CheckBox))
                        {
                            ((CheckBox)associatedControl).Dispatcher.Invoke(() =>
                            {
                                ((CheckBox)associatedControl).IsChecked = val_Storage;

                            });
                        }
                        else if (associatedControl.GetType() == typeof(checkboxWithPics))
                        {
                            ((checkboxWithPics)associatedControl).Dispatcher.Invoke(() =>
                            {
                                ((checkboxWithPics)associatedControl).Checked = val_Storage;

                            });
                        }
                    }
            }
        }

        /// <summary>
        /// As in para_int, the value is stored before the control is attached.
        /// </summary>
        public para_bool(bool val_, object associatedControl_)
        {
            this.Value = val_;

            this.associatedControl = associatedControl_;
        }

        /// <summary>
        /// Produces "True" or "False", which set_fromText parses back.
        /// </summary>
        public override string get_asText()
        {
            return Value.ToString();
        }

        /// <summary>
        /// Maps true to 1 and false to 0, so the flag can be read as a number.
        /// </summary>
        public override int get_asInt()
        {
            if (Value)
                return 1;
            else
                return 0;
        }

        public override bool get_asBool()
        {
            return Value;
        }

        public override double get_asDouble()
        {
            if (Value)
                return 1;
            else
                return 0;
        }

        /// <summary>
        /// bool.Parse accepts "true" or "false" in any letter case, with surrounding whitespace.
        /// "1" or "0" fails and returns false.
        /// </summary>
        public override bool set_fromText(string value, bool final)
        {
            try
            {
                bool val_ = bool.Parse(value);

                if (Value != val_)
                    Value = val_;

                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        public override bool set_fromInt(int value, bool final)
        {
            // Any nonzero value is true: 5 and -1 both set true, and only 0 sets false.
            bool val_ = value == 0 ? false : true;

            if (Value != val_)
                Value = val_;

            return true;
        }

        /// <summary>
        /// Same once-per-control Tag rule as para_int.
        /// </summary>
        public override void InitAssociatedControl()
        {
            if (UseAssociatedControls &&
                associatedControl != null
                &&
                ((Control)associatedControl).Tag == null)
            {
                Value = val_Storage;
                ((Control)associatedControl).Tag = true;
            }
        }
    }
}
