/*
 * Holds one document row as an editable entity whose values live in private backing fields, each
 * exposed through a property marked for data-contract serialization under its own member name.
 * Every setter compares the incoming value with the stored one and, only when they differ, raises
 * the changing notification, writes the field, then raises the changed notification, both
 * inherited from AbstractUpdatableEntity. Assigning a value equal to the current one therefore
 * produces no events at all. No setter validates, trims or cross-checks its value against any
 * other property.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Operativi
{
    /// <summary>
    /// Entità di riga per la modifica del documento
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaDocumentoModifica : AbstractUpdatableEntity
    {
        /// <summary>
        /// Backing fields for the properties below; inside this class each is written only by its
        /// own setter, so every change goes through the notification sequence.
        /// </summary>
        private TempTableColumnIsSelected mIsSelected;
        private int mIdRiga;
        private int mNumeroRiga;
        private TipoRigaDocumento mTipoRiga;
        private string mArticolo;
        private string mDescrizione;
        private string mCausale1;
        private string mDeposito1;
        /// <summary>
        /// Numeric fields start at zero and string fields at null until a setter assigns them, so a
        /// new row holds zero quantity, price and discounts.
        /// </summary>
        private decimal mQuantita;
        private decimal mValoreUnitario;
        private decimal mSconto1;
        private decimal mSconto2;
        private decimal mSconto3;
        private decimal mSconto4;
        private decimal mScontoAValore;
        private string mIva;
        private string mContoContabile;
        private string mCommessa;
        private string mSottocommessa;
        private string mCentroDiCosto;
        private string mSottocentro;
        /// <summary>
        /// Starts false, so a row counts as not closed manually until the setter assigns true.
        /// </summary>
        private bool mRigaChiusaManuale;
        private string mCausaleAnalitica;
        private string mContoAnaliticoCOM;
        private string mContoAnaliticoCDC;

        /// <summary>
        /// Indica se la riga è selezionata o meno
        /// </summary>
        [DataMember]
        public TempTableColumnIsSelected IsSelected
        {
            // The getter returns the stored value and raises nothing; only the setter produces
            // notifications.
            get
            { return mIsSelected; }
            set
            {
                // The equality guard suppresses both notifications when the same value is assigned
                // again, so repeated assignments emit no change events.
                if (mIsSelected != value)
                {
                    // Changing is raised before the field is written, so handlers still read the
                    // old value through the getter.
                    this.RaiseNotifyPropertyChanging("IsSelected");
                    mIsSelected = value;
                    // Changed is raised after the write, so handlers read the new value; the
                    // literal name matches the property, and renaming the property means updating
                    // both strings.
                    this.RaiseNotifyPropertyChanged("IsSelected");
                }
            }
        }

        /// <summary>
        /// Proprietà di definizione del codice univoco della riga presente nel database
        /// di riferimento
        /// </summary>
        [DataMember]
        public int IdRiga
        {
            get { return mIdRiga; }
            set
            {
                // IdRiga and NumeroRiga are separate values, and changing one never updates the
                // other, so renumbering rows leaves each id untouched.
                if (mIdRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    this.RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        /// <summary>
        /// Proprietà di definizione del numero riga
        /// </summary>
        [DataMember]
        public int NumeroRiga
        {
            get { return mNumeroRiga; }
            set
            {
                // Integer comparison: setting 3 on a row already numbered 3 raises nothing, while
                // going from 3 to 4 raises Changing then Changed once.
                if (mNumeroRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroRiga");
                    mNumeroRiga = value;
                    this.RaiseNotifyPropertyChanged("NumeroRiga");
                }
            }
        }

        /// <summary>
        /// Proprietà di definizione del tipo di riga
        /// </summary>
        [DataMember]
        public TipoRigaDocumento TipoRiga
        {
            get { return mTipoRiga; }
            set
            {
                // Enum values compare by their underlying number, so any cast integer, even one
                // without a named member, passes the guard and is stored.
                if (mTipoRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoRiga");
                    mTipoRiga = value;
                    this.RaiseNotifyPropertyChanged("TipoRiga");
                }
            }
        }

        /// <summary>
        /// Proprietà di definizione del codice articolo
        /// </summary>
        [DataMember]
        public string Articolo
        {
            get { return mArticolo; }
            set
            {
                // String inequality compares content ordinally: null to an empty string, or a
                // change only in letter case, counts as different and raises both events.
                if (mArticolo != value)
                {
                    this.RaiseNotifyPropertyChanging("Articolo");
                    mArticolo = value;
                    this.RaiseNotifyPropertyChanged("Articolo");
                }
            }
        }

        /// <summary>
        /// Proprietà relativa alla descrizione della riga
        /// </summary>
        [DataMember]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                // The description is stored as given, with no length limit or trimming applied
                // here.
                if (mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// Proprietà di definizione del codice della causale di magazzino
        /// </summary>
        [DataMember]
        public string Causale1
        {
            get { return mCausale1; }
            set
            {
                // The causal code and the warehouse code are set independently; neither setter
                // checks or adjusts the other.
                if (mCausale1 != value)
                {
                    this.RaiseNotifyPropertyChanging("Causale1");
                    mCausale1 = value;
                    this.RaiseNotifyPropertyChanged("Causale1");
                }
            }
        }

        /// <summary>
        /// Proprietà di definizione del codice del magazzino
        /// </summary>
        [DataMember]
        public string Deposito1
        {
            get { return mDeposito1; }
            set
            {
                // Same guard as Causale1; an unchanged warehouse code raises nothing.
                if (mDeposito1 != value)
                {
                    this.RaiseNotifyPropertyChanging("Deposito1");
                    mDeposito1 = value;
                    this.RaiseNotifyPropertyChanged("Deposito1");
                }
            }
        }

        /// <summary>
        /// Proprietà di definizione della quantità di riga
        /// </summary>
        [DataMember]
        public decimal Quantita
        {
            get { return mQuantita; }
            set
            {
                // Decimal equality ignores scale: assigning 1.00 when 1.0 is stored compares
                // equal, raises nothing and keeps 1.0 with its original scale.
                if (mQuantita != value)
                {
                    this.RaiseNotifyPropertyChanging("Quantita");
                    mQuantita = value;
                    this.RaiseNotifyPropertyChanged("Quantita");
                }
            }
        }

        /// <summary>
        /// Proprietà di definizione del valore di riga
        /// </summary>
        [DataMember]
        public decimal ValoreUnitario
        {
            get { return mValoreUnitario; }
            set
            {
                // No sign or range check, so negative or zero unit values are stored as given.
                if (mValoreUnitario != value)
                {
                    this.RaiseNotifyPropertyChanging("ValoreUnitario");
                    mValoreUnitario = value;
                    this.RaiseNotifyPropertyChanged("ValoreUnitario");
                }
            }
        }

        /// <summary>
        /// Prima percentuale di sconto
        /// </summary>
        [DataMember]
        public decimal Sconto1
        {
            get { return mSconto1; }
            set
            {
                // Each of the four percentage discounts is stored on its own; this class neither
                // combines them nor limits them to a range such as 0 to 100.
                if (mSconto1 != value)
                {
                    this.RaiseNotifyPropertyChanging("Sconto1");
                    mSconto1 = value;
                    this.RaiseNotifyPropertyChanged("Sconto1");
                }
            }
        }

        /// <summary>
        /// Seconda percentuale di sconto
        /// </summary>
        [DataMember]
        public decimal Sconto2
        {
            get { return mSconto2; }
            set
            {
                // Changing the second discount leaves the first, third and fourth untouched and
                // raises events named only for Sconto2.
                if (mSconto2 != value)
                {
                    this.RaiseNotifyPropertyChanging("Sconto2");
                    mSconto2 = value;
                    this.RaiseNotifyPropertyChanged("Sconto2");
                }
            }
        }

        /// <summary>
        /// Terza percentuale di sconto
        /// </summary>
        [DataMember]
        public decimal Sconto3
        {
            get { return mSconto3; }
            set
            {
                // Same guard as the other discounts; an unchanged third discount raises nothing.
                if (mSconto3 != value)
                {
                    this.RaiseNotifyPropertyChanging("Sconto3");
                    mSconto3 = value;
                    this.RaiseNotifyPropertyChanged("Sconto3");
                }
            }
        }

        /// <summary>
        /// Quarta percentuale di sconto
        /// </summary>
        [DataMember]
        public decimal Sconto4
        {
            get { return mSconto4; }
            set
            {
                // Assigning 0 while the field still holds its default of 0 raises no events.
                if (mSconto4 != value)
                {
                    this.RaiseNotifyPropertyChanging("Sconto4");
                    mSconto4 = value;
                    this.RaiseNotifyPropertyChanged("Sconto4");
                }
            }
        }

        /// <summary>
        /// Proprietà di definizione dello sconto a valore sulla riga
        /// </summary>
        [DataMember]
        public decimal ScontoAValore
        {
            get { return mScontoAValore; }
            set
            {
                // The value discount is kept apart from the percentage discounts and from
                // ValoreUnitario; nothing here derives one from the others.
                if (mScontoAValore != value)
                {
                    this.RaiseNotifyPropertyChanging("ScontoAValore");
                    mScontoAValore = value;
                    this.RaiseNotifyPropertyChanged("ScontoAValore");
                }
            }
        }

        /// <summary>
        /// Codice dell'aliquota iva sulla riga
        /// </summary>
        [DataMember]
        public string Iva
        {
            get { return mIva; }
            set
            {
                // Holds only the rate code as text; the rate itself is neither resolved nor
                // validated here.
                if (mIva != value)
                {
                    this.RaiseNotifyPropertyChanging("Iva");
                    mIva = value;
                    this.RaiseNotifyPropertyChanged("Iva");
                }
            }
        }

        /// <summary>
        /// Conto della contabilità generale sulla riga
        /// </summary>
        [DataMember]
        public string ContoContabile
        {
            get { return mContoContabile; }
            set
            {
                // The general-ledger account code is stored as given, independent of the analytic
                // accounts below.
                if (mContoContabile != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoContabile");
                    mContoContabile = value;
                    this.RaiseNotifyPropertyChanged("ContoContabile");
                }
            }
        }

        /// <summary>
        /// Codice della commessa sulla riga dati analitici
        /// </summary>
        [DataMember]
        public string Commessa
        {
            get { return mCommessa; }
            set
            {
                // Commessa and Sottocommessa are set independently, so a sub-code can be stored
                // with no job code, or stay unchanged when the job code changes.
                if (mCommessa != value)
                {
                    this.RaiseNotifyPropertyChanging("Commessa");
                    mCommessa = value;
                    this.RaiseNotifyPropertyChanged("Commessa");
                }
            }
        }

        /// <summary>
        /// Codice della sottocommessa sulla riga dati analitici
        /// </summary>
        [DataMember]
        public string Sottocommessa
        {
            get { return mSottocommessa; }
            set
            {
                // Same guard as Commessa; clearing to null from a non-null code counts as a change
                // and raises both events.
                if (mSottocommessa != value)
                {
                    this.RaiseNotifyPropertyChanging("Sottocommessa");
                    mSottocommessa = value;
                    this.RaiseNotifyPropertyChanged("Sottocommessa");
                }
            }
        }

        /// <summary>
        /// Codice del centro di costo sulla riga dati analitici
        /// </summary>
        [DataMember]
        public string CentroDiCosto
        {
            get { return mCentroDiCosto; }
            set
            {
                // The cost centre and Sottocentro follow the same independent pattern as the job
                // fields; neither setter clears the other.
                if (mCentroDiCosto != value)
                {
                    this.RaiseNotifyPropertyChanging("CentroDiCosto");
                    mCentroDiCosto = value;
                    this.RaiseNotifyPropertyChanged("CentroDiCosto");
                }
            }
        }

        /// <summary>
        /// Codice del sottocentro di costo sulla riga dati analitici
        /// </summary>
        [DataMember]
        public string Sottocentro
        {
            get { return mSottocentro; }
            set
            {
                // An unchanged sub-centre code raises nothing.
                if (mSottocentro != value)
                {
                    this.RaiseNotifyPropertyChanging("Sottocentro");
                    mSottocentro = value;
                    this.RaiseNotifyPropertyChanged("Sottocentro");
                }
            }
        }

        /// <summary>
        /// Se la riga è stata chiusa manualmente
        /// </summary>
        [DataMember]
        public bool RigaChiusaManuale
        {
            get { return mRigaChiusaManuale; }
            set
            {
                // Boolean guard: true to true is silent, while false to true raises the pair once.
                if (mRigaChiusaManuale != value)
                {
                    this.RaiseNotifyPropertyChanging("RigaChiusaManuale");
                    mRigaChiusaManuale = value;
                    this.RaiseNotifyPropertyChanged("RigaChiusaManuale");
                }
            }
        }

        /// <summary>
        /// Codice della causale analitica
        /// </summary>
        [DataMember]
        public string CausaleAnalitica
        {
            get { return mCausaleAnalitica; }
            set
            {
                // The analytic causal code is stored as given, separate from Causale1.
                if (mCausaleAnalitica != value)
                {
                    this.RaiseNotifyPropertyChanging("CausaleAnalitica");
                    mCausaleAnalitica = value;
                    this.RaiseNotifyPropertyChanged("CausaleAnalitica");
                }
            }
        }

        /// <summary>
        /// Codice del conto analitico della commessa
        /// </summary>
        [DataMember]
        public string ContoAnaliticoCOM
        {
            get { return mContoAnaliticoCOM; }
            set
            {
                // Each analytic account is its own field; setting the COM account does not touch
                // the CDC one.
                if (mContoAnaliticoCOM != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoAnaliticoCOM");
                    mContoAnaliticoCOM = value;
                    this.RaiseNotifyPropertyChanged("ContoAnaliticoCOM");
                }
            }
        }

        /// <summary>
        /// Codice del conto analitico del centre di costo
        /// </summary>
        [DataMember]
        public string ContoAnaliticoCDC
        {
            get { return mContoAnaliticoCDC; }
            set
            {
                // Likewise, setting the CDC account leaves ContoAnaliticoCOM as it was.
                if (mContoAnaliticoCDC != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoAnaliticoCDC");
                    mContoAnaliticoCDC = value;
                    this.RaiseNotifyPropertyChanged("ContoAnaliticoCDC");
                }
            }
        }
    }
}
