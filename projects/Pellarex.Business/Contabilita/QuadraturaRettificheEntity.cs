/*
 * Holds the selection criteria for a report: a required registration date range, an optional
 * account code range, a prima nota type and the SoloRegistrazioniSquadrate flag. The DynamicDate
 * attributes name defaults for the dates, FirstDayOfYear for the start and AppDate for the end.
 * The constructor sets the prima nota type to Contabile. Each setter raises changing and changed
 * notifications only when the value differs. Validation adds nothing beyond the base class.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    [DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public class QuadraturaRettificheEntity : Common.InvioMailBaseReportEntity
    {
        /// <summary>
        /// A DateTime field starts at DateTime.MinValue; the DynamicDate attribute names
        /// FirstDayOfYear as the intended default.
        /// </summary>
        private DateTime mDataRegistrazioneDa;
        [DataParameter(Group = "LocationParameters"),
         Required]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfYear)]
        [DataMember()]
        public DateTime DataRegistrazioneDa
        {
            get { return mDataRegistrazioneDa; }
            set
            {
                if (mDataRegistrazioneDa != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazioneDa");
                    mDataRegistrazioneDa = value;
                    RaiseNotifyPropertyChanged("DataRegistrazioneDa");
                }
            }
        }

        /// <summary>
        /// The end of the range names AppDate as its default. Nothing in this class checks that it
        /// is not before DataRegistrazioneDa.
        /// </summary>
        private DateTime mDataRegistrazioneA;
        [DataParameter(Group = "LocationParameters"),
         Required]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        [DataMember()]
        public DateTime DataRegistrazioneA
        {
            get { return mDataRegistrazioneA; }
            set
            {
                if (mDataRegistrazioneA != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazioneA");
                    mDataRegistrazioneA = value;
                    RaiseNotifyPropertyChanged("DataRegistrazioneA");
                }
            }
        }

        /// <summary>
        /// The account code bounds carry no Required attribute and may be left null; their order is
        /// not checked here.
        /// </summary>
        private String mCodContoDa;
        [DataParameter(Group = "LocationParameters")]
        [DataMember()]
        public String CodContoDa
        {
            get { return mCodContoDa; }
            set
            {
                if (mCodContoDa != value)
                {
                    RaiseNotifyPropertyChanging("CodContoDa");
                    mCodContoDa = value;
                    RaiseNotifyPropertyChanged("CodContoDa");
                }
            }
        }

        private String mCodContoA;
        [DataParameter(Group = "LocationParameters")]
        [DataMember()]
        public String CodContoA
        {
            get { return mCodContoA; }
            set
            {
                if (mCodContoA != value)
                {
                    RaiseNotifyPropertyChanging("CodContoA");
                    mCodContoA = value;
                    RaiseNotifyPropertyChanged("CodContoA");
                }
            }
        }

        /// <summary>
        /// Set to Contabile by the constructor.
        /// </summary>
        private TipoPrimaNotaContabileDoc mTipoPrimaNota;

        [DataParameter(Group = "LocationParameters")]
        [DataMember()]
        public TipoPrimaNotaContabileDoc TipoPrimaNota
        {
            get { return mTipoPrimaNota; }
            set
            {
                if (mTipoPrimaNota != value)
                {
                    RaiseNotifyPropertyChanging("TipoPrimaNota");
                    mTipoPrimaNota = value;
                    RaiseNotifyPropertyChanged("TipoPrimaNota");
                }
            }
        }

        private Boolean mSoloRegistrazioniSquadrate;
        /// <summary>
        /// Unlike the other parameters, this one has an explicit Name and IgnoreIfDefault, and
        /// false is its default value.
        /// </summary>
        [DataParameter(Group = "Formulas", Name = "SoloRegistrazioniSquadrate", IgnoreIfDefault = true)]
        [DataMember()]
        public Boolean SoloRegistrazioniSquadrate
        {
            get { return mSoloRegistrazioniSquadrate; }
            set
            {
                if (mSoloRegistrazioniSquadrate != value)
                {
                    RaiseNotifyPropertyChanging("SoloRegistrazioniSquadrate");
                    mSoloRegistrazioniSquadrate = value;
                    RaiseNotifyPropertyChanged("SoloRegistrazioniSquadrate");
                }
            }
        }

        /// <summary>
        /// Assigns through the property setter, so changing and changed notifications fire during
        /// construction whenever Contabile differs from the enum's zero value.
        /// </summary>
        public QuadraturaRettificheEntity()
            : base()
        {
            TipoPrimaNota = TipoPrimaNotaContabileDoc.Contabile;
        }

        /// <summary>
        /// Only defers to the base implementation.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
        }
    }
}
