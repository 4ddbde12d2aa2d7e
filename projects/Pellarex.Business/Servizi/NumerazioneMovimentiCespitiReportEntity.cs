/*
 * Report parameter entity, derived from InvioMailBaseReportEntity, that holds two ranges:
 * EsercizioDa to EsercizioA (Int16) and ClasseDa to ClasseA (string). Each DataParameter ties its
 * property to a CSPNumerazioniMov column in the RecordSelections group, with GreatEqual on the Da
 * bound, LessEqual on the A bound and IgnoreIfDefault set. Every setter compares the new value
 * with the stored one and, only on a change, raises PropertyChanging, stores the value and raises
 * PropertyChanged. OnIsValid adds no messages.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Servizi
{
    /// <summary>
    /// Class entity NumerazioneMovimentiCespitiReportEntity.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class NumerazioneMovimentiCespitiReportEntity : InvioMailBaseReportEntity
    {
        /// <summary>
        /// Zero is also Int16's default, the value that IgnoreIfDefault on the matching attribute
        /// refers to. Both Esercizio bounds name the same SourcePropertyName, "Esercizio".
        /// </summary>
        private Int16 mEsercizioDa = 0;
        private Int16 mEsercizioA = 0;
        /// <summary>
        /// The Classe bounds start null, and both name "Classe" as their SourcePropertyName.
        /// </summary>
        private string mClasseDa;
        private string mClasseA;
        /// <summary>
        /// IsValid.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {

        }

        /// <summary>
        /// Esercizio Da
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = nameof(DBCSPNumerazioniMov.CodEsercizio), TableName = "CSPNumerazioniMov", Operator = Operator.GreatEqual, IgnoreIfDefault = true)]
        [MapInputProperty(SourcePropertyName = "Esercizio")]
        public Int16 EsercizioDa
        {
            get { return mEsercizioDa; }
            set
            {
                // The guard limits notifications to real changes: assigning 2023 when 2023 is
                // already stored raises neither event.
                if (mEsercizioDa != value)
                {
                    // Changing is raised while the old value is still stored, so listeners can
                    // read it before the write.
                    RaiseNotifyPropertyChanging(nameof(EsercizioDa));
                    mEsercizioDa = value;
                    RaiseNotifyPropertyChanged(nameof(EsercizioDa));
                }
            }
        }

        /// <summary>
        /// Esercizio A
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = nameof(DBCSPNumerazioniMov.CodEsercizio), TableName = "CSPNumerazioniMov", Operator = Operator.LessEqual, IgnoreIfDefault = true)]
        [MapInputProperty(SourcePropertyName = "Esercizio")]
        public Int16 EsercizioA
        {
            get { return mEsercizioA; }
            set
            {
                // Same guard as EsercizioDa. The bounds are independent, and any pair is accepted,
                // including EsercizioDa above EsercizioA.
                if (mEsercizioA != value)
                {
                    RaiseNotifyPropertyChanging(nameof(EsercizioA));
                    mEsercizioA = value;
                    RaiseNotifyPropertyChanged(nameof(EsercizioA));
                }
            }
        }

        /// <summary>
        /// Classe Da
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = nameof(DBCSPNumerazioniMov.CodClasse), TableName = "CSPNumerazioniMov", Operator = Operator.GreatEqual, IgnoreIfDefault = true)]
        [MapInputProperty(SourcePropertyName = "Classe")]
        public string ClasseDa
        {
            get { return mClasseDa; }
            set
            {
                // String != compares contents, so assigning an equal string raises nothing. Null
                // and "" count as different values, so switching between them raises both events.
                if (mClasseDa != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ClasseDa));
                    mClasseDa = value;
                    RaiseNotifyPropertyChanged(nameof(ClasseDa));
                }
            }
        }

        /// <summary>
        /// Classe A
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = nameof(DBCSPNumerazioniMov.CodClasse), TableName = "CSPNumerazioniMov", Operator = Operator.LessEqual, IgnoreIfDefault = true)]
        [MapInputProperty(SourcePropertyName = "Classe")]
        public string ClasseA
        {
            get { return mClasseA; }
            set
            {
                // Same content comparison as ClasseDa. nameof keeps the notified name in step with
                // a rename of the property.
                if (mClasseA != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ClasseA));
                    mClasseA = value;
                    RaiseNotifyPropertyChanged(nameof(ClasseA));
                }
            }
        }
    }
}
