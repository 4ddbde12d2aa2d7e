/*
 * Defines a serializable row type with sixteen properties. Each property wraps a private field,
 * binds to a named column through a Column attribute, and is exposed for serialization through
 * DataMember. Every setter follows the same pattern: it compares the incoming value with the
 * stored one and acts only when they differ. It then raises the base class's changing
 * notification, stores the value and raises the changed notification, in that order. Both
 * notifications carry the property name, not the column name.
 * RigaCruscottoOperativoAvanzatoCommessaManodopera, in this document, derives from it.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace Pellarex.Analitica
{
	/// <summary>
	/// The Namespace string is part of the serialized contract, so changing it stops the type from
	/// matching data exchanged under the current namespace. Only members marked DataMember are
	/// serialized.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaCruscottoOperativoAvanzatoCommessaBase : AbstractTempTableItem
	{
		/// <summary>
		/// Until a setter runs, the backing fields hold their language defaults: 0,
		/// DateTime.MinValue, null, or the zero value of the enum. Setting a default on a fresh row
		/// is therefore seen as no change and raises no notification.
		/// </summary>
		private int mIdDoc;
        private int mIdMovCommessa;
        private DateTime mDataRegistrazione;
        private DateTime mDataCompetenza;
        private string mNumeroDocumento;
        private TipologiaDocumento mTipoDocumento;
        private int mIdAnagrafica;
        private string mRagioneSociale;
        private string mCommessa;
        private string mCodSottoCommessa;
        private string mCodLineaProdotto;
        private string mCodUnitaBusiness;
        private decimal mCostoVB;
        private decimal mRicavoVB;
        private decimal mCostoVBPrev;
        private decimal mRicavoVBPrev;
        
		/// <summary>
		/// The column name IdDocumento differs from the property name IdDoc. Renaming the property
		/// leaves the column binding alone, while the notifications below use the property name.
		/// </summary>
		[DataMember]
		[Column(Name = "IdDocumento")]
		public int IdDoc
		{
			get { return this.mIdDoc; }
			set
			{
				// The guard skips both notifications when the value is unchanged. For example,
				// with mIdDoc at 5, assigning 5 does nothing, and assigning 6 raises changing,
				// stores 6, then raises changed.
				if (this.mIdDoc != value)
				{
					this.RaiseNotifyPropertyChanging("IdDoc");
					this.mIdDoc = value;
					this.RaiseNotifyPropertyChanged("IdDoc");
				}
			}

		}

        [DataMember]
        [Column(Name = "IdMovCommessa")]
        public int IdMovCommessa
        {
            get { return this.mIdMovCommessa; }
            set
            {
                if (this.mIdMovCommessa != value)
                {
                    this.RaiseNotifyPropertyChanging("IdMovCommessa");
                    this.mIdMovCommessa = value;
                    this.RaiseNotifyPropertyChanged("IdMovCommessa");
                }
            }
        }

        /// <summary>
        /// The property binds to the column DataReg, not to a column named after the property.
        /// </summary>
        [DataMember]
        [Column(Name = "DataReg")]
        public DateTime DataRegistrazione
        {
            get { return this.mDataRegistrazione; }
            set
            {
                // DateTime inequality compares ticks only and ignores Kind. A value that differs
                // only in Kind is treated as unchanged and is not stored.
                if (this.mDataRegistrazione != value)
                {
                    this.RaiseNotifyPropertyChanging("DataRegistrazione");
                    this.mDataRegistrazione = value;
                    this.RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }

        }

        [DataMember]
        [Column(Name = "DataCompetenza")]
        public DateTime DataCompetenza
        {
            get { return this.mDataCompetenza; }
            set
            {
                if (this.mDataCompetenza != value)
                {
                    this.RaiseNotifyPropertyChanging("DataCompetenza");
                    this.mDataCompetenza = value;
                    this.RaiseNotifyPropertyChanged("DataCompetenza");
                }
            }

        }

        [DataMember]
        [Column(Name = "NumDoc")]
        public string NumeroDocumento
        {
            get { return this.mNumeroDocumento; }
            set
            {
                // String != is an ordinal value comparison. null and "" count as different, so
                // switching between them raises notifications.
                if (this.mNumeroDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroDocumento");
                    this.mNumeroDocumento = value;
                    this.RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }

        }

        [DataMember]
        [Column(Name = "TipoDocumento")]
        public TipologiaDocumento TipoDocumento
        {
            get { return this.mTipoDocumento; }
            set
            {
                // Enum values are compared by their underlying number.
                if (this.mTipoDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoDocumento");
                    this.mTipoDocumento = value;
                    this.RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }

        }

        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get { return this.mIdAnagrafica; }
            set
            {
                if (this.mIdAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");
                    this.mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }

        }

        [DataMember]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale
		{
			get { return this.mRagioneSociale; }
			set
			{
				if (this.mRagioneSociale != value)
				{
					this.RaiseNotifyPropertyChanging("RagioneSociale");
					this.mRagioneSociale = value;
					this.RaiseNotifyPropertyChanged("RagioneSociale");
				}
			}

		}

        /// <summary>
        /// The property Commessa binds to the column CodCommessa, so the property and column names
        /// do not line up here.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCommessa")]
        public string Commessa
        {
            get { return this.mCommessa; }
            set
            {
                if (this.mCommessa != value)
                {
                    this.RaiseNotifyPropertyChanging("Commessa");
                    this.mCommessa = value;
                    this.RaiseNotifyPropertyChanged("Commessa");
                }
            }
        }

        /// <summary>
        /// The column name CodSottocommessa uses a lowercase c, unlike the property name
        /// CodSottoCommessa.
        /// </summary>
        [DataMember]
        [Column(Name = "CodSottocommessa")]
        public string CodSottoCommessa
        {
            get { return this.mCodSottoCommessa; }
            set
            {
                if (this.mCodSottoCommessa != value)
                {
                    this.RaiseNotifyPropertyChanging("CodSottoCommessa");
                    this.mCodSottoCommessa = value;
                    this.RaiseNotifyPropertyChanged("CodSottoCommessa");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodLineaProdotto")]
        public string CodLineaProdotto
        {
            get { return this.mCodLineaProdotto; }
            set
            {
                if (this.mCodLineaProdotto != value)
                {
                    this.RaiseNotifyPropertyChanging("CodLineaProdotto");
                    this.mCodLineaProdotto = value;
                    this.RaiseNotifyPropertyChanged("CodLineaProdotto");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodUnitaBusiness")]
        public string CodUnitaBusiness
        {
            get { return this.mCodUnitaBusiness; }
            set
            {
                if (this.mCodUnitaBusiness != value)
                {
                    this.RaiseNotifyPropertyChanging("CodUnitaBusiness");
                    this.mCodUnitaBusiness = value;
                    this.RaiseNotifyPropertyChanged("CodUnitaBusiness");
                }
            }
        }

        /// <summary>
        /// The four decimal amounts from here on behave alike.
        /// </summary>
        [DataMember]
        [Column(Name = "CostoVB")]
        public decimal CostoVB
        {
            get { return this.mCostoVB; }
            set
            {
                // Decimal equality is numeric, so 1.0 and 1.00 compare equal. Assigning 1.00 over
                // a stored 1.0 raises nothing and keeps the stored scale.
                if (this.mCostoVB != value)
                {
                    this.RaiseNotifyPropertyChanging("CostoVB");
                    this.mCostoVB = value;
                    this.RaiseNotifyPropertyChanged("CostoVB");
                }
            }

        }

        [DataMember]
        [Column(Name = "RicavoVB")]
        public decimal RicavoVB
        {
            get { return this.mRicavoVB; }
            set
            {
                if (this.mRicavoVB != value)
                {
                    this.RaiseNotifyPropertyChanging("RicavoVB");
                    this.mRicavoVB = value;
                    this.RaiseNotifyPropertyChanged("RicavoVB");
                }
            }

        }

        [DataMember]
        [Column(Name = "CostoVBPrev")]
        public decimal CostoVBPrev
        {
            get { return this.mCostoVBPrev; }
            set
            {
                if (this.mCostoVBPrev != value)
                {
                    this.RaiseNotifyPropertyChanging("CostoVBPrev");
                    this.mCostoVBPrev = value;
                    this.RaiseNotifyPropertyChanged("CostoVBPrev");
                }
            }

        }

        [DataMember]
        [Column(Name = "RicavoVBPrev")]
        public decimal RicavoVBPrev
        {
            get { return this.mRicavoVBPrev; }
            set
            {
                // This last setter follows the same changing, store, changed order. Listeners that
                // handle the changing notification still see the old value through the getter.
                if (this.mRicavoVBPrev != value)
                {
                    this.RaiseNotifyPropertyChanging("RicavoVBPrev");
                    this.mRicavoVBPrev = value;
                    this.RaiseNotifyPropertyChanged("RicavoVBPrev");
                }
            }

        }
    }
}
