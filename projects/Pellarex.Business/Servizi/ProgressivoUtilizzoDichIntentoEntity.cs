/*
 * Report parameter entity that selects across STDDichiarazioniIntento and COGPrimeNoteTeste.
 * TipoAnagrafica, IdDichiarazione and IdAnagrafica each carry an Equal condition on
 * STDDichiarazioniIntento. DataDocumentoDa and DataDocumentoA bound
 * COGPrimeNoteTeste.DataDocumento with GreatEqual and LessEqual. All five DataParameter attributes
 * use the RecordSelections group with IgnoreIfDefault set, and setters raise PropertyChanging,
 * store and raise PropertyChanged only on a real change. OnIsValid runs the base checks and then
 * rejects TipoAnagrafica.Nessuno, which makes TipoAnagrafica the one field this class requires.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Servizi
{
    /// <summary>
    /// Class entity ProgressivoUtilizzoDichIntentoEntity.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ProgressivoUtilizzoDichIntentoEntity :  InvioMailBaseReportEntity
    {
        /// <summary>
        /// Holds the enum's zero value until set. OnIsValid rejects only the Nessuno member, so any
        /// other member passes.
        /// </summary>
        private TipoAnagrafica mTipoAnagrafica;
        /// <summary>
        /// Both ids start at zero, the Int32 default that IgnoreIfDefault on their attributes
        /// refers to.
        /// </summary>
        private Int32 mIdDichiarazione;
        /// <summary>
        /// The date bounds start at DateTime.MinValue. The DynamicDate attributes on their
        /// properties name FirstDayOfYear and LastDayOfYear as their defaults.
        /// </summary>
        private System.DateTime mDataDocumentoDa;
        private System.DateTime mDataDocumentoA;
        private Int32 mIdAnagrafica;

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
        /// IdDichiarazione.
        /// </summary>
        [DataMember(Name = "T126")]
        [DataParameter(Group = "RecordSelections", TableName = "STDDichiarazioniIntento", FieldName = nameof(DBSTDDichiarazioniIntento.IdDichiarazione), Operator = Operator.Equal, IgnoreIfDefault = true)]
        public Int32 IdDichiarazione
        {
            // IdDichiarazione is serialized under the DataMember name "T126", not under its
            // property name. Renaming the property keeps that wire name, but changing the Name
            // value breaks peers that expect it.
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
        /// DataDocumentoDa.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", TableName = "COGPrimeNoteTeste", FieldName = nameof(DBCOGPrimeNoteTeste.DataDocumento), Operator = Operator.GreatEqual, IgnoreIfDefault = true)]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfYear)]
        public System.DateTime DataDocumentoDa
        {
            get { return mDataDocumentoDa; }
            set
            {
                // DateTime != compares ticks only, so a value that differs just in Kind counts as
                // equal and raises no events.
                if (mDataDocumentoDa != value)
                {
                    RaiseNotifyPropertyChanging("DataDocumentoDa");
                    mDataDocumentoDa = value;
                    RaiseNotifyPropertyChanged("DataDocumentoDa");
                }
            }
        }

        /// <summary>
        /// DataDocumentoA.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", TableName = "COGPrimeNoteTeste", FieldName = nameof(DBCOGPrimeNoteTeste.DataDocumento), Operator = Operator.LessEqual, IgnoreIfDefault = true)]
        [DynamicDate(DefaultValue = DynamicDateValues.LastDayOfYear)]
        public System.DateTime DataDocumentoA
        {
            get { return mDataDocumentoA; }
            set
            {
                // Same tick comparison as DataDocumentoDa. Nothing checks that this bound is not
                // earlier than DataDocumentoDa.
                if (mDataDocumentoA != value)
                {
                    RaiseNotifyPropertyChanging("DataDocumentoA");
                    mDataDocumentoA = value;
                    RaiseNotifyPropertyChanged("DataDocumentoA");
                }
            }
        }

        /// <summary>
        /// IdAnagrafica.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", TableName = "STDDichiarazioniIntento", FieldName = nameof(DBSTDDichiarazioniIntento.IdAnagrafica), Operator = Operator.Equal, IgnoreIfDefault = true)]
        public Int32 IdAnagrafica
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
        /// OnIsValid.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // Base validation runs first, so any base messages come before the TipoAnagrafica
            // error in the list.
            base.OnIsValid(messageList);
            // Only Nessuno is rejected here. Dates and ids stay optional, and the two date bounds
            // are not compared.
            if (TipoAnagrafica == TipoAnagrafica.Nessuno)
            {
                // The error names nameof(TipoAnagrafica) with MessageType.Error, so a rename of
                // the property keeps the message bound to it.
                messageList.Add(new MessageItem("Impostare il tipo angrafica", -1, nameof(TipoAnagrafica), MessageType.Error));
            }
        }
    }
}
