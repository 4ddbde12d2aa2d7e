/*
 * Holds one JSON property and its name, with a flag recording whether that property is included.
 */
using Newtonsoft.Json.Linq;

namespace Pellarex.EstroAF.Core
{
    internal class PropInfoInclusion
    {
        public bool Included { get; set; }

        public JProperty Prop { get; set; }

        public string PropName { get; set; }
    }
}
