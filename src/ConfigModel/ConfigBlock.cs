using System.Collections.Generic;

namespace ConfigModel
{
    /// <summary>
    /// A category of the equipment form: its type names (Rows) and the label that prefixes the
    /// default names of its entries.
    /// </summary>
    class ConfigBlock
    {
        public List<string> Rows;
        public string Label;

        public ConfigBlock(List<string> rows, string label)
        {
            Rows = rows;
            Label = label;
        }
    }
}
