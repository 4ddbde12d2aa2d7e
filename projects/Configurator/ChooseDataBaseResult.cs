/*
 * Returns the databases gathered for the dialog as DataBaseInformation items in DataBases.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Configurator
{
    [DataContract]
    [KnownType(typeof(DataBaseInformation))]
    public class ChooseDataBaseResult: ResultEntity
    {
        [DataMember]
        public ObservableList<DataBaseInformation> DataBases { get; set; }
    }
}
