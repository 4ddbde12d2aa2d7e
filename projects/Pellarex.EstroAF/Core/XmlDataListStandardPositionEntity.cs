/*
 * Maps one stored list position: for a deployment, an item and a named list, it keeps an integer
 * Position, with columns named as the properties and no data contract.
 */
namespace Pellarex.EstroAF.Core
{
    public class XmlDataListStandardPositionEntity : AbstractUpdatableEntity
    {
        [Column("IdDeployment")]
        public int IdDeployment { get; set; }
            
        [Column("ItemName")]
        public string ItemName { get; set; }
            
        [Column("ListName")]
        public string ListName { get; set; }
            
        [Column("Position")]
        public int Position { get; set; }        
        
        #region [ Constructors ]

        public XmlDataListStandardPositionEntity()
            : base()
        {

        }

        #endregion

    }

}
