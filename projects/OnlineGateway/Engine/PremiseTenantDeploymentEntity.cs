/*
 * Serializable, change-notifying tenant deployment row returned by GetActiveTenant; setters notify
 * only on a real change, using the property name.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace OnlineGateway.Engine
{
    [DataContract]
    public class PremiseTenantDeploymentEntity : AbstractBindableEntity
    {
        int mIDTenant;
        int mIdAttivazione;

        [DataMember]
        [Column(Name = "IDTenant")]
        public int IDTenant  { get { return mIDTenant; } set { if (mIDTenant != value) { RaiseNotifyPropertyChanging("IDTenant"); mIDTenant = value; RaiseNotifyPropertyChanged("IDTenant"); } } }

        /// <summary>
        /// Bound to the IdRivenditore column, which GetActiveTenant matches against its
        /// idAttivazione argument.
        /// </summary>
        [DataMember]
        [Column(Name = "IdRivenditore")]
        public int IdAttivazione { get { return mIdAttivazione; } set { if (mIdAttivazione != value) { RaiseNotifyPropertyChanging("IdAttivazione"); mIdAttivazione = value; RaiseNotifyPropertyChanged("IdAttivazione"); } } }


    }
}
