/*
 * Holds the print parameters of the lotti/matricole situation report: article and IdDettaglio
 * ranges, description, deposit, supplier id, three dates, stock type and a detailed flag. Each is
 * a DataMember whose setter raises RaiseNotifyPropertyChanging, stores the value, then raises
 * RaiseNotifyPropertyChanged, and does so only when the value actually changes. FetchReportSource
 * turns the Dettagliata flag and TipoDettaglio into one of four named report sources and passes
 * every other property name to the base class. SetEsercizio copies MagazzinoDaAggiornare from an
 * Esercizio.
 */
#region

using System;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;

#endregion

namespace Pellarex.Magazzino
{
	/// <summary>
	/// Classe contenente i parametri di stampa per il report situazione lotti
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class SituazioneLottiMatricoleEntity : CategorieArticoliRptEntity
	{
		#region Fields

		/// <summary>
		/// Together with mDettagliata, this decides which report source FetchReportSource selects;
		/// only the Lotti value is told apart from all the others.
		/// </summary>
		private TipoDettaglio mTipoDettaglio;
		private string mArticoloDa;
		private string mArticoloA;
		private int mIdDettaglioDa;
		private int mIdDettaglioA;
		private string mDescrizione;
		private string mDeposito;
		/// <summary>
		/// Backs the IdAnagrafica override: its getter and setter read and write only this field.
		/// </summary>
		private int mIdAnagrafica;
		/// <summary>
		/// Each DateTime field left unset holds default(DateTime), that is DateTime.MinValue.
		/// </summary>
		private DateTime mDataRegistrazione;
		private DateTime mDataPresuntaConsegna;
		private DateTime mDataScadenza;
		private TipoDisponibile mTipoGiacenza;
		private bool mDettagliata;		

		#endregion

		#region OnIsValid

		/// <summary>
		/// The override is empty and does not call base, so this entity adds no validation messages
		/// to messageList.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
		}

		#endregion

		#region FetchReportSource

