/*
 * Report parameter entity with a from/to range of unit of measure codes. Each bound is limited to
 * 10 characters and takes its input from the UnitaMisura source property. The setters raise change
 * notifications only when the value really changes.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Magazzino
{
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class UnitaMisuraReportEntity : InvioMailBaseReportEntity
    {
        private string mCodiceDa;
        private string mCodiceA;

        [DataMember]
        [StringLen(10)]
        [MapInputProperty(SourcePropertyName = "UnitaMisura")]
        public string CodiceDa
        {
            // The changing event is raised before the field is written, so its handlers still see
            // the old value.
            get => mCodiceDa;
            set
            {
                // String != compares by value, so setting an equal string raises no events.
                if (mCodiceDa != value)
                {
                    // The property name is passed as a literal, so a rename must update these
                    // strings too.
                    RaiseNotifyPropertyChanging("CodiceDa");
                    mCodiceDa = value;
                    RaiseNotifyPropertyChanged("CodiceDa");
                }
            }
        }

        [DataMember]
        [StringLen(10)]
        [MapInputProperty(SourcePropertyName = "UnitaMisura")]
        public string CodiceA
        {
            get => mCodiceA;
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
        /// Empty override, so this entity adds no validation messages and the base OnIsValid is not
        /// called.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {

        }
    }
}
