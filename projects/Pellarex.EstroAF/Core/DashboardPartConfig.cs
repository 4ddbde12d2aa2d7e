/*
 * Describes dashboard parts. DashboardPartConfig holds one part's chart settings, SQL texts,
 * column definitions and flags; DashboardPartFilterConfig pairs a part ID with a filter ID and its
 * SQL; DashboardPartEnabled pairs a part ID with an on/off flag. Only the part's Name carries any
 * logic, and every other member is a plain property.
 */
using System;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    public class DashboardPartConfig
    {
        [DataMember]
        [Column(Name = "IDPart")]
        public int IDPart { get; set; }

        /// <summary>
        /// Name returns the stored mName only for parts included in the personal area. For any
        /// other part it builds a fixed name from the ID, so IDPart 12 gives "Std12"; the stored
        /// name is ignored, though the setter still keeps it.
        /// </summary>
        [DataMember]
        private string mName;
        public string Name
        { 
            get
            {
                if (!this.IncludedInPersonalArea)
                {
                    return "Std" + this.IDPart.ToString(); //anche in caso di nessuna parte viene restituita almeno una stringa
                }
                else
                {
                    return mName;
                }
            }
            set
            {
                mName = value;
            }
        }

        [DataMember]
        [Column(Name="Description")]
        public string Description { get; set; }

        [DataMember]
        [Column(Name="FormatInfoName")]
        public string FormatInfoName { get; set; }

        [DataMember]
        [Column(Name="ChartType")]
        public ChartType ChartType { get; set; }

        [DataMember]
        public Boolean IsDetailEnabled { get; set; }

        [DataMember]
        public Boolean IsFilterEnabled { get; set; }

        /// <summary>
        /// The seven column-tagged properties from here down to FilterSql have no data-member
        /// attribute, unlike most of the class.
        /// </summary>
        [Column(Name="LabelColumn")]
        public string LabelColumn { get; set; }

        [Column(Name = "ValueColumn")]
        public string ValueColumn { get; set; }

        [Column(Name = "SerieColumn")]
        public string SerieColumn { get; set; }

        [Column(Name="SelectSql")]
        public string SelectSql { get; set; }

        [Column(Name="DetailSql")]
        public string DetailSql { get; set; }

        [Column(Name="DefaultFilterSql")]
        public string DefaultFilterSql { get; set; }

        [Column(Name="FilterSql")]
        public string FilterSql { get; set; }

        [DataMember]
        public Boolean IncludedInPersonalArea { get; set; }

        [DataMember]
        [Column(Name="Enabled")]
        public bool Enabled { get; set; }

        [DataMember]
        [Column(Name="ColumnDefinitions")]
        public string ColumnDefinitions { get; set; }

        [DataMember]
        [Column(Name="DetailColumnDefinitions")]
        public string DetailColumnDefinitions { get; set; }

        [DataMember]
        public bool ChoosedBySuperUser { get; set; }

        [DataMember]
        [Column("DetailLinkedCard")]
        public string DetailLinkedCard { get; set; }

        [DataMember]
        [Column("DetailLinkValue")]
        public string DetailLinkValue { get; set; }

        [DataMember]
        public bool IsCustom { get; set; }
    }

    public class DashboardPartFilterConfig
    {
        [Column(Name="IDPart")]
        public string IDPart { get; set; }

        [Column(Name = "IDFilter")]
        public string IDFilter { get; set; }

        [Column(Name = "FilterSql")]
        public string FilterSql { get; set; }
    }

    /// <summary>
    /// Carries only a part ID and its enabled flag, the same pair that DashboardPartConfig holds in
    /// IDPart and Enabled.
    /// </summary>
    public class DashboardPartEnabled
    {
        [Column(Name="IDPart")]
        public int IDPart { get; set; }

        [Column(Name="Enabled")]
        public bool Enabled { get; set; }
    }

}
