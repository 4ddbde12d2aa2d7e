/*
 * Abstract base for one importable row of a supplier document, kept as an EstroAF temp-table item.
 * Each property is backed by a private field, mapped by EstroAF.Column to a column of the same
 * name, and marked DataMember for data-contract serialization. All setters follow one sequence:
 * compare the incoming value with the stored one and, only if they differ, raise the changing
 * notification, write the field, then raise the changed notification. Assigning a value equal to
 * the current one leaves the object untouched and raises nothing. The class adds no validation, so
 * ranges, nulls and consistency between quantities and amounts are left to whoever fills the row.
 */
using System.Runtime.Serialization;

namespace Pellarex.Trasporti
{
    /// <summary>
    ///  Classe che rappresenta una riga da importare
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public abstract class RigaImportatoreFornitore : EstroAF.AbstractTempTableItem
    {
        #region Field
        /// <summary>
        /// Backing fields carry no DataMember, so under the DataContract only the properties are
        /// serialized; until set, each holds its type default (0, null, DateTime.MinValue, the
        /// enum's zero value).
        /// </summary>
        private int mIdDoc;
        /// <summary>
        /// Written as Enum.TipoRigaDocumento, it must be the same type the property exposes as
        /// Pellarex.Enum.TipoRigaDocumento, since the getter returns it without a cast.
        /// </summary>
        private Enum.TipoRigaDocumento mTipoRiga;
        private int mNrRiga;
        private System.DateTime mDataPresConsegna;
        private string mCodArt;
        private string mDescrizione;
        private string mArticoloControparte;
        private string mCodUnMis;
        private decimal mQta;
        private decimal mQtaDaEvadere;
        private decimal mValoreUnitario;
        private decimal mTotale;
        private decimal mValoreEvaso;
        #endregion Field

        #region Properties 

        /// <summary>
        /// ID Documento
        /// </summary>
        [DataMember()]
        [EstroAF.Column(Name = "IdDoc")]
        public int IdDoc
        {
            get { return this.mIdDoc; }
            set
            {
                // Int32.Equals compares by value, so writing 5 over a stored 5 skips the whole
                // block and no notification fires.
                if (!this.mIdDoc.Equals(value))
                {
                    // Raised while mIdDoc still holds the old value, so a handler reading IdDoc at
                    // this point sees the previous id; the changed notification comes only after
                    // the write.
                    this.RaiseNotifyPropertyChanging("IdDoc");
                    this.mIdDoc = value;
                    this.RaiseNotifyPropertyChanged("IdDoc");
                }
            }
        }
        
        /// <summary>
        /// Tipo della riga
        /// </summary>
        [DataMember()]
        [EstroAF.Column(Name = "TipoRiga")]
        public Pellarex.Enum.TipoRigaDocumento TipoRiga
        {
            get { return this.mTipoRiga; }
            set
            {
                // Enum equality compares the underlying value; an undefined number cast to
                // TipoRigaDocumento passes this test and is stored like any defined member.
                if (!this.mTipoRiga.Equals(value))
                {
                    this.RaiseNotifyPropertyChanging("TipoRiga");
                    this.mTipoRiga = value;
                    this.RaiseNotifyPropertyChanged("TipoRiga");
                }
            }
        }

        /// <summary>
        /// Numero della riga
        /// </summary>
        [DataMember()]
        [EstroAF.Column(Name = "NrRiga")]
        public int NrRiga
        {
            get { return this.mNrRiga; }
            set
            {
                if (!this.mNrRiga.Equals(value))
                {
                    this.RaiseNotifyPropertyChanging("NrRiga");
                    this.mNrRiga = value;
                    this.RaiseNotifyPropertyChanged("NrRiga");
                }
            }
        }

        /// <summary>
        /// Data di Presunta consegna
        /// </summary>
        [DataMember()]
        [EstroAF.Column(Name = "DataPresConsegna")]
        public System.DateTime DataPresConsegna
        {
            get { return this.mDataPresConsegna; }
            set
            {
                // DateTime.Equals compares ticks only, so a value with the same ticks but a
                // different Kind counts as equal and its Kind is not stored.
                if (!this.mDataPresConsegna.Equals(value))
                {
                    this.RaiseNotifyPropertyChanging("DataPresConsegna");
                    this.mDataPresConsegna = value;
                    this.RaiseNotifyPropertyChanged("DataPresConsegna");
                }
            }
        }

        /// <summary>
        /// Codice dell'articolo
        /// </summary>
        [DataMember()]
        [EstroAF.Column(Name = "CodArt")]
        public string CodArt
        {
            get { return this.mCodArt; }
            set
            {
                // String inequality compares content ordinally, case included; null and an empty
                // string differ, so replacing null with "" raises both notifications.
                if (this.mCodArt != value)
                {
                    this.RaiseNotifyPropertyChanging("CodArt");
                    this.mCodArt = value;
                    this.RaiseNotifyPropertyChanged("CodArt");
                }
            }
        }

        /// <summary>
        /// Descrizione del dettaglio
        /// </summary>
        [DataMember()]
        [EstroAF.Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return this.mDescrizione; }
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
        /// Dipendende dal cliente
        /// </summary>
        [DataMember()]
        [EstroAF.Column(Name = "ArticoloControparte")]
        public string ArticoloControparte
        {
            get { return this.mArticoloControparte; }
            set
            {
                if (this.mArticoloControparte != value)
                {
                    this.RaiseNotifyPropertyChanging("ArticoloControparte");
                    this.mArticoloControparte = value;
                    this.RaiseNotifyPropertyChanged("ArticoloControparte");
                }
            }
        }

        /// <summary>
        /// Unità di misura dell'articolo, nella quale la quantità è espressa
        /// </summary>
        [DataMember()]
        [EstroAF.Column(Name = "CodUnMis")]
        public string CodUnMis
        {
            get { return this.mCodUnMis; }
            set
            {
                if (this.mCodUnMis != value)
                {
                    this.RaiseNotifyPropertyChanging("CodUnMis");
                    this.mCodUnMis = value;
                    this.RaiseNotifyPropertyChanged("CodUnMis");
                }
            }
        }

        /// <summary>
        /// Quantità
        /// </summary>
        [DataMember()]
        [EstroAF.Column(Name = "Qta")]
        public decimal Qta
        {
            get { return this.mQta; }
            set
            {
                // Decimal equality is numeric, so assigning 2.00m over a stored 2.0m is treated as
                // no change and the stored scale stays 2.0m.
                if (!this.mQta.Equals(value))
                {
                    this.RaiseNotifyPropertyChanging("Qta");
                    this.mQta = value;
                    this.RaiseNotifyPropertyChanged("Qta");
                }
            }
        }


        /// <summary>
        /// Quantità da Evadere
        /// </summary>
        [DataMember()]
        [EstroAF.Column(Name = "QtaDaEvadere")]
        public decimal QtaDaEvadere
        {
            get { return this.mQtaDaEvadere; }
            set
            {
                // Kept independently of Qta: nothing here ties QtaDaEvadere to Qta or keeps it
                // below it, so a row can hold Qta 10 and QtaDaEvadere 12.
                if (!this.mQtaDaEvadere.Equals(value))
                {
                    this.RaiseNotifyPropertyChanging("QtaDaEvadere");
                    this.mQtaDaEvadere = value;
                    this.RaiseNotifyPropertyChanged("QtaDaEvadere");
                }
            }
        }

        /// <summary>
        /// Valore unitario
        /// </summary>
        [DataMember()]
        [EstroAF.Column(Name = "ValoreUnitario")]
        public decimal ValoreUnitario
        {
            get { return this.mValoreUnitario; }
            set
            {
                // Changing the unit value does not touch Totale; the two are set separately.
                if (!this.mValoreUnitario.Equals(value))
                {
                    this.RaiseNotifyPropertyChanging("ValoreUnitario");
                    this.mValoreUnitario = value;
                    this.RaiseNotifyPropertyChanged("ValoreUnitario");
                }
            }
        }

        /// <summary>
        /// Totale
        /// </summary>
        [DataMember()]
        [EstroAF.Column(Name = "Totale")]
        public decimal Totale
        {
            get { return this.mTotale; }
            set
            {
                // Totale is stored as given and never derived from Qta and ValoreUnitario; with
                // Qta 3 and ValoreUnitario 2 it keeps whatever was last assigned, not 6.
                if (!this.mTotale.Equals(value))
                {
                    this.RaiseNotifyPropertyChanging("Totale");
                    this.mTotale = value;
                    this.RaiseNotifyPropertyChanged("Totale");
                }
            }
        }

        /// <summary>
        /// Valore evaso
        /// </summary>
        [DataMember()]
        [EstroAF.Column(Name = "ValoreEvaso")]
        public decimal ValoreEvaso
        {
            get { return this.mValoreEvaso; }
            set
            {
                // Like the quantities, ValoreEvaso is unchecked against Totale or QtaDaEvadere and
                // is stored as passed.
                if (!this.mValoreEvaso.Equals(value))
                {
                    this.RaiseNotifyPropertyChanging("ValoreEvaso");
                    this.mValoreEvaso = value;
                    this.RaiseNotifyPropertyChanged("ValoreEvaso");
                }
            }
        }

        #endregion Properties 
    }
}
