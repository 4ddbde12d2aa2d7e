/*
 * Holds the filters for a report of documents excluded from the margin scheme: year, period,
 * quarterly flag, period bounds and VAT section. Each value sits behind a property whose setter
 * raises change notifications only when the value really changes. OnIsValid applies the one rule
 * here, checking the VAT section against the all-sections flag. None of the period fields is
 * validated or compared, so a PeriodoDa greater than PeriodoA passes.
 */
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Filters for the list of documents excluded from the margin scheme. Validation requires a VAT
    /// section unless all sections are selected.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class ElencoDocumentiMargineEsclusiEntity : InvioMailBaseReportEntity
    {
	    /// <summary>
	    /// Anno, Periodo and PeriodoTabellato are short, so assigning an int to them needs an
	    /// explicit cast.
	    /// </summary>
	    private short mAnno;
	    private short mPeriodo;
        private short mPeriodoTabellato;
	    private bool mTrimestrale;
	    /// <summary>
	    /// PeriodoDa and PeriodoA are int, unlike the short period fields above. Nothing in this
	    /// class relates them to Periodo or Trimestrale.
	    /// </summary>
	    private int mPeriodoDa;
	    private int mPeriodoA;
	    private string mSezionaleIva;
	    private bool mTuttiSezionali;

        [DataMember]
        public short Anno
        {
            get { return mAnno; }
            set
            {
                // The Changing notification is raised before the field is written and Changed
                // after it, so a Changing handler still reads the old value. Every setter in this
                // class keeps the same order.
                if (mAnno != value)
                {
                    RaiseNotifyPropertyChanging("Anno");
                    mAnno = value;
                    RaiseNotifyPropertyChanged("Anno");
                }
            }
        }

        [DataMember]
        public short Periodo
        {
            get { return mPeriodo; }
            set
            {
                if (mPeriodo != value)
                {
                    RaiseNotifyPropertyChanging("Periodo");
                    mPeriodo = value;
                    RaiseNotifyPropertyChanged("Periodo");
                }
            }
        }

        /// <summary>
        /// PeriodoTabellato is the only property here marked with Column and Required.
        /// </summary>
        [Column(Name = "PeriodoTabellato")]
        [DataMember]
        [Required]
        public short PeriodoTabellato
        {
            get { return mPeriodoTabellato; }
            set
            {
                if (mPeriodoTabellato != value)
                {
                    RaiseNotifyPropertyChanging("PeriodoTabellato");
                    mPeriodoTabellato = value;
                    RaiseNotifyPropertyChanged("PeriodoTabellato");
                }
            }
        }

        [DataMember]
        public bool Trimestrale
        {
            get { return mTrimestrale; }
            set
            {
                if (mTrimestrale != value)
                {
                    RaiseNotifyPropertyChanging("Trimestrale");
                    mTrimestrale = value;
                    RaiseNotifyPropertyChanged("Trimestrale");
                }
            }
        }

        [DataMember]
        public int PeriodoDa
        {
            get { return mPeriodoDa; }
            set
            {
                if (mPeriodoDa != value)
                {
                    RaiseNotifyPropertyChanging("PeriodoDa");
                    mPeriodoDa = value;
                    RaiseNotifyPropertyChanged("PeriodoDa");
                }
            }
        }

        [DataMember]
        public int PeriodoA
        {
            get { return mPeriodoA; }
            set
            {
                if (mPeriodoA != value)
                {
                    RaiseNotifyPropertyChanging("PeriodoA");
                    mPeriodoA = value;
                    RaiseNotifyPropertyChanged("PeriodoA");
                }
            }
        }

	    [DataMember]
	    public string SezionaleIva
		{
			get { return mSezionaleIva; }
			set 
			{
	            // String != compares contents. Assigning an equal string from another instance
	            // raises nothing, but switching between null and an empty string raises both
	            // notifications.
	            if (mSezionaleIva != value)
		        {
		            RaiseNotifyPropertyChanging("SezionaleIva");
		            mSezionaleIva = value;
		            RaiseNotifyPropertyChanged("SezionaleIva");
		        }
			}
		}

	    /// <summary>
	    /// When true, SezionaleIva is not required and validation ignores it.
	    /// </summary>
	    [DataMember]
	    public bool TuttiSezionali
		{
			get { return mTuttiSezionali; }
			set 
			{
	            if (mTuttiSezionali != value)
		        {
		            RaiseNotifyPropertyChanging("TuttiSezionali");
		            mTuttiSezionali = value;
		            RaiseNotifyPropertyChanged("TuttiSezionali");
		        }
			}
		}

	    protected override void OnIsValid(MessageList messageList)
	    {
	        // Blank or whitespace-only SezionaleIva counts as missing, the same as null. The
	        // message is added only when TuttiSezionali is false.
	        if (!TuttiSezionali && string.IsNullOrWhiteSpace(SezionaleIva))
	        {
                // nameof ties the message to the SezionaleIva property name and stays correct if
                // the property is renamed. Example: TuttiSezionali false with SezionaleIva "  "
                // adds this message, while TuttiSezionali true with a null section adds nothing.
                messageList.Add(new MessageItem("Sezionale Iva è un valore richiesto", -1, nameof(SezionaleIva)));
	        }

	    }

    }
}
