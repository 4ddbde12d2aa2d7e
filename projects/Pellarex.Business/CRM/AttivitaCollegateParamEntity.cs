/*
 * Bundles two enum-and-id pairs and a boolean flag as a DataContract parameter object derived from
 * GenericParamEntity. No member computes anything: values go in through the constructor or the
 * setters and come out through the getters unchanged.
 */
#region Using Directives

using System.Runtime.Serialization;
using Pellarex.EstroAF;

using Pellarex.Enum;

#endregion

namespace Pellarex.CRM
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class AttivitaCollegateParamEntity : GenericParamEntity
    {
        #region Property

        #region public TipoAnagraficaClienteFornitoreLeads TipoAnagrafica

        [DataMember]
        public TipoAnagraficaClienteFornitoreLeads TipoAnagrafica { get; set; }

        #endregion
        #region public int IdAnagrafica

        [DataMember]
        public int IdAnagrafica { get; set; }

        #endregion
        #region public TipologiaDocumento TipoDocumento

        [DataMember]
        public TipologiaDocumento TipoDocumento { get; set; }

        #endregion
        #region public int IdDocumento

        [DataMember]
        public int IdDocumento { get; set; }

        #endregion
        #region public bool CancellazioneAbilitata

        [DataMember]
        public bool CancellazioneAbilitata { get; set; }

        #endregion

        #endregion

        #region Constructors
        /// <summary>
        /// After this constructor both enum properties hold the value 0, which need not match a
        /// named member, both ids are 0 and CancellazioneAbilitata is false until assigned.
        /// </summary>
        public AttivitaCollegateParamEntity() : base() { }

        /// <summary>
        /// Copies the five arguments one to one; nothing checks that an id is positive or that an
        /// enum value is defined.
        /// </summary>
        public AttivitaCollegateParamEntity(TipoAnagraficaClienteFornitoreLeads tipoAnagrafica, int idAnagrafica, TipologiaDocumento tipoDocumento, int idDocumento, bool cancellazioneAbilitata)
            : base()
        {
            this.TipoAnagrafica = tipoAnagrafica;
            this.IdAnagrafica = idAnagrafica;
            this.TipoDocumento = tipoDocumento;
            this.IdDocumento = idDocumento;
            this.CancellazioneAbilitata = cancellazioneAbilitata;
        }
        #endregion
    }
}
