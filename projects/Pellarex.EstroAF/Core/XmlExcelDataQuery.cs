/*
 * Describes an Excel data query per deployment and item: the stored procedure name, a default
 * template and its filters. Each filter is a mapped row holding a position, field, filter type,
 * data type, operator, view name and a mandatory flag.
 */
using System.Collections.Generic;

namespace Pellarex.EstroAF.Core
{
    public class XmlExcelDataQueryEntity : AbstractUpdatableEntity
    {
        #region [ Properties ]

        [Column("IdDeployment")]
        public int IdDeployment { get; set;}

        [Column("Item")]
        public string Item { get; set; }

        [Column("StoreProcedureName")]
        public string StoreProcedureName { get; set; }

        [Column("DefaultTemplate")]
        public string DefaultTemplate { get; set; }
              
        /// <summary>
        /// Filters has no Column and the constructor leaves it null, so column mapping never fills
        /// it and it must be null-checked before use.
        /// </summary>
        public List<XmlExcelDataQueryFilterEntity> Filters { get; set; }
        
        #endregion

        #region [ Constructors ]

        public XmlExcelDataQueryEntity()
            : base()
        {
            
        }

        #endregion

    }

    /// <summary>
    /// Each filter repeats IdDeployment and Item, which match the fields of the same name on the
    /// query.
    /// </summary>
    public class XmlExcelDataQueryFilterEntity : AbstractUpdatableEntity
    {
        #region [ Properties ]

        [Column("IdDeployment")]
        public int IdDeployment { get; set; }

        [Column("Item")]
        public string Item { get; set; }

        [Column("Position")]
        public int Position { get; set; }

        [Column("FieldName")]
        public string FieldName { get; set; }

        [Column("FilterType")]
        public ExcelDataQueryFilterType FilterType { get; set; }

        [Column("DataType")]
        public DataType DataType { get; set; }

        [Column("ViewName")]
        public string ViewName { get; set; }

        [Column("Operator")]
        public Operator Operator { get; set; }

        [Column("IsMandatory")]
        public bool IsMandatory { get; set; }
        
        #endregion

        #region [ Constructors ]

        public XmlExcelDataQueryFilterEntity()
            : base()
        {

        }
        #endregion

    }
}
