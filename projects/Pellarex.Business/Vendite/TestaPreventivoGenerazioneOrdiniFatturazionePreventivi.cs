/*
 * Holds the header of a quote used when generating billing orders, as a data-contract object whose
 * properties are serialized by DataContractSerializer and tagged with Column names. Each setter
 * stores its value only when it differs from the current one, calling RaiseNotifyPropertyChanging
 * before the write and RaiseNotifyPropertyChanged after it. The header uses the same IdPreventivo
 * column name as the billing-plan row class. It holds identifiers, dates, codes and one bool flag
 * but applies no logic to any of them.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Vendite
{
    /// <summary>
    /// Testata preventivo per generazione ordini (per fatturazione)
    /// </summary>
	[DataContract(Namespace="http://www.pellarex.it/entity")]
	public class TestaPreventivoGenerazioneOrdiniFatturazionePreventivi : AbstractTempTableItem
	{
        /// <summary>
        /// With an empty constructor a new header has IdPreventivo and IdAnagrafica at 0, both
        /// dates at DateTime.MinValue, PreventivoIvato false and all strings null.
        /// </summary>
        public TestaPreventivoGenerazioneOrdiniFatturazionePreventivi()
        {
        }

        #region Localized attributes

        /// <summary>
        /// Private backing fields; writing one directly bypasses the equality check and both
        /// notifications in the matching setter.
        /// </summary>
        private int mIdPreventivo;
        private string mClassePreventivo;
        private string mNumeroPreventivo;
        private DateTime mDataRegistrazione;
        private DateTime mDataPrevistaConsegna;
        private string mRagioneSociale;
        private int mIdAnagrafica;
        private string mCommessa;
        private string mCodCausaleCommessaCosto;
        private string mCodCausaleCommessaRicavo;
        private string mCodProprieta;
        private bool mPreventivoIvato;
        private string mCodClasseOrdineFatturazione;

        #endregion

        #region Entity attributes
        /// <summary>
        /// IdPreventivo carries the same Column name as IdPreventivo in the billing-plan row class,
        /// so both read and write a column called IdPreventivo.
        /// </summary>
        [DataMember]
        [Column(Name = "IdPreventivo")]
        public int IdPreventivo
        {
            get
            {
                return this.mIdPreventivo;
            }
            set
            {
                if (this.mIdPreventivo != value)
                {
                    this.RaiseNotifyPropertyChanging("IdPreventivo");
                    this.mIdPreventivo = value;
                    this.RaiseNotifyPropertyChanged("IdPreventivo");
                }
            }
        }
        /// <summary>
        /// ClassePreventivo is mapped to the column CodClasse, not to a column named after the
        /// property.
        /// </summary>
        [DataMember]
        [Column(Name = "CodClasse")]
        public string ClassePreventivo
        {
            get
            {
                return this.mClassePreventivo;
            }
            set
            {
                if (this.mClassePreventivo != value)
                {
                    // Both notifications pass ClassePreventivo, the property name, rather than the
                    // column name CodClasse.
                    this.RaiseNotifyPropertyChanging("ClassePreventivo");
                    this.mClassePreventivo = value;
                    this.RaiseNotifyPropertyChanged("ClassePreventivo");
                }
            }
        }
        [DataMember]
        [Column(Name = "NumeroPreventivo")]
        public string NumeroPreventivo
        {
            get
            {
                return this.mNumeroPreventivo;
            }
            set
            {
                if (this.mNumeroPreventivo != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroPreventivo");
                    this.mNumeroPreventivo = value;
                    this.RaiseNotifyPropertyChanged("NumeroPreventivo");
                }
            }
        }
        /// <summary>
        /// DataRegistrazione and DataPrevistaConsegna are separate DateTime values, and nothing
        /// orders them, so a delivery date earlier than the registration date is stored as given.
        /// </summary>
        [DataMember]
        [Column(Name = "DataRegistrazione")]
        public DateTime DataRegistrazione
        {
            get
            {
                return this.mDataRegistrazione;
            }
            set
            {
                // DateTime comparison ignores Kind, so reassigning the same instant as Utc instead
                // of Local raises no events and leaves the old Kind in the field.
                if (this.mDataRegistrazione != value)
                {
                    this.RaiseNotifyPropertyChanging("DataRegistrazione");
                    this.mDataRegistrazione = value;
                    this.RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }
        [DataMember]
        [Column(Name = "DataPrevistaConsegna")]
        public DateTime DataPrevistaConsegna
        {
            get
            {
                return this.mDataPrevistaConsegna;
            }
            set
            {
                if (this.mDataPrevistaConsegna != value)
                {
                    this.RaiseNotifyPropertyChanging("DataPrevistaConsegna");
                    this.mDataPrevistaConsegna = value;
                    this.RaiseNotifyPropertyChanged("DataPrevistaConsegna");
                }
            }
        }
        [DataMember]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get
            {
                return this.mRagioneSociale;
            }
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
        /// IdAnagrafica is an int, so on a fresh header 0 is both the default and a value the
        /// setter treats as unchanged.
        /// </summary>
        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get
            {
                return this.mIdAnagrafica;
            }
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
		[Column(Name = "CodCommessa")]
		public string Commessa
		{
			get
			{
				return this.mCommessa;
			}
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
        /// The properties CodCausaleCommessaCosto and CodCausaleCommessaRicavo map to the shorter
        /// columns CodCausaleCosto and CodCausaleRicavo.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCausaleCosto")]
        public string CodCausaleCommessaCosto
        {
            get
            {
                return this.mCodCausaleCommessaCosto;
            }
            set
            {
                if (this.mCodCausaleCommessaCosto != value)
                {
                    this.RaiseNotifyPropertyChanging("CodCausaleCommessaCosto");
                    this.mCodCausaleCommessaCosto = value;
                    this.RaiseNotifyPropertyChanged("CodCausaleCommessaCosto");
                }
            }
        }
        [DataMember]
        [Column(Name = "CodCausaleRicavo")]
        public string CodCausaleCommessaRicavo
        {
            get
            {
                return this.mCodCausaleCommessaRicavo;
            }
            set
            {
                if (this.mCodCausaleCommessaRicavo != value)
                {
                    this.RaiseNotifyPropertyChanging("CodCausaleCommessaRicavo");
                    this.mCodCausaleCommessaRicavo = value;
                    this.RaiseNotifyPropertyChanged("CodCausaleCommessaRicavo");
                }
            }
        }
        [DataMember]
        [Column(Name = "CodProprieta")]
        public string CodProprieta
        {
            get
            {
                return this.mCodProprieta;
            }
            set
            {
                if (this.mCodProprieta != value)
                {
                    this.RaiseNotifyPropertyChanging("CodProprieta");
                    this.mCodProprieta = value;
                    this.RaiseNotifyPropertyChanged("CodProprieta");
                }
            }
        }
        /// <summary>
        /// PreventivoIvato starts false, and because a bool has two values, a setter call either
        /// flips it and notifies or does nothing.
        /// </summary>
        [DataMember]
        [Column(Name = "PreventivoIvato")]
        public bool PreventivoIvato
        {
            get
            {
                return this.mPreventivoIvato;
            }
            set
            {
                if (this.mPreventivoIvato != value)
                {
                    this.RaiseNotifyPropertyChanging("PreventivoIvato");
                    this.mPreventivoIvato = value;
                    this.RaiseNotifyPropertyChanged("PreventivoIvato");
                }
            }
        }
        /// <summary>
        /// CodClasseOrdineFatturazione is stored like any other string here: the setter accepts
        /// null, empty text or any length without checks.
        /// </summary>
        [DataMember]
        [Column(Name = "CodClasseOrdineFatturazione")]
        public string CodClasseOrdineFatturazione
        {
            get
            {
                return this.mCodClasseOrdineFatturazione;
            }
            set
            {
                if (this.mCodClasseOrdineFatturazione != value)
                {
                    this.RaiseNotifyPropertyChanging("CodClasseOrdineFatturazione");
                    this.mCodClasseOrdineFatturazione = value;
                    this.RaiseNotifyPropertyChanged("CodClasseOrdineFatturazione");
                }
            }
        }
        #endregion
	}

}
