/*
 * Holds one historized snapshot of an anagrafica's names, address, country and tax codes at a
 * date, as an updatable entity mapped to columns. ImpostaCampi fills a row from a
 * DatiDaStoricizzare: it marks the row as added, copies the values through the setters and then
 * sets LastInserted. Every setter is change-guarded and raises its changing and changed
 * notifications only when the value differs. LastInserted carries a DataMember but no Column, so
 * it travels in the contract without a column mapping.
 */
using System;
using System.Runtime.Serialization;


using Pellarex.EstroAF;


namespace Pellarex.Anagrafiche
{
	/// <summary>
	/// Descrizione di RigaStoricizzazioneAnagrafica.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public sealed class RigaStoricizzazioneAnagrafica : AbstractUpdatableEntity
	{
		#region members
		private int mIdAnagrafica;
		private int mIdRiga;
		private DateTime mDataAnagrafica;
		private string mRagioneSociale;
		private string mRagioneSociale2;
		private string mIndirizzo;
		private string mCitta;
		private string mCap;
		private string mProvincia;
		private string mCodNazione;
		private string mPartitaIva;
		private string mCodiceFiscale;
        /// <summary>
        /// Starts false on a new row, and within this class only ImpostaCampi sets it to true.
        /// </summary>
        private bool mLastInserted;
		#endregion
		#region methods
        /// <summary>
        /// Expects a non-null source because its properties are read directly. A null argument
        /// throws NullReferenceException on the first read, after State has already been set to
        /// Added.
        /// </summary>
        public void ImpostaCampi(DatiDaStoricizzare datiStoricizzazione)
        {
            // State is set before the copies, so every notification raised by the setters below
            // fires on a row that is already marked as added.
            this.State = EntityState.Added;
            this.IdAnagrafica = datiStoricizzazione.IdAnagrafica;
            this.IdRiga = datiStoricizzazione.IdRiga;
            // Values are copied as they are, nulls included. Of the source's properties, only
            // EffettuaStoricizzazione is not copied.
            this.Cap = datiStoricizzazione.Cap ;
            this.Citta = datiStoricizzazione.Citta ;
            this.CodiceFiscale = datiStoricizzazione.CodiceFiscale ;
            this.DataAnagrafica = datiStoricizzazione.DataAnagrafica ;
            this.Indirizzo = datiStoricizzazione.Indirizzo ;
            // The source's Nazione is stored in the field mCodNazione and the column CodNazione.
            this.Nazione = datiStoricizzazione.Nazione;
            this.PartitaIva = datiStoricizzazione.PartitaIva;
            this.Provincia = datiStoricizzazione.Provincia;
            this.RagioneSociale = datiStoricizzazione.RagioneSociale;
            this.RagioneSociale2 = datiStoricizzazione.RagioneSociale2;
            // Set last, after all the data fields. A fresh row starts false, so this always raises
            // its notifications here.
            this.LastInserted = true;
        }
        #endregion
        #region properties
		[DataMember(), Column(Name = "IdAnagrafica")]
		public int IdAnagrafica
		{
			get { return mIdAnagrafica; }
			set
			{
				if(mIdAnagrafica != value)
				{
					RaiseNotifyPropertyChanging("IdAnagrafica");
					mIdAnagrafica = value;
					RaiseNotifyPropertyChanged("IdAnagrafica");
				}
			}
		}
		[DataMember(), Column(Name = "IdRiga")]
		public int IdRiga
		{
			get { return mIdRiga; }
			set
			{
				if(mIdRiga != value)
				{
					RaiseNotifyPropertyChanging("IdRiga");
					mIdRiga = value;
					RaiseNotifyPropertyChanged("IdRiga");
				}
			}
		}
		/// <summary>
		/// This is non-nullable, so if the source date was never set, DateTime.MinValue is copied
		/// here.
		/// </summary>
		[DataMember(), Column(Name = "DataAnagrafica")]
		public DateTime DataAnagrafica
		{
			get { return mDataAnagrafica; }
			set
			{
				if(mDataAnagrafica != value)
				{
					RaiseNotifyPropertyChanging("DataAnagrafica");
					mDataAnagrafica = value;
					RaiseNotifyPropertyChanged("DataAnagrafica");
				}
			}
		}
		[DataMember(), Column(Name = "RagioneSociale")]
		public string RagioneSociale
		{
			get { return mRagioneSociale; }
			set
			{
				if(mRagioneSociale != value)
				{
					RaiseNotifyPropertyChanging("RagioneSociale");
					mRagioneSociale = value;
					RaiseNotifyPropertyChanged("RagioneSociale");
				}
			}
		}
		[DataMember(), Column(Name = "RagioneSociale2")]
		public string RagioneSociale2
		{
			get { return mRagioneSociale2; }
			set
			{
				if(mRagioneSociale2 != value)
				{
					RaiseNotifyPropertyChanging("RagioneSociale2");
					mRagioneSociale2 = value;
					RaiseNotifyPropertyChanged("RagioneSociale2");
				}
			}
		}
		[DataMember(), Column(Name = "Indirizzo")]
		public string Indirizzo
		{
			get { return mIndirizzo; }
			set
			{
				if(mIndirizzo != value)
				{
					RaiseNotifyPropertyChanging("Indirizzo");
					mIndirizzo = value;
					RaiseNotifyPropertyChanged("Indirizzo");
				}
			}
		}
		[DataMember(), Column(Name = "Citta")]
		public string Citta
		{
			get { return mCitta; }
			set
			{
				if(mCitta != value)
				{
					RaiseNotifyPropertyChanging("Citta");
					mCitta = value;
					RaiseNotifyPropertyChanged("Citta");
				}
			}
		}
		[DataMember(), Column(Name = "Cap")]
		public string Cap
		{
			get { return mCap; }
			set
			{
				if(mCap != value)
				{
					RaiseNotifyPropertyChanging("Cap");
					mCap = value;
					RaiseNotifyPropertyChanged("Cap");
				}
			}
		}
		[DataMember(), Column(Name = "Provincia")]
		public string Provincia
		{
			get { return mProvincia; }
			set
			{
				if(mProvincia != value)
				{
					RaiseNotifyPropertyChanging("Provincia");
					mProvincia = value;
					RaiseNotifyPropertyChanged("Provincia");
				}
			}
		}
		/// <summary>
		/// The property Nazione maps to the column CodNazione, and its notifications use the
		/// property name rather than the column name.
		/// </summary>
		[DataMember(), Column(Name = "CodNazione")]
		public string Nazione
		{
			get { return mCodNazione; }
			set
			{
				if(mCodNazione != value)
				{
					RaiseNotifyPropertyChanging("Nazione");
					mCodNazione = value;
					RaiseNotifyPropertyChanged("Nazione");
				}
			}
		}
		[DataMember(), Column(Name = "PartitaIva")]
		public string PartitaIva
		{
			get { return mPartitaIva; }
			set
			{
				if(mPartitaIva != value)
				{
					RaiseNotifyPropertyChanging("PartitaIva");
					mPartitaIva = value;
					RaiseNotifyPropertyChanged("PartitaIva");
				}
			}
		}
		[DataMember(), Column(Name = "CodiceFiscale")]
		public string CodiceFiscale
		{
			get { return mCodiceFiscale; }
			set
			{
				if(mCodiceFiscale != value)
				{
					RaiseNotifyPropertyChanging("CodiceFiscale");
					mCodiceFiscale = value;
					RaiseNotifyPropertyChanged("CodiceFiscale");
				}
			}
		}
        /// <summary>
        /// Unlike every other property here, this one has no Column attribute, but it is still
        /// serialized as a contract member.
        /// </summary>
        [DataMember()]
        public bool LastInserted
        {
            get { return mLastInserted; }
            set
            {
                if (mLastInserted != value)
                {
                    RaiseNotifyPropertyChanging("LastInserted");
                    mLastInserted = value;
                    RaiseNotifyPropertyChanged("LastInserted");
                }
            }
        }
        #endregion
        #region constructor
        /// <summary>
        /// Builds an empty row with every field at its default. ImpostaCampi is the method here
        /// that fills it and marks it as added.
        /// </summary>
        public RigaStoricizzazioneAnagrafica()
		{
		}
		#endregion
	}
}
