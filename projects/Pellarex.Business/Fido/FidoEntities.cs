/*
 * Holds an editable customer credit-line (fido) record and provides an extension that fetches the
 * read-only FidoCliente view by customer id. FidoClientiEntity keeps each value in a private field
 * behind a property whose setter compares the values, raises PropertyChanging, stores the new
 * value and then raises PropertyChanged, so assigning an equal value is silent. The Column
 * attributes use the same column names as FidoCliente, although several property names differ
 * between the two classes. SetParametriAziendaFido overwrites the limits, the inclusion flags and
 * the delivery-date settings from a ParametriAziendaFido through those setters. It leaves the id,
 * the date, the amounts, the total and Decodifica unchanged.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.Common;

namespace Pellarex.Fido
		{
			
	/// <summary>
	/// OnIsValid below adds no messages, so within this class the Required mark on IdAnagrafica is
	/// the only validation hint.
	/// </summary>
	[DataContract(Namespace= "http://www.pellarex.example/entity")]
	public class FidoClientiEntity: AbstractCardEntity
		{
		/// <summary>
		/// There is one backing field per public property. In this class each field is written only
		/// inside its matching setter, which keeps every real change paired with its two
		/// notifications.
		/// </summary>
		private string mDecodifica;
		private DateTime mDataUltimoAggiornamento;
		private bool mFidoBloccante;
		private Int32 mIdAnagrafica;
		private decimal mImportoDdtDaFatturare;
		private decimal mImportoEffettiDaEmettere;
		private decimal mImportoEffettiEmessi;
		private decimal mImportoEffettiIncassatiARischio;
		private decimal mImportoEffettiScaduti;
		private decimal mImportoFattureDaRegistrare;
		private decimal mImportoOrdiniDaEvadere;
		private decimal mImportoScopertoRate;
		private decimal mFidoMassimo;
		private decimal mImportoFatturaMassimo;
		private decimal mImportoOrdineMassimo;
		private bool mIncludiDdtDaFatturare;
		private bool mIncludiDTTSoloSegueFattura;
		private bool mIncludiEffettiDaEmettere;
		private bool mIncludiEffettiEmessi;
		private bool mIncludiEffettiIncassatiARischio;
		private bool mIncludiEffettiScaduti;
		private bool mIncludiFattureDaRegistrare;
		private bool mIncludiOrdiniDaEvadere;
		private bool mIncludiOrdiniSoloSegueFattura;
		private bool mIncludiScopertoRate;
		private decimal mTotaleImportoScoperto;
		/// <summary>
		/// The two delivery-date fields have no counterpart among FidoCliente's properties; they
		/// exist only in this entity.
		/// </summary>
		private int mGiorniDataPresuntaConsegnaFido;
		private bool mConsideraDataPresuntaConsegnaFido;
                #region METODI GENERATI DALL'ENTITYGENERATOR
		/// <summary>
		/// Controllo di validità dell'entità
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		    {
			}

		/// <summary>
		/// Decodifica
		/// </summary>
		[DataMember]
		public string Decodifica 
			{ 
            // Decodifica has no Column attribute, unlike every other property in the class, and
            // SetParametriAziendaFido never assigns it.
            get
                {
                return mDecodifica;
                }
			set
                {
                // String != compares by content, so assigning an equal string from a different
                // instance raises no events. Assigning null when the field is already null is also
                // treated as no change.
                if(mDecodifica != value)
                    {
                    // Changing is raised while the field still holds the old text, so a handler
                    // that reads Decodifica at that moment sees the previous value. Changed
                    // follows only after the store.
                    RaiseNotifyPropertyChanging("Decodifica");
					mDecodifica = value;
                    RaiseNotifyPropertyChanged("Decodifica");
                    }
                }
			}
		/// <summary>
		/// Data dell'ultimo aggiornamento di quella riga
		/// </summary>
		[DataMember]
		[Pellarex.EstroAF.Column(Name="DataUltAgg")]
		public DateTime DataUltimoAggiornamento 
			{ 
            get
                {
                return mDataUltimoAggiornamento;
                }
			set
                {
                // DateTime != compares only the tick count and ignores Kind. A value with the same
                // ticks but a different Kind (for example Utc instead of Local) is therefore not
                // stored and raises nothing.
                if(mDataUltimoAggiornamento != value)
                    {
                    RaiseNotifyPropertyChanging("DataUltimoAggiornamento");
					mDataUltimoAggiornamento = value;
                    RaiseNotifyPropertyChanged("DataUltimoAggiornamento");
                    }
                }
			}
		/// <summary>
		/// Flag che indica se il fido è bloccante 
		/// </summary>
		[DataMember]
		[Pellarex.EstroAF.Column(Name="FidoBloccante")]
		public bool FidoBloccante 
			{ 
            get
                {
                return mFidoBloccante;
                }
			set
                {
                // SetParametriAziendaFido fills this flag from the parameters' Bloccante value.
                if(mFidoBloccante != value)
                    {
                    RaiseNotifyPropertyChanging("FidoBloccante");
					mFidoBloccante = value;
                    RaiseNotifyPropertyChanged("FidoBloccante");
                    }
                }
			}
		/// <summary>
		/// Id dell'anagrafica relativa
		/// </summary>
		[DataMember]
		[Pellarex.EstroAF.Column(Name="idAnagrafica")]
		[Pellarex.EstroAF.Required]
		public Int32 IdAnagrafica 
			{ 
            // IdAnagrafica carries the class's only Required attribute. It maps the same
            // idAnagrafica column that GetFido filters on.
            get
                {
                return mIdAnagrafica;
                }
			set
                {
                // The default 0 stays until this setter is called, because SetParametriAziendaFido
                // never writes the id.
                if(mIdAnagrafica != value)
                    {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
					mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                    }
                }
			}
		/// <summary>
		/// Importo totale dei DDT da fatturare
		/// </summary>
		[DataMember]
		[Pellarex.EstroAF.Column(Name="ImpDdtDaFatturare")]
		public decimal ImportoDdtDaFatturare 
			{ 
            // The Importo... amounts from here down to ImportoScopertoRate are never touched by
            // SetParametriAziendaFido. They keep whatever value was loaded or assigned directly.
            get
                {
                return mImportoDdtDaFatturare;
                }
			set
                {
                if(mImportoDdtDaFatturare != value)
                    {
                    RaiseNotifyPropertyChanging("ImportoDdtDaFatturare");
					mImportoDdtDaFatturare = value;
                    RaiseNotifyPropertyChanged("ImportoDdtDaFatturare");
                    }
                }
			}
		/// <summary>
		/// Importo totale degli effetti da emettere
		/// </summary>
		[DataMember]
		[Pellarex.EstroAF.Column(Name="ImpEffettiDaEmettere")]
		public decimal ImportoEffettiDaEmettere 
			{ 
            get
                {
                return mImportoEffettiDaEmettere;
                }
			set
                {
                // Decimal equality ignores scale. If the field holds 100.0m, assigning 100.00m
                // counts as no change, so the stored value keeps its single decimal place and no
                // events fire.
                if(mImportoEffettiDaEmettere != value)
                    {
                    RaiseNotifyPropertyChanging("ImportoEffettiDaEmettere");
					mImportoEffettiDaEmettere = value;
                    RaiseNotifyPropertyChanged("ImportoEffettiDaEmettere");
                    }
                }
			}
		/// <summary>
		/// Importo totale degli effetti emessi
		/// </summary>
		[DataMember]
		[Pellarex.EstroAF.Column(Name="ImpEffettiEmessi")]
		public decimal ImportoEffettiEmessi 
			{ 
            get
                {
                return mImportoEffettiEmessi;
                }
			set
                {
                if(mImportoEffettiEmessi != value)
                    {
                    RaiseNotifyPropertyChanging("ImportoEffettiEmessi");
					mImportoEffettiEmessi = value;
                    RaiseNotifyPropertyChanged("ImportoEffettiEmessi");
                    }
                }
			}
		/// <summary>
		/// Importo totale degli effetti incassati a rischio
		/// </summary>
		[DataMember]
		[Pellarex.EstroAF.Column(Name="ImpEffettiIncassatiARischio")]
		public decimal ImportoEffettiIncassatiARischio 
			{ 
            get
                {
                return mImportoEffettiIncassatiARischio;
                }
			set
                {
                if(mImportoEffettiIncassatiARischio != value)
                    {
                    // The property name is passed to both Raise calls as a string literal. A
                    // rename must update all three occurrences together, or listeners will receive
                    // a name that no longer matches a property.
                    RaiseNotifyPropertyChanging("ImportoEffettiIncassatiARischio");
					mImportoEffettiIncassatiARischio = value;
                    RaiseNotifyPropertyChanged("ImportoEffettiIncassatiARischio");
                    }
                }
			}
		/// <summary>
		/// Importo totale degli effetti scaduti
		/// </summary>
		[DataMember]
		[Pellarex.EstroAF.Column(Name="ImpEffettiScaduti")]
		public decimal ImportoEffettiScaduti 
			{ 
            get
                {
                return mImportoEffettiScaduti;
                }
			set
                {
                if(mImportoEffettiScaduti != value)
                    {
                    RaiseNotifyPropertyChanging("ImportoEffettiScaduti");
					mImportoEffettiScaduti = value;
                    RaiseNotifyPropertyChanged("ImportoEffettiScaduti");
                    }
                }
			}
		/// <summary>
		/// Importo totale delle fatture da registrare
		/// </summary>
		[DataMember]
		[Pellarex.EstroAF.Column(Name="ImpFattureDaRegistrare")]
		public decimal ImportoFattureDaRegistrare 
			{ 
            get
                {
                return mImportoFattureDaRegistrare;
                }
			set
                {
                if(mImportoFattureDaRegistrare != value)
                    {
                    RaiseNotifyPropertyChanging("ImportoFattureDaRegistrare");
					mImportoFattureDaRegistrare = value;
                    RaiseNotifyPropertyChanged("ImportoFattureDaRegistrare");
                    }
                }
			}
		/// <summary>
		/// Importo totale degli ordini da evadere
		/// </summary>
		[DataMember]
		[Pellarex.EstroAF.Column(Name="ImpOrdiniDaEvadere")]
		public decimal ImportoOrdiniDaEvadere 
			{ 
            get
                {
                return mImportoOrdiniDaEvadere;
                }
			set
                {
                if(mImportoOrdiniDaEvadere != value)
                    {
                    RaiseNotifyPropertyChanging("ImportoOrdiniDaEvadere");
					mImportoOrdiniDaEvadere = value;
                    RaiseNotifyPropertyChanged("ImportoOrdiniDaEvadere");
                    }
                }
			}
		/// <summary>
		/// Importo totale di scoperto rate
		/// </summary>
		[DataMember]
		[Pellarex.EstroAF.Column(Name="ImpScopertoRate")]
		public decimal ImportoScopertoRate 
			{ 
            get
                {
                return mImportoScopertoRate;
                }
			set
                {
                if(mImportoScopertoRate != value)
                    {
                    RaiseNotifyPropertyChanging("ImportoScopertoRate");
					mImportoScopertoRate = value;
                    RaiseNotifyPropertyChanged("ImportoScopertoRate");
                    }
                }
			}
		/// <summary>
		/// Importo massimo del fido
		/// </summary>
		[DataMember]
		[Pellarex.EstroAF.Column(Name="MaxFido")]
		public decimal FidoMassimo 
			{ 
            // FidoMassimo maps the MaxFido column. SetParametriAziendaFido fills it from
            // ImportoMassimoFido on the parameters object.
            get
                {
                return mFidoMassimo;
                }
			set
                {
                if(mFidoMassimo != value)
                    {
                    RaiseNotifyPropertyChanging("FidoMassimo");
					mFidoMassimo = value;
                    RaiseNotifyPropertyChanged("FidoMassimo");
                    }
                }
			}
		/// <summary>
		/// Importo massimo della fattura
		/// </summary>
		[DataMember]
		[Pellarex.EstroAF.Column(Name="MaxImportoFattura")]
		public decimal ImportoFatturaMassimo 
			{ 
            // SetParametriAziendaFido fills this from the parameters' ImportoMassimoFatture, so
            // the singular and plural naming differs between the two sides.
            get
                {
                return mImportoFatturaMassimo;
                }
			set
                {
                if(mImportoFatturaMassimo != value)
                    {
                    RaiseNotifyPropertyChanging("ImportoFatturaMassimo");
					mImportoFatturaMassimo = value;
                    RaiseNotifyPropertyChanged("ImportoFatturaMassimo");
                    }
                }
			}
		/// <summary>
		/// Importo massimo dell'ordine
		/// </summary>
		[DataMember]
		[Pellarex.EstroAF.Column(Name="MaxImportoOrdine")]
		public decimal ImportoOrdineMassimo 
			{ 
            // SetParametriAziendaFido fills this from the parameters' ImportoMassimoOrdini.
            get
                {
                return mImportoOrdineMassimo;
                }
			set
                {
                if(mImportoOrdineMassimo != value)
                    {
                    RaiseNotifyPropertyChanging("ImportoOrdineMassimo");
					mImportoOrdineMassimo = value;
                    RaiseNotifyPropertyChanged("ImportoOrdineMassimo");
                    }
                }
			}
		/// <summary>
		/// Indica se includere nel calcolo del fido i DDT da fatturare
		/// </summary>
		[DataMember]
		[Pellarex.EstroAF.Column(Name="SiDdtDaFatturare")]
		public bool IncludiDdtDaFatturare 
			{ 
            // Each Includi... flag mirrors a same-named flag on ParametriAziendaFido and is
            // overwritten as a group by SetParametriAziendaFido.
            get
                {
                return mIncludiDdtDaFatturare;
                }
			set
                {
                if(mIncludiDdtDaFatturare != value)
                    {
                    RaiseNotifyPropertyChanging("IncludiDdtDaFatturare");
					mIncludiDdtDaFatturare = value;
                    RaiseNotifyPropertyChanged("IncludiDdtDaFatturare");
                    }
                }
			}
		/// <summary>
		/// Indica se includere nel calcolo del fido i DDT che seguono la fattura
		/// </summary>
		[DataMember]
		[Pellarex.EstroAF.Column(Name="SIDTTSoloSegueFattura")]
		public bool IncludiDTTSoloSegueFattura 
			{ 
            // The property keeps the DTT spelling and the column is SIDTTSoloSegueFattura, while
            // the value copied in comes from the parameters' IncludiDDTSoloSegueFattura.
            get
                {
                return mIncludiDTTSoloSegueFattura;
                }
			set
                {
                if(mIncludiDTTSoloSegueFattura != value)
                    {
                    RaiseNotifyPropertyChanging("IncludiDTTSoloSegueFattura");
					mIncludiDTTSoloSegueFattura = value;
                    RaiseNotifyPropertyChanged("IncludiDTTSoloSegueFattura");
                    }
                }
			}
		/// <summary>
		/// Indica se includere nel calcolo del fido gli effetti da emettere
		/// </summary>
		[DataMember]
		[Pellarex.EstroAF.Column(Name="SiEffettiDaEmettere")]
		public bool IncludiEffettiDaEmettere 
			{ 
            get
                {
                return mIncludiEffettiDaEmettere;
                }
			set
                {
                if(mIncludiEffettiDaEmettere != value)
                    {
                    RaiseNotifyPropertyChanging("IncludiEffettiDaEmettere");
					mIncludiEffettiDaEmettere = value;
                    RaiseNotifyPropertyChanged("IncludiEffettiDaEmettere");
                    }
                }
			}
		/// <summary>
		/// Indica se includere nel calcolo del fido gli effetti emessi
		/// </summary>
		[DataMember]
		[Pellarex.EstroAF.Column(Name="SiEffettiEmessi")]
		public bool IncludiEffettiEmessi 
			{ 
            get
                {
                return mIncludiEffettiEmessi;
                }
			set
                {
                if(mIncludiEffettiEmessi != value)
                    {
                    RaiseNotifyPropertyChanging("IncludiEffettiEmessi");
					mIncludiEffettiEmessi = value;
                    RaiseNotifyPropertyChanged("IncludiEffettiEmessi");
                    }
                }
			}
		/// <summary>
		/// Indica se includere nel calcolo del fido gli effetti incassati a rischio
		/// </summary>
		[DataMember]
		[Pellarex.EstroAF.Column(Name="SiEffettiIncassatiARischio")]
		public bool IncludiEffettiIncassatiARischio 
			{ 
            get
                {
                return mIncludiEffettiIncassatiARischio;
                }
			set
                {
                if(mIncludiEffettiIncassatiARischio != value)
                    {
                    RaiseNotifyPropertyChanging("IncludiEffettiIncassatiARischio");
					mIncludiEffettiIncassatiARischio = value;
                    RaiseNotifyPropertyChanged("IncludiEffettiIncassatiARischio");
                    }
                }
			}
		/// <summary>
		/// Indica se includere nel calcolo del fido gli effetti scaduti
		/// </summary>
		[DataMember]
		[Pellarex.EstroAF.Column(Name="SiEffettiScaduti")]
		public bool IncludiEffettiScaduti 
			{ 
            get
                {
                return mIncludiEffettiScaduti;
                }
			set
                {
                if(mIncludiEffettiScaduti != value)
                    {
                    RaiseNotifyPropertyChanging("IncludiEffettiScaduti");
					mIncludiEffettiScaduti = value;
                    RaiseNotifyPropertyChanged("IncludiEffettiScaduti");
                    }
                }
			}
		/// <summary>
		/// Indica se includere nel calcolo del fido le fatture da registrare
		/// </summary>
		[DataMember]
		[Pellarex.EstroAF.Column(Name="SiFattureDaRegistrare")]
		public bool IncludiFattureDaRegistrare 
			{ 
            get
                {
                return mIncludiFattureDaRegistrare;
                }
			set
                {
                if(mIncludiFattureDaRegistrare != value)
                    {
                    RaiseNotifyPropertyChanging("IncludiFattureDaRegistrare");
					mIncludiFattureDaRegistrare = value;
                    RaiseNotifyPropertyChanged("IncludiFattureDaRegistrare");
                    }
                }
			}
		/// <summary>
		/// Indica se includere nel calcolo del fido gli ordini da evadere
		/// </summary>
		[DataMember]
		[Pellarex.EstroAF.Column(Name="SiOrdiniDaEvadere")]
		public bool IncludiOrdiniDaEvadere 
			{ 
            get
                {
                return mIncludiOrdiniDaEvadere;
                }
			set
                {
                if(mIncludiOrdiniDaEvadere != value)
                    {
                    RaiseNotifyPropertyChanging("IncludiOrdiniDaEvadere");
					mIncludiOrdiniDaEvadere = value;
                    RaiseNotifyPropertyChanged("IncludiOrdiniDaEvadere");
                    }
                }
			}
		/// <summary>
		/// Indica se includere nel calcolo del fido gli ordini che seguono la fattura
		/// </summary>
		[DataMember]
		[Pellarex.EstroAF.Column(Name="SiOrdiniSoloSegueFattura")]
		public bool IncludiOrdiniSoloSegueFattura 
			{ 
            get
                {
                return mIncludiOrdiniSoloSegueFattura;
                }
			set
                {
                if(mIncludiOrdiniSoloSegueFattura != value)
                    {
                    RaiseNotifyPropertyChanging("IncludiOrdiniSoloSegueFattura");
					mIncludiOrdiniSoloSegueFattura = value;
                    RaiseNotifyPropertyChanged("IncludiOrdiniSoloSegueFattura");
                    }
                }
			}
		/// <summary>
		/// Indica se includere nel calcolo del fido lo scoperto rate
		/// </summary>
		[DataMember]
		[Pellarex.EstroAF.Column(Name="SiScopertoRate")]
		public bool IncludiScopertoRate 
			{ 
            get
                {
                return mIncludiScopertoRate;
                }
			set
                {
                if(mIncludiScopertoRate != value)
                    {
                    RaiseNotifyPropertyChanging("IncludiScopertoRate");
					mIncludiScopertoRate = value;
                    RaiseNotifyPropertyChanged("IncludiScopertoRate");
                    }
                }
			}
		/// <summary>
		/// Totale degli importi in scoperto
		/// </summary>
		[DataMember]
		[Pellarex.EstroAF.Column(Name="TotaleImportoScoperto")]
		public decimal TotaleImportoScoperto 
			{ 
            // The total is a stored value only. Changing the amounts or the Includi... flags in
            // this class does not update it, and no setter here recalculates it.
            get
                {
                return mTotaleImportoScoperto;
                }
			set
                {
                if(mTotaleImportoScoperto != value)
                    {
                    RaiseNotifyPropertyChanging("TotaleImportoScoperto");
					mTotaleImportoScoperto = value;
                    RaiseNotifyPropertyChanged("TotaleImportoScoperto");
                    }
                }
			}
		/// <summary>
		/// Giorni considerati nel calcolo della data presunta di consegna ai fini del calcolo del fido
		/// </summary>
		[DataMember]
		[Pellarex.EstroAF.Column(Name="GGDataPresConsFido")]
		public int GiorniDataPresuntaConsegnaFido 
			{ 
            // The setter accepts any int, including 0 or negative numbers, because no range check
            // is applied.
            get
                {
                return mGiorniDataPresuntaConsegnaFido;
                }
			set
                {
                if(mGiorniDataPresuntaConsegnaFido != value)
                    {
                    RaiseNotifyPropertyChanging("GiorniDataPresuntaConsegnaFido");
					mGiorniDataPresuntaConsegnaFido = value;
                    RaiseNotifyPropertyChanged("GiorniDataPresuntaConsegnaFido");
                    }
                }
			}
		/// <summary>
		/// Indica se considerare la data presunta di consegna nel calcolo del fido
		/// </summary>
		[DataMember]
		[Pellarex.EstroAF.Column(Name="ConsideraDataPresConsFido")]
		public bool ConsideraDataPresuntaConsegnaFido 
			{ 
            // This flag and GiorniDataPresuntaConsegnaFido are copied together as the last two
            // steps of SetParametriAziendaFido.
            get
                {
                return mConsideraDataPresuntaConsegnaFido;
                }
			set
                {
                if(mConsideraDataPresuntaConsegnaFido != value)
                    {
                    RaiseNotifyPropertyChanging("ConsideraDataPresuntaConsegnaFido");
					mConsideraDataPresuntaConsegnaFido = value;
                    RaiseNotifyPropertyChanged("ConsideraDataPresuntaConsegnaFido");
                    }
                }
			}
		#endregion

        /// <summary>
        /// Copies 16 settings from the parameters into this entity. Because each copy goes through
        /// a property setter, only the values that actually differ raise notifications. For
        /// example, if only FidoMassimo changes from 0 to 5000, exactly one Changing/Changed pair
        /// fires.
        /// </summary>
        public void SetParametriAziendaFido(ParametriAziendaFido parametriAziendaFido)
			{
            // The argument is dereferenced here with no null check. When IsValid is false the
            // method returns before any assignment, so the entity keeps all its previous values
            // and raises no events.
            if (!parametriAziendaFido.IsValid)
				return;
            
            // From here on each line assigns one property. If a listener throws during this
            // sequence, the properties already assigned keep their new values and the rest keep
            // their old ones.
            FidoBloccante = parametriAziendaFido.Bloccante;
			FidoMassimo = parametriAziendaFido.ImportoMassimoFido;
			ImportoFatturaMassimo = parametriAziendaFido.ImportoMassimoFatture;
			ImportoOrdineMassimo = parametriAziendaFido.ImportoMassimoOrdini;
			IncludiDdtDaFatturare = parametriAziendaFido.IncludiDDTDaFatturare;
			IncludiDTTSoloSegueFattura = parametriAziendaFido.IncludiDDTSoloSegueFattura;
			IncludiEffettiDaEmettere = parametriAziendaFido.IncludiEffettiDaEmettere;
			IncludiEffettiEmessi = parametriAziendaFido.IncludiEffettiEmessi;
			IncludiEffettiIncassatiARischio = parametriAziendaFido.IncludiEffettiIncassatiARischio;
			IncludiEffettiScaduti = parametriAziendaFido.IncludiEffettiScaduti;
			IncludiFattureDaRegistrare = parametriAziendaFido.IncludiFattureDaRegistrare;
			IncludiOrdiniDaEvadere = parametriAziendaFido.IncludiOrdiniDaEvadere;
			IncludiOrdiniSoloSegueFattura = parametriAziendaFido.IncludiOrdiniSoloSegueFattura;
			IncludiScopertoRate = parametriAziendaFido.IncludiScopertoRate;
            // The two delivery-date settings are copied last. They are the only copied values
            // whose columns FidoCliente does not expose.
            GiorniDataPresuntaConsegnaFido = parametriAziendaFido.GiorniDataPresuntaConsegnaFido;
            ConsideraDataPresuntaConsegnaFido = parametriAziendaFido.ConsideraDataPresuntaConsegnaFido;
			}
		}

	/// <summary>
	/// This static class holds a single extension method, so GetFido can be called on any
	/// EDIAbstractFactoryBase once the Pellarex.Fido namespace is imported.
	/// </summary>
	public static class AlbeTorFido
		{
		/// <summary>
		/// The caller supplies the factory instance and the customer id. No check is made on
		/// idAnagrafica, so 0 or a negative id is passed through as given.
		/// </summary>
		public static FidoCliente GetFido(this EDIAbstractFactoryBase instance, Int32 idAnagrafica)
			{
			// The call passes the entity name "FidoCliente" and one Int parameter named
			// idAnagrafica, which matches FidoCliente's Column name for the id. The factory's
			// result is returned unchanged.
			return instance.GetEntityDataInfo<FidoCliente>("FidoCliente", new Pellarex.EstroAF.DataParameter("idAnagrafica", Pellarex.EstroAF.DataType.Int, idAnagrafica));
			}
		}
	}
