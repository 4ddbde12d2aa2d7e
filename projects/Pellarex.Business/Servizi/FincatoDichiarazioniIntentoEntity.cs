/*
 * Holds the filter criteria for printing the intent-declaration sheet, with one notifying property
 * per criterion. Every property is bound by DataParameter to an equality test on a field of
 * STDDichiarazioniIntento, and each has IgnoreIfDefault set, so a criterion left at its default is
 * flagged to be left out. MapInputProperty gives a source property name for each value.
 * IdAnagrafica overrides a base member, and validation only demands a non-zero year.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Servizi
{
    /// <summary>
    ///     Entità contenitore dei criteri di filtro per la stampa del fincato delle dichiarazioni d'intento
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class FincatoDichiarazioniIntentoEntity : InvioMailBaseReportEntity
    {
        #region Membri privati

        /// <summary>
        /// Backing fields start at 0, null, the enum's zero value or DateTime.MinValue until a
        /// setter assigns them.
        /// </summary>
        private Int32 mIdDichiarazione;
        private Int16 mAnno;
        private String mIva;
        private TipoAnagrafica mTipoAnagrafica;
        private Int32 mIdAnagrafica;
        private DateTime mDataDichiarazione;
        private TipoDichiarazioneIntento mTipoDichiarazione;

        #endregion

        #region Proprietà pubbliche

        /// <summary>
        ///     Recupera o imposta l'index ordinato della dichiarazione d'intento
        /// </summary>
        [DataMember]
        [DataParameter(Group = DataParameter.RecordSelectionsGroup, TableName = "STDDichiarazioniIntento",
            FieldName = nameof(DBSTDDichiarazioniIntento.IdDichiarazione), Operator = Operator.Equal,
            IgnoreIfDefault = true)]
        [MapInputProperty(SourcePropertyName = "IdDichiarazione")]
        public Int32 IdDichiarazione
        {
            // nameof ties the field name to the DBSTDDichiarazioniIntento member, so renaming that
            // member updates the filter at compile time. The table name is a plain string and
            // does not follow such a rename.
            get { return mIdDichiarazione; }
            set
            {
                // Assigning the value already held is ignored and raises nothing; otherwise
                // PropertyChanging is raised before the field changes and PropertyChanged after.
                if (mIdDichiarazione != value)
                {
                    RaiseNotifyPropertyChanging("IdDichiarazione");
                    mIdDichiarazione = value;
                    RaiseNotifyPropertyChanged("IdDichiarazione");
                }
            }
        }

        /// <summary>
        ///     Recupera o imposta l'anno
        /// </summary>
        [DataMember]
        [DataParameter(Group = DataParameter.RecordSelectionsGroup, TableName = "STDDichiarazioniIntento",
            FieldName = nameof(DBSTDDichiarazioniIntento.Anno), Operator = Operator.Equal, IgnoreIfDefault = true)]
        [MapInputProperty(SourcePropertyName = "Anno")]
        public Int16 Anno
        {
            // Anno is an Int16. Because OnIsValid rejects 0, a valid entity always filters on a
            // concrete year, even though IgnoreIfDefault is set.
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
        ///     Recupera o imposta il codice iva
        /// </summary>
        [DataMember]
        [DataParameter(Group = DataParameter.RecordSelectionsGroup, TableName = "STDDichiarazioniIntento",
            FieldName = nameof(DBSTDDichiarazioniIntento.CodIva), Operator = Operator.Equal, IgnoreIfDefault = true)]
        [MapInputProperty(SourcePropertyName = "Iva")]
        public String Iva
        {
            // The value is matched against the CodIva field, not a field named Iva; the default is
            // a null string.
            get { return mIva; }
            set
            {
                // String != compares content, so assigning an equal but distinct string instance
                // raises no notification.
                if (mIva != value)
                {
                    RaiseNotifyPropertyChanging("Iva");
                    mIva = value;
                    RaiseNotifyPropertyChanged("Iva");
                }
            }
        }


        /// <summary>
        ///     Recupera o imposta il tipo di anagrafica
        /// </summary>
        [DataMember]
        [DataParameter(Group = DataParameter.RecordSelectionsGroup, TableName = "STDDichiarazioniIntento",
            FieldName = nameof(DBSTDDichiarazioniIntento.TipoAnagrafica), Operator = Operator.Equal, IgnoreIfDefault = true)]
        [MapInputProperty(SourcePropertyName = "TipoAnagrafica")]
        public TipoAnagrafica TipoAnagrafica
        {
            // The type here is TipoAnagrafica, not TipoAnagraficaOperativa, and no value of it is
            // rejected by validation.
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
        ///     Recupera o imposta l'id anagrafica
        /// </summary>
        [DataMember]
        [DataParameter(Group = DataParameter.RecordSelectionsGroup, TableName = "STDDichiarazioniIntento",
            FieldName = nameof(DBSTDDichiarazioniIntento.IdAnagrafica), Operator = Operator.Equal, IgnoreIfDefault = true)]
        [MapInputProperty(SourcePropertyName = "IdAnagrafica")]
        public override Int32 IdAnagrafica
        {
            // As an override with its own backing field, reading IdAnagrafica through the base
            // type also returns this field's value.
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
        ///     Recupera o imposta la data della dichiarazione
        /// </summary>
        [DataMember]
        [DataParameter(Group = DataParameter.RecordSelectionsGroup, TableName = "STDDichiarazioniIntento",
            FieldName = nameof(DBSTDDichiarazioniIntento.DataDichiarazione), Operator = Operator.Equal, IgnoreIfDefault = true)]
        [MapInputProperty(SourcePropertyName = "DataDichiarazione")]
        public DateTime DataDichiarazione
        {
            // This is an equality test on the declaration date, not a range: only declarations
            // dated exactly this value match. An unset date stays at DateTime.MinValue, the
            // default.
            get { return mDataDichiarazione; }
            set
            {
                if (mDataDichiarazione != value)
                {
                    RaiseNotifyPropertyChanging("DataDichiarazione");
                    mDataDichiarazione = value;
                    RaiseNotifyPropertyChanged("DataDichiarazione");
                }
            }
        }

        /// <summary>
        ///     Recupera o imposta il tipo della dichiarazione d'intento
        /// </summary>
        [DataMember]
        [DataParameter(Group = DataParameter.RecordSelectionsGroup, TableName = "STDDichiarazioniIntento",
            FieldName = nameof(DBSTDDichiarazioniIntento.TipoDichiarazione), Operator = Operator.Equal,
            IgnoreIfDefault = true)]
        [MapInputProperty(SourcePropertyName = "TipoDichiarazione")]
        public TipoDichiarazioneIntento TipoDichiarazione
        {
            // With IgnoreIfDefault, the enum member whose value is zero behaves as no choice
            // rather than as a type to filter by.
            get { return mTipoDichiarazione; }
            set
            {
                if (mTipoDichiarazione != value)
                {
                    RaiseNotifyPropertyChanging("TipoDichiarazione");
                    mTipoDichiarazione = value;
                    RaiseNotifyPropertyChanged("TipoDichiarazione");
                }
            }
        }

        #endregion

        #region Metodi di NotifyPropertyChanged Members

        /// <summary>
        ///     Validà i parametri dell'entità
        /// </summary>
        /// <param name="messageList">lista dei messaggi di errore </param>
        protected override void OnIsValid(MessageList messageList)
        {
            // A year of 0 is the unset Int16 default, and the message names Anno. No other
            // criterion is required, so all the others may stay unset.
            if (Anno == 0)
                messageList.Add(new MessageItem("Impostare l'anno", -1, "Anno"));
        }

        #endregion
    }
}
