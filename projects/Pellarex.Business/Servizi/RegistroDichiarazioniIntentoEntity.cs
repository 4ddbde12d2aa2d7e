/*
 * Report parameter entity that selects STDDichiarazioniIntento rows. Anno and TipoAnagrafica carry
 * Equal conditions, and DataRegistrazioneDa and DataRegistrazioneA bound the DataDichiarazione
 * column with GreatEqual and LessEqual, all in the RecordSelections group with IgnoreIfDefault
 * set. StampaDefinitiva is a plain DataMember flag with no selection attribute. Setters notify
 * around the store only when the value changes. OnIsValid calls the base and then requires both
 * Anno and TipoAnagrafica, adding one error for each that is missing.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Servizi
{
    /// <summary>
    /// Class entity RegistroDichiarazioniIntentoEntity.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RegistroDichiarazioniIntentoEntity : InvioMailBaseReportEntity
    {
        /// <summary>
        /// Anno is an Int16 that defaults to zero, which OnIsValid treats as not set.
        /// </summary>
        private Int16 mAnno;
        private TipoAnagrafica mTipoAnagrafica;
        /// <summary>
        /// The date bounds default to DateTime.MinValue. Their DynamicDate attributes use
        /// DynamicDateValues.None, unlike the year-based defaults in
        /// ProgressivoUtilizzoDichIntentoEntity.
        /// </summary>
        private DateTime mDataRegistrazioneDa;
        private DateTime mDataRegistrazioneA;
        /// <summary>
        /// Defaults to false and has no selection or input-mapping attribute.
        /// </summary>
        private bool mStampaDefinitiva;

        /// <summary>
        /// Anno.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", TableName = "STDDichiarazioniIntento", FieldName = nameof(DBSTDDichiarazioniIntento.Anno), Operator = Operator.Equal, IgnoreIfDefault = true)]
        [MapInputProperty(SourcePropertyName = "Anno")]
        public Int16 Anno
        {
            get { return mAnno; }
            set
            {
                // Int16 comparison: assigning 2024 over 2024 raises nothing.
                if (mAnno != value)
                {
                    RaiseNotifyPropertyChanging("Anno");
                    mAnno = value;
                    RaiseNotifyPropertyChanged("Anno");
                }
            }
        }

        /// <summary>
        /// TipoAnagrafica.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", TableName = "STDDichiarazioniIntento", FieldName = nameof(DBSTDDichiarazioniIntento.TipoAnagrafica), Operator = Operator.Equal, IgnoreIfDefault = true)]
        public TipoAnagrafica TipoAnagrafica
        {
            get { return mTipoAnagrafica; }
            set
            {
                if (mTipoAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("TipoAnagrafica");
                    mTipoAnagrafica = value;
                    RaiseNotifyPropertyChanged("TipoAnagrafica");
                }
            }
        }

        /// <summary>
        /// DataRegistrazioneDa.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", TableName = "STDDichiarazioniIntento", FieldName = nameof(DBSTDDichiarazioniIntento.DataDichiarazione), Operator = Operator.GreatEqual, IgnoreIfDefault = true)]
        [DynamicDate(DefaultValue = DynamicDateValues.None)]
        public DateTime DataRegistrazioneDa
        {
            get { return mDataRegistrazioneDa; }
            set
            {
                // DateTime != ignores Kind and compares ticks, so only a different instant
                // triggers the events.
                if (mDataRegistrazioneDa != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazioneDa");
                    mDataRegistrazioneDa = value;
                    RaiseNotifyPropertyChanged("DataRegistrazioneDa");
                }
            }
        }

        /// <summary>
        /// DataRegistrazioneA.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", TableName = "STDDichiarazioniIntento", FieldName = nameof(DBSTDDichiarazioniIntento.DataDichiarazione), Operator = Operator.LessEqual, IgnoreIfDefault = true)]
        [DynamicDate(DefaultValue = DynamicDateValues.None)]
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
        /// StampaDefinitiva.
        /// </summary>
        [DataMember]
        public bool StampaDefinitiva
        {
            get { return mStampaDefinitiva; }
            set
            {
                if (mStampaDefinitiva != value)
                {
                    RaiseNotifyPropertyChanging("StampaDefinitiva");
                    mStampaDefinitiva = value;
                    RaiseNotifyPropertyChanged("StampaDefinitiva");
                }
            }
        }

        /// <summary>
        /// OnIsValid.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
            // Only zero is rejected here; any other Int16 passes this check.
            if (Anno == 0)
            {
                // Errors accumulate without returning early. An entity with Anno 0 and
                // TipoAnagrafica Nessuno therefore gets two messages in one pass.
                messageList.Add(new MessageItem("Impostare l'anno", -1, nameof(Anno), MessageType.Error));
            }
            // This check runs whatever the Anno result, and it rejects only the Nessuno member.
            if (TipoAnagrafica == TipoAnagrafica.Nessuno)
            {
                messageList.Add(new MessageItem("Impostare il tipo angrafica", -1, nameof(TipoAnagrafica), MessageType.Error));
            }
        }
    }
}
