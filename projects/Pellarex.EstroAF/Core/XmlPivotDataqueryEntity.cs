/*
 * Holds a pivot query per deployment and item as SQL text with its filter list. Filters has no
 * Column and starts null because the constructor sets nothing.
 */
using System.Collections.Generic;

namespace Pellarex.EstroAF.Core
{
    public class XmlPivotDataqueryEntity : AbstractUpdatableEntity
    {
        #region [ Properties ]

        [Column("IdDeployment")]
        public int IdDeployment { get; set; }

        [Column("Item")]
        public string Item { get; set; }

        [Column("Sql")]
        public string Sql { get; set; } 

        public List<XmlDataQueryFilterEntity> Filters { get; set; }

        #endregion

     #region [ Constructors ]

     public XmlPivotDataqueryEntity()
            : base()
        {
            
        }

        #endregion

    }
}
