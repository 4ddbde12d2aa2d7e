/*
 * Holds the models report filters as serializable properties that raise change notifications. Each
 * setter raises changing, stores the value, then raises changed, and does nothing when the value
 * is equal. Only the brand carries a DataParameter; the code bounds carry none here.
 */
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Magazzino
{
    /// <summary>
    /// Parameters for the models report: a model code range plus an optional brand.
    /// </summary>
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class ModelliReportEntity : InvioMailBaseReportEntity
    {
        #region Private Data Members

        /// <summary>
        /// Lower bound of the model code range, at most 10 characters by StringLen.
        /// </summary>
        private string mCodiceDa;
        private string mCodiceA;
        private string mCodiceMarca;

        #endregion
        
        #region Data Members

        /// <summary>
        /// Both bounds take their input from the source property "Modello".
        /// </summary>
        [DataMember]
        [StringLen(10)]
        [MapInputProperty(SourcePropertyName = "Modello")]
        public string CodiceDa
        {
            get { return mCodiceDa; }
            set
            {
                // String != compares by value, so assigning an equal string from another instance
                // raises no notifications.
                if (mCodiceDa != value)
                {
                    // Changing is raised before the field is written, so listeners still read the
                    // old value; changed follows after the write.
                    RaiseNotifyPropertyChanging("CodiceDa");
                    mCodiceDa = value;
                    RaiseNotifyPropertyChanged("CodiceDa");
                }
            }
        }
        [DataMember]
        [StringLen(10)]
        [MapInputProperty(SourcePropertyName = "Modello")]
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
        /// Becomes an equality condition on MAGModelli.CodMarca among the record selections.
        /// IgnoreIfDefault is set for the unset brand.
        /// </summary>
        [DataMember]
        [StringLen(10)]
        [DataParameter(Group = DataParameter.RecordSelectionsGroup, TableName = "MAGModelli", FieldName = "CodMarca", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public string CodiceMarca
        {
            get { return mCodiceMarca; }
            set
            {
                if (mCodiceMarca != value)
                {
                    RaiseNotifyPropertyChanging("CodiceMarca");
                    mCodiceMarca = value;
                    RaiseNotifyPropertyChanged("CodiceMarca");
                }
            }
        }
        #endregion

        #region Gestione messaggi

        /// <summary>
        /// No base.OnIsValid call and no messages are added, so this entity adds no validation of
        /// its own.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {

        }

        #endregion
    }
}
