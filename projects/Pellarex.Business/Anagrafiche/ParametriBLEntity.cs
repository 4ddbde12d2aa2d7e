using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    ///  Entity ParametriBL<br/>
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class ParametriBLEntity : AbstractCardEntity
    {
        /// <summary>
        /// DataContractSerializer does not run constructors when deserializing. Any setup placed
        /// here would apply only to records created in code, not to received ones.
        /// </summary>
        public ParametriBLEntity()
        {

        }

        /// <summary>
        /// Anno della tabella ParametriBL
        /// </summary>
        private short mAnno;
        /// <summary>
        /// Get e Set di Anno
        /// </summary>
		[DataMember]
        [Required(Title = "Anno")]
		[Column(Name = "Anno")]
		public short Anno
        {
            get
            {
				return mAnno;
            }
            set
            {
				// Anno is a short, so values from -32768 to 32767 fit. It starts at 0 until set,
				// and setting 0 then reports nothing.
				if(mAnno != value)
				{
                    // Raised before the year is written, so changing handlers read the previous
                    // year.
                    RaiseNotifyPropertyChanging("Anno");
					mAnno = value;
                    RaiseNotifyPropertyChanged("Anno");
				}
            }
        }

        /// <summary>
        /// SogliaMinima della tabella ParametriBL
        /// </summary>
        private decimal mSogliaMinima;
        /// <summary>
        /// Get e Set di SogliaMinima
        /// </summary>
        [DataMember]
        [Column(Name = "SogliaMinima")]
        public decimal SogliaMinima
        {
            get
            {
                return mSogliaMinima;
            }
            set
            {
                // Decimal comparison ignores scale, so 10.0 over 10.00 counts as equal. The stored
                // scale stays and no change is reported.
                if (mSogliaMinima != value)
                {
                    RaiseNotifyPropertyChanging("SogliaMinima");
                    mSogliaMinima = value;
                    RaiseNotifyPropertyChanged("SogliaMinima");
                }
            }
        }

        /// <summary>
        /// Periodicita mensilità Gennaio di ParametriBL
        /// </summary>
        private TipoPeriodicitaBlackList mPeriodoGennaio;
        /// <summary>
        /// Get e Set di Periodicita mensilità
        /// </summary>
		[DataMember]
		[Column(Name = "Periodo01")]
		public TipoPeriodicitaBlackList PeriodoGennaio
        {
            get
            {
				return mPeriodoGennaio;
            }
            set
            {
				// Enum comparison is on the underlying value. A value cast from an int that names
				// no member still counts as a change and is stored.
				if(mPeriodoGennaio != value)
				{
                    // The notice uses the property name PeriodoGennaio, not the column name
                    // Periodo01. Listeners bound by name must use the former.
                    RaiseNotifyPropertyChanging("PeriodoGennaio");
					mPeriodoGennaio = value;
                    RaiseNotifyPropertyChanged("PeriodoGennaio");
				}
            }
        }

        /// <summary>
        /// Periodicita mensilità Febbraio di ParametriBL
        /// </summary>
        private TipoPeriodicitaBlackList mPeriodoFebbraio;
        /// <summary>
        /// Get e Set di Periodicita mensilità
        /// </summary>
		[DataMember]
		[Column(Name = "Periodo02")]
		public TipoPeriodicitaBlackList PeriodoFebbraio
        {
            get
            {
				return mPeriodoFebbraio;
            }
            set
            {
				// Each month has its own field and its own notification name, so changing one
				// month never reports the others.
				if(mPeriodoFebbraio != value)
				{
                    RaiseNotifyPropertyChanging("PeriodoFebbraio");
					// Written between the two notices, as in every setter here, so changed
					// handlers see the new period.
					mPeriodoFebbraio = value;
                    RaiseNotifyPropertyChanged("PeriodoFebbraio");
				}
            }
        }

        /// <summary>
        /// Periodicita mensilità Marzo di ParametriBL
        /// </summary>
        private TipoPeriodicitaBlackList mPeriodoMarzo;
        /// <summary>
        /// Get e Set di Periodicita mensilità
        /// </summary>
		[DataMember]
		[Column(Name = "Periodo03")]
		public TipoPeriodicitaBlackList PeriodoMarzo
        {
            get
            {
				return mPeriodoMarzo;
            }
            set
            {
				// A new record starts every month at the enum value 0, so assigning that value
				// first reports nothing.
				if(mPeriodoMarzo != value)
				{
                    // The property name goes here, while the mapping uses column Periodo03. The
                    // two must not be swapped.
                    RaiseNotifyPropertyChanging("PeriodoMarzo");
					mPeriodoMarzo = value;
                    RaiseNotifyPropertyChanged("PeriodoMarzo");
				}
            }
        }

        /// <summary>
        /// Periodicita mensilità Aprile di ParametriBL
        /// </summary>
        private TipoPeriodicitaBlackList mPeriodoAprile;
        /// <summary>
        /// Get e Set di Periodicita mensilità
        /// </summary>
		[DataMember]
		[Column(Name = "Periodo04")]
		public TipoPeriodicitaBlackList PeriodoAprile
        {
            get
            {
				return mPeriodoAprile;
            }
            set
            {
				if(mPeriodoAprile != value)
				{
                    RaiseNotifyPropertyChanging("PeriodoAprile");
					mPeriodoAprile = value;
                    RaiseNotifyPropertyChanged("PeriodoAprile");
				}
            }
        }

        /// <summary>
        /// Periodicita mensilità Maggio di ParametriBL
        /// </summary>
        private TipoPeriodicitaBlackList mPeriodoMaggio;
        /// <summary>
        /// Get e Set di Periodicita mensilità
        /// </summary>
		[DataMember]
		[Column(Name = "Periodo05")]
		public TipoPeriodicitaBlackList PeriodoMaggio
        {
            get
            {
				return mPeriodoMaggio;
            }
            set
            {
				// Deserialization calls this setter, so a received period other than 0 is reported
				// as a change on the new object.
				if(mPeriodoMaggio != value)
				{
                    RaiseNotifyPropertyChanging("PeriodoMaggio");
					mPeriodoMaggio = value;
                    RaiseNotifyPropertyChanged("PeriodoMaggio");
				}
            }
        }

        /// <summary>
        /// Periodicita mensilità Giugno di ParametriBL
        /// </summary>
        private TipoPeriodicitaBlackList mPeriodoGiugno;
        /// <summary>
        /// Get e Set di Periodicita mensilità
        /// </summary>
		[DataMember]
		[Column(Name = "Periodo06")]
		public TipoPeriodicitaBlackList PeriodoGiugno
        {
            get
            {
				return mPeriodoGiugno;
            }
            set
            {
				if(mPeriodoGiugno != value)
				{
                    // Months map to columns by number, Giugno to Periodo06. The column attribute
                    // sets that mapping, not the order of the properties.
                    RaiseNotifyPropertyChanging("PeriodoGiugno");
					mPeriodoGiugno = value;
                    RaiseNotifyPropertyChanged("PeriodoGiugno");
				}
            }
        }

        /// <summary>
        /// Periodicita mensilità Luglio di ParametriBL
        /// </summary>
        private TipoPeriodicitaBlackList mPeriodoLuglio;
        /// <summary>
        /// Get e Set di Periodicita mensilità
        /// </summary>
		[DataMember]
		[Column(Name = "Periodo07")]
		public TipoPeriodicitaBlackList PeriodoLuglio
        {
            get
            {
				return mPeriodoLuglio;
            }
            set
            {
				if(mPeriodoLuglio != value)
				{
                    RaiseNotifyPropertyChanging("PeriodoLuglio");
					mPeriodoLuglio = value;
                    RaiseNotifyPropertyChanged("PeriodoLuglio");
				}
            }
        }

        /// <summary>
        /// Periodicita mensilità Agosto di ParametriBL
        /// </summary>
        private TipoPeriodicitaBlackList mPeriodoAgosto;
        /// <summary>
        /// Get e Set di Periodicita mensilità
        /// </summary>
		[DataMember]
		[Column(Name = "Periodo08")]
		public TipoPeriodicitaBlackList PeriodoAgosto
        {
            get
            {
				return mPeriodoAgosto;
            }
            set
            {
				// Only a differing value for August gets through, so repeating it raises nothing.
				if(mPeriodoAgosto != value)
				{
                    RaiseNotifyPropertyChanging("PeriodoAgosto");
					mPeriodoAgosto = value;
                    RaiseNotifyPropertyChanged("PeriodoAgosto");
				}
            }
        }

        /// <summary>
        /// Periodicita mensilità Settembre di ParametriBL
        /// </summary>
        private TipoPeriodicitaBlackList mPeriodoSettembre;
        /// <summary>
        /// Get e Set di Periodicita mensilità
        /// </summary>
		[DataMember]
		[Column(Name = "Periodo09")]
		public TipoPeriodicitaBlackList PeriodoSettembre
        {
            get
            {
				return mPeriodoSettembre;
            }
            set
            {
				if(mPeriodoSettembre != value)
				{
                    RaiseNotifyPropertyChanging("PeriodoSettembre");
					mPeriodoSettembre = value;
                    RaiseNotifyPropertyChanged("PeriodoSettembre");
				}
            }
        }

        /// <summary>
        /// Periodicita mensilità Ottobre di ParametriBL
        /// </summary>
        private TipoPeriodicitaBlackList mPeriodoOttobre;
        /// <summary>
        /// Get e Set di Periodicita mensilità
        /// </summary>
		[DataMember]
		[Column(Name = "Periodo10")]
		public TipoPeriodicitaBlackList PeriodoOttobre
        {
            get
            {
				return mPeriodoOttobre;
            }
            set
            {
				if(mPeriodoOttobre != value)
				{
                    // As elsewhere, assigning the same October period again reports no change.
                    RaiseNotifyPropertyChanging("PeriodoOttobre");
					mPeriodoOttobre = value;
                    RaiseNotifyPropertyChanged("PeriodoOttobre");
				}
            }
        }

        /// <summary>
        /// Periodicita mensilità Novembre di ParametriBL
        /// </summary>
        private TipoPeriodicitaBlackList mPeriodoNovembre;
        /// <summary>
        /// Get e Set di Periodicita mensilità
        /// </summary>
		[DataMember]
		[Column(Name = "Periodo11")]
		public TipoPeriodicitaBlackList PeriodoNovembre
        {
            get
            {
				return mPeriodoNovembre;
            }
            set
            {
				if(mPeriodoNovembre != value)
				{
                    RaiseNotifyPropertyChanging("PeriodoNovembre");
					mPeriodoNovembre = value;
                    RaiseNotifyPropertyChanged("PeriodoNovembre");
				}
            }
        }

        /// <summary>
        /// Periodicita mensilità Dicembre di ParametriBL
        /// </summary>
        private TipoPeriodicitaBlackList mPeriodoDicembre;
        /// <summary>
        /// Get e Set di Periodicita mensilità
        /// </summary>
		[DataMember]
		[Column(Name = "Periodo12")]
		public TipoPeriodicitaBlackList PeriodoDicembre
        {
            get
            {
				return mPeriodoDicembre;
            }
            set
            {
				// December, column Periodo12, closes the twelve. Equal values return before either
				// notice.
				if(mPeriodoDicembre != value)
				{
                    RaiseNotifyPropertyChanging("PeriodoDicembre");
					mPeriodoDicembre = value;
                    RaiseNotifyPropertyChanged("PeriodoDicembre");
				}
            }
        }

        /// <summary>
        /// Controllo sui campi da digitare obbligatoriamente
        /// </summary>
        /// <param name="messageList"></param>
        protected override void OnIsValid(MessageList messageList)
        {
        }
    }
}
