/*
 * Describes a selection made of a CodiceDa/CodiceA code range, an optional CodiceFamiglia filter
 * and a SenzaFamiglia flag, serialized as a data contract on top of InvioMailBaseReportEntity. The
 * range bounds carry MapInputProperty attributes pointing at ClasseArticolo. The other two carry
 * DataParameter attributes in the RecordSelections and Formulas groups. Every setter raises
 * changing and changed notifications around the store only when the value actually differs.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Magazzino
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ClasseArticoliReportEntity : InvioMailBaseReportEntity
    {
        #region VARIABLES
        private string mCodiceDa;
        private string mCodiceA;
        private string mCodiceFamiglia;
        private bool mSenzaFamiglia;
        #endregion

        #region PROPERTIES
        /// <summary>
        /// CodiceDa and CodiceA both name ClasseArticolo as their MapInputProperty source and are
        /// capped at 10 characters by StringLen.
        /// </summary>
        [DataMember]
        [StringLen(10)]
        [MapInputProperty(SourcePropertyName = "ClasseArticolo")]
        public string CodiceDa
        {
            get { return mCodiceDa; }
            set
            {
                if (mCodiceDa != value)
                {
                    RaiseNotifyPropertyChanging("CodiceDa");
                    mCodiceDa = value;
                    RaiseNotifyPropertyChanged("CodiceDa");
                }
            }
        }
        [DataMember]
        [StringLen(10)]
        [MapInputProperty(SourcePropertyName = "ClasseArticolo")]
        public string CodiceA
        {
            get { return mCodiceA; }
            set
            {
                if (mCodiceA != value)
                {
                    RaiseNotifyPropertyChanging("CodiceA");
                    mCodiceA = value;
                    RaiseNotifyPropertyChanged("CodiceA");
                }
            }
        }
        /// <summary>
        /// Declared as an Equal condition on MAGClasseArticoli.CodFamiglia with IgnoreIfDefault =
        /// true; for a string the default is null, the value it holds before any assignment. Its
        /// StringLen is 50, wider than the 10 allowed for the class codes.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", TableName = "MAGClasseArticoli", FieldName = "CodFamiglia", Operator = Operator.Equal, IgnoreIfDefault = true)]
        [StringLen(50)]
        public string CodiceFamiglia
        {
            get { return mCodiceFamiglia; }
            set
            {
                if (mCodiceFamiglia != value)
                {
                    RaiseNotifyPropertyChanging("CodiceFamiglia");
                    mCodiceFamiglia = value;
                    RaiseNotifyPropertyChanged("CodiceFamiglia");
                }
            }
        }

        /// <summary>
        /// Passed in the Formulas group under the name ckbNoFamiglia rather than as a record
        /// selection; false is its initial value.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Formulas", Name = "ckbNoFamiglia")]
        public bool SenzaFamiglia
        {
            get { return mSenzaFamiglia; }
            set
            {
                if (mSenzaFamiglia != value)
                {
                    RaiseNotifyPropertyChanging("SenzaFamiglia");
                    mSenzaFamiglia = value;
                    RaiseNotifyPropertyChanged("SenzaFamiglia");
                }
            }
        }
        #endregion

        #region CONSTRUCTORS

        #endregion

        #region METHODS
        /// <summary>
        /// Adds no messages and does not call the base OnIsValid.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {

        }
        #endregion
    }
}
