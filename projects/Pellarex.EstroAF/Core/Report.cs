/*
 * Names a report, gives its description and marks whether it is the default report.
 */
namespace Pellarex.EstroAF.Core
{
    using System;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class Report
    {
        /// <summary>
        /// The only constructor, so every report in code is created with all three values set.
        /// </summary>
        public Report(string name, bool isDefault, string description)
        {
            this.Name = name;
            this.IsDefault = isDefault;
            this.Description = description;
        }

        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// The DefaultReport properties pick the first report with this flag, so if several are set
        /// only the first in the list counts.
        /// </summary>
        [DataMember]
        public Boolean IsDefault { get; set; }

        [DataMember]
        public string Description { get; set; }
    }
}
