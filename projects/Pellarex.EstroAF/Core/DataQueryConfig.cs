/*
 * Holds the configuration of one data query. It covers view and table names, a primary key, SQL
 * text for the main query, its detail and its ordering, card link values, document data, up to
 * five total columns, filters, templates, Excel export templates and format conditions. Through
 * the grid definition, template and format condition configuration interfaces, the same object
 * supplies user grid settings, template lists and formatting rules. Clone returns a partial copy
 * of the query definition.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core 
{
    public class DataQueryConfig : IUserGridDefinitionConfig, ITemplateConfig, IUserFormatConditionConfig
    {
        #region Properties

        /// <summary>
        /// Mapped to the Item column, not to a column named after the property.
        /// </summary>
        [DataMember]        
        [Column("Item")]
        public string ItemName
        {
            get;
            set;
        }

        [DataMember]        
        public string ViewName
        {
            get;
            set;
        }

        [DataMember]        
        public string PrimaryKey
        {
            get;
            set;
        }

        [DataMember]        
        public string CardLinkValue
        {
            get;
            set;
        }

        [DataMember]        
        public string LinkedCard
        {
            get;
            set;
        }

        [DataMember]        
        public bool HasDetail
        {
            get;
            set;
        }

        [DataMember]        
        public bool IsFromCatalog
        {
            get;
            set;
        }

        [DataMember]        
        public string DocumentKey
        {
            get;
            set;
        }

        [DataMember]        
        public string DocumentType
        {
            get;
            set;
        }

        /// <summary>
        /// Sql, SqlDetail, SqlOrderBy, FileModifiedDate, TableName and the five ColumnTotal
        /// properties carry no DataMember attribute, unlike the properties around them.
        /// </summary>
        public string Sql
        {
            get;
            set;
        }

        public string SqlDetail
        {
            get;
            set;
        }

        public string SqlOrderBy
        {
            get;
            set;
        }

        [DataMember]        
        public List<string> SqlDetailParameters
        {
            get;
            set;
        }

        public DateTime FileModifiedDate
        {
            get;
            set;
        }

        public string TableName
        {
            get;
            set;
        }

        [DataMember]
        public UserGridDefinitions UserGridDefinitions
        {
            get;
            set;
        }

        /// <summary>
        /// Five fixed string slots, ColumnTotal1 through ColumnTotal5, each null until assigned.
        /// </summary>
        public string ColumnTotal1
        {
            get;
            set;
        }

        public string ColumnTotal2
        {
            get;
            set;
        }

        public string ColumnTotal3
        {
            get;
            set;
        }

        public string ColumnTotal4
        {
            get;
            set;
        }

        public string ColumnTotal5
        {
            get;
            set;
        }

        [DataMember]
        public List<DataQueryFilter> Filters { get; set; }

        [DataMember]
        public List<TemplateEntity> Templates
        {
            get;
            set;
        }

        [DataMember]
        public bool HasTemplate { get; set; }

        [DataMember]
        public List<ExportExcelTemplate> ExportExcelTemplates
        {
            get;
            set;
        }

        [DataMember]
        public List<UserFormatCondition> FormatConditions
        {
            get;
            set;
        }

        [DataMember]
        public string DefaultTemplateSelected { get; set; }
        #endregion


        #region Constructor

        /// <summary>
        /// Sets nothing, so SqlDetailParameters, Filters, Templates, ExportExcelTemplates,
        /// FormatConditions and UserGridDefinitions all start as null and must be assigned before
        /// use.
        /// </summary>
        public DataQueryConfig()
        {

        }

        #endregion

        #region IClonable members

        /// <summary>
        /// Copies nine properties: ViewName, PrimaryKey, CardLinkValue, LinkedCard, HasDetail, Sql,
        /// SqlDetail, TableName and IsFromCatalog. ItemName, DocumentKey, DocumentType, SqlOrderBy,
        /// FileModifiedDate, the totals, every list, UserGridDefinitions, HasTemplate and
        /// DefaultTemplateSelected stay at their defaults in the copy. The clone therefore shares
        /// no list with the source.
        /// </summary>
        public object Clone()
        {
            return new DataQueryConfig
            {
                ViewName = this.ViewName,
                PrimaryKey = this.PrimaryKey,
                CardLinkValue = this.CardLinkValue,
                LinkedCard = this.LinkedCard,
                HasDetail = this.HasDetail,
                Sql = this.Sql,
                SqlDetail = this.SqlDetail,
                TableName = this.TableName,
                IsFromCatalog = this.IsFromCatalog
            };
        }

        #endregion
    }
    
    
    /// <summary>
    /// Names one Excel export template; under the data contract only Name is serialized, because
    /// FileLocation has no DataMember attribute.
    /// </summary>
    [DataContract]
    public class ExportExcelTemplate
    {
        public string FileLocation
        {
            get; set;
        }
        [DataMember]
        public string Name
        {
            get; set;
        }
    }



    /// <summary>
    /// Describes one filter on a query column: the column and view names, the filter type, the data
    /// type, the comparison operator and an IsMandatory flag, with no serialization attributes.
    /// </summary>
    public class DataQueryFilter
    { 
        
        public string ColumnName { get; set; }
        public DataQueryFilterType Type { get; set; }
        public DataType DataType { get; set; }

        public string ViewName { get; set; }
        public Operator Operator { get; set; }
        public bool IsMandatory { get; set; }
    }


}
