/*
 * Builds a settings object through a factory found by reflection in an installed assembly, fills
 * it from a Node's numbered parameters, and saves it to a file. The public steps share static
 * state and must run in order: LoadSettingsMethod, init_Settings, init_Database, init_Coderfile,
 * then saveNodeAsWSET. The coder file is parsed into a map from numeric key to a settings path and
 * a value type, and the paths come from StringIndex lookups. Each public step catches its own
 * failures and returns an error message, or "" on success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace EmulationBase
{
  public static class SettingsCreator
  {

    /// <summary>
    /// Set by LoadSettingsMethod. If GetMethod finds no match it stays null, and init_Settings then
    /// fails inside its try.
    /// </summary>
    private static MethodInfo createSettingsMethod;
    /// <summary>
    /// Created by init_Settings. It is the target of every reflective set and save call.
    /// </summary>
    private static object settings;
    /// <summary>
    /// Set by init_Database. init_Coderfile needs it to turn keys into path segments.
    /// </summary>
    private static StringIndex stringIndex;
    /// <summary>
    /// Maps a key string to { path, value type }. It is replaced with a new map on each
    /// init_Coderfile call.
    /// </summary>
    private static Dictionary<string, string[]> coderEntries;

    public static string LoadSettingsMethod()
    {
      // A null assembly makes GetType throw inside the try below, so the failure is reported as a
      // message.
      var assembly = LoadInstalledAssembly(ResourceStrings.StringTable.enDajrhNLN(24076));

      Type type;

      try
      {
        type = assembly.GetType(ResourceStrings.StringTable.enDajrhNLN(24100));

        createSettingsMethod = type.GetMethod(ResourceStrings.StringTable.enDajrhNLN(24154), new Type[] { typeof(string), typeof(string), typeof(string[]) });
      }
      catch
      {
        return ResourceStrings.StringTable.enDajrhNLN(24186);
      }
      return "";
    }

    public static string init_Settings(string sidSpecification, string sidFilePath, string[] settingsGroupNames)
    {
      try
      {
        // Calls the factory statically (null target) with the three arguments in the order matched
        // by GetMethod.
        settings = createSettingsMethod.Invoke(null, new object[] { sidSpecification, sidFilePath, settingsGroupNames });
      }
      catch
      {
        return ResourceStrings.StringTable.enDajrhNLN(24330);
      }
      return "";
    }

    public static string init_Database(string databasename)
    {
      try
      {
        stringIndex = new StringIndex(databasename);
      }
      catch
      {
        return ResourceStrings.StringTable.enDajrhNLN(24416) + databasename + ResourceStrings.StringTable.enDajrhNLN(19996);
      }
      return "";
    }

    public static string init_Coderfile(string coderfilename)
    {
      try
      {
        // The map is reassigned before reading, so a failed load leaves only the entries parsed so
        // far.
        coderEntries = new Dictionary<string, string[]>();

        using (System.IO.StreamReader reader = new System.IO.StreamReader(System.IO.File.OpenRead(coderfilename)))
        {
          while (!reader.EndOfStream)
          {
            string l = reader.ReadLine().Trim();
            // Only trimmed lines that start with one marker and contain another are treated as
            // entries.
            if (l.StartsWith(ResourceStrings.StringTable.enDajrhNLN(24472)) && l.IndexOf(ResourceStrings.StringTable.enDajrhNLN(24488)) >= 0)
            {

              string key = GetAttribute(l, ResourceStrings.StringTable.enDajrhNLN(24504));
              string valueType = GetAttribute(l, ResourceStrings.StringTable.enDajrhNLN(24514));

              string path = "";
              string countText;
              // The count attribute is optional. A non-numeric count parses to 0, so no parent
              // segments are added.
              if ((countText = GetAttribute(l, ResourceStrings.StringTable.enDajrhNLN(24526))) != null)
              {
                // Parent attributes are numbered from 1 to count. For example, a count of 2
                // prepends the paths of parents 1 and 2, each followed by the joining separator.
                for (int j = ParseIntOrDefault(countText, 0), i = 1; i <= j; i++)
                {
                  string parentKey = ExtractValue(l, ResourceStrings.StringTable.enDajrhNLN(24544) + i.ToString(), ResourceStrings.StringTable.enDajrhNLN(24562));
                  // ReplaceSeparator runs before the separator is appended, so that separator
                  // appears only between segments and never inside a looked-up path.
                  path += ReplaceSeparator(CleanText(stringIndex.GetFilePathByKey(parentKey))) + ResourceStrings.StringTable.enDajrhNLN(24064);
                }
              }

              path += key + ResourceStrings.StringTable.enDajrhNLN(20812) + ReplaceSeparator(CleanText(stringIndex.GetFilePathByKey(key)));

              // A duplicate key makes Add throw. The whole load is then reported as failed.
              coderEntries.Add(key, new string[] { path, valueType });

            }
          }
        }
      }
      catch
      {
        return ResourceStrings.StringTable.enDajrhNLN(24572) + coderfilename + ResourceStrings.StringTable.enDajrhNLN(19996);
      }
      return "";
    }

    private static string SetValue(int index, string value)
    {
      string[] s;

      // Keys are matched in decimal form, so a parameter written as a hex number still finds the
      // entry stored under its decimal value.
      if (coderEntries.TryGetValue(index.ToString(), out s))
      {
        try
        {
          string valueType = s[1];
          if (valueType == ResourceStrings.StringTable.enDajrhNLN(24632))
          {
            // Only the float branch parses culture-invariantly.
            InvokeMethod(settings, ResourceStrings.StringTable.enDajrhNLN(24738), new object[] { s[0], float.Parse(value, System.Globalization.CultureInfo.InvariantCulture) });
          }
          else if (valueType == ResourceStrings.StringTable.enDajrhNLN(24652))
          {
            InvokeMethod(settings, ResourceStrings.StringTable.enDajrhNLN(24738), new object[] { s[0], int.Parse(value) });
          }
          else if (valueType == ResourceStrings.StringTable.enDajrhNLN(24674))
          {
            InvokeMethod(settings, ResourceStrings.StringTable.enDajrhNLN(24738), new object[] { s[0], int.Parse(value) });
          }
          else if (valueType == ResourceStrings.StringTable.enDajrhNLN(24706))
          {
            // The text is upper-cased before comparison, so these two words match in any case and
            // are mapped to numeric text before int.Parse.
            if (value.ToUpper() == ResourceStrings.StringTable.enDajrhNLN(24758))
            {
              value = ResourceStrings.StringTable.enDajrhNLN(18896);
            }
            else if (value.ToUpper() == ResourceStrings.StringTable.enDajrhNLN(24770))
            {
              value = ResourceStrings.StringTable.enDajrhNLN(18890);
            }
            InvokeMethod(settings, ResourceStrings.StringTable.enDajrhNLN(24738), new object[] { s[0], int.Parse(value) });
          }
        }
        catch
        {
          return ResourceStrings.StringTable.enDajrhNLN(24784) + s[0] + ResourceStrings.StringTable.enDajrhNLN(24822) + value + ResourceStrings.StringTable.enDajrhNLN(19996);
        }
        return "";
      }
      // An unknown index is reported. A known index with an unrecognised value type does nothing
      // and returns "".
      return ResourceStrings.StringTable.enDajrhNLN(24858) + index.ToString();
    }

    private static string SaveToFile(string filename)
    {
      try
      {
        InvokeMethod(settings, ResourceStrings.StringTable.enDajrhNLN(24890), new object[] { filename });
      }
      catch
      {
        return ResourceStrings.StringTable.enDajrhNLN(24914) + filename;
      }
      return "";
    }

    public static string saveNodeAsWSET(Node nd, string targetfilename)
    {
      foreach (var ps in nd.Parameters.Parameters_fromName)
      {
        // The space-split drops empty entries, so a name of only spaces yields no parts and is
        // skipped.
        string[] parts = ps.Key.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Count() > 0)
        {
          bool isNumber = false;
          // The first token must be an integer, in decimal or hex-prefixed form. For example, "12
          // Speed" gives index 12, and a name like "Speed" is ignored.
          int index = ParseInt(parts[0], ref isNumber);

          if (isNumber)
          {
            // The message returned by SetValue is discarded. A bad value does not stop the save,
            // and only the save result is returned.
            SetValue(index, ps.Value.get_asText());
          }
        }

      }

      return SaveToFile(targetfilename);
    }


    private static System.Reflection.Assembly LoadInstalledAssembly(string assemblyName)
    {
      try
      {
        // The path is built from Program Files, or its x86 folder on a 64-bit OS, plus two folder
        // names and the file name. Any failure, including a missing file, yields null.
        var name = System.Reflection.AssemblyName.GetAssemblyName(System.IO.Path.Combine(Environment.GetFolderPath(Environment.Is64BitOperatingSystem ? Environment.SpecialFolder.ProgramFilesX86 : Environment.SpecialFolder.ProgramFiles), ResourceStrings.StringTable.enDajrhNLN(24948), ResourceStrings.StringTable.enDajrhNLN(24968), assemblyName + ResourceStrings.StringTable.enDajrhNLN(24986)));
        return System.Reflection.Assembly.Load(name);
      }
      catch
      {
        return null;
      }
    }

    private static object InvokeMember(Type type, string methodName, object target, params object[] args)
    {
      // The method is resolved by name on the given type, with the argument values passed to the
      // default binder.
      return type.InvokeMember(methodName, BindingFlags.InvokeMethod, null, target, args);
    }

    private static object InvokeMethod(object target, string methodName, params object[] args)
    {
      return InvokeMember(target.GetType(), methodName, target, args);
    }

    private static string GetAttribute(string line, string attributeName)
    {
      // The regex is the attribute name wrapped in a fixed prefix and suffix. Group 1 holds the
      // trimmed value, and null means the attribute is absent.
      var regex = new System.Text.RegularExpressions.Regex(ResourceStrings.StringTable.enDajrhNLN(24998) + attributeName + ResourceStrings.StringTable.enDajrhNLN(25008));
      var match = regex.Match(line);
      if (match.Success)
      {
        return match.Groups[1].Value.Trim();
      }
      return null;
    }

    private static string ExtractValue(string line, string attributeName, string prefix)
    {
      string result;
      var regex = new System.Text.RegularExpressions.Regex(ResourceStrings.StringTable.enDajrhNLN(25042) + attributeName + ResourceStrings.StringTable.enDajrhNLN(25062));
      if (regex.IsMatch(line))
      {
        // The matched text is rewritten with a replacement pattern. The given prefix is then
        // stripped only when it is non-empty and actually present.
        result = regex.Replace(line, ResourceStrings.StringTable.enDajrhNLN(142));
        if (prefix != "" && result.StartsWith(prefix))
        {
          result = result.Substring(prefix.Length);
        }
      }
      else
      {
        result = null;
      }
      return result;
    }

    /// <summary>
    /// Returns defaultValue whenever ParseInt reports failure. For example, "abc" with default 0
    /// gives 0.
    /// </summary>
    private static int ParseIntOrDefault(string text, int defaultValue)
    {
      bool ok = true;
      int value = ParseInt(text, ref ok);
      if (!ok)
      {
        return defaultValue;
      }
      return value;
    }

    private static int ParseInt(string text, ref bool ok)
    {
      ok = true;
      try
      {
        // A string is appended before the first two characters are compared with the hex prefix.
        // On a match, the remainder is parsed as hexadecimal, and otherwise the text is parsed as
        // decimal.
        if ((text + ResourceStrings.StringTable.enDajrhNLN(21106)).Substring(0, 2) == ResourceStrings.StringTable.enDajrhNLN(25098))
        {
          return int.Parse(text.Remove(0, 2), System.Globalization.NumberStyles.HexNumber);
        }
        else
        {
          return int.Parse(text);
        }
      }
      catch (Exception)
      {
        // Any parse exception is turned into ok = false and a result of 0, so callers must check
        // ok and not the value.
        ok = false;
        return 0;
      }
    }

    private static string CleanText(string text)
    {
      text = text.Replace(ResourceStrings.StringTable.enDajrhNLN(25106), "");
      text = text.Replace(ResourceStrings.StringTable.enDajrhNLN(25134), "");
      // Two substrings are removed, and a third is turned into the same text that joins the key to
      // its path.
      text = text.Replace(ResourceStrings.StringTable.enDajrhNLN(25160), ResourceStrings.StringTable.enDajrhNLN(20812));
      return text;
    }

    private static string ReplaceSeparator(string text)
    {
      text = text.Replace(ResourceStrings.StringTable.enDajrhNLN(24064), ResourceStrings.StringTable.enDajrhNLN(25184));
      return text;
    }
  }
}
