/*
 * Holds the filter criteria for a report on intent declarations, each property raising a changing
 * and a changed notification when its value actually changes. Every DataParameter attribute binds
 * a property to a field of STDDichiarazioniIntento with a comparison and IgnoreIfDefault set, so a
 * property left at its default is flagged to be left out of the record selection. The two dates
 * are compared against opposite ends of a declaration's validity, which keeps declarations whose
 * validity overlaps the chosen period. OnIsValid runs the base checks first, then requires an
 * anagrafica type and at least one of the two dates.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Servizi
{
    /// <summary>
    ///     Entità contenitore dei criteri di filtro per la stampa report delle dichiarazioni d'intento
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DichiarazioneIntentoReportEntity : InvioMailBaseReportEntity
    {
        #region Membri privati

        private Int32 mIdAnagrafica;
        private TipoAnagraficaOperativa mTipoAnagrafica;
        private Int32 mIdDichiarazione;
        private DateTime mDaDataDichiarazione;
        private DateTime mADataDichiarazione;

        #endregion

        #region Proprietà pubbliche

        /// <summary>
        ///     Recupera o imposta l'id anagrafica
        /// </summary>
        [DataMember]
        [DataParameter(Group = DataParameter.RecordSelectionsGroup, TableName = "STDDichiarazioniIntento", FieldName = "IdAnagrafica", Operator = Operator.Equal, IgnoreIfDefault = true)]
        [MapInputProperty]
        public Int32 IdAnagrafica
        {
            // Zero is the unset value of IdAnagrafica; with IgnoreIfDefault it is not meant as a
            // filter on IdAnagrafica = 0.
            get { return mIdAnagrafica; }
            set
            {
                // The equality guard means re-assigning the current value raises neither
                // notification; PropertyChanging fires while the field still holds the old value,
                // PropertyChanged after the new one is stored.
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        ///     Recupera o imposta il tipo di anagrafica
        /// </summary>
        [DataMember]
        [DataParameter(Group = DataParameter.RecordSelectionsGroup, TableName = "STDDichiarazioniIntento", FieldName = "TipoAnagrafica", Operator = Operator.Equal, IgnoreIfDefault = true)]
        [MapInputProperty]
        public TipoAnagraficaOperativa TipoAnagrafica
        {
            // The default is the enum's zero value; OnIsValid rejects Nessuna, so a type other
            // than Nessuna has to be set before the entity validates.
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
        ///     Recupera o imposta l'id della dichiarazione di impegno
        /// </summary>
        [DataMember]
        [DataParameter(Group = DataParameter.RecordSelectionsGroup, TableName = "STDDichiarazioniIntento", FieldName = "IdDichiarazione", Operator = Operator.Equal, IgnoreIfDefault = true)]
        [MapInputProperty]
        public Int32 IdDichiarazione
        {
            // With IgnoreIfDefault, an id of 0 leaves the declaration id out of the selection
            // instead of matching a declaration with id 0.
            get { return mIdDichiarazione; }
            set
            {
                if (mIdDichiarazione != value)
                {
                    RaiseNotifyPropertyChanging("IdDichiarazione");
                    mIdDichiarazione = value;
                    RaiseNotifyPropertyChanged("IdDichiarazione");
                }
            }
        }

        /// <summary>
        ///     Recupera o imposta la data di inizio validità della dichiarazione
        /// </summary>
        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfMonth)]
        [DataParameter(Group = DataParameter.RecordSelectionsGroup, TableName = "STDDichiarazioniIntento", FieldName = "DataFineValidita", Operator = Operator.GreatEqual, IgnoreIfDefault = true)]
        [MapInputProperty(SourcePropertyName = "DataInizioValidita")]
        public DateTime DaDataDichiarazione
        {
            // This bound is compared with DataFineValidita using >=. A declaration valid from 1
            // Jan to 31 Mar is kept for a start of 15 Mar, because its end is not before it, but
            // dropped for a start of 1 Apr.
            get { return mDaDataDichiarazione; }
            set
            {
                if (mDaDataDichiarazione != value)
                {
                    RaiseNotifyPropertyChanging("DaDataDichiarazione");
                    mDaDataDichiarazione = value;
                    RaiseNotifyPropertyChanged("DaDataDichiarazione");
                }
            }
        }

        /// <summary>
        ///     Recupera o imposta la data di fine validità della dichiarazione
        /// </summary>
        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.LastDayOfMonth)]
        [DataParameter(Group = DataParameter.RecordSelectionsGroup, TableName = "STDDichiarazioniIntento", FieldName = "DataInizioValidita", Operator = Operator.LessEqual, IgnoreIfDefault = true)]
        [MapInputProperty(SourcePropertyName = "DataFineValidita")]
        public DateTime ADataDichiarazione
        {
            // This bound is compared with DataInizioValidita using <=. With an end of 28 Feb, a
            // declaration starting 1 Mar is dropped; together with the start bound, a declaration
            // is kept when its validity window overlaps the chosen period.
            get { return mADataDichiarazione; }
            set
            {
                if (mADataDichiarazione != value)
                {
                    RaiseNotifyPropertyChanging("ADataDichiarazione");
                    mADataDichiarazione = value;
                    RaiseNotifyPropertyChanged("ADataDichiarazione");
                }
            }
        }

        /// <summary>
        /// Costruttore
        /// </summary>
        public DichiarazioneIntentoReportEntity()
        {

        }
        #endregion

        #region Metodi di NotifyPropertyChanged Members


        /// <summary>
        /// Validà i parametri dell'entità
        /// </summary>
        /// <param name="messageList">lista dei messaggi di errore </param>
        protected override void OnIsValid(MessageList messageList)
        {
            // The base checks run first, so any messages they add come before the ones added here.
            base.OnIsValid(messageList);

            // Nessuna counts as no choice; the message names the TipoAnagrafica property.
            if (TipoAnagrafica == TipoAnagraficaOperativa.Nessuna)
                messageList.Add(new MessageItem("Impostare il tipo angrafica", -1, "TipoAnagrafica"));
            // A message is added only when both dates are null dates; one date alone passes, and
            // the other side of the period then has no bound.
            if (DBHelper.IsNullDate(DaDataDichiarazione) && DBHelper.IsNullDate(ADataDichiarazione))
                messageList.Add(new MessageItem("Impostare almeno una data", -1, "DaDataDichiarazione"));
        }

        #endregion
    }
}
