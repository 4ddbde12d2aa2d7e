/*
 * Holds the filter values for the contracts report and fills in the ones the user left half-set.
 * The filters are a contract id or a text list of ids, a customer id, a date range, a
 * contract-number range, a contract type and a property code. Each filter is a property whose
 * setter stores the value and raises change notifications, but only when the value differs.
 * Attributes tag each property for the report parameter group, the input mapping and, for dates, a
 * month-based default. OnIsValid completes half-set ranges in place, then checks that the date
 * range is not reversed.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.CRM
{
    /// <summary>
    /// Identifica l’entity che contiene i filtri del report dei contratti
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class FincatoContrattoEntity : InvioMailBaseReportEntity
    {
        #region Variabili
        /// <summary>
        /// Backing fields for the filter properties. Inside this class only the matching setters
        /// write them, so every change passes through the notification calls.
        /// </summary>
        private int mIdDoc;
        /// <summary>
        /// The ids arrive as one string, and this class neither splits nor checks the text.
        /// </summary>
        private string mElencoIdDocumento;
        private int mIdAnagrafica;
        /// <summary>
        /// The date bounds are non-nullable DateTime values, so OnIsValid detects an unset bound
        /// with DBHelper.IsNullDate rather than by null.
        /// </summary>
        private DateTime mDaDataContratto;
        private DateTime mADataContratto;
        /// <summary>
        /// The contract-number bounds are strings, so OnIsValid treats null, empty and
        /// whitespace-only values all as unset.
        /// </summary>
        private string mDaNumeroContratto;
        private string mANumeroContratto;
        private string mTipologiaContratto;
        private string mCodiceProprieta;
        #endregion

        #region Costruttori
        /// <summary>
        /// Adds nothing to the base constructor. Fields start at their language defaults: zero ids,
        /// DateTime.MinValue dates and null strings.
        /// </summary>
        public FincatoContrattoEntity() : base()
        {
        }

        #endregion

        /// <summary>
        /// Filtro per ricevere l'id del contratto
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters", Name = nameof(IdDoc))]
        [MapInputProperty]
        public int IdDoc
        {
            get
            {
                return mIdDoc;
            }
            set
            {
                // Assigning the value already held raises neither notification. Otherwise Changing
                // is raised before the field is written and Changed after it, and every setter in
                // this class repeats this pattern.
                if (mIdDoc != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdDoc));
                    mIdDoc = value;
                    RaiseNotifyPropertyChanged(nameof(IdDoc));
                }
            }
        }
        
        /// <summary>
        /// The parameter name here, ElencoIdDoc, differs from the property name. The other
        /// DataParameter filters in this class use nameof, so renaming this property does not
        /// change its parameter name.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters", Name = "ElencoIdDoc")]
        [MapInputProperty]
        public string ElencoIdDocumento
        {
            get
            {
                return mElencoIdDocumento;
            }
            set
            {
                if (mElencoIdDocumento != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ElencoIdDocumento));
                    mElencoIdDocumento = value;
                    RaiseNotifyPropertyChanged(nameof(ElencoIdDocumento));
                }
            }
        }
        /// <summary>
        /// Filtro per ottenere l'Id Anagrafica del cliente
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters", Name = nameof(IdAnagrafica))]
        [MapInputProperty]
        public int IdAnagrafica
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
        /// Filtro per ottenere i contratti su un range di date. Se non è selezionata una data Da
        /// allora viene inserita il primo giorno del mese, viceversa avviene per il range A
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters", Name = nameof(DaDataContratto))]
        [MapInputProperty(SourcePropertyName = "DataRegistrazione")]
        [DynamicDate(DefaultValue = Pellarex.EstroAF.DynamicDateValues.FirstDayOfMonth)]
        public DateTime DaDataContratto
        {
            // Both date bounds read from the same source property, DataRegistrazione. OnIsValid
            // can overwrite this value through the setter, which raises change notifications while
            // the entity is being validated.
            get
            {
                return mDaDataContratto;
            }
            set
            {
                if (mDaDataContratto != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DaDataContratto));
                    mDaDataContratto = value;
                    RaiseNotifyPropertyChanged(nameof(DaDataContratto));
                }
            }
        }

        /// <summary>
        /// Filtro per ottenere i contratti su un range di date. Se non è selezionata una data Da
        /// allora viene inserita il primo giorno del mese, viceversa avviene per il range A
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters", Name = nameof(ADataContratto))]
        [MapInputProperty(SourcePropertyName = "DataRegistrazione")]
        [DynamicDate(DefaultValue = Pellarex.EstroAF.DynamicDateValues.LastDayOfMonth)]
        public DateTime ADataContratto
        {
            get
            {
                return mADataContratto;
            }
            set
            {
                if (mADataContratto != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ADataContratto));
                    mADataContratto = value;
                    RaiseNotifyPropertyChanged(nameof(ADataContratto));
                }
            }
        }

        /// <summary>
        /// Filtro per ottenere i contratti a partire da un determinato numero contratti, 
        /// se non è inserito assume il valore di A
        /// </summary>
        [DataMember]
        [StringLen(20)]
        [MapInputProperty(SourcePropertyName = "NumeroDocumento")]
        public string DaNumeroContratto
        {
            // Both number bounds carry StringLen(20) and read from NumeroDocumento, without a
            // DataParameter tag. When only one of them is given, OnIsValid copies it into the
            // other.
            get
            {
                return mDaNumeroContratto;
            }
            set
            {
                if (mDaNumeroContratto != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DaNumeroContratto));
                    mDaNumeroContratto = value;
                    RaiseNotifyPropertyChanged(nameof(DaNumeroContratto));
                }
            }
        }

        /// <summary>
        /// Filtro per ottenere gli Contratti fino ad un determinato numero contratti, 
        /// se non è inserito assume il valore di Da
        /// </summary>
        [DataMember]
        [StringLen(20)]
        [MapInputProperty(SourcePropertyName = "NumeroDocumento")]
        public string ANumeroContratto
        {
            get
            {
                return mANumeroContratto;
            }
            set
            {
                if (mANumeroContratto != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ANumeroContratto));
                    mANumeroContratto = value;
                    RaiseNotifyPropertyChanged(nameof(ANumeroContratto));
                }
            }
        }

        /// <summary>
        /// Filtro per ricevere la tipologia del contratto
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters", Name = nameof(TipologiaContratto))]
        [MapInputProperty(SourcePropertyName = "TipologiaContratto")]
        public string TipologiaContratto
        {
            get
            {
                return mTipologiaContratto;
            }
            set
            {
                if (mTipologiaContratto != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipologiaContratto));
                    mTipologiaContratto = value;
                    RaiseNotifyPropertyChanged(nameof(TipologiaContratto));
                }
            }
        }

        /// <summary>
        /// Filtro per ricevere il codice proprieta
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters", Name = nameof(CodiceProprieta))]
        [MapInputProperty(SourcePropertyName = "CodiceProprieta")]
        public string CodiceProprieta
        {
            get
            {
                return mCodiceProprieta;
            }
            set
            {
                if (mCodiceProprieta != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CodiceProprieta));
                    mCodiceProprieta = value;
                    RaiseNotifyPropertyChanged(nameof(CodiceProprieta));
                }
            }
        }

        /// <summary>
        /// Runs the base checks first, then completes the ranges and checks the date order. Its
        /// assignments go through the setters, so validating changes the entity and raises
        /// notifications. Only a reversed date range produces a message; the number range is never
        /// compared.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);

            // This fills a date only when exactly one bound is set. The missing bound comes from
            // the month of UserContext.Current.DataApplicazione, not from the bound the user gave.
            // If both dates are set, or neither is, nothing changes here.
            if (DBHelper.IsNullDate(DaDataContratto) && !DBHelper.IsNullDate(ADataContratto))
            {
                DaDataContratto = DateUtility.PrimoGiornoMese(UserContext.Current.DataApplicazione.Month, UserContext.Current.DataApplicazione.Year);
            }
            else if (!DBHelper.IsNullDate(DaDataContratto) && DBHelper.IsNullDate(ADataContratto))
            {
                ADataContratto = DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione.Month, UserContext.Current.DataApplicazione.Year);
            }

            // The same completion for numbers: a single given number is copied to the other bound.
            // For example, with only ANumeroContratto set, the range runs from that number to
            // itself and selects one contract. A whitespace-only value counts as unset and is
            // overwritten.
            if (string.IsNullOrWhiteSpace(DaNumeroContratto) && !string.IsNullOrWhiteSpace(ANumeroContratto))
            {
                DaNumeroContratto = ANumeroContratto;
            }
            else if (!string.IsNullOrWhiteSpace(DaNumeroContratto) && string.IsNullOrWhiteSpace(ANumeroContratto))
            {
                ANumeroContratto = DaNumeroContratto;
            }

            // This runs after the completion above, so filled-in bounds are checked too. Example:
            // if only the end date is set, to a day before the application month, the start
            // becomes the first of that month. The start is then later than the end, so the
            // message is added. Equal dates pass, because only a strictly later start fails.
            if (DaDataContratto > ADataContratto)
            {
                // The message is added with code -1 and the method ends normally. The values
                // filled in above remain on the entity even though the range was rejected.
                messageList.Add(new MessageItem("La data finale deve essere maggiore della data iniziale", -1));
            }
        }
    }
}
