using System.Collections.Generic;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Opzioni di JsonHelper. Entities (AbstractBindableEntity) always go through
    /// RestPropertyResolver; ForceRestResolver uses it for any other type too. IgnoreProperties and
    /// IncludeEntityState apply only where that resolver is used.
    /// </summary>
    public class JsonHelperOptions
    {
        public JsonHelperOptions()
        {
            IgnoreProperties = new List<JsonHelperPropertyIgnore>();
            IncludeEntityState = true;
        }

        public bool ForceRestResolver { get; set; }

        public List<JsonHelperPropertyIgnore> IgnoreProperties { get; set; }

        /// <summary>
        /// Writes the entity State, so that deleted rows of delete-tracking lists are read back as
        /// deleted. True by default.
        /// </summary>
        public bool IncludeEntityState { get; set; }
    }
}
