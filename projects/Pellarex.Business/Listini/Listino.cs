using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Listini
{
    /// <summary>
    /// Entity che definisce un Listino
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class Listino : EntityDataInfoBase
    {
        /// <inheritdoc/>
        public Listino()
        {
        }

        /// <summary>
        /// Id del ListinoData
        /// </summary>
        [DataMember]
        [Column(Name = "IdListino")]
        public int IdListino { get; set; }
        /// <summary>
        /// Tipo di ListinoData, se vendita o acquisto
        /// </summary>
        [DataMember]
        [Column(Name = "TipoListino")]
        public TipoListino TipoListino { get; set; }
        /// <summary>
        /// Descrizione del ListinoData
        /// </summary>
        [DataMember]
        [Column(Name = "DescrizioneListino")]
        public string Descrizione { get; set; }
        /// <summary>
        /// Id anagrafica fornitore per listini acquisto
        /// </summary>
        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica { get; set; }
        /// <summary>
        /// Codice della divisa usata nel Listino
        /// </summary>
        [DataMember]
        [Column(Name = "CodDivisa")]
        public string CodDivisa { get; set; }
        /// <summary>
        /// Se vero i prezzi deu prodotti sono ivati
        /// </summary>
        [DataMember]
        [Column(Name = "Ivato")]
        public bool Ivato { get; set; }
        /// <summary>
        /// Codice della Categoria del ListinoData
        /// </summary>
        [DataMember]
        [Column(Name = "CodCatListino")]
        public string CodCatListino { get; set; }
        /// <summary>
        /// Utente che ha inserito inserito il ListinoData
        /// </summary>
        [DataMember]
        [Column(Name = "UtenteInserimento")]
        public string UtenteInserimento { get; set; }
        /// <summary>
        /// Data in cui e' stato inserito il ListinoData
        /// </summary>
        [DataMember]
        [Column(Name = "DataInserimento")]
        public DateTime DataInserimento { get; set; }
        /// <summary>
        /// Ultimo utente che ha fato una modifica
        /// </summary>
        [DataMember]
        [Column(Name = "Utente")]
        public string Utente { get; set; }
        /// <summary>
        /// Data di ultima modifica
        /// </summary>
        [DataMember]
        [Column(Name = "UltimaModifica")]
        public DateTime UltimaModifica { get; set; }
        /// <summary>
        /// se true il documento deve essere convertito in euro
        /// nel caso si stesse vendendo in uan valuta diversa dall'euro
        /// </summary>
        [DataMember]
        [Column(Name = "ConvertiDocumentoInValuta")]
        public bool ConvertiDocumentoInValuta { get; set; }
        /// <summary>
        /// percentuare di ricarico da applicare nel caso di
        /// vendita in valuta diversa da euro
        /// </summary>
        [DataMember]
        [Column(Name = "PercentualeRicaricoConversioneValuta")]
        public decimal PercentualeRicaricoConversioneValuta { get; set; }

        #region Prezzi Articoli
        /// <summary>
        /// Indica se il ListinoData e' a prezzo fisso o a ricarico percentuale
        /// </summary>
        [DataMember]
        [Column(Name = "TipoPrezzo")]
        public TipoPrezzoListino TipoPrezzo { get; set; }
        /// <summary>
        /// Percentuale di ricarico in base al costo standard
        /// </summary>
        [DataMember]
        [Column(Name = "PercentualeRicarico1")]
        public decimal PercentualeRicarico1 { get; set; }
        /// <summary>
        /// Percentuale di ricarico in base al costo medio
        /// </summary>
        [DataMember]
        [Column(Name = "PercentualeRicarico2")]
        public decimal PercentualeRicarico2 { get; set; }
        /// <summary>
        /// Percentuale di ricarico in base al costo ultimo
        /// </summary>
        [DataMember]
        [Column(Name = "PercentualeRicarico3")]
        public decimal PercentualeRicarico3 { get; set; }
        /// <summary>
        /// Percentuale di ricarico in base al costo speciale
        /// </summary>
        [DataMember]
        [Column(Name = "PercentualeRicarico4")]
        public decimal PercentualeRicarico4 { get; set; }
        #endregion
    }    
}
