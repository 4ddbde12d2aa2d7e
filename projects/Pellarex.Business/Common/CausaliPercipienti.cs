/*
 * Holds the settings of one withholding-tax cause as a data contract bound column by column to its
 * table. It groups rates, bool flags saying which amounts are subject to withholding, cassa or
 * Enasarco, account codes with their per-account options, and audit fields. The class only stores
 * values: nothing here computes a withholding, checks that a rate lies in a range or keeps the
 * flags consistent with one another, so that logic, if any, sits with the callers.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Common
{
    /// <summary>
    /// The attribute lists two card item names, one of them matching the class's own name.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    [EDICachable( CardItemNames = new string[] { "PianoDeiConti", "CausaliPercipienti" } )]
    public class CausaliPercipienti : EntityDataInfoBase
    {
        public CausaliPercipienti() : base() { }

        #region DBColumns
        [DataMember]
        [Column(Name = "CodCausale")]
        public string CodiceCausale { get; set; }

        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione { get; set; }

        [DataMember]
        [Column(Name = "CodiceTributo")]
        public string CodiceTributo { get; set; }

        // The rates are plain decimals with no range check, so 20 and 0.20 are both accepted and
        // nothing here says which scale is meant.
        [DataMember]
        [Column(Name = "PercRitenuta")]
        public decimal PercentualeRitenuta { get; set; }
        
        [DataMember]
        [Column(Name = "PercImponibile")]
        public decimal PercentualeImponibile { get; set; }

        [DataMember]
        [Column(Name = "PercCassaAlbo")]
        public decimal PercentualeCassaAlbo { get; set; }

        [DataMember]
        [Column(Name = "PercRivalsaPrev")]
        public decimal PercentualeRivalsaPrevidenziale { get; set; }

        // Flags default to false on a new instance, meaning the corresponding amount reads as not
        // subject until a value is loaded or set.
        [DataMember]
        [Column(Name = "CassaSoggRit")]
        public bool CassaSoggRitenuta { get; set; }

        [DataMember]
        [Column(Name = "CassaSoggIva")]
        public bool CassaSoggettaIva { get; set; }

        [DataMember]
        [Column(Name = "SpeseSoggRit")]
        public bool SpeseSoggetteRitenuta { get; set; }

        [DataMember]
        [Column(Name = "SpeseSoggCassa")]
        public bool SpeseSoggetteCassa { get; set; }

        // Account and VAT codes are free strings; an empty or null value is stored as is.
        [DataMember]
        [Column(Name = "CodCompensi")]
        public string ContoCompensi { get; set; }

        [DataMember]
        [Column(Name = "CodSpeseAntic")]
        public string ContoSpeseAnticipate { get; set; }

        [DataMember]
        [Column(Name = "CodIvaParcella")]
        public string CodIvaParcella { get; set; }

        [DataMember]
        [Column(Name = "CodIvaParcellaNonImp")]
        public string CodIvaParcellaNonImponibile { get; set; }

        [DataMember]
        [Column(Name = "CodIvaSpeseAntic")]
        public string CodIvaSpeseAnticipate { get; set; }

        [DataMember]
        [Column(Name = "CodContoErario")]
        public string ContoErario { get; set; }

        // The erario account carries its own two generate flags, a balance-sheet section and a
        // distribution-model code, and the Enasarco account below repeats the same four-part
        // pattern.
        [DataMember]
        [Column(Name = "ContoErarioGeneraCdc")]
        public Boolean ContoErarioGeneraCdc { get; set; }

        [DataMember]
        [Column(Name = "ContoErarioGeneraCom")]
        public Boolean ContoErarioGeneraCom { get; set; }

        // SezioneBilancio is an enum, so an unset value is its zero member rather than null.
        [DataMember]
        [Column(Name = "ContoErarioSezioneBil")]
        public SezioneBilancio ContoErarioSezioneBilancio { get; set; }

        [DataMember]
        [Column(Name = "ContoErarioModelloRiparto")]
        public string ContoErarioModelloRiparto { get; set; }

        // The column CodContoEnasarcoCaricoAg is exposed as ContoEnasarcoPercipiente, and the
        // related column names shorten Percipiente to Perc.
        [DataMember]
        [Column(Name = "CodContoEnasarcoCaricoAg")]
        public string ContoEnasarcoPercipiente { get; set; }

        [DataMember]
        [Column(Name = "ContoEnasarcoPercGeneraCdc")]
        public Boolean ContoEnasarcoPercipienteGeneraCdc { get; set; }
        
        [DataMember]
        [Column(Name = "ContoEnasarcoPercGeneraCom")]
        public Boolean ContoEnasarcoPercipienteGeneraCom { get; set; }
        
        [DataMember]
        [Column(Name = "ContoEnasarcoPercSezioneBil")]
        public SezioneBilancio ContoEnasarcoPercipienteSezioneBilancio { get; set; }
        
        [DataMember]
        [Column(Name = "ContoEnasarcoPercModelloRiparto")]
        public string ContoEnasarcoPercipienteModelloRiparto { get; set; }
        
        [DataMember]
        [Column(Name = "PercEnasarco")]
        public decimal PercentualeEnasarco { get; set; }
        
        [DataMember]
        [Column(Name = "PercImponibileEnasarco")]
        public decimal PercentualeImponibileEnasarco { get; set; }
        
        // Three Enasarco rates are held separately with no relation enforced between them.
        [DataMember]
        [Column(Name = "PercEnasarcoAzienda")]
        public decimal PercentualeEnasarcoAzienda { get; set; }

        [DataMember]
        [Column(Name = "EnasarcoCompetenza")]
        public Boolean EnasarcoCompetenza { get; set; }
        
        [DataMember]
        [Column(Name = "CassaSoggEnasarco")]
        public bool CassaSoggettaEnasarco { get; set; }
        
        [DataMember]
        [Column(Name = "SpeseSoggEnasarco")]
        public bool SpeseSoggetteEnasarco { get; set; }

        [DataMember]
        [Column(Name = "RivalsaSoggRitenuta")]
        public bool RivalsaSoggettaRitenuta { get; set; }

        [DataMember]
        [Column(Name = "RivalsaSoggEnasarco")]
        public bool RivalsaSoggettaEnasarco { get; set; }

        [DataMember]
        [Column(Name = "RivalsaInCassaAlbo")]
        public bool RivalsaInCassaAlbo { get; set; }
        
        // The audit fields are never filled in by this class; unset DateTimes read as
        // DateTime.MinValue.
        [DataMember]
        [Column(Name = "Utente")]
        public string Utente { get; set; }

        [DataMember]
        [Column(Name = "UltimaModifica")]
        public DateTime UltimaModifica { get; set; }

        [DataMember]
        [Column(Name = "UtenteInserimento")]
        public string UtenteInserimento { get; set; }

        [DataMember]
        [Column(Name = "DataInserimento")]
        public DateTime DataInserimento { get; set; }
        
        // ContoCassaAlbo binds to the CodCassaAlbo column even though it sits after the audit
        // fields; member order has no effect on the column mapping.
        [DataMember]
        [Column(Name = "CodCassaAlbo")]
        public string ContoCassaAlbo { get; set; }
        #endregion DBColumns
    }
}
