/*
 * Writes a small index file and checks that StringIndex finds entries in either direction by
 * offset key, value, path and alias.
 */
using System.IO;
using Xunit;

namespace EmulationBase.Tests
{
    public class StringIndexTests
    {
        [Fact]
        public void FindsEntriesByKeyValuePathAndAlias()
        {
            // Each value is followed by as many characters as the reader drops from its line.
            var file = Path.GetTempFileName();
            File.WriteAllLines(file, new[]
            {
                "Offset=0x0010########",
                "SimPID=4711#######",
                "EventLogID17##########",
                "RRController:NOMINAL_FREQUENCY##############",
                "Offset=0x0020########",
                "SimPID=4712#######",
                "RRController:LOAD_PROFILE##############",
            });
            // As the assertions expect, the lines after each Offset line belong to that entry, so
            // alias "17" and path "NOMINAL_FREQUENCY" both lead to 4711, and the "RRController:"
            // prefix is dropped from the path.
            var index = new StringIndex(file);

            Assert.Equal("4711", index.GetValueByKey("0x0010"));
            Assert.Equal("0x0020", index.GetKeyByValue("4712"));
            Assert.Equal("LOAD_PROFILE", index.GetFilePathByKey("0x0020"));
            Assert.Equal("4711", index.GetValueByFilePath("NOMINAL_FREQUENCY"));
            Assert.Equal("4711", index.GetValueByAlias("17"));
            // A key with no entry gives "not_defined" rather than null.
            Assert.Equal("not_defined", index.GetValueByKey("0x0030"));
        }
    }
}
