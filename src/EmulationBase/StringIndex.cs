/*
 * Parses a text file line by line into records of four strings (offset, sim id, name, event log
 * id) and answers lookups that match one field and return another. Field lines set running values
 * that carry forward, and each "RRController:" line closes a record with the last values seen.
 * Every lookup scans the records in file order, returns the first match and falls back to
 * "not_defined".
 */
using System;
using System.Collections;
using System.IO;

namespace EmulationBase
{
    /// <summary>
    /// Reads a register map file and keeps, for each register entry, its offset, simulator id,
    /// register name and event log id, so they can be looked up from one another.
    /// </summary>
    class StringIndex
    {
        /// <summary>
        /// Each element is a string[4]: [0] offset, [1] sim id, [2] name, [3] event log id.
        /// </summary>
        ArrayList entries;

        public StringIndex(string filepath)
        {
            entries = new ArrayList();
            // These are not reset after a record is added, so a record whose own field lines are
            // absent reuses the values of the record before it.
            string offset = "";
            string simPid = "";
            string eventLogId = "";

            using (StreamReader reader = new StreamReader(File.OpenRead(filepath)))
            {
                while (!reader.EndOfStream)
                {
                    string line = reader.ReadLine().Trim();

                    if (line.StartsWith("Offset="))
                    {
                        // Drops the 7-character prefix, then the last 8 characters; 20 characters
                        // after the prefix keep the first 12. Fewer than 8 makes Remove throw out
                        // of the constructor.
                        offset = line.Substring(7);
                        int offsetLength = offset.Length;
                        offset = offset.Remove(offsetLength - 8);
                    }

                    if (line.StartsWith("SimPID="))
                    {
                        simPid = line.Substring(7);
                        int simPidLength = simPid.Length;
                        simPid = simPid.Remove(simPidLength - 7);
                    }

                    if (line.StartsWith("EventLogID"))
                    {
                        // The prefix tested here has no '=', so Substring(10) keeps any character
                        // that follows it before the last 10 are cut.
                        eventLogId = line.Substring(10);
                        int eventLogIdLength = eventLogId.Length;
                        eventLogId = eventLogId.Remove(eventLogIdLength - 10);
                    }

                    if (line.StartsWith("RRController:"))
                    {
                        // Keeps the text between the 13-character prefix and the last 14
                        // characters.
                        string name = line.Substring(13);
                        int nameLength = name.Length;
                        name = name.Remove(nameLength - 14);
                        entries.Add(new string[] { offset, simPid, name, eventLogId });
                    }
                }
            }
        }

        #region funcs

        public string GetValueByKey(string key)
        {

            foreach (string[] entry in entries)
            {
                if (entry[0] == key)
                    return entry[1];
            }

            return "not_defined";
        }

        public string GetKeyByValue(string value)
        {

            foreach (string[] entry in entries)
            {
                if (entry[1] == value)
                    return entry[0];
            }

            return "not_defined";
        }

        /// <summary>
        /// Matches the offset but returns index 2, the name field.
        /// </summary>
        public string GetFilePathByKey(string key)
        {

            foreach (string[] entry in entries)
            {
                if (entry[0] == key)
                    return entry[2];
            }

            return "not_defined";
        }

        public string GetValueByFilePath(string name)
        {

            foreach (string[] entry in entries)
            {
                if (entry[2] == name)
                    return entry[1];
            }

            return "not_defined";
        }

        /// <summary>
        /// Shortens each stored register name (drops prefixes, abbreviates some words)
        /// and returns the value of the first entry whose shortened name matches.
        /// </summary>
        /// <param name="shortName"></param>
        /// <returns></returns>
        public string FindValueByNormalizedPath(string shortName)
        {

            foreach (string[] entry in entries)
            {
                // The replacements run in this order, so removing "_REG_" first can take the
                // underscore "GENSET_" needs: "GENSET_REG_FREQUENCY" becomes "GENSETFREQ", while
                // "GENSET_LOAD_FREQUENCY" becomes "LOAD_FREQ".
                string normalized = entry[2].Replace("_REG_", "");
                normalized = normalized.Replace("GENSET_", "");
                normalized = normalized.Replace("_COMPATIBILITY", "_COMPAT");
                normalized = normalized.Replace("PROFILE", "PROF");
                normalized = normalized.Replace("FREQUENCY", "FREQ");

                if (normalized == shortName)
                    return entry[1];
            }

            return "not_defined";
        }

        public string GetValueByAlias(string alias)
        {

            foreach (string[] entry in entries)
            {
                if (entry[3] == alias)
                    return entry[1];
            }

            return "not_defined";
        }

        #endregion
    }
}
