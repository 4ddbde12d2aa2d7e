/*
 * Holds the filter values for a report entity derived from StampeOrdiniOperativiEntity: a document
 * date range, an article range, a RagioneSociale, a document number range and CausaleAnalitica,
 * Commessa and Sottocommessa codes. Each value sits in a private field behind a property whose
 * setter raises change notifications around the assignment. Most filters are tagged as
 * LocationParameters under their own parameter names, and validation adds no messages.
 */
using System;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Operativi;
using Pellarex.Anagrafiche;
using System.Runtime.Serialization;
namespace Pellarex.Acquisti
{
	public class ElencoOrdiniDaFattureDdtReportEntity : StampeOrdiniOperativiEntity
	{
        #region Proprietà


        /// <summary>
        /// Backing field; it is written only through the property setter, which raises the change
        /// notifications.
        /// </summary>
        private DateTime mDaDataDocumento;
        /// <summary>
        /// Marked with a dynamic default of FirstDayOfMonth and exposed as the LocationParameters
        /// value DaDataDoc.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters", Name = "DaDataDoc")]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfMonth)]
        public DateTime DaDataDocumento { get { return mDaDataDocumento; }
            // The setter returns early when the value is unchanged, so no notifications fire.
            // Otherwise it raises changing, assigns, then raises changed. Every property in this
            // file follows the same pattern.
            set { if (mDaDataDocumento != value) { RaiseNotifyPropertyChanging("DaDataDocumento"); mDaDataDocumento = value; RaiseNotifyPropertyChanged("DaDataDocumento"); } } }

        /// <summary>
        /// Upper bound of the document date range, with a dynamic default of LastDayOfMonth and the
        /// parameter name ADataDoc.
        /// </summary>
        private DateTime mADataDocumento;
        [DataMember]
        [DataParameter(Group = "LocationParameters", Name = "ADataDoc")]
        [DynamicDate(DefaultValue = DynamicDateValues.LastDayOfMonth)]
        public DateTime ADataDocumento { get { return mADataDocumento; }
            set { if (mADataDocumento != value) { RaiseNotifyPropertyChanging("ADataDocumento"); mADataDocumento = value; RaiseNotifyPropertyChanged("ADataDocumento"); } } }

        /// <summary>
        /// Article range start, limited to 50 characters. Unlike the other filters here it carries
        /// no DataParameter attribute.
        /// </summary>
        private string mArticoloDa;
        [DataMember]
        [StringLen(50)]
        public string ArticoloDa { get { return mArticoloDa; }
            set { if (mArticoloDa != value) { RaiseNotifyPropertyChanging("ArticoloDa"); mArticoloDa = value; RaiseNotifyPropertyChanged("ArticoloDa"); } } }

        /// <summary>
        /// Article range end. Like ArticoloDa, it is limited to 50 characters and has no
        /// DataParameter attribute.
        /// </summary>
        private string mArticoloA;
        [DataMember]
        [StringLen(50)]
        public string ArticoloA { get { return mArticoloA; }
            set { if (mArticoloA != value) { RaiseNotifyPropertyChanging("ArticoloA"); mArticoloA = value; RaiseNotifyPropertyChanged("ArticoloA"); } } }

        /// <summary>
        /// Limited to 80 characters and exposed under the parameter name IdAnagrafica rather than
        /// its own name.
        /// </summary>
        private string mRagioneSociale;
        [DataMember]
		[StringLen(80)]
        [DataParameter(Group = "LocationParameters", Name = "IdAnagrafica")]
        public string RagioneSociale { get { return mRagioneSociale; }
            set { if (mRagioneSociale != value) { RaiseNotifyPropertyChanging("RagioneSociale"); mRagioneSociale = value; RaiseNotifyPropertyChanged("RagioneSociale"); } } }

        /// <summary>
        /// Document number bounds are strings of up to 20 characters, passed as DaNumeroDoc and
        /// ANumeroDoc.
        /// </summary>
        private string mDaNumeroDocumento;
        [DataMember]
        [StringLen(20)]
        [DataParameter(Group = "LocationParameters", Name = "DaNumeroDoc")]
        public string DaNumeroDocumento { get { return mDaNumeroDocumento; }
            set { if (mDaNumeroDocumento != value) { RaiseNotifyPropertyChanging("DaNumeroDocumento"); mDaNumeroDocumento = value; RaiseNotifyPropertyChanged("DaNumeroDocumento"); } } }

        private string mANumeroDocumento;
        [DataMember]
        [StringLen(20)]
        [DataParameter(Group = "LocationParameters", Name = "ANumeroDoc")]
        public string ANumeroDocumento { get { return mANumeroDocumento; }
            set { if (mANumeroDocumento != value) { RaiseNotifyPropertyChanging("ANumeroDocumento"); mANumeroDocumento = value; RaiseNotifyPropertyChanged("ANumeroDocumento"); } } }


        /// <summary>
        /// The three code filters below each map from an input property of the same name and are
        /// exposed as LocationParameters.
        /// </summary>
        private string mCausaleAnalitica;
        [DataMember]
        [MapInputProperty(SourcePropertyName = "CausaleAnalitica")]
        [DataParameter(Group = "LocationParameters", Name = "CausaleAnalitica")]
        public string CausaleAnalitica { get { return mCausaleAnalitica; }
            set { if (mCausaleAnalitica != value) { RaiseNotifyPropertyChanging("CausaleAnalitica"); mCausaleAnalitica = value; RaiseNotifyPropertyChanged("CausaleAnalitica"); } } }

        private string mCommessa;
        [DataMember]
        [MapInputProperty(SourcePropertyName = "Commessa")]
        [DataParameter(Group = "LocationParameters", Name = "CodCommessa")]
        public string Commessa { get { return mCommessa; }
            set { if (mCommessa != value) { RaiseNotifyPropertyChanging("Commessa"); mCommessa = value; RaiseNotifyPropertyChanged("Commessa"); } } }

        private string mSottocommessa;
        [DataMember]
        [MapInputProperty(SourcePropertyName = "Sottocommessa")]
        [DataParameter(Group = "LocationParameters", Name = "CodSottocommessa")]
        public string Sottocommessa { get { return mSottocommessa; }
            set { if (mSottocommessa != value) { RaiseNotifyPropertyChanging("Sottocommessa"); mSottocommessa = value; RaiseNotifyPropertyChanged("Sottocommessa"); } } }

		#endregion

		/// <summary>
		/// Left empty, so this entity adds no validation messages and does not invoke the base
		/// validation.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
		}
	}
}
