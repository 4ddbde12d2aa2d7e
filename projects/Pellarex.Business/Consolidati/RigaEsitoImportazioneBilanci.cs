/*
 * A temporary-table row that pairs a sheet name with a message. Both properties are serialized and
 * mapped to columns of the same name. Each setter raises changing and changed notifications only
 * when the value actually differs.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Consolidati
{
    [DataContract]
    public class RigaEsitoImportazioneBilanci : AbstractTempTableItem
    {

        private string mNomeFoglioFile;
        [DataMember]
        [Column(Name = "NomeFoglioFile")]

        public string NomeFoglioFile
        {
            get { return this.mNomeFoglioFile; }
            set
            {
                if (this.mNomeFoglioFile != value)
                {
                    this.RaiseNotifyPropertyChanging("NomeFoglioFile");
                    this.mNomeFoglioFile = value;
                    this.RaiseNotifyPropertyChanged("NomeFoglioFile");
                }
            }
        }

        /// <summary>
        /// Messaggio is the text paired with NomeFoglioFile in the same row.
        /// </summary>
        private string mMessaggio;
        [DataMember]
        [Column(Name = "Messaggio")]
        public string Messaggio
        {
            get { return this.mMessaggio; }
            set
            {
                if (this.mMessaggio != value)
                {
                    this.RaiseNotifyPropertyChanging("Messaggio");
                    this.mMessaggio = value;
                    this.RaiseNotifyPropertyChanged("Messaggio");
                }
            }
        }
    }
}
