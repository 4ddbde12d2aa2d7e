/*
 * Holds the selection inputs for a fixed-asset class report: a pair of class codes mapped from
 * ClasseCespite, plus a print type that starts as Dettagliata. Each setter stores the value and
 * raises changing and changed notifications only when it differs from the current one. Validation
 * adds no messages.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Cespiti
{
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public class ClasseCespitiReportEntity : InvioMailBaseReportEntity
    {
        #region Data Member

        private string mDallaClasseCespite = string.Empty;
        private string mAllaClasseCespite = string.Empty;
        /// <summary>
        /// The print type starts as Dettagliata, so a new instance carries the detailed option
        /// until TipoStampa is set to another member.
        /// </summary>
        private TipoStampaSinteticaDettagliata mTipoStampa = TipoStampaSinteticaDettagliata.Dettagliata;

        #endregion


        #region Property

        /// <summary>
        /// Both class-code properties name ClasseCespite as their source and share the 50-character
        /// limit.
        /// </summary>
        [DataMember]
        [StringLen(50)]
        [MapInputProperty(SourcePropertyName = "ClasseCespite")]
        public string DallaClasseCespite
        {
            get
            {
                return mDallaClasseCespite;
            }
            set
            {
                if (mDallaClasseCespite != value)
                {
                    RaiseNotifyPropertyChanging("DallaClasseCespite");
                    mDallaClasseCespite = value;
                    RaiseNotifyPropertyChanged("DallaClasseCespite");
                }
            }
        }

        [DataMember]
        [StringLen(50)]
        [MapInputProperty(SourcePropertyName = "ClasseCespite")]
        public string AllaClasseCespite
        {
            get
            {
                return mAllaClasseCespite;
            }
            set
            {
                if (mAllaClasseCespite != value)
                {
                    RaiseNotifyPropertyChanging("AllaClasseCespite");
                    mAllaClasseCespite = value;
                    RaiseNotifyPropertyChanged("AllaClasseCespite");
                }
            }
        }

        /// <summary>
        /// An enum property with no mapping or parameter attribute; it reaches consumers only
        /// through the data contract.
        /// </summary>
        [DataMember]
        public TipoStampaSinteticaDettagliata TipoStampa
        {
            get
            {
                return mTipoStampa;
            }
            set
            {
                // Enum members compare by value, so setting the current member again raises
                // nothing.
                if (mTipoStampa != value)
                {
                    RaiseNotifyPropertyChanging("TipoStampa");
                    mTipoStampa = value;
                    RaiseNotifyPropertyChanged("TipoStampa");
                }
            }
        }

		#endregion

		/// <summary>
		/// Empty override: this entity adds no validation messages.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
        {
        }
    }
}
