/*
 * Defines a report entity derived from InvioMailBaseReportEntity that adds a DalCodice to AlCodice
 * code range. Both bounds map from the same Proprieta input property and are capped at 10
 * characters.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Operativi;
using Pellarex.Anagrafiche;
using System.Runtime.Serialization;
namespace Pellarex.Acquisti
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class ProprietaAcquistoReportEntity : InvioMailBaseReportEntity
	{

		#region Nuove Proprietà

        /// <summary>
        /// Both bounds take their input from Proprieta, so a single source value can fill either
        /// end. Neither bound carries a DataParameter attribute.
        /// </summary>
        private string mDalCodice;
        [DataMember]
        [MapInputProperty(SourcePropertyName = "Proprieta")]
        [StringLen(10)]
        public string DalCodice { get { return mDalCodice; }
            // Notifications are raised only when the value actually changes.
            set { if (mDalCodice != value) { RaiseNotifyPropertyChanging("DalCodice"); mDalCodice = value; RaiseNotifyPropertyChanged("DalCodice"); } } }

        private string mAlCodice;
        [DataMember]
        [MapInputProperty(SourcePropertyName = "Proprieta")]
        [StringLen(10)]
        public string AlCodice { get { return mAlCodice; }
            set { if (mAlCodice != value) { RaiseNotifyPropertyChanging("AlCodice"); mAlCodice = value; RaiseNotifyPropertyChanged("AlCodice"); } } }


		#endregion

		/// <summary>
		/// Empty, so this entity adds no messages and skips the base validation.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
		}
	}
}
