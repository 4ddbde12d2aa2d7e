/*
 * Holds a pair of causale codes as report inputs. Both are 10-character strings mapped from the
 * Causale source property, and their setters notify only on an actual change.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Cespiti
{
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public class CausaliCespitiReportEntity : InvioMailBaseReportEntity
    {
        #region Data Member

        private string mDallaCausale = string.Empty;
        private string mAllaCausale = string.Empty;
        #endregion


        #region Property

        /// <summary>
        /// DallaCausale and AllaCausale declare the same source property and limit, so they differ
        /// only in name.
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "Causale")]
		[StringLen(10)]
		public string DallaCausale
        {
            get
            {
                return mDallaCausale;
            }
            set
            {
                // Notifications bracket the assignment: changing before the field is written,
                // changed after.
                if (mDallaCausale != value)
                {
                    RaiseNotifyPropertyChanging("DallaCausale");
                    mDallaCausale = value;
                    RaiseNotifyPropertyChanged("DallaCausale");
                }
            }
        }

        [DataMember]
        [MapInputProperty(SourcePropertyName = "Causale")]
		[StringLen(10)]
		public string AllaCausale
        {
            get
            {
                return mAllaCausale;
            }
            set
            {
                if (mAllaCausale != value)
                {
                    RaiseNotifyPropertyChanging("AllaCausale");
                    mAllaCausale = value;
                    RaiseNotifyPropertyChanged("AllaCausale");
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
