/*
 * Carries the chosen database sources back to the caller as a DisposableDB list in DBSources.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Configurator
{
    [DataContract]
    [KnownType(typeof(FileInformation))]
    public class ChooseDBSourceResult : ResultEntity
    {
        [DataMember]
        public ObservableList<DisposableDB> DBSources { get; set; }
    }
}
