/*
 * Updatable entity that maps one dashboard part row for a deployment. It holds SQL text for
 * selection, detail, default filter and filter. It also holds the names of the label, value and
 * series columns, a chart type, a format name, an enabled flag and a database source list.
 */
using System;
using System.Data.SqlClient;


namespace Pellarex.EstroAF.Core
{
    public class XmlDashboardPartsEntity : AbstractUpdatableEntity
    {

        [Column("IdDeployment")]
        public int IdDeployment { get; set; }

        [Column("Name")]
        public String Name { get; set; }

        [Column("Description")]
        public String Description { get; set; }

        [Column("SelectSql")]
        public String SelectSql { get; set; }

        [Column("LabelColumn")]
        public String LabelColumn { get; set; }

        [Column("ValueColumn")]
        public String ValueColumn { get; set; }

        [Column("SerieColumn")]
        public String SerieColumn { get; set; }



        [Column("DetailSql")]
        public String DetailSql { get; set; }

        [Column("DefaultFilterSql")]
        public String DefaultFilterSql { get; set; }

        [Column("FilterSql")]
        public String FilterSql { get; set; }

        [Column("FormatInfoName")]
        public String FormatInfoName { get; set; }

        /// <summary>
        /// ChartType is mapped as an enum type, not as text.
        /// </summary>
        [Column("ChartType")]
        public ChartType ChartType { get; set; }



        [Column("Enabled")]
        public bool Enabled { get; set; }

        /// <summary>
        /// DBSourceList is stored as a single string rather than a collection type.
        /// </summary>
        [Column("DBSourceList")]
        public String DBSourceList { get; set; }
    }
}
