/*
 * Holds the detail shown for one product of a list: list rows in a TempTable1N, promotion rows in
 * a TempTable, and the product, customer, date, promotion and price settings they belong to. Each
 * property raises changing before and changed after storing a new value, and only when the value
 * actually differs. Tables are compared by reference; strings, numbers, dates, enums and the flag
 * are compared by value. No validation override is declared here, so any checks come from the base
 * class.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Enum = Pellarex.Enum;

namespace Pellarex.Listini
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ListinoRigaInfoDettaglioEntity : AbstractModalEntity
    {
		/// <summary>
		/// Replacing this with a new instance notifies listeners even when the contents match,
		/// while editing rows in place raises nothing from this property.
		/// </summary>
		private TempTable1N mRigheListinoDettaglio;
		/// <summary>
		/// A single-level table, unlike the 1N table above.
		/// </summary>
		private TempTable mRighePromozioneDettaglio;
		private string mProdotto;
		private string mDescrizione;
		private int mIdAnagrafica;
		/// <summary>
		/// Compared by ticks only, so changing just the Kind raises no event.
		/// </summary>
		private DateTime mDataListino;
		private int mIdPromozione;
		private Enum.TipoPromozione mTipoPromozione;
		private Enum.TipoPrezzoListino mTipoPrezzoListino;
		private int mIdListinoAcquisto;
		/// <summary>
		/// False until it is set.
		/// </summary>
		private bool mApplicaSuSconti;

		/// <summary>
		/// Righe listino dettaglio
		/// </summary>
		[DataMember]
		public TempTable1N RigheListinoDettaglio
		{
			get { return mRigheListinoDettaglio; }
			set
			{
				// Assigning the same instance is skipped, so a caller that edits the table and
				// then assigns it again raises no notification.
				if (!ReferenceEquals(mRigheListinoDettaglio, value))
				{
					RaiseNotifyPropertyChanging("RigheListinoDettaglio");
					mRigheListinoDettaglio = value;
					RaiseNotifyPropertyChanged("RigheListinoDettaglio");
				}
			}
		}
		/// <summary>
		/// Righe promozione dettaglio
		/// </summary>
		[DataMember]
		public TempTable RighePromozioneDettaglio
		{
			get { return mRighePromozioneDettaglio; }
			set
			{
				if (!ReferenceEquals(mRighePromozioneDettaglio, value))
				{
					RaiseNotifyPropertyChanging("RighePromozioneDettaglio");
					mRighePromozioneDettaglio = value;
					RaiseNotifyPropertyChanged("RighePromozioneDettaglio");
				}
			}
		}

		[DataMember]
		public string Prodotto
		{
			get { return mProdotto; }
			set
			{
				if (mProdotto != value)
				{
					RaiseNotifyPropertyChanging("Prodotto");
					mProdotto = value;
					RaiseNotifyPropertyChanged("Prodotto");
				}
			}
		}

		[DataMember]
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

		[DataMember]
		public DateTime DataListino
		{
			get { return mDataListino; }
			set
			{
				if (mDataListino != value)
				{
					RaiseNotifyPropertyChanging("DataListino");
					mDataListino = value;
					RaiseNotifyPropertyChanged("DataListino");
				}
			}
		}

		[DataMember]
		public int IdPromozione
		{ 
			get { return mIdPromozione; }
			set
			{
				if (mIdPromozione != value)
				{
					RaiseNotifyPropertyChanging("IdPromozione");
					mIdPromozione = value;
					RaiseNotifyPropertyChanged("IdPromozione");
				}
			}
		}

		[DataMember]
		public Enum.TipoPromozione TipoPromozione
		{
			get { return mTipoPromozione; }
			set
			{
				// Enums compare by their underlying number, so an undefined numeric value that
				// differs is still stored and notified.
				if (mTipoPromozione != value)
				{
					RaiseNotifyPropertyChanging("TipoPromozione");
					mTipoPromozione = value;
					RaiseNotifyPropertyChanged("TipoPromozione");
				}
			}
		}

		[DataMember]
		public Enum.TipoPrezzoListino TipoPrezzoListino
		{
			get { return mTipoPrezzoListino; }
			set
			{
				if (mTipoPrezzoListino != value)
				{
					RaiseNotifyPropertyChanging("TipoPrezzoListino");
					mTipoPrezzoListino = value;
					RaiseNotifyPropertyChanged("TipoPrezzoListino");
				}
			}
		}

		[DataMember]
		public int IdListinoAcquisto
		{
			get { return mIdListinoAcquisto; }
			set
			{
				if (mIdListinoAcquisto != value)
				{
					RaiseNotifyPropertyChanging("IdListinoAcquisto");
					mIdListinoAcquisto = value;
					RaiseNotifyPropertyChanged("IdListinoAcquisto");
				}
			}
		}

		[DataMember]
		public bool ApplicaSuSconti
		{ 
			get { return mApplicaSuSconti; }
			set
			{
				if (mApplicaSuSconti != value)
				{
					RaiseNotifyPropertyChanging("ApplicaSuSconti");
					mApplicaSuSconti = value;
					RaiseNotifyPropertyChanged("ApplicaSuSconti");
				}
			}
		}
	}
}
