/*
 * Abstract base for row-level items of a customer import temporary table. Each property maps
 * through Column to a column of the same name and through DataMember to the data contract. Every
 * setter follows one pattern: it does nothing when the new value equals the stored one; otherwise
 * it raises the inherited changing notification with the property name, stores the value, then
 * raises the changed notification. No property derives its value from another, so quantities and
 * amounts stay exactly as callers assign them.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Trasporti
{
    /// <summary>
    /// Classe di riga di C3_TrasportiXXX_ImportatoreCliente
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public abstract class RigaImportatoreCliente : AbstractTempTableItem
    {
        #region Proprietà

        /// <summary>
        /// The Int32 backing field starts at 0, so a new row reports IdDoc 0 until it is set, and
        /// assigning 0 to a fresh instance raises no notification because the guard sees no change.
        /// </summary>
        private Int32 mIdDoc;
        /// <summary>
        /// Ottiene o imposta IdDoc
        /// </summary>
        [DataMember]		
        [Column(Name="IdDoc")]
        public Int32 IdDoc
        {
            get { return mIdDoc; }
            set
            {
                if (mIdDoc != value)
                {
                    // Changing is raised while the field still holds the old value and Changed
                    // after the store, so handlers of the first read the previous IdDoc and
                    // handlers of the second the new one; swapping these lines would break that.
                    this.RaiseNotifyPropertyChanging("IdDoc");
                    mIdDoc = value;
                    this.RaiseNotifyPropertyChanged("IdDoc");
                }
            }
        }

        /// <summary>
        /// Enum values are compared by their underlying value; an unset row holds the enum's zero
        /// value.
        /// </summary>
        private TipoRigaDocumento mTipoRiga;
        /// <summary>
        /// Ottiene o imposta TipoRiga
        /// </summary>
        [DataMember]
        [Column(Name = "TipoRiga")]
        public TipoRigaDocumento TipoRiga
        {
            get { return mTipoRiga; }
            set
            {
                if (mTipoRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoRiga");
                    mTipoRiga = value;
                    this.RaiseNotifyPropertyChanged("TipoRiga");
                }
            }
        }

        private Int32 mNrRiga;
        /// <summary>
        /// Ottiene o imposta NrRiga
        /// </summary>
        [DataMember]
        [Column(Name = "NrRiga")]
        public Int32 NrRiga
        {
            get { return mNrRiga; }
            set
            {
                if (mNrRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("NrRiga");
                    mNrRiga = value;
                    this.RaiseNotifyPropertyChanged("NrRiga");
                }
            }
        }

        private DateTime mDataPresConsegna;
        /// <summary>
        /// Ottiene o imposta DataPresConsegna
        /// </summary>
        [DataMember]
        [Column(Name = "DataPresConsegna")]
        public DateTime DataPresConsegna
        {
            get { return mDataPresConsegna; }
            set
            {
                // DateTime equality compares ticks only, not Kind, so assigning a UTC value with
                // the same ticks as the stored local one raises nothing and keeps the old Kind.
                if (mDataPresConsegna != value)
                {
                    this.RaiseNotifyPropertyChanging("DataPresConsegna");
                    mDataPresConsegna = value;
                    this.RaiseNotifyPropertyChanged("DataPresConsegna");
                }
            }
        }

        private String mCodArt;
        /// <summary>
        /// Ottiene o imposta CodArt
        /// </summary>
        [DataMember]
        [Column(Name = "CodArt")]
        public String CodArt
        {
            get { return mCodArt; }
            set
            {
                // String != compares by ordinal value, so assigning "A" over "a" counts as a
                // change, and null and empty string also differ and trigger both notifications.
                if (mCodArt != value)
                {
                    // The string passed to the notifications must match the property name;
                    // renaming CodArt without editing these literals would notify under the old
                    // name.
                    this.RaiseNotifyPropertyChanging("CodArt");
                    mCodArt = value;
                    this.RaiseNotifyPropertyChanged("CodArt");
                }
            }
        }

        private String mDescrizione;
        /// <summary>
        /// Ottiene o imposta Descrizione
        /// </summary>
        [DataMember]
        [Column(Name = "Descrizione")]
        public String Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        private String mArticoloControparte;
        /// <summary>
        /// Ottiene o imposta ArticoloControparte
        /// </summary>
        [DataMember]
        [Column(Name = "ArticoloControparte")]
        public String ArticoloControparte
        {
            get { return mArticoloControparte; }
            set
            {
                if (mArticoloControparte != value)
                {
                    this.RaiseNotifyPropertyChanging("ArticoloControparte");
                    mArticoloControparte = value;
                    this.RaiseNotifyPropertyChanged("ArticoloControparte");
                }
            }
        }

        private String mCodUnMis;
        /// <summary>
        /// Ottiene o imposta CodUnMis
        /// </summary>
        [DataMember]
        [Column(Name = "CodUnMis")]
        public String CodUnMis
        {
            get { return mCodUnMis; }
            set
            {
                if (mCodUnMis != value)
                {
                    this.RaiseNotifyPropertyChanging("CodUnMis");
                    mCodUnMis = value;
                    this.RaiseNotifyPropertyChanged("CodUnMis");
                }
            }
        }

        private Decimal mQta;
        /// <summary>
        /// Ottiene o imposta Qta
        /// </summary>
        [DataMember]
        [Column(Name = "Qta")]
        public Decimal Qta
        {
            get { return mQta; }
            set
            {
                // Decimal != compares numeric value, not scale: setting 5.00 over 5.0 raises
                // nothing and the field keeps 5.0.
                if (mQta != value)
                {
                    this.RaiseNotifyPropertyChanging("Qta");
                    mQta = value;
                    this.RaiseNotifyPropertyChanged("Qta");
                }
            }
        }

        /// <summary>
        /// Independent of Qta: no setter here keeps QtaDaEvadere within Qta or recomputes it when
        /// Qta changes.
        /// </summary>
        private Decimal mQtaDaEvadere;
        /// <summary>
        /// Ottiene o imposta QtaDaEvadere
        /// </summary>
        [DataMember]
        [Column(Name = "QtaDaEvadere")]
        public Decimal QtaDaEvadere
        {
            get { return mQtaDaEvadere; }
            set
            {
                if (mQtaDaEvadere != value)
                {
                    this.RaiseNotifyPropertyChanging("QtaDaEvadere");
                    mQtaDaEvadere = value;
                    this.RaiseNotifyPropertyChanged("QtaDaEvadere");
                }
            }
        }

        private Decimal mValoreUnitario;
        /// <summary>
        /// Ottiene o imposta ValoreUnitario
        /// </summary>
        [DataMember]
        [Column(Name = "ValoreUnitario")]
        public Decimal ValoreUnitario
        {
            get { return mValoreUnitario; }
            set
            {
                if (mValoreUnitario != value)
                {
                    this.RaiseNotifyPropertyChanging("ValoreUnitario");
                    mValoreUnitario = value;
                    this.RaiseNotifyPropertyChanged("ValoreUnitario");
                }
            }
        }

        /// <summary>
        /// Nothing here derives Totale from Qta and ValoreUnitario: with Qta 3 and ValoreUnitario
        /// 2.50, Totale stays 0 until it is assigned.
        /// </summary>
        private Decimal mTotale;
        /// <summary>
        /// Ottiene o imposta Totale
        /// </summary>
        [DataMember]
        [Column(Name = "Totale")]
        public Decimal Totale
        {
            get { return mTotale; }
            set
            {
                if (mTotale != value)
                {
                    this.RaiseNotifyPropertyChanging("Totale");
                    mTotale = value;
                    this.RaiseNotifyPropertyChanged("Totale");
                }
            }
        }

        /// <summary>
        /// Like the other amounts, it is unchecked: negative values, or values above Totale, are
        /// stored and notified as they come.
        /// </summary>
        private Decimal mValoreEvaso;
        /// <summary>
        /// Ottiene o imposta ValoreEvaso
        /// </summary>
        [DataMember]
        [Column(Name = "ValoreEvaso")]
        public Decimal ValoreEvaso
        {
            get { return mValoreEvaso; }
            set
            {
                if (mValoreEvaso != value)
                {
                    this.RaiseNotifyPropertyChanging("ValoreEvaso");
                    mValoreEvaso = value;
                    this.RaiseNotifyPropertyChanged("ValoreEvaso");
                }
            }
        }
        #endregion

        #region costruttori
        /// <summary>
        /// Protected, so only derived classes can create rows; it adds nothing beyond the base
        /// constructor, leaving every field at its type default.
        /// </summary>
        protected RigaImportatoreCliente() : base() { }
        #endregion
    }
}
