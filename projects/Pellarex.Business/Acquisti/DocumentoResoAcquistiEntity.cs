namespace Pellarex.Acquisti
{
    using System.Collections.Generic;
    using Pellarex.Enum;
    using Pellarex.EstroAF;
    using Pellarex.Operativi;
    using System.Runtime.Serialization;

    /// <summary>
    /// Entity generata da codice per il documento di reso.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class DocumentoResoAcquistiEntity : DocumentoResoOperativoEntity
    {
        #region Costruttore

        /// <summary>
        /// Costruttore
        /// </summary>
        public DocumentoResoAcquistiEntity()
        {
            // The constructor is the only place this family is set. Instances that are
            // deserialized without running it do not get it from here.
            FamigliaDocumento = TipoFamigliaDocumento.CicloPassivo;
        }

        #endregion

        #region Validita

        /// <summary>
        /// Gestisce le validazioni di questa entity.
        /// </summary>
        /// <param name="messageList">Lista di validazione.</param>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        #endregion

        #region Entity

        /// <summary>
        /// Campo RigheDocumento.
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaDocumentoResoOperativo> RigheDocumento { get; set; }

        /// <summary>
        /// Ottiene le righe del documento.
        /// </summary>
        /// <returns>Righe del documento.</returns>
        public override System.Collections.IList GetRigheDocumento()
        {
            // This returns null until RigheDocumento is assigned, since nothing in this class
            // initializes it.
            return RigheDocumento;
        }
        #endregion
    }
}
