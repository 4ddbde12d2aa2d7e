/*
 * Holds a customer's credit line (fido) as read from the columns named in the Column attributes:
 * the customer id, the last update date, the limits, the Si... inclusion flags, the Imp... amounts
 * and a stored total. Every property has a protected setter, so code outside the class hierarchy
 * can read the values but cannot assign them.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using System;

namespace Pellarex.Fido
	{
	/// <summary>
	/// Classe del dato informativo del fido dei clienti
	/// </summary>
	[DataContract(Namespace= "http://www.pellarex.example/entity")]
	public class FidoCliente : EntityDataInfoBase
		{
		/// <summary>
		/// A new instance keeps every property at its type default: 0 for the id and the amounts,
		/// false for the flags, and DateTime.MinValue for the date.
		/// </summary>
		public FidoCliente()
			{
			}

        /// <summary>
        /// The column name idAnagrafica is also the name of the parameter that GetFido in
        /// FidoEntities.cs passes when it asks for a FidoCliente.
        /// </summary>
        [DataMember]
        [Column(Name = "idAnagrafica")]
        public int IdAnagrafica { get; protected set; }
        
        /// <summary>
        /// This maps the DataUltAgg column, which FidoClientiEntity exposes as
        /// DataUltimoAggiornamento. Code that moves data between the two classes has to match them
        /// by column, not by property name.
        /// </summary>
        [DataMember]
        [Column(Name = "DataUltAgg")]
        public DateTime DataUltimoAggioramento { get; protected set; }
        
        [DataMember]
        [Column(Name = "FidoBloccante")]
        public bool Bloccante { get; protected set; }
        
        /// <summary>
        /// The three limits map MaxImportoFattura, MaxFido and MaxImportoOrdine. FidoClientiEntity
        /// names the same columns ImportoFatturaMassimo, FidoMassimo and ImportoOrdineMassimo.
        /// </summary>
        [DataMember]
        [Column(Name = "MaxImportoFattura")]
        public decimal ImportoMassimoFatture { get; protected set; }
        
        [DataMember]
        [Column(Name = "MaxFido")]
        public decimal ImportoMassimoFido { get; protected set; }
        
        [DataMember]
        [Column(Name = "MaxImportoOrdine")]
        public decimal ImportoMassimoOrdini { get; protected set; }
        
        [DataMember]
        [Column(Name = "SiDdtDaFatturare")]
        public bool IncludiDDTDaFatturare { get; protected set; }
        
        /// <summary>
        /// The column string SIDTTSoloSegueFattura differs from the property name in case and
        /// spelling, so the mapping depends on the attribute text exactly as written.
        /// </summary>
        [DataMember]
        [Column(Name = "SIDTTSoloSegueFattura")]
        public bool IncludiDDTSoloSegueFattura { get; protected set; }
        
        [DataMember]
        [Column(Name = "SiEffettiDaEmettere")]
        public bool IncludiEffettiDaEmettere { get; protected set; }
        
        [DataMember]
        [Column(Name = "SiEffettiEmessi")]
        public bool IncludiEffettiEmessi { get; protected set; }
        
        [DataMember]
        [Column(Name = "SiEffettiIncassatiARischio")]
        public bool IncludiEffettiIncassatiARischio { get; protected set; }
        
        [DataMember]
        [Column(Name = "SiEffettiScaduti")]
        public bool IncludiEffettiScaduti { get; protected set; }
        
        [DataMember]
        [Column(Name = "SiFattureDaRegistrare")]
        public bool IncludiFattureDaRegistrare { get; protected set; }
        
        [DataMember]
        [Column(Name = "SiOrdiniDaEvadere")]
        public bool IncludiOrdiniDaEvadere { get; protected set; }
        
        [DataMember]
        [Column(Name = "SiOrdiniSoloSegueFattura")]
        public bool IncludiOrdiniSoloSegueFattura { get; protected set; }
        
        [DataMember]
        [Column(Name = "SiScopertoRate")]
        public bool IncludiScopertoRate { get; protected set; }
        
        /// <summary>
        /// Most Imp... amounts pair with a Si... flag above, for example ImpEffettiScaduti with
        /// SiEffettiScaduti. The flags and the amounts are stored in separate columns.
        /// </summary>
        [DataMember]
        [Column(Name = "ImpScopertoRate")]
        public decimal ImportoScopertoRate { get; protected set; }
        
        [DataMember]
        [Column(Name = "ImpEffettiScaduti")]
        public decimal ImportoEffettiScaduti { get; protected set; }
        
        [DataMember]
        [Column(Name = "ImpEffettiEmessi")]
        public decimal ImportoEffettiEmessi { get; protected set; }
        
        [DataMember]
        [Column(Name = "ImpEffettiDaEmettere")]
        public decimal ImportoEffettiDaEmettere { get; protected set; }
        
        [DataMember]
        [Column(Name = "ImpFattureDaRegistrare")]
        public decimal ImportoFattureDaRegistrare { get; protected set; }
        
        [DataMember]
        [Column(Name = "ImpDdtDaFatturare")]
        public decimal ImportoDdtDaFatturare { get; protected set; }
        
        [DataMember]
        [Column(Name = "ImpOrdiniDaEvadere")]
        public decimal ImportoOrdiniDaEvadere { get; protected set; }
        
        [DataMember]
        [Column(Name = "ImpEffettiIncassatiARischio")]
        public decimal ImportoEffettiIncassatiARischio { get; protected set; }
        
        /// <summary>
        /// The total is read from its own column. Nothing in this class derives it from the flags
        /// or the amounts above.
        /// </summary>
        [DataMember]
        [Column(Name = "TotaleImportoScoperto")]
        public decimal TotaleImportoScoperto { get; protected set; }
        }
	}
