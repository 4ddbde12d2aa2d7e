/*
 * Holds report parameters for a competence-period check over an exercise code and an account
 * range. Four flags choose which kinds of processing run: RateiAttiviPosticipiRicavi,
 * RateiPassiviPosticipiCosti, RiscontiAttiviAnticipiCosti and RiscontiPassiviAnticipiRicavi.
 * Validation warns when none of them is set, and SetTipoStampaPeriodoCompetenza derives the print
 * type from the flags that are on. That print type is not recomputed when a flag changes, so the
 * method has to be called once the flags are final. The notifying properties raise changing and
 * changed events only on a real change, while the last three properties are plain auto-properties.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class SpuntaPeriodoCompetenzaEntity:InvioMailBaseReportEntity
    {
       

        #region Ctor

        public SpuntaPeriodoCompetenzaEntity() : base()
        {

        }
        #endregion Ctor

        #region Properties
        private short mCodEsercizio;
        /// <summary>
        /// CodEsercizio is a short marked Required; an unset value is its default of 0.
        /// </summary>
        [DataMember]
        [Required]
        [DataParameter(Group ="LocationParameters")]
        public short CodEsercizio
        {
            get { return mCodEsercizio; }
            set
            {
                // Compares before writing, so reassigning the same exercise code raises no events.
                if (mCodEsercizio!=value)
                {
                    RaiseNotifyPropertyChanging("CodEsercizio");
                    mCodEsercizio=value;
                    RaiseNotifyPropertyChanged("CodEsercizio");
                }
            }
        }

        private string mDescrizioneConto;
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public string DescrizioneConto
        {
            get { return mDescrizioneConto; }
            set
            {
                if (mDescrizioneConto != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneConto");
                    mDescrizioneConto = value;
                    RaiseNotifyPropertyChanged("DescrizioneConto");
                }
            }
        }

        private string mCodContoDa;
        /// <summary>
        /// CodContoDa and CodContoA are free strings with no length limit or ordering check in this
        /// class.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public string CodContoDa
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

        private string mCodContoA;
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public string CodContoA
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

        private bool mRateiAttiviPosticipiRicavi;
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public bool RateiAttiviPosticipiRicavi
        {
            get { return mRateiAttiviPosticipiRicavi; }
            set
            {
                if (mRateiAttiviPosticipiRicavi != value)
                {
                    RaiseNotifyPropertyChanging("RateiAttiviPosticipiRicavi");
                    mRateiAttiviPosticipiRicavi = value;
                    RaiseNotifyPropertyChanged("RateiAttiviPosticipiRicavi");
                }
            }
        }

        private bool mRateiPassiviPosticipiCosti;
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public bool RateiPassiviPosticipiCosti
        {
            get { return mRateiPassiviPosticipiCosti; }
            set
            {
                if (mRateiPassiviPosticipiCosti != value)
                {
                    RaiseNotifyPropertyChanging("RateiPassiviPosticipiCosti");
                    mRateiPassiviPosticipiCosti = value;
                    RaiseNotifyPropertyChanged("RateiPassiviPosticipiCosti");
                }
            }
        }

        private bool mRiscontiAttiviAnticipiCosti;
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public bool RiscontiAttiviAnticipiCosti
        {
            get { return mRiscontiAttiviAnticipiCosti; }
            set
            {
                if (mRiscontiAttiviAnticipiCosti != value)
                {
                    RaiseNotifyPropertyChanging("RiscontiAttiviAnticipiCosti");
                    mRiscontiAttiviAnticipiCosti = value;
                    RaiseNotifyPropertyChanged("RiscontiAttiviAnticipiCosti");
                }
            }
        }

        private bool mRiscontiPassiviAnticipiRicavi;
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public bool RiscontiPassiviAnticipiRicavi
        {
            get { return mRiscontiPassiviAnticipiRicavi; }
            set
            {
                if (mRiscontiPassiviAnticipiRicavi != value)
                {
                    RaiseNotifyPropertyChanging("RiscontiPassiviAnticipiRicavi");
                    mRiscontiPassiviAnticipiRicavi = value;
                    RaiseNotifyPropertyChanged("RiscontiPassiviAnticipiRicavi");
                }
            }
        }

        /// <summary>
        /// Plain auto-properties from here on: assigning them raises no notification.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public string GeneraRateiRiscontiAnticipiPosticipiTableName { get; set; }

        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public bool IsStampaRateiRisconti { get;set; }

        /// <summary>
        /// Set by SetTipoStampaPeriodoCompetenza below, or directly by a caller.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public TipoStampaPeriodoCompetenza TipoStampaPeriodoCompetenza { get; set; }
        #endregion Properties

        #region Metodi

        /// <summary>
        /// Runs after the base validation. When all four flags are false it adds a warning, not an
        /// error, with code -1; if any one flag is true it adds nothing.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);

            if (!RateiAttiviPosticipiRicavi && !RateiPassiviPosticipiCosti && !RiscontiAttiviAnticipiCosti && !RiscontiPassiviAnticipiRicavi)
            {
                messageList.Add(new MessageItem( "Scegliere almeno una tipologia di elaborazione", -1, MessageType.Warning));
            }
        }

        /// <summary>
        /// Groups the flags into a Risconti/Anticipi pair and a Ratei/Posticipi pair, then picks
        /// the print type from which groups have at least one flag set.
        /// </summary>
        public void SetTipoStampaPeriodoCompetenza()
        {
            bool risAnt = RiscontiAttiviAnticipiCosti || RiscontiPassiviAnticipiRicavi;
            bool ratPos = RateiAttiviPosticipiRicavi || RateiPassiviPosticipiCosti;

            // Example: only RiscontiAttiviAnticipiCosti true gives risAnt true and ratPos false,
            // so the result is Risconti_Anticipi. Only RateiPassiviPosticipiCosti true gives
            // Ratei_Posticipi.
            if (risAnt && !ratPos )
            {
                TipoStampaPeriodoCompetenza = TipoStampaPeriodoCompetenza.Risconti_Anticipi;
            }

            else if (!risAnt & ratPos)
            {
                TipoStampaPeriodoCompetenza = TipoStampaPeriodoCompetenza.Ratei_Posticipi;
            }

            else
            {
                // Reached when both groups are on, and also when all four flags are off; both
                // cases yield RateiRisconti_AnticipiPosticipi.
                TipoStampaPeriodoCompetenza = TipoStampaPeriodoCompetenza.RateiRisconti_AnticipiPosticipi;
            }
        }


        #endregion Metodi

    }
}
