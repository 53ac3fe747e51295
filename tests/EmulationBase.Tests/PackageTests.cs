/*
 * Builds a small zip package in a fresh temp folder, extracts it with PackageLoader and checks the
 * result. ExtractPackage returns an empty string on success and a message otherwise. The board
 * number, versions and config path then come from parameterless static getters, so they must be
 * called after an extraction and reflect the last one.
 */
using System.IO;
using System.IO.Compression;
using Packaging;
using Xunit;

namespace EmulationBase.Tests
{
    public class PackageTests
    {
        static string MakePackage(string folder, string versionInfo)
        {
            var content = Path.Combine(folder, "content");
            Directory.CreateDirectory(content);
            File.WriteAllText(Path.Combine(content, "config.xml"), "<config/>");
            if (versionInfo != null)
                File.WriteAllText(Path.Combine(content, "VersionInfo.txt"), versionInfo);
            // The zip goes next to the content folder, not inside it, so CreateFromDirectory does
            // not pack the file it is writing.
            var zip = Path.Combine(folder, "package.BFR");
            ZipFile.CreateFromDirectory(content, zip);
            return zip;
        }

        [Fact]
        public void ExtractsAPackageAndReadsItsVersionInfo()
        {
            var folder = Directory.CreateTempSubdirectory().FullName;
            // Each line begins with a name followed by its value, so "Board-Number 4711" gives
            // "4711"; the Comment line is never checked.
            var zip = MakePackage(folder, "Board-Number 4711\r\nSoftware-Version 2.1\r\nHardwareversion B\r\nComment two words here\r\n");
            var target = Path.Combine(folder, "extracted");

            Assert.Equal("", PackageLoader.ExtractPackage(zip, target, true));
            Assert.Equal("4711", PackageLoader.GetBoardNumber());
            Assert.Equal("2.1", PackageLoader.GetSoftwareVersion());
            Assert.Equal("B", PackageLoader.GetHardwareVersion());
            Assert.True(File.Exists(PackageLoader.GetConfigFilePath()));

            // extracting again into the same folder works only because delete is set
            Assert.Equal("", PackageLoader.ExtractPackage(zip, target, true));
        }

        [Fact]
        public void APackageWithoutVersionInfoIsNotFound()
        {
            var folder = Directory.CreateTempSubdirectory().FullName;
            var zip = MakePackage(folder, null);

            Assert.Equal("Eine Neue Firmware für das Gerät wurde nicht gefunden.", PackageLoader.ExtractPackage(zip, Path.Combine(folder, "extracted"), true));
        }
    }
}
