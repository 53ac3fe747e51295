/*
 * Provides the shared base for emulated nodes and the record they pass to one another. A node
 * keeps a name, a list of routed targets, a parameter list and one WPF control; execute advances a
 * four-step phase counter that isRategroup reads to decide which rate groups run on the current
 * call. Subclass constructors call the PARAMETER_ methods, which split a definition line with
 * getFields, build a typed value bound to a control, register it through AddParameter and set the
 * control's tooltip. getParameter and putParameter later find such a value by numeric prefix or by
 * name and read or write it as text.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace EmulationBase
{
    /// <summary>
    /// Carries one telegram from a sender to a target delegate, tagged with the sender's node name
    /// and the telegram's name.
    /// </summary>
    public class Delegatedata
    {
        public string sender_name;
        public string telegram_name;
        public Telegram telegram;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Delegatedata(string sender_name_, string telegram_name_,Telegram telegram_)
        {
            sender_name = sender_name_;
            telegram_name = telegram_name_;
            telegram = telegram_;
        }
    }

    public abstract class Node
    {
        /// <summary>
        /// Bound in the constructor to ReceivedByDelegate. Because that method is virtual, the
        /// delegate calls the most derived override, not this base version.
        /// </summary>
        public MyStandardDelegate receive;
        string name_;
        public string typename;
        public List<RouterDescript> targets;
        /// <summary>
        /// Phase counter for isRategroup; execute keeps it at 0, 4, 8 or 12.
        /// </summary>
        int execute_time_;
        public Parameterlist Parameters;
         /// <summary>
         /// Not set here: a subclass constructor must create it before initVisu, which dereferences
         /// it.
         /// </summary>
         public Control theControl;
        public para_int onscreenindex;

        /// <summary>
        /// By default incoming telegrams are ignored and no reply is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual Delegatedata ReceivedByDelegate(Delegatedata data)
        {
            return null;
        }

        /// <summary>
        /// Only an exact checkboxWithPics shows its tooltip on its image; any other control,
        /// including types derived from it, gets it directly.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void setTooltip(Control ctrl, string tooltipText)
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

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Node()
        {
            name = "";
            execute_time_ = 0;
            targets = new List<RouterDescript>();
            receive = new MyStandardDelegate(ReceivedByDelegate);
            Parameters = new Parameterlist();
            onscreenindex = new para_int(0, null);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void execute()
        {
            execute_time_ += 4;
            // Adding 4 and masking with 15 cycles the counter 0, 4, 8, 12, 0, so it returns to any
            // value after four calls.
            execute_time_ &= 15;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool isRategroup(int rate)
        {
            // Because the counter is always a multiple of 4, rates 10, 20 and 40 are true on every
            // call. Rate 80 is true when the counter is 0 or 8 (every second call), and 160 only
            // at 0 (every fourth call); any other rate is never true.
            switch (rate)
            {
                case 10: return true;
                case 20: return (execute_time_ & 0x1) != 0 ? false : true;
                case 40: return (execute_time_ & 0x3) != 0 ? false : true;
                case 80: return (execute_time_ & 0x7) != 0 ? false : true;
                case 160: return (execute_time_ & 0xf) != 0 ? false : true;
                default: return false;
            }
        }

        /// <summary>
        /// Parses a line of the form name = "value" [unit] "tooltip", or a bare name that starts at
        /// 0; a value that is not a valid integer throws from Int32.Parse.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PARAMETER_INTE(string commandline, ref para_int Value, Control associatedControl)
        {
            string Variablename, Value_text, Unit_char, Tooltiptext;
            getFields(commandline, out Variablename, out Value_text, out Unit_char, out Tooltiptext);


            // An empty value, as from a bare name, yields 0.
            Value = new para_int(Value_text == "" ? 0 : Int32.Parse(Value_text), associatedControl);
            AddParameter(Variablename, Tooltiptext, Value);
            if (associatedControl != null)
            {
                setTooltip(associatedControl, Tooltiptext);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PARAMETER_BOOL(string commandline, ref para_bool Value, Control associatedControl)
        {
            string Variablename, Value_text, Unit_char, Tooltiptext;
            getFields(commandline, out Variablename, out Value_text, out Unit_char, out Tooltiptext);

            // The && skips Boolean.Parse on an empty value, giving false. Otherwise only "true" or
            // "false", in any case, parse; other text throws.
            Value = new para_bool(Value_text != "" && Boolean.Parse(Value_text), associatedControl);
            AddParameter(Variablename, Tooltiptext, Value);
            if (associatedControl != null)
            {
                setTooltip(associatedControl, Tooltiptext);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PARAMETER_DOUB(string commandline, ref para_double Value, Control associatedControl)
        {
            string Variablename, Value_text, Unit_char, Tooltiptext;
            getFields(commandline, out Variablename, out Value_text, out Unit_char, out Tooltiptext);

            Value = new para_double(Value_text == "" ? 0 : Double.Parse(Value_text), associatedControl);
            // Any unit outside these four, including an empty one or one with spaces inside the
            // brackets, leaves ModbusFactor as para_double's constructor sets it.
            switch (Unit_char)
            {
                case "V": Value.ModbusFactor = 0.1; break;
                case "A": Value.ModbusFactor = 10; break;
                case "W": Value.ModbusFactor = 100; break;
                case "X": Value.ModbusFactor = 1000; break;
            }
            AddParameter(Variablename, Tooltiptext, Value);
            if (associatedControl != null)
            {
                // A factor other than 1.0 is appended to the tooltip; for example, unit "A" turns
                // tooltip "Current" into "Current F:10".
                setTooltip(associatedControl, Tooltiptext+((Value.ModbusFactor!=1.0)?" F:"+Value.ModbusFactor.ToString()+"":""));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PARAMETER_STRI(string commandline, ref para_string Value, Control associatedControl)
        {
            string Variablename, Value_text, Unit_char, Tooltiptext;
            getFields(commandline, out Variablename, out Value_text, out Unit_char, out Tooltiptext);

            Value = new para_string(Value_text, associatedControl);
            AddParameter(Variablename, Tooltiptext, Value);
            if (associatedControl != null)
            {
                setTooltip(associatedControl, Tooltiptext);
            }
        }

        // Subroutine to extract meaningful fields out of a commandline
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void getFields(string commandline,out string Variablename,out string Value_text,out string Unit_char,out string Tooltiptext)
        {
            // A bare name does not match: it is the name and the tooltip, with an empty value and
            // unit.
            Regex Pattern = new Regex(@"^\s*(.*)\s*=\s*""(.*)""\s*\[\s*(.*)\s*\]\s*""(.*)""\s*$");
            // The pattern is anchored and spans the whole line, so replacing the match with "$n"
            // leaves just group n; on a non-matching line Replace returns the line unchanged.
            // Example: 12 = "5" [V] "Gain" gives name "12 " (the greedy first group keeps the
            // space before "="), value "5", unit "V" and tooltip "Gain".
            bool bare = !Pattern.IsMatch(commandline);
            Variablename = Pattern.Replace(commandline, "$1");
            Value_text = bare ? "" : Pattern.Replace(commandline, "$2");
            Unit_char = bare ? "" : Pattern.Replace(commandline, "$3");
            Tooltiptext = Pattern.Replace(commandline, "$4");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddParameter(string Variablename, string tooltiptext, para_xx value)
        {
            int address = -1;
            // int.TryParse allows surrounding whitespace, so a name of "12 " still yields address
            // 12. A negative number parses but is not registered, because of the check below.
            if (!int.TryParse(Variablename, out address))
            {
                address = -1;
            }
            // Every parameter is added under its tooltip text; only names that parse to 0 or more
            // also get a Modbus address.
            Parameters.Add(tooltiptext, value);
            if (address >= 0)
            {
                Parameters.Add_Modbusaddress(address, value);
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public string getParameter(string varname,bool allowAlsoNumericName)
        {
            para_xx myValue = null;

            if (allowAlsoNumericName)
            {
                int modbusindex = -1;
                try
                {
                    modbusindex = Int32.Parse(varname);
                }
                catch (Exception e)
                {
                }
                // A parse failure leaves -1, so only positive numbers take this path. The number
                // is reformatted, so "007" becomes "7" and matches a key whose leading digits are
                // exactly "7", such as "7 Gain" but not "07 Gain". When several keys match, the
                // last one enumerated wins.
                if (modbusindex > 0)
                {
                    // Delete leading zeros in string
                    string cmp_str = modbusindex.ToString();

                    foreach (var kvp in Parameters.Parameters_fromName)
                    {
                        char[] characters = kvp.Key.ToCharArray();
                        string leadingDigits = "";
                        foreach (var character in characters)
                        {
                            if (character < '0' || character > '9')
                            {
                                break;
                            }
                            leadingDigits += character;
                        }
                        if (leadingDigits == cmp_str)
                        {
                            myValue = kvp.Value;
                        }
                    }
                }
            }

            // Falls back to an exact lookup of varname as given, which also covers numeric names
            // with no prefix match.
            if (myValue == null)
            {
                myValue = Parameters.Get_fromName(varname);
            }
            if (myValue != null)
            {
                return myValue.get_asText();
            }
            else
            {
                return "!";
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string getAllParameter()
        {
            // Builds key:value pairs joined by commas in the dictionary's enumeration order, for
            // example "A:1,B:true". No parameters give an empty string.
            string result = "";

            bool first = true;
            foreach (var kvp in Parameters.Parameters_fromName)
            {
                if(!first) 
                { 
                    result += ',';
                }
                else
                {
                    first = false;
                }
                result = result + kvp.Key + ':' + kvp.Value.get_asText();
            }
            return result;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public string putParameter(string varname,string value,bool final,bool allowAlsoNumericName)
        {
            para_xx myValue = null;

            // Uses the same numeric-prefix-then-exact-name lookup as getParameter.
            if (allowAlsoNumericName)
            {
                int modbusindex = -1;
                try
                {
                    modbusindex = Int32.Parse(varname);
                }
                catch (Exception e)
                {
                }
                if (modbusindex > 0)
                {
                    // Delete leading zeros in string
                    string cmp_str = modbusindex.ToString();

                    foreach (var kvp in Parameters.Parameters_fromName)
                    {
                        char[] characters = kvp.Key.ToCharArray();
                        string leadingDigits = "";
                        foreach (var character in characters)
                        {
                            if (character < '0' || character > '9')
                            {
                                break;
                            }
                            leadingDigits += character;
                        }
                        if (leadingDigits == cmp_str)
                        {
                            myValue = kvp.Value;
                        }
                    }
                }
            }

            if (myValue == null)
            {
                myValue = Parameters.Get_fromName(varname);
            }
            if (myValue != null)
            {
                // Reply codes are "X" when set_fromText returns true, "V" when it returns false
                // and "!" when no parameter is found; final is passed through unchanged.
                if (myValue.set_fromText(value, final))
                {
                    return "X";
                }
                else
                {
                    return "V";
                }
            }
            else
            {
                return "!";
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void initVisu(string name,Thickness margin)
        {
            // Top-left alignment makes the margin act as an offset from the container's top-left
            // corner. The subclasses shown set their control's name themselves after this call.
            theControl.Margin = margin;
            theControl.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            theControl.VerticalAlignment = System.Windows.VerticalAlignment.Top;
        }

        public string name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return name_; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { name_ = value; }
        }
    }
}
