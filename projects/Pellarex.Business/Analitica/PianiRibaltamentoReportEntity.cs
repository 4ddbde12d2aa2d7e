/*
 * Holds the filters for a report on cost-transfer plans: a from and to plan code, each up to 10
 * characters and both mapped from Piano, and the origin and destination types. The two types are
 * declared as record selections on ANAPianoRibaltamentoTesta with an equality operator and
 * IgnoreIfDefault set. OnIsValid is empty and does not call the base, so this entity adds no
 * validation messages. The setters raise Changing and Changed only when the value really changes.
 */
using Pellarex.Common;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Analitica
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class PianiRibaltamentoReportEntity : InvioMailBaseReportEntity
    {
        #region Methods

        /// <summary>
        /// Left empty without calling base.OnIsValid, so any rules the base type adds are not
        /// applied to this report.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        #endregion

        #region Parameters

        private string mDalPiano;

        /// <summary>
        /// The plan code bounds have no DataParameter, unlike the two type filters below.
        /// </summary>
        [DataMember()]
        [StringLen(10), MapInputProperty(SourcePropertyName = "Piano")]
        public string DalPiano
        {
            get { return mDalPiano; }
            set
            {
                if (mDalPiano != value)
                {
                    RaiseNotifyPropertyChanging("DalPiano");
                    mDalPiano = value;
                    RaiseNotifyPropertyChanged("DalPiano");
                }
            }
        }

        private string mAlPiano;

        [DataMember()]
        [StringLen(10), MapInputProperty(SourcePropertyName = "Piano")]
        public string AlPiano
        {
            get { return mAlPiano; }
            set
            {
                if (mAlPiano != value)
                {
                    RaiseNotifyPropertyChanging("AlPiano");
                    mAlPiano = value;
                    RaiseNotifyPropertyChanged("AlPiano");
                }
            }
        }

        private TipologiaRibaltamento mTipoOrigine;

        /// <summary>
        /// Compared with equality against TipoOrigine. IgnoreIfDefault is set, so the default enum
        /// value is meant to leave the selection out.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "RecordSelections", FieldName = "TipoOrigine", TableName = "ANAPianoRibaltamentoTesta", Operator = Operator.Equal, IgnoreIfDefault = true), MapInputProperty(SourcePropertyName = "TipoOrigine")]
        public TipologiaRibaltamento TipoOrigine
        {
            get { return mTipoOrigine; }
            set
            {
                if (mTipoOrigine != value)
                {
                    RaiseNotifyPropertyChanging("TipoOrigine");
                    mTipoOrigine = value;
                    RaiseNotifyPropertyChanged("TipoOrigine");
                }
            }
        }

        private TipologiaRibaltamento mTipoDestinazione;

        /// <summary>
        /// Set up like TipoOrigine, on the same table, but for the TipoDestinazione field.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "RecordSelections", FieldName = "TipoDestinazione", TableName = "ANAPianoRibaltamentoTesta", Operator = Operator.Equal, IgnoreIfDefault = true), MapInputProperty(SourcePropertyName = "TipoDestinazione")]
        public TipologiaRibaltamento TipoDestinazione
        {
            get { return mTipoDestinazione; }
            set
            {
                if (mTipoDestinazione != value)
                {
                    RaiseNotifyPropertyChanging("TipoDestinazione");
                    mTipoDestinazione = value;
                    RaiseNotifyPropertyChanged("TipoDestinazione");
                }
            }
        }

        #endregion
    }
}
