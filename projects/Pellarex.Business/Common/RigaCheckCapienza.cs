/*
 * Carries one row of data made of identifying codes, a total plus twelve monthly decimal values
 * for both the Consuntivo and the Budget series, two problem markers and three adjustment values.
 * Every property uses the same setter: when the incoming value differs from the stored field,
 * RaiseNotifyPropertyChanging is called with the property name, the field is assigned, then
 * RaiseNotifyPropertyChanged is called, so an equal assignment raises nothing. All properties
 * carry DataMember, and all but MeseInRettifica, Rettifica and ChiusuraRettifica also carry a
 * Column attribute whose name equals the property name. No value here is computed from another:
 * totals, months and problem markers are stored only as they are assigned, so whatever fills the
 * row must keep them consistent.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    /// <summary>
    /// The notification methods called by every setter come from AbstractTempTableItem; this class
    /// adds stored fields and no constructor, so a new row starts with ints and decimals at 0,
    /// strings null, the bool false and each enum at its default (underlying 0) value.
    /// </summary>
    public class RigaCheckCapienza : AbstractTempTableItem
    {
        #region Property di campo

        /// <summary>
        /// Backing field for Esercizio; the setter has no range check, so 0, negative or any other
        /// int is stored as given.
        /// </summary>
        private int mEsercizio;
        [DataMember]
        [Column(Name = "Esercizio")]
        public int Esercizio
        {
            get { return mEsercizio; }
            // Every setter in this file repeats these steps, so a change to the pattern has to be
            // made in each property.
            set
            {
                // Guard against no-op assignments: setting the value already held raises neither
                // notification, e.g. assigning 2024 twice raises events only the first time.
                if (mEsercizio != value)
                {
                    // Raised before the field changes, so a handler reading Esercizio at this
                    // point still sees the old value.
                    RaiseNotifyPropertyChanging("Esercizio");
                    mEsercizio = value;
                    // Raised after assignment, so a handler reading Esercizio now sees the new
                    // value.
                    RaiseNotifyPropertyChanged("Esercizio");
                }
            }
        }

        /// <summary>
        /// String != compares content, not reference, so assigning an equal string built elsewhere
        /// raises no events; null and an empty string count as different, so switching between them
        /// raises both events.
        /// </summary>
        private string mCodConto;
        [DataMember]
        [Column(Name = "CodConto")]
        public string CodConto
        {
            get { return mCodConto; }
            set
            {
                if (mCodConto != value)
                {
                    RaiseNotifyPropertyChanging("CodConto");
                    mCodConto = value;
                    RaiseNotifyPropertyChanged("CodConto");
                }
            }
        }

        /// <summary>
        /// Stored exactly as given, with no trimming, case folding or length check, so "A1" and
        /// "a1" are different values and each change between them notifies.
        /// </summary>
        private string mCodCdc;
        [DataMember]
        [Column(Name = "CodCdc")]
        public string CodCdc
        {
            get { return mCodCdc; }
            set
            {
                if (mCodCdc != value)
                {
                    RaiseNotifyPropertyChanging("CodCdc");
                    mCodCdc = value;
                    RaiseNotifyPropertyChanged("CodCdc");
                }
            }
        }

        /// <summary>
        /// Set independently of CodCdc; nothing in this class checks that the two are assigned
        /// together or agree with each other.
        /// </summary>
        private string mCodSottoCdc;
        [DataMember]
        [Column(Name = "CodSottoCdc")]
        public string CodSottoCdc
        {
            get { return mCodSottoCdc; }
            set
            {
                if (mCodSottoCdc != value)
                {
                    RaiseNotifyPropertyChanging("CodSottoCdc");
                    mCodSottoCdc = value;
                    RaiseNotifyPropertyChanged("CodSottoCdc");
                }
            }
        }

        /// <summary>
        /// Like the other code fields it has no initializer, so it stays null on a row where it is
        /// never assigned.
        /// </summary>
        private string mCodContoAnalitico;
        [DataMember]
        [Column(Name = "CodContoAnalitico")]
        public string CodContoAnalitico
        {
            get { return mCodContoAnalitico; }
            set
            {
                if (mCodContoAnalitico != value)
                {
                    RaiseNotifyPropertyChanging("CodContoAnalitico");
                    mCodContoAnalitico = value;
                    RaiseNotifyPropertyChanged("CodContoAnalitico");
                }
            }
        }

        /// <summary>
        /// The enum is compared by its underlying value, and the setter accepts any value of that
        /// type, including a cast number with no named member, since no check against the defined
        /// members is made.
        /// </summary>
        private TipoRipartizioneGestioneStanziamento mTipoRipartizione;
        [DataMember]
        [Column(Name = "TipoRipartizione")]
        public TipoRipartizioneGestioneStanziamento TipoRipartizione
        {
            get { return mTipoRipartizione; }
            set
            {
                if (mTipoRipartizione != value)
                {
                    RaiseNotifyPropertyChanging("TipoRipartizione");
                    mTipoRipartizione = value;
                    RaiseNotifyPropertyChanged("TipoRipartizione");
                }
            }
        }

        /// <summary>
        /// Defaults to 0, so assigning 0 to a fresh row raises no notification because it equals
        /// the stored default.
        /// </summary>
        private int mIdFornitore;
        [DataMember]
        [Column(Name = "IdFornitore")]
        public int IdFornitore
        {
            get { return mIdFornitore; }
            set
            {
                if (mIdFornitore != value)
                {
                    RaiseNotifyPropertyChanging("IdFornitore");
                    mIdFornitore = value;
                    RaiseNotifyPropertyChanged("IdFornitore");
                }
            }
        }

        /// <summary>
        /// Kept alongside IdFornitore but not tied to it: changing one neither updates nor clears
        /// the other.
        /// </summary>
        private string mRagioneSociale;
        [DataMember]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get { return mRagioneSociale; }
            set
            {
                if (mRagioneSociale != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        /// <summary>
        /// Stored on its own, not computed from the twelve Consuntivo months below; if the months
        /// sum to 120 and this is set to 100, both are kept as given.
        /// </summary>
        private decimal mConsuntivoTotale;
        [DataMember]
        [Column(Name = "ConsuntivoTotale")]
        public decimal ConsuntivoTotale
        {
            get { return mConsuntivoTotale; }
            set
            {
                if (mConsuntivoTotale != value)
                {
                    RaiseNotifyPropertyChanging("ConsuntivoTotale");
                    mConsuntivoTotale = value;
                    RaiseNotifyPropertyChanged("ConsuntivoTotale");
                }
            }
        }

        /// <summary>
        /// Decimal comparison ignores trailing zeros: with 5.0 stored, assigning 5.00 compares
        /// equal, so no event fires and the field keeps its original scale of one decimal place.
        /// </summary>
        private decimal mBudgetTotale;
        [DataMember]
        [Column(Name = "BudgetTotale")]
        public decimal BudgetTotale
        {
            get { return mBudgetTotale; }
            set
            {
                if (mBudgetTotale != value)
                {
                    RaiseNotifyPropertyChanging("BudgetTotale");
                    mBudgetTotale = value;
                    RaiseNotifyPropertyChanged("BudgetTotale");
                }
            }
        }

        /// <summary>
        /// First of twelve Consuntivo month properties, one per calendar month through Dicembre,
        /// each with its own field; the string passed to the notification calls is what identifies
        /// the changed property, so it must match the property name exactly.
        /// </summary>
        private decimal mConsuntivoGennaio;
        [DataMember]
        [Column(Name = "ConsuntivoGennaio")]
        public decimal ConsuntivoGennaio
        {
            get { return mConsuntivoGennaio; }
            set
            {
                if (mConsuntivoGennaio != value)
                {
                    RaiseNotifyPropertyChanging("ConsuntivoGennaio");
                    mConsuntivoGennaio = value;
                    RaiseNotifyPropertyChanged("ConsuntivoGennaio");
                }
            }
        }

        private decimal mConsuntivoFebbraio;
        [DataMember]
        [Column(Name = "ConsuntivoFebbraio")]
        public decimal ConsuntivoFebbraio
        {
            get { return mConsuntivoFebbraio; }
            set
            {
                if (mConsuntivoFebbraio != value)
                {
                    RaiseNotifyPropertyChanging("ConsuntivoFebbraio");
                    mConsuntivoFebbraio = value;
                    RaiseNotifyPropertyChanged("ConsuntivoFebbraio");
                }
            }
        }

        private decimal mConsuntivoMarzo;
        [DataMember]
        [Column(Name = "ConsuntivoMarzo")]
        public decimal ConsuntivoMarzo
        {
            get { return mConsuntivoMarzo; }
            set
            {
                if (mConsuntivoMarzo != value)
                {
                    RaiseNotifyPropertyChanging("ConsuntivoMarzo");
                    mConsuntivoMarzo = value;
                    RaiseNotifyPropertyChanged("ConsuntivoMarzo");
                }
            }
        }

        private decimal mConsuntivoAprile;
        [DataMember]
        [Column(Name = "ConsuntivoAprile")]
        public decimal ConsuntivoAprile
        {
            get { return mConsuntivoAprile; }
            set
            {
                if (mConsuntivoAprile != value)
                {
                    RaiseNotifyPropertyChanging("ConsuntivoAprile");
                    mConsuntivoAprile = value;
                    RaiseNotifyPropertyChanged("ConsuntivoAprile");
                }
            }
        }

        private decimal mConsuntivoMaggio;
        [DataMember]
        [Column(Name = "ConsuntivoMaggio")]
        public decimal ConsuntivoMaggio
        {
            get { return mConsuntivoMaggio; }
            set
            {
                if (mConsuntivoMaggio != value)
                {
                    RaiseNotifyPropertyChanging("ConsuntivoMaggio");
                    mConsuntivoMaggio = value;
                    RaiseNotifyPropertyChanged("ConsuntivoMaggio");
                }
            }
        }

        private decimal mConsuntivoGiugno;
        [DataMember]
        [Column(Name = "ConsuntivoGiugno")]
        public decimal ConsuntivoGiugno
        {
            get { return mConsuntivoGiugno; }
            set
            {
                if (mConsuntivoGiugno != value)
                {
                    RaiseNotifyPropertyChanging("ConsuntivoGiugno");
                    mConsuntivoGiugno = value;
                    RaiseNotifyPropertyChanged("ConsuntivoGiugno");
                }
            }
        }

        private decimal mConsuntivoLuglio;
        [DataMember]
        [Column(Name = "ConsuntivoLuglio")]
        public decimal ConsuntivoLuglio
        {
            get { return mConsuntivoLuglio; }
            set
            {
                if (mConsuntivoLuglio != value)
                {
                    RaiseNotifyPropertyChanging("ConsuntivoLuglio");
                    mConsuntivoLuglio = value;
                    RaiseNotifyPropertyChanged("ConsuntivoLuglio");
                }
            }
        }

        private decimal mConsuntivoAgosto;
        [DataMember]
        [Column(Name = "ConsuntivoAgosto")]
        public decimal ConsuntivoAgosto
        {
            get { return mConsuntivoAgosto; }
            set
            {
                if (mConsuntivoAgosto != value)
                {
                    RaiseNotifyPropertyChanging("ConsuntivoAgosto");
                    mConsuntivoAgosto = value;
                    RaiseNotifyPropertyChanged("ConsuntivoAgosto");
                }
            }
        }

        private decimal mConsuntivoSettembre;
        [DataMember]
        [Column(Name = "ConsuntivoSettembre")]
        public decimal ConsuntivoSettembre
        {
            get { return mConsuntivoSettembre; }
            set
            {
                if (mConsuntivoSettembre != value)
                {
                    RaiseNotifyPropertyChanging("ConsuntivoSettembre");
                    mConsuntivoSettembre = value;
                    RaiseNotifyPropertyChanged("ConsuntivoSettembre");
                }
            }
        }

        private decimal mConsuntivoOttobre;
        [DataMember]
        [Column(Name = "ConsuntivoOttobre")]
        public decimal ConsuntivoOttobre
        {
            get { return mConsuntivoOttobre; }
            set
            {
                if (mConsuntivoOttobre != value)
                {
                    RaiseNotifyPropertyChanging("ConsuntivoOttobre");
                    mConsuntivoOttobre = value;
                    RaiseNotifyPropertyChanged("ConsuntivoOttobre");
                }
            }
        }

        private decimal mConsuntivoNovembre;
        [DataMember]
        [Column(Name = "ConsuntivoNovembre")]
        public decimal ConsuntivoNovembre
        {
            get { return mConsuntivoNovembre; }
            set
            {
                if (mConsuntivoNovembre != value)
                {
                    RaiseNotifyPropertyChanging("ConsuntivoNovembre");
                    mConsuntivoNovembre = value;
                    RaiseNotifyPropertyChanged("ConsuntivoNovembre");
                }
            }
        }

        /// <summary>
        /// Last Consuntivo month; the months are separate properties rather than an array, so code
        /// working by month number has to map each number to its own property.
        /// </summary>
        private decimal mConsuntivoDicembre;
        [DataMember]
        [Column(Name = "ConsuntivoDicembre")]
        public decimal ConsuntivoDicembre
        {
            get { return mConsuntivoDicembre; }
            set
            {
                if (mConsuntivoDicembre != value)
                {
                    RaiseNotifyPropertyChanging("ConsuntivoDicembre");
                    mConsuntivoDicembre = value;
                    RaiseNotifyPropertyChanged("ConsuntivoDicembre");
                }
            }
        }

        /// <summary>
        /// First Budget month; the Budget months mirror the Consuntivo months one to one, so the
        /// same month can be compared across series, e.g. BudgetMarzo against ConsuntivoMarzo, but
        /// no field here stores their difference.
        /// </summary>
        private decimal mBudgetGennaio;
        [DataMember]
        [Column(Name = "BudgetGennaio")]
        public decimal BudgetGennaio
        {
            get { return mBudgetGennaio; }
            set
            {
                if (mBudgetGennaio != value)
                {
                    RaiseNotifyPropertyChanging("BudgetGennaio");
                    mBudgetGennaio = value;
                    RaiseNotifyPropertyChanged("BudgetGennaio");
                }
            }
        }

        private decimal mBudgetFebbraio;
        [DataMember]
        [Column(Name = "BudgetFebbraio")]
        public decimal BudgetFebbraio
        {
            get { return mBudgetFebbraio; }
            set
            {
                if (mBudgetFebbraio != value)
                {
                    RaiseNotifyPropertyChanging("BudgetFebbraio");
                    mBudgetFebbraio = value;
                    RaiseNotifyPropertyChanged("BudgetFebbraio");
                }
            }
        }

        private decimal mBudgetMarzo;
        [DataMember]
        [Column(Name = "BudgetMarzo")]
        public decimal BudgetMarzo
        {
            get { return mBudgetMarzo; }
            set
            {
                if (mBudgetMarzo != value)
                {
                    RaiseNotifyPropertyChanging("BudgetMarzo");
                    mBudgetMarzo = value;
                    RaiseNotifyPropertyChanged("BudgetMarzo");
                }
            }
        }

        private decimal mBudgetAprile;
        [DataMember]
        [Column(Name = "BudgetAprile")]
        public decimal BudgetAprile
        {
            get { return mBudgetAprile; }
            set
            {
                if (mBudgetAprile != value)
                {
                    RaiseNotifyPropertyChanging("BudgetAprile");
                    mBudgetAprile = value;
                    RaiseNotifyPropertyChanged("BudgetAprile");
                }
            }
        }

        private decimal mBudgetMaggio;
        [DataMember]
        [Column(Name = "BudgetMaggio")]
        public decimal BudgetMaggio
        {
            get { return mBudgetMaggio; }
            set
            {
                if (mBudgetMaggio != value)
                {
                    RaiseNotifyPropertyChanging("BudgetMaggio");
                    mBudgetMaggio = value;
                    RaiseNotifyPropertyChanged("BudgetMaggio");
                }
            }
        }

        private decimal mBudgetGiugno;
        [DataMember]
        [Column(Name = "BudgetGiugno")]
        public decimal BudgetGiugno
        {
            get { return mBudgetGiugno; }
            set
            {
                if (mBudgetGiugno != value)
                {
                    RaiseNotifyPropertyChanging("BudgetGiugno");
                    mBudgetGiugno = value;
                    RaiseNotifyPropertyChanged("BudgetGiugno");
                }
            }
        }

        private decimal mBudgetLuglio;
        [DataMember]
        [Column(Name = "BudgetLuglio")]
        public decimal BudgetLuglio
        {
            get { return mBudgetLuglio; }
            set
            {
                if (mBudgetLuglio != value)
                {
                    RaiseNotifyPropertyChanging("BudgetLuglio");
                    mBudgetLuglio = value;
                    RaiseNotifyPropertyChanged("BudgetLuglio");
                }
            }
        }

        private decimal mBudgetAgosto;
        [DataMember]
        [Column(Name = "BudgetAgosto")]
        public decimal BudgetAgosto
        {
            get { return mBudgetAgosto; }
            set
            {
                if (mBudgetAgosto != value)
                {
                    RaiseNotifyPropertyChanging("BudgetAgosto");
                    mBudgetAgosto = value;
                    RaiseNotifyPropertyChanged("BudgetAgosto");
                }
            }
        }

        private decimal mBudgetSettembre;
        [DataMember]
        [Column(Name = "BudgetSettembre")]
        public decimal BudgetSettembre
        {
            get { return mBudgetSettembre; }
            set
            {
                if (mBudgetSettembre != value)
                {
                    RaiseNotifyPropertyChanging("BudgetSettembre");
                    mBudgetSettembre = value;
                    RaiseNotifyPropertyChanged("BudgetSettembre");
                }
            }
        }

        private decimal mBudgetOttobre;
        [DataMember]
        [Column(Name = "BudgetOttobre")]
        public decimal BudgetOttobre
        {
            get { return mBudgetOttobre; }
            set
            {
                if (mBudgetOttobre != value)
                {
                    RaiseNotifyPropertyChanging("BudgetOttobre");
                    mBudgetOttobre = value;
                    RaiseNotifyPropertyChanged("BudgetOttobre");
                }
            }
        }

        private decimal mBudgetNovembre;
        [DataMember]
        [Column(Name = "BudgetNovembre")]
        public decimal BudgetNovembre
        {
            get { return mBudgetNovembre; }
            set
            {
                if (mBudgetNovembre != value)
                {
                    RaiseNotifyPropertyChanging("BudgetNovembre");
                    mBudgetNovembre = value;
                    RaiseNotifyPropertyChanged("BudgetNovembre");
                }
            }
        }

        /// <summary>
        /// Last Budget month; changing it, or any other Budget month, leaves BudgetTotale
        /// untouched.
        /// </summary>
        private decimal mBudgetDicembre;
        [DataMember]
        [Column(Name = "BudgetDicembre")]
        public decimal BudgetDicembre
        {
            get { return mBudgetDicembre; }
            set
            {
                if (mBudgetDicembre != value)
                {
                    RaiseNotifyPropertyChanging("BudgetDicembre");
                    mBudgetDicembre = value;
                    RaiseNotifyPropertyChanged("BudgetDicembre");
                }
            }
        }

        /// <summary>
        /// Defaults to false and changes only by assignment; nothing in this class sets it from the
        /// comparison of ConsuntivoTotale and BudgetTotale.
        /// </summary>
        private bool mProblemaTotale;
        [DataMember]
        [Column(Name = "ProblemaTotale")]
        public bool ProblemaTotale
        {
            get { return mProblemaTotale; }
            set
            {
                if (mProblemaTotale != value)
                {
                    RaiseNotifyPropertyChanging("ProblemaTotale");
                    mProblemaTotale = value;
                    RaiseNotifyPropertyChanged("ProblemaTotale");
                }
            }
        }

        /// <summary>
        /// Holds a single RicorrenzaAnnualeMese value, so one row can record only one month here;
        /// until assigned it holds the enum's zero value.
        /// </summary>
        private RicorrenzaAnnualeMese mProblemaMese;
        [DataMember]
        [Column(Name = "ProblemaMese")]
        public RicorrenzaAnnualeMese ProblemaMese
        {
            get { return mProblemaMese; }
            set
            {
                if (mProblemaMese != value)
                {
                    RaiseNotifyPropertyChanging("ProblemaMese");
                    mProblemaMese = value;
                    RaiseNotifyPropertyChanged("ProblemaMese");
                }
            }
        }

        /// <summary>
        /// Unlike the properties above, this one has DataMember but no Column attribute, so nothing
        /// here gives it a column name.
        /// </summary>
        private RicorrenzaAnnualeMese mMeseInRettifica;
        [DataMember]
        public RicorrenzaAnnualeMese MeseInRettifica
        {
            get { return mMeseInRettifica; }
            set
            {
                if (mMeseInRettifica != value)
                {
                    RaiseNotifyPropertyChanging("MeseInRettifica");
                    mMeseInRettifica = value;
                    RaiseNotifyPropertyChanged("MeseInRettifica");
                }
            }
        }

        /// <summary>
        /// Also without a Column attribute; like the other decimals it starts at 0 and is not
        /// applied to any month or total by this class.
        /// </summary>
        private decimal mRettifica;
        [DataMember]
        public decimal Rettifica
        {
            get { return mRettifica; }
            set
            {
                if (mRettifica != value)
                {
                    RaiseNotifyPropertyChanging("Rettifica");
                    mRettifica = value;
                    RaiseNotifyPropertyChanged("Rettifica");
                }
            }
        }

        /// <summary>
        /// Stored separately from Rettifica; the class does not relate the two values or reset
        /// either when the other changes.
        /// </summary>
        private decimal mChiusuraRettifica;
        [DataMember]
        public decimal ChiusuraRettifica
        {
            get { return mChiusuraRettifica; }
            set
            {
                if (mChiusuraRettifica != value)
                {
                    RaiseNotifyPropertyChanging("ChiusuraRettifica");
                    mChiusuraRettifica = value;
                    RaiseNotifyPropertyChanged("ChiusuraRettifica");
                }
            }
        }

        #endregion
    }
}
