/*
 * Carries the inputs and the result of an action view: a range of account codes, a display option
 * number, two Boolean flags and a temp table of importable accounts. The range bounds carry
 * DataParameter attributes in the Refresh group and the two flags in the Save group, each with an
 * @-prefixed name, so code reading those attributes can bind them as parameters of the matching
 * operation. The other members carry none. Setters follow one pattern: only a different value
 * raises changing, gets stored, then raises changed.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Analitica
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class ImportazioneContiAnaliticiEntity : AbstractActionViewEntity
    {

        public ImportazioneContiAnaliticiEntity()
        {

        }

        #region Public Property

        [DataMember]
        [DataParameter(Group = "Refresh", Name = "@DalContoContabile")]
        public String DalContoContabile
        {
            get { return mDalContoContabile; }
            set
            {
                if (mDalContoContabile != value)
                {
                    RaiseNotifyPropertyChanging("DalContoContabile");
                    mDalContoContabile = value;
                    RaiseNotifyPropertyChanged("DalContoContabile");
                }
            }
        }

        /// <summary>
        /// Upper bound, paired with DalContoContabile under the same group.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh", Name = "@AlContoContabile")]
        public String AlContoContabile
        {
            get { return mAlContoContabile; }
            set
            {
                if (mAlContoContabile != value)
                {
                    RaiseNotifyPropertyChanging("AlContoContabile");
                    mAlContoContabile = value;
                    RaiseNotifyPropertyChanged("AlContoContabile");
                }
            }
        }

        /// <summary>
        /// Has no DataParameter attribute, so it belongs to neither group; what each number selects
        /// is decided by the code that reads it.
        /// </summary>
        [DataMember]
        public Int32 OpzioniDiVisualizzazione
        {
            get { return mOpzioniDiVisualizzazione; }
            set
            {
                if (mOpzioniDiVisualizzazione != value)
                {
                    RaiseNotifyPropertyChanging("OpzioniDiVisualizzazione");
                    mOpzioniDiVisualizzazione = value;
                    RaiseNotifyPropertyChanged("OpzioniDiVisualizzazione");
                }
            }
        }


        [DataMember]
        [DataParameter(Group = "Save", Name = "@MovAnaCdc")]
        public Boolean MovAnaCdc
        {
            get { return mMovAnaCdc; }
            set
            {
                if (mMovAnaCdc != value)
                {
                    RaiseNotifyPropertyChanging("MovAnaCdc");
                    mMovAnaCdc = value;
                    RaiseNotifyPropertyChanged("MovAnaCdc");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Save", Name = "@MovAnaCom")]
        public Boolean MovAnaCom
        {
            get { return mMovAnaCom; }
            set
            {
                if (mMovAnaCom != value)
                {
                    RaiseNotifyPropertyChanging("MovAnaCom");
                    mMovAnaCom = value;
                    RaiseNotifyPropertyChanged("MovAnaCom");
                }
            }
        }

        /// <summary>
        /// Only assigning a different table raises notifications; filling or changing the current
        /// table does not go through this setter.
        /// </summary>
        [DataMember]
        public TempTable ContiContabiliImportabili
        {
            get { return mContiContabiliImportabili; }
            set
            {
                if (mContiContabiliImportabili != value)
                {
                    RaiseNotifyPropertyChanging("ContiContabiliImportabili");
                    mContiContabiliImportabili = value;
                    RaiseNotifyPropertyChanged("ContiContabiliImportabili");
                }
            }
        }

        // Flag per verifica in update piano dei conti per report di errore
        [DataMember]
        public Boolean PianoDeiContiAnaliticoContenuto { get; set; }

        #endregion

        #region Validation
        /// <summary>
        /// Defers wholly to the base validation, so an empty or reversed account range is not
        /// reported from this class.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);

        }
        #endregion

        #region Private Variables

        /// <summary>
        /// Defaults before any assignment: both bounds null, the option 0, both flags false, the
        /// table null.
        /// </summary>
        private String mDalContoContabile;
        private String mAlContoContabile;
        private Int32 mOpzioniDiVisualizzazione;
        private Boolean mMovAnaCdc;
        private Boolean mMovAnaCom;
        private TempTable mContiContabiliImportabili;

        #endregion
    }
}
