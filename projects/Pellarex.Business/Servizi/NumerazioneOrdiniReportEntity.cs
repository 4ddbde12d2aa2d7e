/*
 * Report parameter entity holding AnnoDa/AnnoA and ClasseOrdineDa/ClasseOrdineA as Int32 bounds,
 * plus TipoOrdine of type Enum.TipoControparte. Only TipoOrdine carries a DataParameter, which
 * binds it to STDClassiOrdini.TipoOrdine with Equal in the RecordSelections group and
 * IgnoreIfDefault set. The four bounds carry only DataMember and MapInputProperty. Setters raise
 * PropertyChanging, store and raise PropertyChanged only when the value differs. OnIsValid adds no
 * messages, so any combination of bounds is accepted.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Servizi
{
    /// <summary>
    /// Class entity NumerazioneOrdiniReportEntity.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class NumerazioneOrdiniReportEntity :  InvioMailBaseReportEntity
    {

        /// <summary>
        /// Both Anno bounds start at zero and name the same SourcePropertyName, "Anno".
        /// </summary>
        private Int32 mAnnoDa = 0;
        private Int32 mAnnoA = 0;
        /// <summary>
        /// Both ClasseOrdine bounds start at zero and name "IdClasse" as their source.
        /// </summary>
        private Int32 mClasseOrdineDa = 0;
        private Int32 mClasseOrdineA = 0;
        /// <summary>
        /// Holds the enum's zero value until set. That zero is the default IgnoreIfDefault on
        /// TipoOrdine refers to.
        /// </summary>
        private Enum.TipoControparte mTipoOrdine;

        /// <summary>
        /// AnnoDa.
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "Anno")]
        public Int32 AnnoDa
        {
            get { return mAnnoDa; }
            set
            {
                if (mAnnoDa != value)
                {
                    // Property names are passed as string literals here. Renaming a property means
                    // editing these strings too, or listeners keep receiving the old name.
                    RaiseNotifyPropertyChanging("AnnoDa");
                    mAnnoDa = value;
                    RaiseNotifyPropertyChanged("AnnoDa");
                }
            }
        }

        /// <summary>
        /// AnnoA.
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "Anno")]
        public Int32 AnnoA
        {
            get { return mAnnoA; }
            set
            {
                if (mAnnoA != value)
                {
                    RaiseNotifyPropertyChanging("AnnoA");
                    mAnnoA = value;
                    RaiseNotifyPropertyChanged("AnnoA");
                }
            }
        }

        /// <summary>
        /// ClasseOrdineDa.
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "IdClasse")]
        public Int32 ClasseOrdineDa
        {
            get { return mClasseOrdineDa; }
            set
            {
                // Int32 comparison: assigning 5 over 5 raises nothing, and 5 to 6 raises one
                // Changing and one Changed.
                if (mClasseOrdineDa != value)
                {
                    RaiseNotifyPropertyChanging("ClasseOrdineDa");
                    mClasseOrdineDa = value;
                    RaiseNotifyPropertyChanged("ClasseOrdineDa");
                }
            }
        }

        /// <summary>
        /// ClasseOrdineA.
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "IdClasse")]
        public Int32 ClasseOrdineA
        {
            get { return mClasseOrdineA; }
            set
            {
                if (mClasseOrdineA != value)
                {
                    RaiseNotifyPropertyChanging("ClasseOrdineA");
                    mClasseOrdineA = value;
                    RaiseNotifyPropertyChanged("ClasseOrdineA");
                }
            }
        }

        /// <summary>
        /// TipoOrdine.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", TableName = "STDClassiOrdini", FieldName = nameof(DBSTDClassiOrdini.TipoOrdine), Operator = Operator.Equal, IgnoreIfDefault = true)]
        [MapInputProperty(SourcePropertyName = "TipoOrdine")]
        public Enum.TipoControparte TipoOrdine
        {
            get { return mTipoOrdine; }
            set
            {
                // Enum != compares underlying values, so two members that share a number count as
                // equal and raise no events.
                if (mTipoOrdine != value)
                {
                    RaiseNotifyPropertyChanging("TipoOrdine");
                    mTipoOrdine = value;
                    RaiseNotifyPropertyChanged("TipoOrdine");
                }
            }
        }

        /// <summary>
        /// OnIsValid.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }
    }
}
