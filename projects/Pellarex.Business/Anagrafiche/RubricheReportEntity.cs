/*
 * Shared report parameters for address-book reports. It holds registry id, city, postal code and
 * province as record selections on STDAnagrafiche, plus three print options. StampaRiferimenti and
 * SoloValidi go into the Formulas group under the names AncheRiferimenti and SoloValidi.
 * RubricaSintetica has no DataParameter and instead drives the report-source choice in
 * RubricaFornitoriReportEntity.FetchReportSource. Each setter notifies only when the value
 * differs, and validation adds no messages.
 */
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Not sealed: RubricaFornitoriReportEntity derives from it and adds supplier-specific filters
    /// on top of these.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class RubricheReportEntity : InvioMailBaseReportEntity
    {
        /// <summary>
        /// The backing fields default to 0, null and false, which is the state of a new instance.
        /// </summary>
        int mIdAnagrafica;
        string mCitta;
        string mCap;
        string mProvincia;
        bool mStampaRiferimenti;
        bool mRubricaSintetica;
        bool mSoloValidi;

        /// <summary>
        /// The overridden id keeps its value in mIdAnagrafica. The selection field name comes from
        /// the HeaderMovimentazione constant, while the input mapping uses nameof on the same
        /// member.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = HeaderMovimentazione.IdAnagrafica, TableName = "STDAnagrafiche", Operator = Operator.NoOperator, IgnoreIfDefault = true)]
        [MapInputProperty(SourcePropertyName = nameof(HeaderMovimentazione.IdAnagrafica))]
        public override int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdAnagrafica));
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged(nameof(IdAnagrafica));
                }
            }
        }

        /// <summary>
        /// City, postal code and province follow one pattern. Each is a NoOperator record selection
        /// on STDAnagrafiche flagged IgnoreIfDefault, with input mapped from the registry property
        /// of the same name. Their length caps are 60, 10 and 3 characters respectively.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = AbstractAnagrafica.Citta, TableName = "STDAnagrafiche", Operator = Operator.NoOperator, IgnoreIfDefault = true)]
        [MapInputProperty(SourcePropertyName = nameof(AbstractAnagrafica.Citta))]
        [StringLen(60)]
        public string Citta
        {
            get { return mCitta; }
            set
            {
                if (mCitta != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Citta));
                    mCitta = value;
                    RaiseNotifyPropertyChanged(nameof(Citta));
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = AbstractAnagrafica.Cap, TableName = "STDAnagrafiche", Operator = Operator.NoOperator, IgnoreIfDefault = true)]
        [MapInputProperty(SourcePropertyName = nameof(AbstractAnagrafica.Cap))]
        [StringLen(10)]
        public string Cap
        {
            get { return mCap; }
            set
            {
                if (mCap != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Cap));
                    mCap = value;
                    RaiseNotifyPropertyChanged(nameof(Cap));
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = AbstractAnagrafica.Provincia, TableName = "STDAnagrafiche", Operator = Operator.NoOperator, IgnoreIfDefault = true)]
        [MapInputProperty(SourcePropertyName = nameof(AbstractAnagrafica.Provincia))]
        [StringLen(3)]
        public string Provincia
        {
            get { return mProvincia; }
            set
            {
                if (mProvincia != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Provincia));
                    mProvincia = value;
                    RaiseNotifyPropertyChanged(nameof(Provincia));
                }
            }
        }

        /// <summary>
        /// Sent as the Formulas parameter AncheRiferimenti, a different name from the property's
        /// own.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Formulas", Name = "AncheRiferimenti")]
        public bool StampaRiferimenti
        {
            get { return mStampaRiferimenti; }
            set
            {
                // Booleans compare by value, so setting true over true raises nothing and
                // listeners see only real flips.
                if (mStampaRiferimenti != value)
                {
                    RaiseNotifyPropertyChanging(nameof(StampaRiferimenti));
                    mStampaRiferimenti = value;
                    RaiseNotifyPropertyChanged(nameof(StampaRiferimenti));
                }
            }
        }

        /// <summary>
        /// Has no DataParameter, so the value is not passed as a report parameter.
        /// RubricaFornitoriReportEntity reads it in FetchReportSource to choose the layout.
        /// </summary>
        [DataMember]
        public bool RubricaSintetica
        {
            get { return mRubricaSintetica; }
            set
            {
                if (mRubricaSintetica != value)
                {
                    RaiseNotifyPropertyChanging(nameof(RubricaSintetica));
                    mRubricaSintetica = value;
                    RaiseNotifyPropertyChanged(nameof(RubricaSintetica));
                }
            }
        }

        /// <summary>
        /// Here the parameter name and the property name match, unlike StampaRiferimenti.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Formulas", Name = "SoloValidi")]
        public bool SoloValidi
        {
            get { return mSoloValidi; }
            set
            {
                if (mSoloValidi != value)
                {
                    RaiseNotifyPropertyChanging(nameof(SoloValidi));
                    mSoloValidi = value;
                    RaiseNotifyPropertyChanged(nameof(SoloValidi));
                }
            }
        }

        /// <summary>
        /// Empty override: it runs no checks on the filters and does not call the
        /// InvioMailBaseReportEntity implementation.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }
    }
}
