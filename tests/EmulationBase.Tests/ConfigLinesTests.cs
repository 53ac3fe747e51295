/*
 * Builds a two-level ConfigLines tree in memory, saves it through SaveToFile into a temporary
 * folder, then parses the file back to check that values keep their types, lists keep their order
 * and nested blocks nest.
 */
using System.IO;
using ConfigFiles;
using Newtonsoft.Json.Linq;
using Xunit;

namespace EmulationBase.Tests
{
    public class ConfigLinesTests
    {
        [Fact]
        public void SavesBlocksWithTheirValuesAndReferences()
        {
            var root = new ConfigLines("jsons");
            root.SetParameterValue("FreeSegmenting", true);
            // Devices are added as 2 and then 1, so channels[1] below must be device 1, which
            // proves the saved list keeps insertion order.
            foreach (var device in new[] { 2, 1 })
            {
                var channel = new ConfigLines("Channel");
                channel.SetParameterValue("WriteIfNotExist", "chan" + device);
                channel.SetParameterValue("FCLocation", device);
                var reference = new ConfigLines("ChannelReference");
                reference.SetParameterValue("WriteIfNotExist", "fc" + device);
                channel.ExpandBlocks("FieldController", reference);
                root.ExpandBlocks("jsoncommand", channel);
            }
            // BasePath is static, so this temporary folder stays set for every later SaveToFile in
            // the same process.
            ConfigLines.BasePath = Directory.CreateTempSubdirectory().FullName;
            root.SaveToFile("equipment.json");

            var saved = JObject.Parse(File.ReadAllText(Path.Combine(ConfigLines.BasePath, "equipment.json")))["jsons"];
            Assert.True((bool)saved["FreeSegmenting"]);
            var channels = (JArray)saved["jsoncommand"];
            Assert.Equal(2, channels.Count);
            Assert.Equal("chan1", (string)channels[1]["Channel"]["WriteIfNotExist"]);
            Assert.Equal(1, (int)channels[1]["Channel"]["FCLocation"]);
            // FieldController is a one-item array because ExpandBlocks created a list for that
            // key, and each block inside it saves as an object keyed by its own name.
            Assert.Equal("fc1", (string)channels[1]["Channel"]["FieldController"][0]["ChannelReference"]["WriteIfNotExist"]);
        }
    }
}
