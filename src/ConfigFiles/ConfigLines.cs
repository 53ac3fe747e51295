using System.Collections.Generic;
using System.IO;
using System.Linq;
using EmulationBase;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ConfigFiles
{
    /// <summary>
    /// One named block of a configuration file: its values and, under a key, a list of child
    /// blocks. Saved as indented JSON, each block as { name: { key: value, ..., key: [ blocks ] } }.
    /// </summary>
    class ConfigLines
    {
        /// <summary>
        /// Folder that a relative path given to SaveToFile is taken from.
        /// </summary>
        public static string BasePath = "";

        private readonly string name;
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public ConfigLines(string name_)
        {
            name = name_;
        }

        public void SetParameterValue(string key, object value)
        {
            values[key] = value;
        }

        public void ExpandBlocks(string key, ConfigLines block)
        {
            object blocks;
            if (!values.TryGetValue(key, out blocks) || !(blocks is List<ConfigLines>))
            {
                blocks = new List<ConfigLines>();
                values[key] = blocks;
            }
            ((List<ConfigLines>)blocks).Add(block);
        }

        public void ApplyParameters(Parameterlist parameters)
        {
            foreach (var parameter in parameters.Parameters_fromName)
            {
                SetParameterValue(parameter.Key, parameter.Value.get_asText());
            }
        }

        public void SaveToFile(string path)
        {
            File.WriteAllText(Path.Combine(BasePath, path), ToJson().ToString(Formatting.Indented));
        }

        private JObject ToJson()
        {
            var body = new JObject();
            foreach (var value in values)
            {
                var blocks = value.Value as List<ConfigLines>;
                body[value.Key] = blocks != null ? new JArray(blocks.Select(b => b.ToJson())) : JToken.FromObject(value.Value);
            }
            return new JObject { { name, body } };
        }
    }
}
