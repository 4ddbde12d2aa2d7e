namespace Pellarex.Acquisti
{
    using System.Runtime.Serialization;
    using Pellarex.Enum;
    using Pellarex.EstroAF;


    /// <summary>
    /// Entity generata da codice per riga documento.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public sealed class RigaDocumentoDDTRicevuto : RigaDocumentoAcquisto
    {
        #region CLS_ESCLUDI_TEMPLATE - campi generati da codice

        #region IdDocumentoDdtRicevutoCollegato

        /// <summary>
        /// Id del documento al quale è collegata la riga.
        /// </summary>
        [DataMember(Name = "RADDTR01"), Pellarex.EstroAF.Column(Name = "IdDocumentoDdtRicevutoCollegato")]
        public int IdDocumentoDdtRicevutoCollegato { get; set; }

        #endregion

        #region IdRigaDdtRicevutoCollegato

        /// <summary>
        /// Id della riga del documento al quale e' collegata la riga.
        /// </summary>
        [DataMember(Name = "RADDTR02"), Pellarex.EstroAF.Column(Name = "IdRigaDdtRicevutoCollegato")]
        public int IdRigaDdtRicevutoCollegato { get; set; }

        #endregion

        #endregion

        /// <summary>
        /// Costruttore.
        /// </summary>
        public RigaDocumentoDDTRicevuto()
        {
        }
    }
}
