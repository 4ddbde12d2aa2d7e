/*
 * Holds a pair of category codes as report inputs. Each code is a 10-character string mapped from
 * CodiceCategoria, and its setter raises changing and changed notifications only around a real
 * change of value.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Cespiti
{
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public class CategorieCespitiReportEntity : InvioMailBaseReportEntity
    {
        #region Data Member

        private string mDallaCategoria = string.Empty;
        private string mAllaCategoria = string.Empty;
        #endregion


        #region Property

        /// <summary>
        /// Both properties name the same source, CodiceCategoria. The limit here is 10, shorter
        /// than the 50 used for asset codes in the sibling entities.
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "CodiceCategoria")]
		[StringLen(10)]
		public string DallaCategoria
        {
            get
            {
                return mDallaCategoria;
            }
            set
            {
                // A same-value assignment is skipped entirely, so listeners see no notification
                // for it.
                if (mDallaCategoria != value)
                {
                    RaiseNotifyPropertyChanging("DallaCategoria");
                    mDallaCategoria = value;
                    RaiseNotifyPropertyChanged("DallaCategoria");
                }
            }
        }

        [DataMember]
        [MapInputProperty(SourcePropertyName = "CodiceCategoria")]
		[StringLen(10)]
		public string AllaCategoria
        {
            get
            {
                return mAllaCategoria;
            }
            set
            {
                if (mAllaCategoria != value)
                {
                    RaiseNotifyPropertyChanging("AllaCategoria");
                    mAllaCategoria = value;
                    RaiseNotifyPropertyChanged("AllaCategoria");
                }
            }
        }

        #endregion

        /// <summary>
        /// Adds no checks of its own, so any pair of codes, empty ones included, raises no message
        /// here.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }
    }
}
