using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Agenti
{
    /// <summary>
    /// Detail row of the document selection. Every property maps to a column of the same name and
    /// notifies only when its value changes, Changing before the write and Changed after.
    /// </summary>
    [DataContract]
    public class RigaSelezioneDocumentoFirrSlave : AbstractTempTableItem
    {
        #region Fields

        private int mIdAnagrafica;

        private decimal mProvvigione;

        private int mAnno;

        private decimal mAltreCompetenze;

        private decimal mTotale;

        private DateTime mDataDistinta;
        
        private DateTime mDataCompetenzaDa;
        
        private DateTime mDataCompetenzaA;
        
        private TipoDecodificaPeriodo mTrimestre;

        private TipoPeriodicitaBlackList mPeriodicita;

        private int mIdDocDistinta;

        private int mIdRigaDistinta;

        private TipologiaMandatoAgente mTipoMandato;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the id anagrafica.
        /// </summary>
        /// <value>
        /// The id anagrafica.
        /// </value>
        [DataMember, Column(Name = "IdAnagrafica")]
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

        /// <summary>
        /// Gets or sets the provvigione.
        /// </summary>
        /// <value>
        /// The provvigione.
        /// </value>
        [DataMember, Column(Name = "Provvigione")]
        public decimal Provvigione
        {
            get { return this.mProvvigione; }
            set
            {
                // Decimal equality ignores scale. After 12.5 is stored, assigning 12.50 is seen as
                // unchanged, and the row keeps 12.5.
                if (this.mProvvigione != value)
                {
                    this.RaiseNotifyPropertyChanging("Provvigione");
                    this.mProvvigione = value;
                    this.RaiseNotifyPropertyChanged("Provvigione");
                }
            }
        }

        /// <summary>
        /// Gets or sets the anno.
        /// </summary>
        /// <value>
        /// The anno.
        /// </value>
        [DataMember, Column(Name = "Anno")]
        public int Anno
        {
            get { return this.mAnno; }
            set
            {
                // The row's Anno is separate from DataCompetenzaDa and DataCompetenzaA. Nothing
                // here checks that they agree.
                if (this.mAnno != value)
                {
                    this.RaiseNotifyPropertyChanging("Anno");
                    this.mAnno = value;
                    this.RaiseNotifyPropertyChanged("Anno");
                }
            }
        }

        /// <summary>
        /// Gets or sets the altre competenze.
        /// </summary>
        /// <value>
        /// The altre competenze.
        /// </value>
        [DataMember, Column(Name = "AltreCompetenze")]
        public decimal AltreCompetenze
        {
            get { return this.mAltreCompetenze; }
            set
            {
                if (this.mAltreCompetenze != value)
                {
                    this.RaiseNotifyPropertyChanging("AltreCompetenze");
                    this.mAltreCompetenze = value;
                    this.RaiseNotifyPropertyChanged("AltreCompetenze");
                }
            }
        }

        /// <summary>
        /// Gets or sets the totale.
        /// </summary>
        /// <value>
        /// The totale.
        /// </value>
        [DataMember, Column(Name = "Totale")]
        public decimal Totale
        {
            get { return this.mTotale; }
            set
            {
                // Totale holds whatever is assigned. Nothing here derives it from Provvigione and
                // AltreCompetenze, so updating those two leaves it untouched.
                if (this.mTotale != value)
                {
                    this.RaiseNotifyPropertyChanging("Totale");
                    this.mTotale = value;
                    this.RaiseNotifyPropertyChanged("Totale");
                }
            }
        }

        /// <summary>
        /// Gets or sets the data distinta.
        /// </summary>
        /// <value>
        /// The data distinta.
        /// </value>
        [DataMember, Column(Name = "DataDistinta")]
        public DateTime DataDistinta
        {
            get { return this.mDataDistinta; }
            set
            {
                // An unassigned date reads DateTime.MinValue. Inequality compares ticks only, so a
                // value differing just in Kind is not stored.
                if (this.mDataDistinta != value)
                {
                    this.RaiseNotifyPropertyChanging("DataDistinta");
                    this.mDataDistinta = value;
                    this.RaiseNotifyPropertyChanged("DataDistinta");
                }
            }
        }

        /// <summary>
        /// Gets or sets the data competenza da.
        /// </summary>
        /// <value>
        /// The data competenza da.
        /// </value>
        [DataMember, Column(Name = "DataCompetenzaDa")]
        public DateTime DataCompetenzaDa
        {
            get { return this.mDataCompetenzaDa; }
            set
            {
                // Nothing here checks that DataCompetenzaDa is not after DataCompetenzaA. The two
                // can be set in either order, and each notifies on its own.
                if (this.mDataCompetenzaDa != value)
                {
                    this.RaiseNotifyPropertyChanging("DataCompetenzaDa");
                    this.mDataCompetenzaDa = value;
                    this.RaiseNotifyPropertyChanged("DataCompetenzaDa");
                }
            }
        }

        /// <summary>
        /// Gets or sets the data competenza a.
        /// </summary>
        /// <value>
        /// The data competenza a.
        /// </value>
        [DataMember, Column(Name = "DataCompetenzaA")]
        public DateTime DataCompetenzaA
        {
            get { return this.mDataCompetenzaA; }
            set
            {
                if (this.mDataCompetenzaA != value)
                {
                    this.RaiseNotifyPropertyChanging("DataCompetenzaA");
                    this.mDataCompetenzaA = value;
                    this.RaiseNotifyPropertyChanged("DataCompetenzaA");
                }
            }
        }

        /// <summary>
        /// Gets or sets the trimestre.
        /// </summary>
        /// <value>
        /// The trimestre.
        /// </value>
        [DataMember, Column(Name = "Trimestre")]
        public TipoDecodificaPeriodo Trimestre
        {
            get { return this.mTrimestre; }
            set
            {
                // Trimestre and Periodicita start at their enum's zero value, so assigning that
                // value on a new row raises no notification.
                if (this.mTrimestre != value)
                {
                    this.RaiseNotifyPropertyChanging("Trimestre");
                    this.mTrimestre = value;
                    this.RaiseNotifyPropertyChanged("Trimestre");
                }
            }
        }

        /// <summary>
        /// Gets or sets the periodicita.
        /// </summary>
        /// <value>
        /// The periodicita.
        /// </value>
        [DataMember, Column(Name = "Periodicita")]
        public TipoPeriodicitaBlackList Periodicita
        {
            get { return this.mPeriodicita; }
            set
            {
                if (this.mPeriodicita != value)
                {
                    this.RaiseNotifyPropertyChanging("Periodicita");
                    this.mPeriodicita = value;
                    this.RaiseNotifyPropertyChanged("Periodicita");
                }
            }
        }

        /// <summary>
        /// Gets or sets the id document distinta.
        /// </summary>
        /// <value>
        /// The id document distinta.
        /// </value>
        [DataMember, Column(Name = "IdDocDistinta")]
        public int IdDocDistinta
        {
            get { return this.mIdDocDistinta; }
            set
            {
                // Zero is the default for both distinta ids, so a row that never received one
                // cannot be told apart from one explicitly set to zero.
                if (this.mIdDocDistinta != value)
                {
                    this.RaiseNotifyPropertyChanging("IdDocDistinta");
                    this.mIdDocDistinta = value;
                    this.RaiseNotifyPropertyChanged("IdDocDistinta");
                }
            }
        }

        /// <summary>
        /// Gets or sets the id riga distinta.
        /// </summary>
        /// <value>
        /// The id riga distinta.
        /// </value>
        [DataMember, Column(Name = "IdRigaDistinta")]
        public int IdRigaDistinta
        {
            get { return this.mIdRigaDistinta; }
            set
            {
                if (this.mIdRigaDistinta != value)
                {
                    this.RaiseNotifyPropertyChanging("IdRigaDistinta");
                    this.mIdRigaDistinta = value;
                    this.RaiseNotifyPropertyChanged("IdRigaDistinta");
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the mandato.
        /// </summary>
        /// <value>
        /// The type of the mandato.
        /// </value>
        [DataMember, Column(Name = "TipoMandato")]
        public TipologiaMandatoAgente TipoMandato
        {
            get { return this.mTipoMandato; }
            set
            {
                // Same enum type as the master row's TipoMandato. Nothing here copies or checks
                // the value between the two rows.
                if (this.mTipoMandato != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoMandato");
                    this.mTipoMandato = value;
                    this.RaiseNotifyPropertyChanged("TipoMandato");
                }
            }
        }

        #endregion
    }
}
