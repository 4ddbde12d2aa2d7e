/*
 * Carries the parameters for a withholding-tax certification report: a year and period, a print
 * date, an optional registry id and a print layout. It is serialized as a data contract and
 * inherits from InvioMailBaseReportEntity. Every property setter follows the same
 * change-notification sequence. Attributes declare how each value reaches the report: some as
 * formulas, one as a record filter on COGScadenzeCh. The class adds no validation messages of its
 * own.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Percipienti
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CertificazioneRitenuteReportEntity : InvioMailBaseReportEntity
    {
        #region [ Members ]

        private short mPeriodo;
        private short mAnno;
        private DateTime mDataStampa;
        private int mIdAnagrafica;
        private TipoStampaRitenute mTipoStampa;
        private bool mAbilitaConservazioneSostitutiva;

        #endregion

        #region [ Properties ]

        /// <summary>
        /// Periodo da considerare
        /// </summary>
        [DataMember]
        public short Periodo
        {
            get { return mPeriodo; }
            set
            {
                // Equal values return early, so reassigning the current period raises no events.
                // Otherwise Changing fires while the old value is still readable and Changed fires
                // after the write, the order every setter in this file keeps.
                if (mPeriodo != value)
                {
                    RaiseNotifyPropertyChanging("Periodo");
                    mPeriodo = value;
                    RaiseNotifyPropertyChanged("Periodo");
                }
            }
        }

        /// <summary>
        /// Anno da considerare
        /// </summary>
        [DataMember]
        [Required]
        [NoTemplateAttribute]
        public short Anno
        {
            get { return mAnno; }
            set
            {
                if (mAnno != value)
                {
                    RaiseNotifyPropertyChanging("Anno");
                    mAnno = value;
                    RaiseNotifyPropertyChanged("Anno");
                }
            }
        }

        /// <summary>
        /// Defaults through DynamicDate to the application date and is passed in the Formulas
        /// group, unlike the year and period, which carry no DataParameter attribute.
        /// </summary>
        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        [DataParameter(Group = "Formulas")]
        public DateTime DataStampa
        {
            get { return mDataStampa; }
            set
            {
                if (mDataStampa != value)
                {
                    RaiseNotifyPropertyChanging("DataStampa");
                    mDataStampa = value;
                    RaiseNotifyPropertyChanged("DataStampa");
                }
            }
        }

        /// <summary>
        /// Declared as an Equal filter on COGScadenzeCh.IdAnagrafica with IgnoreIfDefault set, the
        /// default here being the unset value 0.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "IdAnagrafica", TableName = "COGScadenzeCh", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public override int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        /// Also passed as a formula; a fresh instance holds DettagliataPerPagamenti, the enum's
        /// first member and value 0.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Formulas")]
        public TipoStampaRitenute TipoStampa
        {
            get { return mTipoStampa; }
            set
            {
                if (mTipoStampa != value)
                {
                    RaiseNotifyPropertyChanging("TipoStampa");
                    mTipoStampa = value;
                    RaiseNotifyPropertyChanged("TipoStampa");
                }
            }
        }

        /// <summary>
        /// Plain flag with no DataParameter attribute, so it is only serialized as a data member
        /// and is not declared as a report parameter.
        /// </summary>
        [DataMember]
        public bool AbilitaConservazioneSostitutiva
        {
            get { return mAbilitaConservazioneSostitutiva; }
            set
            {
                if (mAbilitaConservazioneSostitutiva != value)
                {
                    RaiseNotifyPropertyChanging("AbilitaConservazioneSostitutiva");
                    mAbilitaConservazioneSostitutiva = value;
                    RaiseNotifyPropertyChanged("AbilitaConservazioneSostitutiva");
                }
            }
        }

        #endregion

        #region [ Methods ]

        /// <summary>
        /// Adds no messages, so the Required attribute on Anno is the only constraint declared in
        /// this class.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        #endregion

    }

    #region [ Enums ]

    public enum TipoStampaRitenute
    {
        DettagliataPerPagamenti,
        RaggruppataPerParcella,
        AccorpataPerCausalePercipiente,
        AccorpataPerTotali,
    }

    /// <summary>
    /// Three kinds of certification; Ordinaria comes first and so has value 0, the default for a
    /// field of this type.
    /// </summary>
    public enum TipoCertificazioneRitenute
    {
        Ordinaria,
        Sintetica,
        CertificazioneUnica
    }

    #endregion

}
