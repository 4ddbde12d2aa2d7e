/*
 * Returns the groups to the caller as a DisposableGroup list in Groups.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Configurator
{
    [DataContract]
    [KnownType(typeof(FileInformation))]
    public class ChooseGroupResult : ResultEntity
    {
        [DataMember]
        public ObservableList<DisposableGroup> Groups { get; set; }
    }
}
