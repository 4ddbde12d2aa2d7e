/*
 * Holds one billing-plan row of a quote as a data-contract object: each value lives in a private
 * field and is exposed through a property that DataContractSerializer serializes and that carries
 * a Column name. Every setter follows the same steps. It compares the new value with the stored
 * one, and only when they differ it calls RaiseNotifyPropertyChanging, assigns the field, then
 * calls RaiseNotifyPropertyChanged with the property's own name. The class computes nothing:
 * percentages, amounts and ordered or orderable portions are stored exactly as assigned, so any
 * consistency among them depends on whoever fills the row.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Vendite
{
    /// <summary>
    /// Riga del piano di fatturazione per generazione ordini (per fatturazione)
    /// </summary>
	[DataContract(Namespace="http://www.pellarex.it/entity")]
	public class RigaPianoFatturazionePreventivoGenerazioneOrdiniFatturazionePreventivi : AbstractTempTableItem
	{
        /// <summary>
        /// The constructor sets nothing, so a new row starts with every int and decimal at zero,
        /// every string null and DataPrevistaFatturazione at DateTime.MinValue until a setter or
        /// the serializer fills it.
        /// </summary>
        public RigaPianoFatturazionePreventivoGenerazioneOrdiniFatturazionePreventivi()
        {
        }

        #region Localized attributes

        /// <summary>
        /// Backing fields are read and written through the properties below; assigning a field
        /// directly skips both change notifications that the setters raise.
        /// </summary>
        private int mIdPreventivo;
        private int mIdRiga;
        private string mDescrizioneSAL;
        private int mIdRigaPianoFatturazione;
        private int mNrRigaPianoFatturazione;
        private string mServizio;
        private string mDescrizione;
        private decimal mPercentuale;
        private decimal mPercentualeOrdinata;
        private decimal mPercentualeOrdinabile;
        private decimal mImporto;
        private decimal mImportoOrdinato;
        private decimal mImportoOrdinabile;
        private decimal mRicavo;
		private string mCondizionePagamento;
        private string mCommessa;
        private string mSottoCommessa;
        private DateTime mDataPrevistaFatturazione;
        /// <summary>
        /// mCodIva backs the property AliquotaIva, and AliquotaIva is also the name passed to the
        /// notifications, so the field name differs from both the property name and the
        /// notification name.
        /// </summary>
        private string mCodIva;
 
        #endregion

        #region Entity attributes
        /// <summary>
        /// DataMember puts IdPreventivo into the serialized contract under the entity namespace;
        /// here the Column name equals the property name, unlike Servizio, Ricavo or AliquotaIva
        /// further down.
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
                // The equality guard means that assigning the value already stored raises no
                // events, so on a new row setting IdPreventivo to 0 is silent.
                if (this.mIdPreventivo != value)
                {
                    // Changing is raised before the field is written, so a handler that reads
                    // IdPreventivo at that moment still gets the old value; Changed follows the
                    // write and sees the new one.
                    this.RaiseNotifyPropertyChanging("IdPreventivo");
                    this.mIdPreventivo = value;
                    this.RaiseNotifyPropertyChanged("IdPreventivo");
                }
            }
        }
        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get
            {
                return this.mIdRiga;
            }
            set
            {
                if (this.mIdRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("IdRiga");
                    this.mIdRiga = value;
                    this.RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }
        [DataMember]
        [Column(Name = "DescrizioneSAL")]
        public string DescrizioneSAL
        {
            get
            {
                return this.mDescrizioneSAL;
            }
            set
            {
                // Strings compare by content through the != operator, so assigning an equal string
                // built elsewhere raises nothing, while null and an empty string count as
                // different and do notify.
                if (this.mDescrizioneSAL != value)
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneSAL");
                    this.mDescrizioneSAL = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneSAL");
                }
            }
        }
        /// <summary>
        /// The Column name is the short IdRigaPianoFatt while the notifications use the full
        /// property name, so code keyed on column names and code keyed on property names see
        /// different strings for the same value.
        /// </summary>
        [DataMember]
        [Column(Name = "IdRigaPianoFatt")]
        public int IdRigaPianoFatturazione
        {
            get
            {
                return this.mIdRigaPianoFatturazione;
            }
            set
            {
                if (this.mIdRigaPianoFatturazione != value)
                {
                    this.RaiseNotifyPropertyChanging("IdRigaPianoFatturazione");
                    this.mIdRigaPianoFatturazione = value;
                    this.RaiseNotifyPropertyChanged("IdRigaPianoFatturazione");
                }
            }
        }
        [DataMember]
        [Column(Name = "NrRigaPianoFatt")]
        public int NrRigaPianoFatturazione
        {
            get
            {
                return this.mNrRigaPianoFatturazione;
            }
            set
            {
                if (this.mNrRigaPianoFatturazione != value)
                {
                    this.RaiseNotifyPropertyChanging("NrRigaPianoFatturazione");
                    this.mNrRigaPianoFatturazione = value;
                    this.RaiseNotifyPropertyChanged("NrRigaPianoFatturazione");
                }
            }
        }
        /// <summary>
        /// Servizio is mapped to the column CodServizio; the property name and the column name are
        /// separate strings and are kept in step by hand.
        /// </summary>
        [DataMember]
        [Column(Name = "CodServizio")]
        public string Servizio
        {
            get
            {
                return this.mServizio;
            }
            set
            {
                if (this.mServizio != value)
                {
                    this.RaiseNotifyPropertyChanging("Servizio");
                    this.mServizio = value;
                    this.RaiseNotifyPropertyChanged("Servizio");
                }
            }
        }
        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get
            {
                return this.mDescrizione;
            }
            set
            {
                if (this.mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    this.mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
        /// <summary>
        /// Percentuale, PercentualeOrdinata and PercentualeOrdinabile are three independent
        /// decimals, and nothing here checks that ordered plus orderable equals the total; for
        /// example, 100, 30 and 50 can all be stored without error.
        /// </summary>
        [DataMember]
        [Column(Name = "Percentuale")]
        public decimal Percentuale
        {
            get
            {
                return this.mPercentuale;
            }
            set
            {
                // Decimal != compares numeric value only, so changing 10.0 to 10.00 counts as no
                // change: no events fire, and the stored value keeps the scale of 10.0.
                if (this.mPercentuale != value)
                {
                    this.RaiseNotifyPropertyChanging("Percentuale");
                    this.mPercentuale = value;
                    this.RaiseNotifyPropertyChanged("Percentuale");
                }
            }
        }
        [DataMember]
        [Column(Name = "PercentualeOrdinata")]
        public decimal PercentualeOrdinata
        {
            get
            {
                return this.mPercentualeOrdinata;
            }
            set
            {
                if (this.mPercentualeOrdinata != value)
                {
                    this.RaiseNotifyPropertyChanging("PercentualeOrdinata");
                    this.mPercentualeOrdinata = value;
                    this.RaiseNotifyPropertyChanged("PercentualeOrdinata");
                }
            }
        }
        [DataMember]
        [Column(Name = "PercentualeOrdinabile")]
        public decimal PercentualeOrdinabile
        {
            get
            {
                return this.mPercentualeOrdinabile;
            }
            set
            {
                if (this.mPercentualeOrdinabile != value)
                {
                    this.RaiseNotifyPropertyChanging("PercentualeOrdinabile");
                    this.mPercentualeOrdinabile = value;
                    this.RaiseNotifyPropertyChanged("PercentualeOrdinabile");
                }
            }
        }
        /// <summary>
        /// Importo, ImportoOrdinato and ImportoOrdinabile are amounts set one by one; none is
        /// derived from another or from the percentages, so each must be assigned explicitly.
        /// </summary>
        [DataMember]
        [Column(Name = "Importo")]
        public decimal Importo
        {
            get
            {
                return this.mImporto;
            }
            set
            {
                if (this.mImporto != value)
                {
                    this.RaiseNotifyPropertyChanging("Importo");
                    this.mImporto = value;
                    this.RaiseNotifyPropertyChanged("Importo");
                }
            }
        }
        [DataMember]
        [Column(Name = "ImportoOrdinato")]
        public decimal ImportoOrdinato
        {
            get
            {
                return this.mImportoOrdinato;
            }
            set
            {
                if (this.mImportoOrdinato != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoOrdinato");
                    this.mImportoOrdinato = value;
                    this.RaiseNotifyPropertyChanged("ImportoOrdinato");
                }
            }
        }
        [DataMember]
        [Column(Name = "ImportoOrdinabile")]
        public decimal ImportoOrdinabile
        {
            get
            {
                return this.mImportoOrdinabile;
            }
            set
            {
                if (this.mImportoOrdinabile != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoOrdinabile");
                    this.mImportoOrdinabile = value;
                    this.RaiseNotifyPropertyChanged("ImportoOrdinabile");
                }
            }
        }
        /// <summary>
        /// Ricavo maps to the column RicavoVB, while DataMember without a Name serializes it under
        /// the property name Ricavo.
        /// </summary>
        [DataMember]
        [Column(Name = "RicavoVB")]
        public decimal Ricavo
        {
            get
            {
                return this.mRicavo;
            }
            set
            {
                if (this.mRicavo != value)
                {
                    this.RaiseNotifyPropertyChanging("Ricavo");
                    this.mRicavo = value;
                    this.RaiseNotifyPropertyChanged("Ricavo");
                }
            }
        }
        [DataMember]
        [Column(Name = "CodPagamento")]
        public string CondizionePagamento
        {
            get
            {
                return this.mCondizionePagamento;
            }
            set
            {
                if (this.mCondizionePagamento != value)
                {
                    this.RaiseNotifyPropertyChanging("CondizionePagamento");
                    this.mCondizionePagamento = value;
                    this.RaiseNotifyPropertyChanged("CondizionePagamento");
                }
            }
        }
        /// <summary>
        /// Commessa and SottoCommessa map to CodCommessa and CodSottoCommessa; each is set and
        /// notified on its own, so changing Commessa leaves SottoCommessa as it was.
        /// </summary>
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
        [DataMember]
        [Column(Name = "CodSottoCommessa")]
        public string SottoCommessa
        {
            get
            {
                return this.mSottoCommessa;
            }
            set
            {
                if (this.mSottoCommessa != value)
                {
                    this.RaiseNotifyPropertyChanging("SottoCommessa");
                    this.mSottoCommessa = value;
                    this.RaiseNotifyPropertyChanged("SottoCommessa");
                }
            }
        }
        [DataMember]
        [Column(Name = "DataPrevistaFatturazione")]
        public DateTime DataPrevistaFatturazione
        {
            get
            {
                return this.mDataPrevistaFatturazione;
            }
            set
            {
                // DateTime != compares ticks only, so two values for the same instant with
                // different Kind count as equal, and the newly assigned Kind is not stored.
                if (this.mDataPrevistaFatturazione != value)
                {
                    this.RaiseNotifyPropertyChanging("DataPrevistaFatturazione");
                    this.mDataPrevistaFatturazione = value;
                    this.RaiseNotifyPropertyChanged("DataPrevistaFatturazione");
                }
            }
        }
        /// <summary>
        /// AliquotaIva is backed by mCodIva and mapped to the column CodIva, and the notifications
        /// carry AliquotaIva, so a binding on the property name receives them.
        /// </summary>
        [DataMember]
        [Column(Name = "CodIva")]
        public string AliquotaIva
        {
            get
            {
                return this.mCodIva;
            }
            set
            {
                if (this.mCodIva != value)
                {
                    this.RaiseNotifyPropertyChanging("AliquotaIva");
                    this.mCodIva = value;
                    this.RaiseNotifyPropertyChanged("AliquotaIva");
                }
            }
        }
        #endregion
	}

}
