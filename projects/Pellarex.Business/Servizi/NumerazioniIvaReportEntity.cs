/*
 * Report parameter entity holding AnnoDa/AnnoA (Int32), SezionaleDa/SezionaleA (strings marked
 * StringLen(10)) and TipoRegistroIva of type Enum.TipoRegistro. Only TipoRegistroIva has a
 * DataParameter: an Equal condition on COGNumerazioniIva in the RecordSelections group, with
 * IgnoreIfDefault set. Setters notify only when the value changes, raising Changing before the
 * store and Changed after it. OnIsValid adds no messages.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Servizi
{
    /// <summary>
    /// Class entity NumerazioniIvaReportEntity.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class NumerazioniIvaReportEntity :  InvioMailBaseReportEntity
    {

        /// <summary>
        /// The Anno bounds start at zero and both map from "Anno". Any pair is accepted, including
        /// AnnoDa above AnnoA.
        /// </summary>
        private Int32 mAnnoDa = 0;
        private Int32 mAnnoA = 0;
        /// <summary>
        /// Both Sezionale bounds start null and map from "SezionaleIva". The setters do not enforce
        /// StringLen(10).
        /// </summary>
        private string mSezionaleDa;
        private string mSezionaleA;
        /// <summary>
        /// Holds the enum's zero value until set. Its MapInputProperty gives no SourcePropertyName.
        /// </summary>
        private Enum.TipoRegistro mTipoRegistroIva;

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
                    // Literal property names must be kept in step with the property names by hand.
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
        /// SezionaleDa.
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "SezionaleIva")]
        [StringLen(10)]
        public string SezionaleDa
        {
            get { return mSezionaleDa; }
            set
            {
                // String != compares contents, so re-assigning equal text raises no events.
                if (mSezionaleDa != value)
                {
                    RaiseNotifyPropertyChanging("SezionaleDa");
                    mSezionaleDa = value;
                    RaiseNotifyPropertyChanged("SezionaleDa");
                }
            }
        }

        /// <summary>
        /// SezionaleA.
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "SezionaleIva")]
        [StringLen(10)]
        public string SezionaleA
        {
            get { return mSezionaleA; }
            set
            {
                if (mSezionaleA != value)
                {
                    RaiseNotifyPropertyChanging("SezionaleA");
                    mSezionaleA = value;
                    RaiseNotifyPropertyChanged("SezionaleA");
                }
            }
        }

        /// <summary>
        /// TipoRegistroIva.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", TableName = "COGNumerazioniIva", FieldName = "TiporegIva", Operator = Operator.Equal, IgnoreIfDefault = true)]
        [MapInputProperty]
        public Enum.TipoRegistro TipoRegistroIva
        {
            get { return mTipoRegistroIva; }
            set
            {
                // The DataParameter on this property gives FieldName as a plain string,
                // "TiporegIva", rather than a nameof, so the compiler does not check it against a
                // column member. Keep its exact spelling when editing.
                if (mTipoRegistroIva != value)
                {
                    RaiseNotifyPropertyChanging("TipoRegistroIva");
                    mTipoRegistroIva = value;
                    RaiseNotifyPropertyChanged("TipoRegistroIva");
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
