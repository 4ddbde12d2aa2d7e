#region using directives

using System.Runtime.Serialization;
using Pellarex.EstroAF;

#endregion

namespace Pellarex.Common
{
    /// <summary>
    /// These are company-level credit-limit settings. Each Includi flag adds one kind of amount to
    /// the exposure. The SoloSegueFattura flags narrow their DDT and order flags, but nothing here
    /// enforces how the flags combine. For example, with GiorniDataPresuntaConsegnaFido set to 10
    /// and ConsideraDataPresuntaConsegnaFido true, only documents dated up to ten days after today
    /// count.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ParametriAziendaFido : ParametriAzienda
    {
        #region Properties
        /// <summary>
        /// This is mapped from BloccanteFido. The property drops the Fido suffix that most of this
        /// class's columns carry.
        /// </summary>
        [DataMember]
        [Column(Name = "BloccanteFido")]
        public bool Bloccante { get; protected set; }

        /// <summary>
        /// Importo massimo per le fatture da emettere.
        /// </summary>
        [DataMember]
        [Column(Name = "ImpMassimoFattureFido")]
        public decimal ImportoMassimoFatture { get; protected set; }

        /// <summary>
        /// Importo massimo del fido.
        /// </summary>
        [DataMember]
        [Column(Name = "ImpMassimoFido")]
        public decimal ImportoMassimoFido { get; protected set; }

        /// <summary>
        /// Importo massimo per l'emissione degli ordini.
        /// </summary>
        [DataMember]
        [Column(Name = "ImpMassimoOrdiniFido")]
        public decimal ImportoMassimoOrdini { get; protected set; }

        /// <summary>
        /// Esprime se includere nel calcolo l'importo dei DDT da fatturare.
        /// </summary>
        [DataMember]
        [Column(Name = "SiDdtDaFatturareFido")]
        public bool IncludiDDTDaFatturare { get; protected set; }

        /// <summary>
        /// Esprime se includere nel calcolo l'importo dei DDT solo se seguiti da fattura.
        /// </summary>
        [DataMember]
        [Column(Name = "SIDTTSoloSegueFattura")]
        public bool IncludiDDTSoloSegueFattura { get; protected set; }

        /// <summary>
        /// Esprime se includere nel calcolo l'importo degli effetti da emettere.
        /// </summary>
        [DataMember]
        [Column(Name = "SiEffettiDaEmettereFido")]
        public bool IncludiEffettiDaEmettere { get; protected set; }

        /// <summary>
        /// Esprime se includere nel calcolo l'importo degli effetti emessi.
        /// </summary>
        [DataMember]
        [Column(Name = "SiEffettiEmessiFido")]
        public bool IncludiEffettiEmessi { get; protected set; }

        /// <summary>
        /// Esprime se includere nel calcolo l'importo degli effetti incassati a rischio.
        /// </summary>
        [DataMember]
        [Column(Name = "SiEffettiIncassatiARischioFido")]
        public bool IncludiEffettiIncassatiARischio { get; protected set; }

        /// <summary>
        /// Esprime se includere nel calcolo l'importo degli effetti scaduti.
        /// </summary>
        [DataMember]
        [Column(Name = "SiEffettiScadutiFido")]
        public bool IncludiEffettiScaduti { get; protected set; }

        /// <summary>
        /// Esprime se includere nel calcolo l'importo delle fatture da registrare.
        /// </summary>
        [DataMember]
        [Column(Name = "SiFattureDaRegistrareFido")]
        public bool IncludiFattureDaRegistrare { get; protected set; }

        /// <summary>
        /// Esprime se includere nel calcolo l'importo degli ordini da evadere.
        /// </summary>
        [DataMember]
        [Column(Name = "SiOrdiniDaEvadereFido")]
        public bool IncludiOrdiniDaEvadere { get; protected set; }

        /// <summary>
        /// Esprime se includere nel calcolo l'importo degli ordini solo se seguiti da fattura.
        /// </summary>
        [DataMember]
        [Column(Name = "SiOrdiniSoloSegueFattura")]
        public bool IncludiOrdiniSoloSegueFattura { get; protected set; }

        /// <summary>
        /// Esprime se includere nel calcolo l'importo dello scoperto rate.
        /// </summary>
        [DataMember]
        [Column(Name = "SiScopertoRateFido")]
        public bool IncludiScopertoRate { get; protected set; }

        /// <summary>
        /// Indica i giorni di valore dalla data odierna che risulteranno utilizzati per il calcolo dei saldi di documenti ancora in 
        /// fase di evasione.
        /// In base a ciò il sistema eseguirà le fatturazioni che risulteranno all’interno dei giorni indicati nel parametro.
        /// </summary>
        [DataMember]
        [Column(Name = "GGDataPresConsFido")]
        public int GiorniDataPresuntaConsegnaFido { get; protected set; }

        /// <summary>
        /// Esprime se la data presunta di consegna è usata nel calcolo
        /// </summary>
        [DataMember]
        [Column(Name = "ConsideraDataPresConsFido")]
        public bool ConsideraDataPresuntaConsegnaFido { get; protected set; }

        /// <summary>
        /// Esprime se associare il fido a livello di cliente anziché di causale.
        /// </summary>
        [DataMember]
        [Column(Name = "AssociaFidoCliente")]
        public bool AssociaFidoCliente { get; protected set; }
        #endregion

        #region Constructors
        /// <summary>
        /// This leaves every amount at 0, every flag false and the day count at 0. Whether 0 means
        /// "no limit" is not decided in this class.
        /// </summary>
        public ParametriAziendaFido() { }

        /// <summary>
        /// This forwards the base currency to ParametriAzienda. This class applies no conversion of
        /// its own to the ImportoMassimo amounts.
        /// </summary>
        public ParametriAziendaFido(Valuta valutaBase)
            : base(valutaBase)
        {
        }
        #endregion
    }
}
