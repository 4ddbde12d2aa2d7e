using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// A saved pivot query: the view, SQL, source table, filters, templates and default layout.
    /// </summary>
    public class PivotDataQueryConfig : ITemplateConfig
    {
        public PivotDataQueryConfig()
        {

        }

        [Column("Item"), DataMember]
        public string ItemName { get; set; }

        [DataMember]
        public string ViewName { get; set; }

        /// <summary>
        /// Per evitare tempistiche alte, questa proprietà serve da salvare nella configurazione, per capire se deve ricaricare le query dalle viste del catalogo
        /// </summary>
        [DataMember]
        public bool IsFromCatalog { get; set; }

        /// <summary>
        /// Query SQL
        /// </summary>
        public string Sql { get; set; }

        /// <summary>
        /// Proprietà con cui viene definito il Database Column da utilizzare durante la configurazione di una pivot (es.: FROM [EstroSDP].[SCO].[SCO_PAZIENTI])
        /// </summary>
        public string TableName { get; set; }

        [DataMember]
        public List<DataQueryFilter> Filters { get; set; }

        [DataMember]
        public List<TemplateEntity> Templates { get; set; }

        /// <summary>
        /// Proprietà con cui si indica se la query ha dei template di default e permette il filtraggio fra quelli di default e quello custom
        /// </summary>
        [DataMember]
        public bool HasTemplate { get; set; }

        [DataMember]
        public List<ExportExcelTemplate> ExportExcelTemplates { get; set; }

        [DataMember]
        public PivotDataQuerySetting DefaultSetting { get; set; }


        /// <summary>
        /// Copies ViewName, Sql, TableName, IsFromCatalog and DefaultSetting. DefaultSetting is
        /// assigned, not cloned, and ItemName, the lists and HasTemplate stay at their defaults.
        /// </summary>
        public object Clone()
        {
            return new PivotDataQueryConfig() { ViewName = this.ViewName, Sql = this.Sql, TableName = this.TableName, IsFromCatalog = this.IsFromCatalog, DefaultSetting = this.DefaultSetting };
        }

    }
}
