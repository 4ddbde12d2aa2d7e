/*
 * A temporary-table row carrying a single file name, mapped to the NomeFile column. Its setter
 * skips notifications when the same name is assigned again, so re-setting "a.xlsx" raises nothing.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Consolidati
{
    public class RigaSelezioneFiles : AbstractTempTableItem
    {
        private string mNomeFile;
        [DataMember]
        [Column(Name = "NomeFile")]
        public string NomeFile
        {
            get { return this.mNomeFile; }
            set
            {
                if (this.mNomeFile != value)
                {
                    this.RaiseNotifyPropertyChanging("NomeFile");
                    this.mNomeFile = value;
                    this.RaiseNotifyPropertyChanged("NomeFile");
                }
            }
        }
    }
}
