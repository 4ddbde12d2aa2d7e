/*
 * Carries the searchable text for one document, keyed by IDDoc, as an updatable entity whose two
 * members are both serialized and column-mapped.
 */
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{    
    [DataContract()]
    public class DmsDocInfoFullTextEntity : AbstractUpdatableEntity
    {
        #region [ Properties ]

        [DataMember]
        [Column(Name = "IDDoc")]
        public int IDDoc { get; set; }

        [DataMember]
        [Column(Name = "FullTextSearch")]
        public string FullTextSearch { get; set; }


        #endregion

        #region [ Constructors ]

        public DmsDocInfoFullTextEntity(): base()
        {                      
        }
        #endregion

    }
}
