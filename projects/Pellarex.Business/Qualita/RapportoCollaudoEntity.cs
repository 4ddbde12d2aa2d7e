/*
 * Holds one inspection report: header fields, each mapped to a storage column through a Column
 * attribute and exposed for data-contract serialization, plus child collections of report rows and
 * declaration heads and rows. Each column-backed setter compares the new value with the stored one
 * and, only on a change, raises a changing notification, assigns, then raises a changed
 * notification, so listeners can see both the old and the new state. OnIsValid overrides the base
 * validation hook and adds messages to the list it receives instead of throwing. IsRigaCompilata
 * judges whether a row is complete from the modules set on the header, and AggiornaEsitoTotale
 * recomputes the header Esito from rows that have samples.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Qualita
{
	[DataContract(Namespace = "http://www.gestionale.example/entity")]
	public class RapportoCollaudoEntity : AbstractCardEntity
	{
		private int mIdRapporto;
		[DataMember]
		[Column(Name = "IdRapporto")]
		public int IdRapporto
		{
			get { return mIdRapporto; }
			set
			{
				// Because of the inequality check, assigning the value already held raises no
				// notification. For strings this is value equality, so null and an empty string
				// count as different values and switching between them notifies.
				if (mIdRapporto != value)
				{
					RaiseNotifyPropertyChanging("IdRapporto");
					mIdRapporto = value;
					RaiseNotifyPropertyChanged("IdRapporto");
				}
			}
		}

		/// <summary>
		/// As a DateTime this holds DateTime.MinValue until it is assigned; nothing here checks
		/// that a real date was set.
		/// </summary>
		private DateTime mDataRapporto;
		[DataMember]
		[Column(Name = "DataRapporto")]
		public DateTime DataRapporto
		{
			get { return mDataRapporto; }
			set
			{
				if (mDataRapporto != value)
				{
					RaiseNotifyPropertyChanging("DataRapporto");
					mDataRapporto = value;
					RaiseNotifyPropertyChanged("DataRapporto");
				}
			}
		}

		private string mNumeroRapporto;
		[DataMember]
		[Column(Name = "NumeroRapporto")]
		public string NumeroRapporto
		{
			get { return mNumeroRapporto; }
			set
			{
				if (mNumeroRapporto != value)
				{
					RaiseNotifyPropertyChanging("NumeroRapporto");
					mNumeroRapporto = value;
					RaiseNotifyPropertyChanged("NumeroRapporto");
				}
			}
		}

		private StatoRapporto mStatoRapporto;
		[DataMember]
		[Column(Name = "StatoRapporto")]
		public StatoRapporto StatoRapporto
		{
			get { return mStatoRapporto; }
			set
			{
				if (mStatoRapporto != value)
				{
					RaiseNotifyPropertyChanging("StatoRapporto");
					mStatoRapporto = value;
					RaiseNotifyPropertyChanged("StatoRapporto");
				}
			}
		}

		/// <summary>
		/// This value selects the checks in OnIsValid. Any type other than Accettazione requires
		/// the reconditioning and defect deposits and their load causals, and may require row
		/// actions when GeneraMagazzino is set.
		/// </summary>
		private TipoRapportoCollaudo mTipoCollaudo;
		[DataMember]
		[Column(Name = "TipoCollaudo")]
		public TipoRapportoCollaudo TipoCollaudo
		{
			get { return mTipoCollaudo; }
			set
			{
				if (mTipoCollaudo != value)
				{
					RaiseNotifyPropertyChanging("TipoCollaudo");
					mTipoCollaudo = value;
					RaiseNotifyPropertyChanged("TipoCollaudo");
				}
			}
		}

		private string mOperatore;
		[DataMember]
		[Column(Name = "Operatore")]
		public string Operatore
		{
			get { return mOperatore; }
			set
			{
				if (mOperatore != value)
				{
					RaiseNotifyPropertyChanging("Operatore");
					mOperatore = value;
					RaiseNotifyPropertyChanged("Operatore");
				}
			}
		}

		/// <summary>
		/// The property is named Articolo but maps to the column CodArt, so anything that works by
		/// column name must use CodArt.
		/// </summary>
		private string mArticolo;
		[DataMember]
		[Column(Name = "CodArt")]
		public string Articolo
		{
			get { return mArticolo; }
			set
			{
				if (mArticolo != value)
				{
					RaiseNotifyPropertyChanging("Articolo");
					mArticolo = value;
					RaiseNotifyPropertyChanged("Articolo");
				}
			}
		}

		private string mCodModuloFornitura;
		[DataMember]
		[Column(Name = "CodModuloFornitura")]
		public string CodModuloFornitura
		{
			get { return mCodModuloFornitura; }
			set
			{
				if (mCodModuloFornitura != value)
				{
					RaiseNotifyPropertyChanging("CodModuloFornitura");
					mCodModuloFornitura = value;
					RaiseNotifyPropertyChanged("CodModuloFornitura");
				}
			}
		}

		/// <summary>
		/// IsRigaCompilata treats zero as no supply module. OnIsValid rejects a value equal to
		/// IdModuloCampione, and that includes both being zero.
		/// </summary>
		private int mIdModuloFornitura;
		[DataMember]
		[Column(Name = "IdModuloFornitura")]
		public int IdModuloFornitura
		{
			get { return mIdModuloFornitura; }
			set
			{
				if (mIdModuloFornitura != value)
				{
					RaiseNotifyPropertyChanging("IdModuloFornitura");
					mIdModuloFornitura = value;
					RaiseNotifyPropertyChanged("IdModuloFornitura");
				}
			}
		}

		private string mCodModuloCampione;
		[DataMember]
		[Column(Name = "CodModuloCampione")]
		public string CodModuloCampione
		{
			get { return mCodModuloCampione; }
			set
			{
				if (mCodModuloCampione != value)
				{
					RaiseNotifyPropertyChanging("CodModuloCampione");
					mCodModuloCampione = value;
					RaiseNotifyPropertyChanged("CodModuloCampione");
				}
			}
		}

		private int mIdModuloCampione;
		[DataMember]
		[Column(Name = "IdModuloCampione")]
		public int IdModuloCampione
		{
			get { return mIdModuloCampione; }
			set
			{
				if (mIdModuloCampione != value)
				{
					RaiseNotifyPropertyChanging("IdModuloCampione");
					mIdModuloCampione = value;
					RaiseNotifyPropertyChanged("IdModuloCampione");
				}
			}
		}

		private TipoProvenienzaRapportoCollaudo mProvenienza;
		[DataMember]
		[Column(Name = "Provenienza")]
		public TipoProvenienzaRapportoCollaudo Provenienza
		{
			get { return mProvenienza; }
			set
			{
				if (mProvenienza != value)
				{
					RaiseNotifyPropertyChanging("Provenienza");
					mProvenienza = value;
					RaiseNotifyPropertyChanged("Provenienza");
				}
			}
		}

		// idAnagrafica è il fornitore del rapporto di collaudo che si qualifica come cliente
		private int mIdAnagrafica;
		/// <summary>
		/// The property and its notifications use the name IdAnagrafica, while the mapped column is
		/// IdFornitore.
		/// </summary>
		[DataMember]
		[Column(Name = "IdFornitore")]
		public int IdAnagrafica
		{
			get { return mIdAnagrafica; }
			set
			{
				if (mIdAnagrafica != value)
				{
					RaiseNotifyPropertyChanging("IdAnagrafica");
					mIdAnagrafica = value;
					RaiseNotifyPropertyChanged("IdAnagrafica");
				}
			}
		}

		private string mCodClasse;
		[DataMember]
		[Column(Name = "CodClasse")]
		public string CodClasse
		{
			get { return mCodClasse; }
			set
			{
				if (mCodClasse != value)
				{
					RaiseNotifyPropertyChanging("CodClasse");
					mCodClasse = value;
					RaiseNotifyPropertyChanged("CodClasse");
				}
			}
		}

		private string mCodReparto;
		[DataMember]
		[Column(Name = "CodReparto")]
		public string CodReparto
		{
			get { return mCodReparto; }
			set
			{
				if (mCodReparto != value)
				{
					RaiseNotifyPropertyChanging("CodReparto");
					mCodReparto = value;
					RaiseNotifyPropertyChanged("CodReparto");
				}
			}
		}

		private string mCodUnMis;
		[DataMember]
		[Column(Name = "CodUnMis")]
		public string CodUnMis
		{
			get { return mCodUnMis; }
			set
			{
				if (mCodUnMis != value)
				{
					RaiseNotifyPropertyChanging("CodUnMis");
					mCodUnMis = value;
					RaiseNotifyPropertyChanged("CodUnMis");
				}
			}
		}
		

		private decimal mQuantita;
		[DataMember]
		[Column(Name = "Qta")]
		public decimal Quantita
		{
			get { return mQuantita; }
			set
			{
				if (mQuantita != value)
				{
					RaiseNotifyPropertyChanging("Quantita");
					mQuantita = value;
					RaiseNotifyPropertyChanged("Quantita");
				}
			}
		}

		private decimal mQuantitaBase;
		[DataMember]
		[Column(Name = "QtaBase")]
		public decimal QuantitaBase
		{
			get { return mQuantitaBase; }
			set
			{
				if (mQuantitaBase != value)
				{
					RaiseNotifyPropertyChanging("QuantitaBase");
					mQuantitaBase = value;
					RaiseNotifyPropertyChanged("QuantitaBase");
				}
			}
		}

		private DateTime mDataPrevistaConsegna;
		[DataMember]
		[Column(Name = "DataPrevistaConsegna")]
		public DateTime DataPrevistaConsegna
		{
			get { return mDataPrevistaConsegna; }
			set
			{
				if (mDataPrevistaConsegna != value)
				{
					RaiseNotifyPropertyChanging("DataPrevistaConsegna");
					mDataPrevistaConsegna = value;
					RaiseNotifyPropertyChanged("DataPrevistaConsegna");
				}
			}
		}
		private DateTime mDataConsegnaEffettiva;
		[DataMember]
		[Column(Name = "DataConsegnaEffettiva")]
		public DateTime DataConsegnaEffettiva
		{
			get { return mDataConsegnaEffettiva; }
			set
			{
				if (mDataConsegnaEffettiva != value)
				{
					RaiseNotifyPropertyChanging("DataConsegnaEffettiva");
					mDataConsegnaEffettiva = value;
					RaiseNotifyPropertyChanged("DataConsegnaEffettiva");
				}
			}
		}

		/// <summary>
		/// Unlike the lists below, the constructor does not create this collection. It must be
		/// assigned before OnIsValid or AggiornaEsitoTotale runs, because both call LINQ operators
		/// on it directly.
		/// </summary>
		[DataMember]
		public ObservableSlave1N<RigaRapportoCollaudo> RigheRapporto { get; set; }

		[DataMember]
		public List<TestaDichiarazione> TesteDichiarazione { get; set; }


		[DataMember]
		public List<RigaDichiarazione> RigheDichiarazioneFornitura { get; set; }

		[DataMember]
		public List<RigaDichiarazione> RigheDichiarazioneCampione { get; set; }


		private Esito mEsito;
		[DataMember]
		[Column(Name="Esito")]
		public Esito Esito
		{
			get { return mEsito; }
			set
			{
				if (mEsito != value)
				{
					RaiseNotifyPropertyChanging("Esito");
					mEsito = value;
					RaiseNotifyPropertyChanged("Esito");
				}
			}
		}

		private TipologiaDocumento mTipoDocumentoLink;
		[DataMember]
		[Column(Name = "TipoDocumentoLink")]
		public TipologiaDocumento TipoDocumentoLink
		{
			get { return mTipoDocumentoLink; }
			set
			{
				if (mTipoDocumentoLink != value)
				{
					RaiseNotifyPropertyChanging("TipoDocumentoLink");
					mTipoDocumentoLink = value;
					RaiseNotifyPropertyChanged("TipoDocumentoLink");
				}
			}
		}

		private string mCodCausaleScaricoDepQualita;
		[DataMember]
		[Column(Name = "CodCausaleScaricoDepQualita")]
		public string CodCausaleScaricoDepQualita
		{
			get { return mCodCausaleScaricoDepQualita; }
			set
			{
				if (mCodCausaleScaricoDepQualita != value)
				{
					RaiseNotifyPropertyChanging("CodCausaleScaricoDepQualita");
					mCodCausaleScaricoDepQualita = value;
					RaiseNotifyPropertyChanged("CodCausaleScaricoDepQualita");
				}
			}
		}

		private string mCodCausaleCaricoDepOperativo;
		[DataMember]
		[Column(Name = "CodCausaleCaricoDepOperativo")]
		public string CodCausaleCaricoDepOperativo
		{
			get { return mCodCausaleCaricoDepOperativo; }
			set
			{
				if (mCodCausaleCaricoDepOperativo != value)
				{
					RaiseNotifyPropertyChanging("CodCausaleCaricoDepOperativo");
					mCodCausaleCaricoDepOperativo = value;
					RaiseNotifyPropertyChanged("CodCausaleCaricoDepOperativo");
				}
			}
		}

		private string mCodCausaleCaricoDepRicondizionamento;
		[DataMember]
		[Column(Name = "CodCausaleCaricoDepRicondizionamento")]
		public string CodCausaleCaricoDepRicondizionamento
		{
			get { return mCodCausaleCaricoDepRicondizionamento; }
			set
			{
				if (mCodCausaleCaricoDepRicondizionamento != value)
				{
					RaiseNotifyPropertyChanging("CodCausaleCaricoDepRicondizionamento");
					mCodCausaleCaricoDepRicondizionamento = value;
					RaiseNotifyPropertyChanged("CodCausaleCaricoDepRicondizionamento");
				}
			}
		}

		private string mCodCausaleCaricoDepDifettosita;
		[DataMember]
		[Column(Name = "CodCausaleCaricoDepDifettosita")]
		public string CodCausaleCaricoDepDifettosita
		{
			get { return mCodCausaleCaricoDepDifettosita; }
			set
			{
				if (mCodCausaleCaricoDepDifettosita != value)
				{
					RaiseNotifyPropertyChanging("CodCausaleCaricoDepDifettosita");
					mCodCausaleCaricoDepDifettosita = value;
					RaiseNotifyPropertyChanged("CodCausaleCaricoDepDifettosita");
				}
			}
		}

		private string mCodDepQualita;
		[DataMember]
		[Column(Name = "CodDepQualita")]
		public string CodDepQualita
		{
			get { return mCodDepQualita; }
			set
			{
				if (mCodDepQualita != value)
				{
					RaiseNotifyPropertyChanging("CodDepQualita");
					mCodDepQualita = value;
					RaiseNotifyPropertyChanged("CodDepQualita");
				}
			}
		}

		private string mCodDepOperativo;
		[DataMember]
		[Column(Name = "CodDepOperativo")]
		public string CodDepOperativo
		{
			get { return mCodDepOperativo; }
			set
			{
				if (mCodDepOperativo != value)
				{
					RaiseNotifyPropertyChanging("CodDepOperativo");
					mCodDepOperativo = value;
					RaiseNotifyPropertyChanged("CodDepOperativo");
				}
			}
		}

		private string mCodDepRicondizionamento;
		[DataMember]
		[Column(Name = "CodDepRicondizionamento")]
		public string CodDepRicondizionamento
		{
			get { return mCodDepRicondizionamento; }
			set
			{
				if (mCodDepRicondizionamento != value)
				{
					RaiseNotifyPropertyChanging("CodDepRicondizionamento");
					mCodDepRicondizionamento = value;
					RaiseNotifyPropertyChanged("CodDepRicondizionamento");
				}
			}
		}

		private string mCodDepDifettosita;
		[DataMember]
		[Column(Name = "CodDepDifettosita")]
		public string CodDepDifettosita
		{
			get { return mCodDepDifettosita; }
			set
			{
				if (mCodDepDifettosita != value)
				{
					RaiseNotifyPropertyChanging("CodDepDifettosita");
					mCodDepDifettosita = value;
					RaiseNotifyPropertyChanged("CodDepDifettosita");
				}
			}
		}

		private int mIdDocLink;
		[DataMember]
		[Column(Name = "IdDocLink")]
		public int IdDocLink
		{
			get { return mIdDocLink; }
			set
			{
				if (mIdDocLink != value)
				{
					RaiseNotifyPropertyChanging("IdDocLink");
					mIdDocLink = value;
					RaiseNotifyPropertyChanged("IdDocLink");
				}
			}
		}

		private int mIdRigaLink;
		[DataMember]
		[Column(Name = "IdRigaLink")]
		public int IdRigaLink
		{
			get { return mIdRigaLink; }
			set
			{
				if (mIdRigaLink != value)
				{
					RaiseNotifyPropertyChanging("IdRigaLink");
					mIdRigaLink = value;
					RaiseNotifyPropertyChanged("IdRigaLink");
				}
			}
		}

		/// <summary>
		/// This and the other plain auto-properties below carry no Column attribute and raise no
		/// change notifications. Setting them only changes the in-memory and serialized value.
		/// </summary>
		[DataMember]
		public bool GestitoLotti { get; set; }

		[DataMember]
		public bool GestitoMatricole { get; set; }

		[DataMember]
		public bool TestDistruttivo { get; set; }

		[DataMember]
		public string MsgInfo { get; set; }

		/// <summary>
		/// The constructor starts this list empty, so callers can add ids without a null check on a
		/// newly built entity.
		/// </summary>
		[DataMember]
		public List<int> IdMovMagScaricoDepQualitaList { get; set; }

		private string mLivelloIspezione;
		[DataMember]
		[Column(Name = "CodLivelloIspezione")]
		public string LivelloIspezione
		{
			get { return mLivelloIspezione; }
			set
			{
				if (mLivelloIspezione != value)
				{
					RaiseNotifyPropertyChanging("LivelloIspezione");
					mLivelloIspezione = value;
					RaiseNotifyPropertyChanged("LivelloIspezione");
				}
			}
		}

		private string mRiferimento;
		[DataMember]
		[Column(Name = "Riferimento")]
		public string Riferimento
		{
			get { return mRiferimento; }
			set
			{
				if (mRiferimento != value)
				{
					RaiseNotifyPropertyChanging("Riferimento");
					mRiferimento = value;
					RaiseNotifyPropertyChanged("Riferimento");
				}
			}
		}

		/// <summary>
		/// OnIsValid reads this flag only for reports whose type is not Accettazione. There it
		/// turns on the checks that rows have an action set.
		/// </summary>
		[DataMember]
		public bool GeneraMagazzino { get; set; }

		[DataMember]
		public bool Ricondizionamento { get; set; }

		[DataMember]
		public bool Difettosita { get; set; }

		/// <summary>
		/// OnIsValid reads this together with a header Esito of Negativo. In that case rows with a
		/// positive result also need an action, not only the negative ones.
		/// </summary>
		[DataMember]
		public bool SingoloDettaglio { get; set; }

		[DataMember]
		public bool PreservaDettagliEsitoPositivo { get; set; }

		[DataMember]
		public bool ForzaChiusura { get; set; }

		/// <summary>
		/// Data-contract deserialization does not run constructors. On a deserialized instance
		/// these lists are only non-null if the serialized data supplied them.
		/// </summary>
		public RapportoCollaudoEntity()
		{
			TesteDichiarazione = new List<TestaDichiarazione>();
			RigheDichiarazioneFornitura = new List<RigaDichiarazione>();
			RigheDichiarazioneCampione = new List<RigaDichiarazione>();
			IdMovMagScaricoDepQualitaList = new List<int>();
		}
		/// <summary>
		/// Controlli di congruenza sui campi di testata e sulle righe di dettaglio
		/// </summary>                                                                   
		/// <param name="messageList"></param>                         
		protected override void OnIsValid(MessageList messageList)
		{
			// Two unset modules both hold zero, so a report with neither module set also fails
			// this check. Every message in this method is added with the same -1 argument.
			if (IdModuloCampione == IdModuloFornitura)
			{
				messageList.Add(new MessageItem("Il modulo fornitura e il modulo campionatura non possono coincidere", -1));
			}

			// In this branch an Accettazione report skips the deposit and causal checks. For it,
			// the else branch requires an action on negative rows whatever GeneraMagazzino says,
			// while other types check row actions only when GeneraMagazzino is true.
			if (TipoCollaudo != TipoRapportoCollaudo.Accettazione)
			{
				if (string.IsNullOrWhiteSpace(CodDepRicondizionamento))
				{
					messageList.Add(new MessageItem("Impostare il Deposito Ricondizionamento", -1));
				}
				// This reads the backing field instead of the property. The getter returns that
				// same field, so the result is the same.
				if (string.IsNullOrWhiteSpace(mCodDepDifettosita))
				{
					messageList.Add(new MessageItem("Impostare il Deposito Diffettosità", -1));
				}

				if (string.IsNullOrWhiteSpace(CodCausaleCaricoDepRicondizionamento))
				{
					messageList.Add(new MessageItem("Impostare la Causale Carico Deposito Ricondizionamento", -1));
				}
				if (string.IsNullOrWhiteSpace(mCodCausaleCaricoDepDifettosita))
				{
					messageList.Add(new MessageItem("Impostare la Causale Carico Deposito Diffettosità", -1));
				}

				if (GeneraMagazzino)
				{
					// Example: header Esito Negativo with SingoloDettaglio set, and a row with
					// Esito Positivo and TipoAzione NonImpostata, adds this message. With header
					// Esito Positivo, only the negative-row check below applies.
					if (SingoloDettaglio && Esito == Esito.Negativo)
					{
						if (RigheRapporto.Any(a => a.Esito == Esito.Positivo && a.TipoAzione == TipoAzioneQualita.NonImpostata))
							messageList.Add(new MessageItem("Impostare l'Azione sulle righe con Esito Positivo", -1));
					}

					if (RigheRapporto.Any(a => a.Esito == Esito.Negativo && a.TipoAzione == TipoAzioneQualita.NonImpostata))
						messageList.Add(new MessageItem("Impostare l'Azione sulle righe con Esito Negativo", -1));
				}
			}
			else if (RigheRapporto.Any(a => a.Esito == Esito.Negativo && a.TipoAzione == TipoAzioneQualita.NonImpostata))
				messageList.Add(new MessageItem("Impostare l'Azione sulle righe con Esito Negativo", -1));

			// This check runs for every report type and does not depend on GeneraMagazzino. Any
			// row still at Esito Nessuno blocks validation.
			if (RigheRapporto.Any(a => a.Esito == Esito.Nessuno))
				messageList.Add(new MessageItem("Presenti righe con Esito Indefinito, impostare un Esito differente o aumentare il numero di campioni per determinare un nuovo Esito", -1));
		}

		/// <summary>
		/// The result depends on which module ids are above zero. With both set, the row needs both
		/// its sampling and its supply data complete; with only one set, only that side counts.
		/// Example: IdModuloFornitura 5 and IdModuloCampione 0 returns FornituraCompilata. When
		/// both ids are zero or negative, every branch fails and the method returns false without
		/// reading the row.
		/// </summary>
		public bool IsRigaCompilata(RigaRapportoCollaudo riga)
		{
			if (IdModuloFornitura > 0 && IdModuloCampione > 0 && riga.CampionaturaCompilata &&  riga.FornituraCompilata)
				return true;
			else if (IdModuloFornitura > 0 && IdModuloCampione == 0 && riga.FornituraCompilata)
				return true;
			else if (IdModuloFornitura == 0 && IdModuloCampione > 0 && riga.CampionaturaCompilata)
				return true;
			
			return false;
		}
		/// <summary>
		/// Aggiorna l'esito in funzione del valore delle righe  
		/// </summary>
		public virtual void AggiornaEsitoTotale()
		{
			// Only rows with NrTotaleCampioni above zero take part. Example: rows with 3, 0 and 5
			// samples pass two results to UtilityGestionale.GetEsitoTotale, which combines them.
			// The result is assigned through the property, so notifications fire only if the total
			// actually changes.
			Esito = UtilityGestionale.GetEsitoTotale(RigheRapporto.Where(a => a.NrTotaleCampioni > 0).Select(a => a.Esito).ToList());
		}
	}
}
