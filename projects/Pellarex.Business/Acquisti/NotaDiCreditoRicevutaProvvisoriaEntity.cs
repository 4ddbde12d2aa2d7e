namespace Pellarex.Acquisti
{
    using System.Collections.Generic;
    using Pellarex.EstroAF;
    using System.Runtime.Serialization;
    using Pellarex.Enum;

    /// <summary>
    /// Entity generata da codice per la nota di credito ricevuta d'acquisto provvisoria.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class NotaDiCreditoRicevutaProvvisoriaEntity : NotaDiCreditoRicevutaBaseEntity
    {
        /// <summary>
        /// Costruttore.
        /// </summary>
        public NotaDiCreditoRicevutaProvvisoriaEntity()
        {
        }

        /// <summary>
        /// Tipo di documento.
        /// </summary>
        [Pellarex.EstroAF.Column(Name = "TipoDocumento")]
        public override TipologiaDocumento TipoDocumento
        {
            get
            {
                // This is fixed per class, so the document type is not stored or changed on the
                // instance.
                return TipologiaDocumento.NotaDiCreditoRicevutaProvvisoria;
            }
        }

        #region Entity

        /// <summary>
        /// Campo RigheDocumento.
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaDocumentoNotaDiCreditoRicevutaProvvisoria> RigheDocumento { get; set; }
     
        /// <summary>
        /// Ottiene le righe del documento.
        /// </summary>
        /// <returns>Righe del documento.</returns>
        public override System.Collections.IList GetRigheDocumento()
        {
            // This returns null until RigheDocumento is assigned; the constructor does not create
            // it.
            return RigheDocumento;
        }

        #endregion

        #region Logica di Business

        /// <summary>
        /// Flag di generazione dei dati Intrastat (in memoria, non in anagrafica).
        /// </summary>
        public override bool GeneraIntrastat
        {
            get
            {
                // This replaces the base Intrastat rule, so a provisional credit note never
                // generates Intrastat, whatever its flags or register.
                return false;
            }
        }

        #endregion

    }
}
