using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// A saved Excel query: the view, its filters, templates, export templates and format
    /// conditions, plus an optional linked card.
    /// </summary>
    public class ExcelDataQueryConfig : ITemplateConfig
    {
        public ExcelDataQueryConfig()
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
        /// FileModifiedDate and Sql carry no DataMember attribute, unlike the other settings.
        /// </summary>
        public DateTime FileModifiedDate { get; set; }

        [DataMember]
        public List<ExcelDataQueryFilter> Filters { get; set; }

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
        public List<UserFormatCondition> FormatConditions { get; set; }

        [DataMember]
        public string LinkedCard { get; set; }   

        [DataMember]
        public string CardLinkValue { get; set; }

        [DataMember]
        public string DefaultTemplateSelected { get; set; }

        /// <summary>
        /// Copies only ViewName, Sql and IsFromCatalog. ItemName, the lists, the flags and the link
        /// fields stay at their defaults in the copy.
        /// </summary>
        public object Clone()
        {
            return new ExcelDataQueryConfig() { ViewName = this.ViewName, Sql = this.Sql, IsFromCatalog = this.IsFromCatalog };
        }

    }

    /// <summary>
    /// A filter on one column of a query. IsMandatory is false unless set.
    /// </summary>
    public class ExcelDataQueryFilter
    {
        public string ColumnName { get; set; }

        public ExcelDataQueryFilterType Type { get; set; }

        public DataType DataType { get; set; }

        /// <summary>
        /// Proprietà che indica su quale query derivata applicare il filtro.
        /// </summary>
        public string ViewName { get; set; }
        /// <summary>
        /// Proprietà che indica se il campo del filtro deve essere valorizzato obbligatoriamente
        /// </summary>
        public bool IsMandatory { get; set; } = false;
    }
}
