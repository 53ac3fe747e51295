/*
 * Unpacks a zip package into an installation folder and reads its VersionInfo.txt for three
 * values. The folder and those values are kept in static fields shared by all callers.
 * ExtractPackage must run first, because the path getters only combine the stored folder with
 * fixed file names and do not check that the files exist. Results come back as a string: empty on
 * success, a fixed message when the version file or one of its keys is missing, and the exception
 * text for any other failure.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace Packaging
{
    static class PackageLoader
    {
        /// <summary>
        /// Set at the start of ExtractPackage, so it holds the new folder even when extraction then
        /// fails.
        /// </summary>
        public static string ExtractDirectory = "";
        static string boardNumber = ""; //Board-Number
        static string softwareVersion = ""; //Software-Version
        static string hardwareVersion = ""; //Hardwareversion

        /// <summary>
        /// With delete false and files already present, ZipFile.ExtractToDirectory throws and the
        /// exception text is returned.
        /// </summary>
        public static string ExtractPackage(string path, string installationpath, bool delete)
        {
            try
            {
                ExtractDirectory = installationpath;
                if (delete && Directory.Exists(ExtractDirectory))
                    Directory.Delete(ExtractDirectory, true);
                ZipFile.ExtractToDirectory(path, ExtractDirectory);
                string versionFile = Path.Combine(ExtractDirectory, "VersionInfo.txt");
                if (!File.Exists(versionFile))
                    return "Eine Neue Firmware für das Gerät wurde nicht gefunden.";
                string line = "";
                // Reset only after the version file is found, so the early return for a missing
                // file leaves values from an earlier package in place.
                boardNumber = softwareVersion = hardwareVersion = "";
                var reader = new StreamReader(File.OpenRead(versionFile));
                while (!reader.EndOfStream)
                {
                    line = reader.ReadLine().Trim();
                    // Only lines of exactly two space-separated words count, such as "Board-Number
                    // 7". A line with three words is ignored, and a repeated key keeps its last
                    // value.
                    string[] word = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (word.Count() == 2)
                    {
                        if (word[0] == "Board-Number")
                            boardNumber = word[1];
                        if (word[0] == "Software-Version")
                            softwareVersion = word[1];
                        if (word[0] == "Hardwareversion")
                            hardwareVersion = word[1];
                    }
                }
                reader.Close();
                // Stops with a message unless all three keys were found in this package.
                if (boardNumber == "" || softwareVersion == "" || hardwareVersion == "")
                    return "Eine Neue Firmware für das Gerät wurde nicht gefunden.";

            }
            catch (Exception e)
            {
                // Catches every failure, including a bad zip or an I/O error, and returns the full
                // exception text instead of throwing.
                return e.ToString();
            }
            return "";
        }

        public static string GetExtractDirectory()
        {
            return ExtractDirectory;
        }

        public static string GetConfigFilePath()
        {
            return Path.Combine(ExtractDirectory, "config.xml");
        }

        public static string GetFirmwareFilePath()
        {
            return Path.Combine(ExtractDirectory, "EM800XT_FW.bin");
        }

        public static string GetScriptFilePath()
        {
            return Path.Combine(ExtractDirectory, "ericsson.script");
        }

        public static string GetPressureSensorFirmwareFilePath()
        {
            return Path.Combine(ExtractDirectory, "PressureSensor_Firmware.bin");
        }

        public static string GetTouchSensorFirmwareFilePath()
        {
            return Path.Combine(ExtractDirectory, "TouchSensor_Firmware.bin");
        }

        /// <summary>
        /// The value from the last version file read, empty when that file lacked it.
        /// </summary>
        public static string GetBoardNumber()
        {
            return boardNumber;
        }

        public static string GetSoftwareVersion()
        {
            return softwareVersion;
        }

        public static string GetHardwareVersion()
        {
            return hardwareVersion;
        }
    }
}
