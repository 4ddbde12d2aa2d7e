/*
 * Returns the selected views as DisposableView items in Views.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Configurator
{
    [DataContract]
    [KnownType(typeof(DisposableView))]
    public class ChooseViewResult : ResultEntity
    {
        [DataMember]
        public ObservableList<DisposableView> Views { get; set; }
    }
}
