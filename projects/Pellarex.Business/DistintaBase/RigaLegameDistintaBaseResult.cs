using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.DistintaBase
{
    /// <summary>
    /// Wire names R01 to R25 keep the payload short and form the data contract, which matches
    /// members by name. Renumbering or reusing a code breaks the other side of the exchange, so a
    /// new member needs a fresh code. Each Column name binds its property to the query column of
    /// that name.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class RigaLegameDistintaBaseResult : EntityDataInfoBase
    {
        /// <summary>
        /// Proprietà che determina il codice padre.
        /// </summary>
        [DataMember(Name = "R01")]
        [Column(Name = "CodPadre")]
        public string CodicePadre { get; set; }

        /// <summary>
        /// Proprietà che determina l'id revisione della distinta base.
        /// </summary>
        [DataMember(Name = "R02")]
        [Column(Name = "IdRevisione")]
        public int IdRevisione { get; set; }

        /// <summary>
        /// Proprietà che determina l'id riga.
        /// </summary>
        [DataMember(Name = "R03")]
        [Column(Name = "IdRiga")]
        public int IdRiga { get; set; }

        /// <summary>
        /// Proprieta che imposta la sequenza della riga.
        /// </summary>
        [DataMember(Name = "R04")]
        [Column(Name = "Sequenza")]
        public int Sequenza { get; set; }

        /// <summary>
        /// Proprietà che determina il tipo figlio.
        /// </summary>
        [DataMember(Name = "R05")]
        [Column(Name = "TipoFiglio")]
        public TipoRigaLegameDistintaBase TipoFiglio { get; set; }

        /// <summary>
        /// Proprietà che determina il codice figlio.
        /// </summary>
        [DataMember(Name = "R06")]
        [Column(Name = "CodFiglio")]
        public string CodiceFiglio { get; set; }

        /// <summary>
        /// Proprietà che determina la descrizione del legame.
        /// </summary>
        [DataMember(Name = "R07")]
        [Column(Name = "Descrizione")]
        public string Descrizione { get; set; }

        /// <summary>
        /// Proprietà che determina il codice unità di misura.
        /// </summary>
        [DataMember(Name = "R08")]
        [Column(Name = "CodUnMis")]
        public string UnitaMisura { get; set; }

        /// <summary>
        /// Proprietà che determina la somma della quantità di un codice.
        /// </summary>
        [DataMember(Name = "R09")]
        [Column(Name = "Qta")]
        public decimal Quantita { get; set; }

        /// <summary>
        /// Proprietà che determina il deposito del legame.
        /// </summary>
        [DataMember(Name = "R10")]
        [Column(Name = "CodDepProvenienza")]
        public string DepositoProvenienza { get; set; }

        /// <summary>
        /// Proprietà che determina il tipo provenienza.
        /// </summary>
        [DataMember(Name = "R11")]
        [Column(Name = "TipoProvenienza")]
        public TipoProvenienza TipoProvenienza { get; set; }

        /// <summary>
        /// Proprietà che determina lo stop esplosione.
        /// </summary>
        [DataMember(Name = "R12")]
        [Column(Name = "StopEsplosione")]
        public bool StopEsplosione { get; set; }

        /// <summary>
        /// Proprietà che determina la descrizione della revisione distinta.
        /// </summary>
        [DataMember(Name = "R13")]
        [Column(Name = "DescrizioneRevisione")]
        public string DescrizioneRevisione { get; set; }

        /// <summary>
        /// Proprietà che determina la percentuale di sfrido.
        /// </summary>
        [DataMember(Name = "R14")]
        [Column(Name = "PercSfrido")]
        public decimal PercentualeSfrido { get; set; }

        /// <summary>
        /// Proprietà che determina la percentuale di scarto.
        /// </summary>
        [DataMember(Name = "R15")]
        [Column(Name = "PercScarto")]
        public decimal PercentualeScarto { get; set; }
        /// <summary>
        /// Proprietà che determina il costo unitario.
        /// </summary>
        [DataMember(Name = "R16")]
        [Column(Name = "CostoUnit")]
        public decimal CostoUnitario { get; set; }

        /// <summary>
        /// Proprietà che determina il numero della revisione del semilavorato, da associare alla distinta collegata alla riga
        /// </summary>
        [DataMember(Name = "R17")]
        [Column(Name = "IdRevisioneSL")]
        public int IdRevisioneSemilavorato { get; set; }

        /// <summary>
        /// Proprietà che determina l'id distinta del semilavorato, da associare alla distinta collegata alla riga
        /// </summary>
        [DataMember(Name = "R18")]
        [Column(Name = "IdDistintaSL")]
        public int IdDistintaSemilavorato { get; set; }

        /// <summary>
        /// Proprietà che determina il tipo di valorizzazione del semilavorato.
        /// </summary>
        [DataMember(Name = "R19")]
        [Column(Name = "TipoValorizzazioneSemilavorato")]
        public TipoValorizzazioneProdottoFinitoSemilavorati TipoValorizzazioneSemilavorato { get; set; }

        /// <summary>
        /// Proprietà che determina il tipo di valorizzazione della materia prima.
        /// </summary>
        [DataMember(Name = "R20")]
        [Column(Name = "TipoValorizzazioneMateriaPrima")]
        public TipoValorizzazioneMateriePrime TipoValorizzazioneMateriaPrima { get; set; }

        /// <summary>
        /// Proprietà che determina il tipo di movimentazione del semilavorato.
        /// </summary>
        [DataMember(Name = "R21")]
        [Column(Name = "TipoMovSL")]
        public TipoMovimentazioneSemilavorati TipoMovimentazioneSemilavorato { get; set; }

        /// <summary>
        /// Proprietà che determina il tipo di movimentazione della materia prima.
        /// </summary>
        [DataMember(Name = "R22")]
        [Column(Name = "TipoMovMP")]
        public TipoMovimentazioneMateriePrime TipoMovimentazioneMateriaPrima { get; set; }

        /// <summary>
        /// Proprietà che indica se è gestito matricoleggiato il codice riga.
        /// </summary>
        [DataMember(Name = "R23")]
        [Column(Name = "GestitoMatricole")]
        public bool GestitoMatricole { get; set; }

        /// <summary>
        /// Proprietà che indica la quantità rapporto distinta.
        /// </summary>
        [DataMember(Name = "R24")]
        [Column(Name = "QtaRapportoDistinta")]
        public decimal QuantitaRapportoDistinta { get; set; }

        /// <summary>
        /// Proprietà che indica se il legame è di tipo Codice neutro della distinta base (. oppure $ oppure # ).
        /// </summary>
        [DataMember(Name = "R25")]
        [Column(Name = "IsCodiceDBNeutra")]
        public bool IsCodiceDBNeutra { get; set; }
    }
}
