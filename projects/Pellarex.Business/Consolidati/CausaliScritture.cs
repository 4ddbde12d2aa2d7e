using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Anagrafiche;
using Pellarex.Consolidati;




namespace Pellarex.Consolidati
{
    /// <summary>
    /// Classe che rappresenta una causale scrittura
    /// </summary>
    [DataContract]
    public class CausaliScritture : EntityDataInfoBase
    {
        /// <summary>
        /// Costruttore di Default
        /// </summary>
        public CausaliScritture() : base()
        { }

        #region Properties


        /// <summary>
        /// Data fine validità delle causali scrittura
        /// </summary>
        [DataMember]
        [Column(Name = "FineValidita")]
        public DateTime FineValidita
        { get; set; }


        /// <summary>
        /// Flag per abilitare la modifica in riga delle causali
        /// </summary>
        [DataMember]
        [Column(Name = "CausaleSulleRighe")]
        public bool CausaleSulleRighe
        { get; set; }


        /// <summary>
        /// Flag per abilitare l'immissione dell'azienda sulle righe
        /// </summary>
        [DataMember]
        [Column(Name = "AziendaSulleRighe")]
        public bool AziendaSulleRighe
        { get; set; }


        /// <summary>
        /// Flag per abilitare l'azienda controparte sulle righe
        /// </summary>
        [DataMember]
        [Column(Name = "AziendaControparte")]
        public bool AziendaControparte
        { get; set; }


        /// <summary>
        /// Flag per abilitare le casuale di rettifica del risultato
        /// </summary>
        [DataMember]
        [Column(Name = "RettificaRisultato")]
        public bool RettificaRisultato
        { get; set; }


        /// <summary>
        /// Flag per definire la causale predefinita
        /// </summary>
        [DataMember]
        [Column(Name = "Predefinito")]
        public bool Predefinito
        { get; set; }


        /// <summary>
        /// Flag per definire le casuali del sistema da non cancellare e non modificare
        /// </summary>
        [DataMember]
        [Column(Name = "NoCanc")]
        public bool NoCanc
        { get; set; }


        /// <summary>
        /// Codice della causale scrittura
        /// </summary>
        [DataMember]
        [Column(Name = "CodCausale")]
        public string CodCausale
        { get; set; }


        /// <summary>
        /// Descrizione della causale scrittura
        /// </summary>
        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
        { get; set; }


        /// <summary>
        /// Codice del tipo scrittura
        /// </summary>
        [DataMember]
        [Column(Name = "CodTipoScrittura")]
        public string CodTipoScrittura
        { get; set; }

        /// <summary>
        /// Flag per abilitare l'ammortamento da immobilizzi
        /// </summary>
        [DataMember]
        [Column(Name = "GeneraAmmortamento")]
        public bool GeneraAmmortamento
        { get; set; }

        /// <summary>
        /// Flag per abilitare la scrittura in divisa
        /// </summary>
        [DataMember]
        [Column(Name = "ScritturaInDivisa")]
        public bool ScritturaInDivisa
        { get; set; }

        /// <summary>
        /// Flag per abilitare il cambio sulla riga testata
        /// </summary>
        [DataMember]
        [Column(Name = "AbilitaModificaFixing")]
        public bool AbilitaModificaFixing
        { get; set; }
        #endregion Properties

    }
}
