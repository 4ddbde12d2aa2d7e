/*
 * Describes one imported economic-budget row on top of RigaImportataBase. It holds codes and
 * descriptions for the cost centre, the account and the adjustment type, an overall budget amount,
 * and thirteen monthly and total amounts. The identifying fields are plain auto-properties that
 * raise no notifications. The twelve months and Totale keep backing fields and raise changing and
 * changed notifications only when the value actually differs. RigaValorizzata reads those thirteen
 * amounts to tell whether the row carries any figure at all.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class RigaBudgetEconomicoImportatoBase : RigaImportataBase
    {
        /// <summary>
        /// The constructor is empty, so every amount starts at zero and RigaValorizzata returns
        /// false on a fresh row.
        /// </summary>
        public RigaBudgetEconomicoImportatoBase()
        {
            
        }
        /// <summary>
        /// The identifying and descriptive fields from here down to RagioneSociale assign directly
        /// without notifications, so listeners hear nothing when they change.
        /// </summary>
        [DataMember()]
        [Column(Name = "IdRiga")]
        public int IdRiga { get; set; }

        [DataMember()]
        [Column(Name = "IdBudget")]
        public int IdBudget { get; set; }

        [DataMember()]
        [Column(Name = "CodCdc")]
        [StringLen(20)]
        public string CodCdc { get; set; }

        [DataMember()]
        [Column(Name = "DescrizioneCDC")]
        [StringLen(40)]
        public string DescrizioneCDC { get; set; }

        /// <summary>
        /// The column name and the property name differ here: CodSottoCentro is exposed as
        /// CodSottoCdc, and just below, CodContoAnalitico is exposed as ContoAnalitico.
        /// </summary>
        [DataMember()]
        [Column(Name = "CodSottoCentro")]
        [StringLen(20)]
        public string CodSottoCdc { get; set; }

        [DataMember()]
        [Column(Name = "CodConto")]
        [StringLen(20)]
        public string CodConto { get; set; }

        [DataMember()]
        [Column(Name = "CodContoAnalitico")]
        [StringLen(20)]
        public string ContoAnalitico { get; set; }

        [DataMember()]
        [Column(Name = "DescrizioneContoAnalitico")]
        [StringLen(40)]
        public string DescrizioneContoAnalitico { get; set; }

        [DataMember()]
        [Column(Name = "DescrizioneConto")]
        [StringLen(255)]
        public string DescrizioneConto { get; set; }

        [DataMember()]
        [Column(Name = "DescrizioneRiga")]
        [StringLen(255)]
        public string DescrizioneRiga { get; set; }

        /// <summary>
        /// ImportoBudget is a separate amount that RigaValorizzata does not check, so a row with
        /// only ImportoBudget set still counts as empty there.
        /// </summary>
        [DataMember()]
        [Column(Name = "ImportoBudget")]
        public decimal ImportoBudget { get; set; }

        [DataMember()]
        [Column(Name = "DescrizioneSottoCdc")]
        [StringLen(40)]
        public string DescrizioneSottoCdc { get; set; }

        [DataMember()]
        [Column(Name = "CodTipoRettifica")]
        [StringLen(10)]
        public string CodTipoRettifica { get; set; }

        [DataMember()]
        [Column(Name = "DescrizioneTipoRettifica")]
        [StringLen(50)]
        public string DescrizioneTipoRettifica { get; set; }

        /// <summary>
        /// IdFornitore is a non-nullable int, so an unassigned supplier id reads as zero.
        /// </summary>
        [DataMember()]
        [Column(Name = "IdFornitore")]
        public int IdFornitore { get; set; }

        [DataMember()]
        [Column(Name = "RagioneSociale")]
        [StringLen(50)]
        public string RagioneSociale { get; set; }

        /// <summary>
        /// Each monthly amount follows the same order: compare with the stored value, raise
        /// changing, store, then raise changed, so listeners can read the old value before the
        /// switch.
        /// </summary>
        decimal mGennaio;
        [DataMember()]
        [Column(Name = "Gennaio")]
        public decimal Gennaio
        {
            get { return mGennaio; }
            set
            {
                // Decimal comparison ignores scale, so setting 0.00 on a month already at 0 counts
                // as no change and raises nothing.
                if (mGennaio != value)
                {
                    // The literal must match the property name, or listeners are told about a
                    // property that does not exist.
                    RaiseNotifyPropertyChanging("Gennaio");
                    mGennaio = value;
                    RaiseNotifyPropertyChanged("Gennaio");
                }
            }
        }

        decimal mFebbraio;
        [DataMember()]
        [Column(Name = "Febbraio")]
        public decimal Febbraio
        {
            get { return mFebbraio; }
            set
            {
                if (mFebbraio != value)
                {
                    RaiseNotifyPropertyChanging("Febbraio");
                    mFebbraio = value;
                    RaiseNotifyPropertyChanged("Febbraio");
                }
            }
        }

        decimal mMarzo;
        [DataMember()]
        [Column(Name = "Marzo")]
        public decimal Marzo
        {
            get { return mMarzo; }
            set
            {
                if (mMarzo != value)
                {
                    RaiseNotifyPropertyChanging("Marzo");
                    mMarzo = value;
                    RaiseNotifyPropertyChanged("Marzo");
                }
            }
        }

        decimal mAprile;
        [DataMember()]
        [Column(Name = "Aprile")]
        public decimal Aprile
        {
            get { return mAprile; }
            set
            {
                if (mAprile != value)
                {
                    RaiseNotifyPropertyChanging("Aprile");
                    mAprile = value;
                    RaiseNotifyPropertyChanged("Aprile");
                }
            }
        }

        decimal mMaggio;
        [DataMember()]
        [Column(Name = "Maggio")]
        public decimal Maggio
        {
            get { return mMaggio; }
            set
            {
                if (mMaggio != value)
                {
                    RaiseNotifyPropertyChanging("Maggio");
                    mMaggio = value;
                    RaiseNotifyPropertyChanged("Maggio");
                }
            }
        }

        decimal mGiugno;
        [DataMember()]
        [Column(Name = "Giugno")]
        public decimal Giugno
        {
            get { return mGiugno; }
            set
            {
                if (mGiugno != value)
                {
                    RaiseNotifyPropertyChanging("Giugno");
                    mGiugno = value;
                    RaiseNotifyPropertyChanged("Giugno");
                }
            }
        }

        decimal mLuglio;
        [DataMember()]
        [Column(Name = "Luglio")]
        public decimal Luglio
        {
            get { return mLuglio; }
            set
            {
                if (mLuglio != value)
                {
                    RaiseNotifyPropertyChanging("Luglio");
                    mLuglio = value;
                    RaiseNotifyPropertyChanged("Luglio");
                }
            }
        }

        decimal mAgosto;
        [DataMember()]
        [Column(Name = "Agosto")]
        public decimal Agosto
        {
            get { return mAgosto; }
            set
            {
                if (mAgosto != value)
                {
                    RaiseNotifyPropertyChanging("Agosto");
                    mAgosto = value;
                    RaiseNotifyPropertyChanged("Agosto");
                }
            }
        }

        decimal mSettembre;
        [DataMember()]
        [Column(Name = "Settembre")]
        public decimal Settembre
        {
            get { return mSettembre; }
            set
            {
                if (mSettembre != value)
                {
                    RaiseNotifyPropertyChanging("Settembre");
                    mSettembre = value;
                    RaiseNotifyPropertyChanged("Settembre");
                }
            }
        }

        decimal mOttobre;
        [DataMember()]
        [Column(Name = "Ottobre")]
        public decimal Ottobre
        {
            get { return mOttobre; }
            set
            {
                if (mOttobre != value)
                {
                    RaiseNotifyPropertyChanging("Ottobre");
                    mOttobre = value;
                    RaiseNotifyPropertyChanged("Ottobre");
                }
            }
        }

        decimal mNovembre;
        [DataMember()]
        [Column(Name = "Novembre")]
        public decimal Novembre
        {
            get { return mNovembre; }
            set
            {
                if (mNovembre != value)
                {
                    RaiseNotifyPropertyChanging("Novembre");
                    mNovembre = value;
                    RaiseNotifyPropertyChanged("Novembre");
                }
            }
        }

        decimal mDicembre;
        [DataMember()]
        [Column(Name = "Dicembre")]
        public decimal Dicembre
        {
            get { return mDicembre; }
            set
            {
                if (mDicembre != value)
                {
                    RaiseNotifyPropertyChanging("Dicembre");
                    mDicembre = value;
                    RaiseNotifyPropertyChanged("Dicembre");
                }
            }
        }

        /// <summary>
        /// Totale is stored, not computed: nothing here sums the months into it, so it can differ
        /// from their sum.
        /// </summary>
        decimal mTotale;
        [DataMember()]
        [Column(Name = "Totale")]
        public decimal Totale
        {
            get { return mTotale; }
            set
            {
                if (mTotale != value)
                {
                    RaiseNotifyPropertyChanging("Totale");
                    mTotale = value;
                    RaiseNotifyPropertyChanged("Totale");
                }
            }
        }

        /// <summary>
        /// Returns true as soon as Totale or any of the twelve months is non-zero, checking Totale
        /// first and stopping at the first hit. For example, all months at 0 with Totale 5 gives
        /// true, and all thirteen amounts at 0 or 0.00 gives false. Negative amounts count too, so
        /// a single month of -3 makes the row valued.
        /// </summary>
        public bool RigaValorizzata()
        {
            // Because Totale is independent of the months, a row whose months cancel out, say 100
            // and -100, with Totale 0 still returns true.
            return Totale != 0
                || Gennaio != 0
                || Febbraio != 0
                || Marzo != 0
                || Aprile != 0
                || Maggio != 0
                || Giugno != 0
                || Luglio != 0
                || Agosto != 0
                || Settembre != 0
                || Ottobre != 0
                || Novembre != 0
                || Dicembre != 0;
        }
    }
}