		/// <summary>
		/// Only the name "Dettagliata" is handled here; any other name, "TipoDettaglio" included,
		/// goes to base.FetchReportSource. For example, Dettagliata true with TipoDettaglio.Lotti
		/// selects "RptSituazioneLottiDett", while Dettagliata false with any non-Lotti value
		/// selects "RptSituazioneMatricole".
		/// </summary>
		protected override void FetchReportSource(string propertyName)
		{
			switch (propertyName)
			{
				case "Dettagliata":
					if(Dettagliata)
						switch (TipoDettaglio)
						{
							case TipoDettaglio.Lotti:
								ReportSources.SelectedItem = ReportSources["RptSituazioneLottiDett"];
								break;
							// Every TipoDettaglio other than Lotti lands here, so any further enum
							// value would also get the Matricole report.
							default:
								ReportSources.SelectedItem = ReportSources["RptSituazioneMatricoleDett"];
								break;
						}
					else
						switch (TipoDettaglio)
						{
							case TipoDettaglio.Lotti:
								ReportSources.SelectedItem = ReportSources["RptSituazioneLotti"];
								break;
							default:
								ReportSources.SelectedItem = ReportSources["RptSituazioneMatricole"];
								break;
						}
					break;
				default:
					base.FetchReportSource(propertyName);
					break;
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// This is the only property tagged for the Formulas group as well as LocationParameters,
		/// under the name TipoDettaglio.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "LocationParameters")]
		[DataParameter(Group = "Formulas", Name = "TipoDettaglio")]
		public TipoDettaglio TipoDettaglio
		{
			get { return mTipoDettaglio; }
			set
			{
				// The equality check keeps a repeated assignment of the same value from raising
				// any notification; every setter in this class follows the same check, changing,
				// assign, changed order.
				if (mTipoDettaglio != value)
				{
					RaiseNotifyPropertyChanging("TipoDettaglio");
					mTipoDettaglio = value;
					RaiseNotifyPropertyChanged("TipoDettaglio");
				}
			}
		}

		/// <summary>
		/// The ArticoloDa/ArticoloA and IdDettaglioDa/IdDettaglioA pairs carry no DataParameter
		/// attribute, unlike Descrizione, Deposito, the dates and TipoGiacenza.
		/// </summary>
		[DataMember]
		[StringLen(50)]
		public string ArticoloDa
		{
			get { return mArticoloDa; }
			set
			{
				if (mArticoloDa != value)
				{
					RaiseNotifyPropertyChanging("ArticoloDa");
					mArticoloDa = value;
					RaiseNotifyPropertyChanged("ArticoloDa");
				}
			}
		}

		[DataMember]
		[StringLen(50)]
		public string ArticoloA
		{
			get { return mArticoloA; }
			set
			{
				if (mArticoloA != value)
				{
					RaiseNotifyPropertyChanging("ArticoloA");
					mArticoloA = value;
					RaiseNotifyPropertyChanged("ArticoloA");
				}
			}
		}

		[DataMember]
		public int IdDettaglioDa
		{
			get { return mIdDettaglioDa; }
			set
			{
				if (mIdDettaglioDa != value)
				{
					RaiseNotifyPropertyChanging("IdDettaglioDa");
					mIdDettaglioDa = value;
					RaiseNotifyPropertyChanged("IdDettaglioDa");
				}
			}
		}

		[DataMember]
		public int IdDettaglioA
		{
			get { return mIdDettaglioA; }
			set
			{
				if (mIdDettaglioA != value)
				{
					RaiseNotifyPropertyChanging("IdDettaglioA");
					mIdDettaglioA = value;
					RaiseNotifyPropertyChanged("IdDettaglioA");
				}
			}
		}

		[DataMember]
		[StringLen(50)]
		[DataParameter(Group = "LocationParameters")]
		public string Descrizione
		{
			get { return mDescrizione; }
			set
			{
				if (mDescrizione != value)
				{
					RaiseNotifyPropertyChanging("Descrizione");
					mDescrizione = value;
					RaiseNotifyPropertyChanged("Descrizione");
				}
			}
		}

		[DataMember]
		[StringLen(10)]
		[DataParameter(Group = "LocationParameters")]
		public string Deposito
		{
			get { return mDeposito; }
			set
			{
				if (mDeposito != value)
				{
					RaiseNotifyPropertyChanging("Deposito");
					mDeposito = value;
					RaiseNotifyPropertyChanged("Deposito");
				}
			}
		}

		/// <summary>
		/// Overrides the base IdAnagrafica and is tagged for LocationParameters under the name
		/// IdFornitore rather than its own name.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "LocationParameters", Name = "IdFornitore")]
		public override int IdAnagrafica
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

		[DataMember]
		[DataParameter(Group = "LocationParameters")]
		public DateTime DataRegistrazione
		{
			get { return mDataRegistrazione; }
			set
			{
				if (mDataRegistrazione != value)
				{
					RaiseNotifyPropertyChanging("DataRegistrazione");
					mDataRegistrazione = value;
					RaiseNotifyPropertyChanged("DataRegistrazione");
				}
			}
		}

		[DataMember]
		[DataParameter(Group = "LocationParameters")]
		public DateTime DataPresuntaConsegna
		{
			get { return mDataPresuntaConsegna; }
			set
			{
				if (mDataPresuntaConsegna != value)
				{
					RaiseNotifyPropertyChanging("DataPresuntaConsegna");
					mDataPresuntaConsegna = value;
					RaiseNotifyPropertyChanged("DataPresuntaConsegna");
				}
			}
		}

		[DataMember]
		[DataParameter(Group = "LocationParameters")]
		public DateTime DataScadenza
		{
			get { return mDataScadenza; }
			set
			{
				if (mDataScadenza != value)
				{
					RaiseNotifyPropertyChanging("DataScadenza");
					mDataScadenza = value;
					RaiseNotifyPropertyChanged("DataScadenza");
				}
			}
		}

		[DataMember]
		[DataParameter(Group = "LocationParameters")]
		public TipoDisponibile TipoGiacenza
		{
			get { return mTipoGiacenza; }
			set
			{
				if (mTipoGiacenza != value)
				{
					RaiseNotifyPropertyChanging("TipoGiacenza");
					mTipoGiacenza = value;
					RaiseNotifyPropertyChanged("TipoGiacenza");
				}
			}
		}

		/// <summary>
		/// Read by the "Dettagliata" case of FetchReportSource together with TipoDettaglio; it has
		/// no DataParameter attribute.
		/// </summary>
		[DataMember]
		public bool Dettagliata
		{
			get { return mDettagliata; }
			set
			{
				if (mDettagliata != value)
				{
					RaiseNotifyPropertyChanging("Dettagliata");
					mDettagliata = value;
					RaiseNotifyPropertyChanged("Dettagliata");
				}
			}
		}

        /// <summary>
        /// This auto-property, unlike every other property here, raises no change notifications
        /// when it is set.
        /// </summary>
        [DataMember]
        public bool MagazzinoDaAggiornare { get; set; }
		#endregion

		#region Methods
		
		/// <summary>
		/// Copies only the MagazzinoDaAggiornare flag; a null esercizio throws
		/// NullReferenceException.
		/// </summary>
		public void SetEsercizio(Pellarex.Common.Esercizio esercizio)
		{
			MagazzinoDaAggiornare = esercizio.MagazzinoDaAggiornare;
		}

		#endregion	

	}
}
