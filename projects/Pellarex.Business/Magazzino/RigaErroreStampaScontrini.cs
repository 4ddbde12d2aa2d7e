/*
 * A temp-table row carrying one error message from receipt printing; the string setter compares by
 * content and notifies only when the text actually changes.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Magazzino
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaErroreStampaScontrini : AbstractTempTableItem
    {
        string mMessaggio;

        [DataMember]
        public string Messaggio
        {
            get { return mMessaggio; }
            set
            {
                if (mMessaggio != value)
                {
                    RaiseNotifyPropertyChanging("Messaggio");
                    mMessaggio = value;
                    RaiseNotifyPropertyChanged("Messaggio");
                }
            }
        }
    }
}
