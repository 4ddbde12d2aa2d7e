/*
 * Holds a string and an integer row id as a DataContract parameter object derived from
 * GenericParamEntity, set either through the two-argument constructor or through the setters.
 */
#region Using Directives

using System.Runtime.Serialization;
using Pellarex.EstroAF;

#endregion

namespace Pellarex.CRM
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class LeadsDuplicatiParamEntity : GenericParamEntity
    {
        #region Property

        #region public string TabellaAnagraficheDuplicate

        [DataMember]
        public string TabellaAnagraficheDuplicate { get; set; }

        #endregion
        #region public int IdRigaLeads

        [DataMember]
        public int IdRigaLeads { get; set; }

        #endregion

        #endregion

        #region Constructors
        public LeadsDuplicatiParamEntity() : base() { }

        /// <summary>
        /// The nomeTabella argument is stored in TabellaAnagraficheDuplicate; a null or empty
        /// string is kept without complaint.
        /// </summary>
        public LeadsDuplicatiParamEntity(string nomeTabella, int idRigaLeads)
            : base()
        {
            this.TabellaAnagraficheDuplicate = nomeTabella;
            this.IdRigaLeads = idRigaLeads;
        }
        #endregion
    }
}
