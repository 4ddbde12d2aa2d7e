using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.CRM
{
    /// <summary>
    /// Identifica l’entity che contiene i filtri del report dei ticket
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class FincatoTicketEntity : InvioMailBaseReportEntity
    {
        #region Variabili
        /// <summary>
        /// OnIsValid treats 0 as unset for the numbers and tests the dates with
        /// DBHelper.IsNullDate.
        /// </summary>
        private int mIdTicket;
        private int mIdAnagrafica;
        /// <summary>
        /// Both date ends filter CRMTicket.DataInizio inclusively (&gt;= and &lt;=). Both map from
        /// StartDate, so mapping gives them the same value.
        /// </summary>
        private DateTime mDaDataTicket;
        private DateTime mADataTicket;
        /// <summary>
        /// Both number ends filter CRMTicket.IdTicket inclusively. Both map from IdTicket.
        /// </summary>
        private int mDaNumeroTicket;
        private int mANumeroTicket;
        #endregion

        #region Costruttori
        public FincatoTicketEntity() : base()
        {
        }

        #endregion

        /// <summary>
        /// Filtro per ricevere l'id del ticket
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters", Name = nameof(IdTicket))]
        [MapInputProperty]
        public int IdTicket
        {
            get
            {
                return mIdTicket;
            }
            // Notifications fire only on a real change, in the order changing, store, changed.
            // Every filter below follows this pattern, including the values OnIsValid writes.
            set
            {
                if (mIdTicket != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdTicket));
                    mIdTicket = value;
                    RaiseNotifyPropertyChanged(nameof(IdTicket));
                }
            }
        }

        /// <summary>
        /// Filtro per ottenere l'Id Anagrafica del cliente
        /// </summary>
        [DataMember]
        [DataParameter(Group="RecordSelections", TableName="CRMTicket", FieldName="IdAnagrafica", Operator=Operator.Equal, IgnoreIfDefault=true)]
        [MapInputProperty(SourcePropertyName=nameof(IdAnagrafica))]
        public override int IdAnagrafica
        {
            get
            {
                return mIdAnagrafica;
            }
            set
            {
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdAnagrafica));
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged(nameof(IdAnagrafica));
                }
            }
        }

        /// <summary>
        /// Filtro per ottenere i Ticket su un range di date. Se non è selezionata una data Da
        /// allora viene inserita il primo giorno del mese, viceversa avviene per il range A
        /// </summary>
        [DataMember]
        [DataParameter(Group="RecordSelections", Name=nameof(DaDataTicket), TableName="CRMTicket", FieldName="DataInizio", Operator=Operator.GreatEqual, IgnoreIfDefault=true)]
        [MapInputProperty(SourcePropertyName="StartDate")]
        [DynamicDate(DefaultValue = Pellarex.EstroAF.DynamicDateValues.FirstDayOfMonth)]
        public DateTime DaDataTicket
        {
            get
            {
                return mDaDataTicket;
            }
            set
            {
                if (mDaDataTicket != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DaDataTicket));
                    mDaDataTicket = value;
                    RaiseNotifyPropertyChanged(nameof(DaDataTicket));
                }
            }
        }

        /// <summary>
        /// Filtro per ottenere gli ticket su un range di date. Se non è selezionata una data Da
        /// allora viene inserita il primo giorno del mese, viceversa avviene per il range A
        /// </summary>
        [DataMember]
        [DataParameter(Group="RecordSelections", Name=nameof(ADataTicket), TableName="CRMTicket", FieldName="DataInizio", Operator=Operator.LessEqual, IgnoreIfDefault=true)]
        [MapInputProperty(SourcePropertyName="StartDate")]
        [DynamicDate(DefaultValue = Pellarex.EstroAF.DynamicDateValues.LastDayOfMonth)]
        public DateTime ADataTicket
        {
            get
            {
                return mADataTicket;
            }
            set
            {
                if (mADataTicket != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ADataTicket));
                    mADataTicket = value;
                    RaiseNotifyPropertyChanged(nameof(ADataTicket));
                }
            }
        }

        /// <summary>
        /// Filtro per ottenere gli ticket a partire da un determinato numero ticket, 
        /// se non è inserito assume il valore di A
        /// </summary>
        [DataMember]
        [DataParameter(Group="RecordSelections", Name=nameof(DaNumeroTicket), TableName="CRMTicket", FieldName="IdTicket", Operator=Operator.GreatEqual, IgnoreIfDefault=true)]
        [MapInputProperty(SourcePropertyName=nameof(IdTicket))]
        public int DaNumeroTicket
        {
            get
            {
                return mDaNumeroTicket;
            }
            set
            {
                if (mDaNumeroTicket != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DaNumeroTicket));
                    mDaNumeroTicket = value;
                    RaiseNotifyPropertyChanged(nameof(DaNumeroTicket));
                }
            }
        }

        /// <summary>
        /// Filtro per ottenere gli Ticket fino ad un determinato numero ticket, 
        /// se non è inserito assume il valore di Da
        /// </summary>
        [DataMember]
        [DataParameter(Group="RecordSelections", Name=nameof(ANumeroTicket), TableName="CRMTicket", FieldName="IdTicket", Operator=Operator.LessEqual, IgnoreIfDefault=true)]
        [MapInputProperty(SourcePropertyName=nameof(IdTicket))]
        public int ANumeroTicket
        {
            get
            {
                return mANumeroTicket;
            }
            set
            {
                if (mANumeroTicket != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ANumeroTicket));
                    mANumeroTicket = value;
                    RaiseNotifyPropertyChanged(nameof(ANumeroTicket));
                }
            }
        }

        /// <summary>
        /// Completes one-sided ranges, then checks the date order. It writes to the filters, so
        /// validating changes the entity and raises change notifications.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);

            // Only a one-sided date range is completed, and it uses the month of the application
            // date, not the month of the given end. Example: the application date is in March and
            // only A is set to 10 January, so Da becomes 1 March. That is after A, so the check
            // below reports an error. When both dates are empty, nothing is filled.
            if (DBHelper.IsNullDate(DaDataTicket) && !DBHelper.IsNullDate(ADataTicket))
            {
                DaDataTicket = DateUtility.PrimoGiornoMese(UserContext.Current.DataApplicazione.Month, UserContext.Current.DataApplicazione.Year);
            }
            else if (!DBHelper.IsNullDate(DaDataTicket) && DBHelper.IsNullDate(ADataTicket))
            {
                ADataTicket = DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione.Month, UserContext.Current.DataApplicazione.Year);
            }

            // A single number selects one ticket: Da 0 and A 57 give 57..57. Only a positive value
            // is copied. A negative end leaves the other one at 0.
            if (DaNumeroTicket == 0 && ANumeroTicket > 0)
            {
                DaNumeroTicket = ANumeroTicket;
            }
            else if (DaNumeroTicket > 0 && ANumeroTicket == 0)
            {
                ANumeroTicket = DaNumeroTicket;
            }

            // This runs after the fill-in, so a completed one-sided range is checked too. Only a
            // start after the end is rejected; equal dates pass.
            if (DaDataTicket > ADataTicket)
            {
                messageList.Add(new MessageItem("La data finale deve essere maggiore della data iniziale", -1));
            }
        }
    }
}
