using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;
using Pellarex.Trasporti;


namespace Pellarex.Trasporti
{
    /// <summary>
    /// Anagrafica categoria vettori
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [EDICachable(CardItemNames = new String[] { "CategorieVettori" })]
    public class CategoriaVettori : EntityDataInfoBase
    {
        #region PROPERTY

        /// <summary>
        /// Proprietà di IdCategoriaVettori
        /// </summary>
        [DataMember]
        [Column(Name = "IdCategoriaVettori")]
        public int IdCategoriaVettori { get; set; }

        /// <summary>
        /// Proprietà di Descrizione
        /// </summary>
        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione { get; set; }

        /// <summary>
        /// Proprietà di FineValidita
        /// </summary>
        [DataMember]
        [Column(Name = "FineValidita")]
        public DateTime FineValidita { get; set; }

        /// <summary>
        /// Proprietà di NomeDll
        /// </summary>
        [DataMember]
        [Column(Name = "NomeDll")]
        public string NomeDll { get; set; }
        
        /// <summary>
        /// Proprietà di NomeDllRitiri
        /// </summary>
        [DataMember]
        [Column(Name = "NomeDllRitiri")]
        public string NomeDllRitiri { get; set; }

        /// <summary>
        /// Proprietà di StoreProcedureLetturaDati
        /// </summary>
        [DataMember]
        [Column(Name = "StoreProcedureLetturaDati")]
        public string StoreProcedureLetturaDati { get; set; }

        /// <summary>
        /// Proprietà di StoreProcedureLetturaDatiRitiri
        /// </summary>
        [DataMember]
        [Column(Name = "StoreProcedureLetturaDatiRitiri")]
        public string StoreProcedureLetturaDatiRitiri { get; set; }

        /// <summary>
        /// Proprietà di InvioTramiteFTP
        /// </summary>
        [DataMember]
        [Column(Name = "InvioTramiteFTP")]
        public bool InvioTramiteFTP { get; set; }

        /// <summary>
        /// Proprietà di FTPUrl
        /// </summary>
        [DataMember]
        [Column(Name = "FTPUrl")]
        public string FTPUrl { get; set; }

        /// <summary>
        /// Proprietà di FTPUserName
        /// </summary>
        [DataMember]
        [Column(Name = "FTPUserName")]
        public string FTPUserName { get; set; }

        /// <summary>
        /// Proprietà di FTPPassword
        /// </summary>
        [DataMember]
        [Column(Name = "FTPPassword")]
        public string FTPPassword { get; set; }

        /// <summary>
        /// Proprietà di FTPDIRDestinazione
        /// </summary>
        [DataMember]
        [Column(Name = "FTPDIRDestinazione")]
        public string FTPDIRDestinazione { get; set; }

        /// <summary>
        /// Proprietà di FTPDIRDestinazioneRitiri
        /// </summary>
        [DataMember]
        [Column(Name = "FTPDIRDestinazioneRitiri")]
        public string FTPDIRDestinazioneRitiri { get; set; }

        /// <summary>
        /// Proprietà di InvioTramiteMail
        /// </summary>
        [DataMember]
        [Column(Name = "InvioTramiteMail")]
        public bool InvioTramiteMail { get; set; }

        /// <summary>
        /// Proprietà di MailTo
        /// </summary>
        [DataMember]
        [Column(Name = "MailTo")]
        public string MailTo { get; set; }

        /// <summary>
        /// Proprietà di MailCC
        /// </summary>
        [DataMember]
        [Column(Name = "MailCC")]
        public string MailCC { get; set; }

        /// <summary>
        /// Proprietà di OggettoMail
        /// </summary>
        [DataMember]
        [Column(Name = "OggettoMail")]
        public string OggettoMail { get; set; }

        /// <summary>
        /// Proprietà di MessaggioMail
        /// </summary>
        [DataMember]
        [Column(Name = "MessaggioMail")]
        public string MessaggioMail { get; set; }

        /// <summary>
        /// Proprietà di CodCliente
        /// </summary>
        [DataMember]
        [Column(Name = "CodCliente")]
        public string CodCliente { get; set; }

        /// <summary>
        /// Proprietà di CodFiliale
        /// </summary>
        [DataMember]
        [Column(Name = "CodFiliale")]
        public string CodFiliale { get; set; }

        /// <summary>
        /// Proprietà di CodClienteBRT
        /// </summary>
        [DataMember]
        [Column(Name = "CodClienteBRT")]
        public string CodClienteBRT { get; set; }

        /// <summary>
        /// Proprietà di PasswordBRT
        /// </summary>
        [DataMember]
        [Column(Name = "PasswordBRT")]
        public string PasswordBRT { get; set; }

        /// <summary>
        /// Proprietà di CodNumeroSerie
        /// </summary>
        [DataMember]
        [Column(Name = "CodNumeroSerie")]
        public string CodNumeroSerie { get; set; }
        
        /// <summary>
        /// Proprietà di CodTipoRiferimento
        /// </summary>
        [DataMember]
        [Column(Name = "CodTipoRiferimento")]
        public string CodTipoRiferimento { get; set; }

        /// <summary>
        /// Proprietà di DirDestinazioneRepository
        /// </summary>
        [DataMember]
        [Column(Name = "DirDestinazioneRepository")]
        public string DirDestinazioneRepository { get; set; }

        /// <summary>
        /// Proprietà di BloccoDepositiDiversi
        /// </summary>
        [DataMember]
        [Column(Name = "BloccoDepositiDiversi")]
        public bool BloccoDepositiDiversi { get; set; }

        /// <summary>
        /// Proprietà di CodPagContrassegno
        /// </summary>
        [DataMember]
        [Column(Name = "CodPagContrassegno")]
        public string CodPagContrassegno { get; set; }
        #endregion

    }
}
