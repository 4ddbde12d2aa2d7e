/*
 * Extends the report entity with custom replacement files and a list of names that IsFincato
 * checks against. OnIsValid runs the base checks first, then adds its own errors for repeated or
 * incomplete custom files.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Configurator
{
    [DataContract]
    public class SDPReportExtEntity : SDPReportEntityBase
    {
        /// <summary>
        /// Lista dei nomi per i peldero
        /// </summary>
        [DataMember]
        public List<SDPPelderoName> PelderoList;
        /// <summary>
        /// Matches ItemName ignoring case. reportName and PelderoList must not be null, because
        /// ToLower is called on both sides.
        /// </summary>
        public bool IsFincato(string reportName)
        {
            // Returns true at the first case-insensitive match, e.g. "Report1" matches an entry
            // "REPORT1". An empty list returns false.
            if (this.PelderoList.Where(a => a.ItemName.ToLower() == reportName.ToLower()).FirstOrDefault() != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Both lists start empty, so IsFincato and OnIsValid can enumerate them immediately.
        /// </summary>
        public SDPReportExtEntity()
        {
            this.CustomFiles = new ObservableList<SDPCustomFileRow>();
            this.PelderoList = new List<SDPPelderoName>();
        }

        private ObservableList<SDPCustomFileRow> mCustomFiles;

        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
            // Rows are grouped by the OriginalFile and FileName pair, whatever their State, and
            // Skip(1).Any() is true for any group of two or more. The whole list then gets one
            // error, however many pairs repeat.
            if (this.CustomFiles.GroupBy(x => new { x.OriginalFile, x.FileName }).Where(x => x.Skip(1).Any()).Count() >= 1)
            {
                messageList.Add(new MessageItem("Non si può selezionare due volte lo stesso report da sostituire", -1, "CustomFiles.", MessageType.Error));
            }

            // Only rows whose State is neither Deleted nor Unchanged are checked field by field.
            // Each missing value adds its own error, with a path built from the row's zero-based
            // index.
            foreach (var item in this.CustomFiles.Where(a => a.State != Pellarex.EstroAF.EntityState.Deleted && a.State != Pellarex.EstroAF.EntityState.Unchanged))
            {
                
                if( string.IsNullOrEmpty(item.OriginalFile))
                {
                    messageList.Add(new MessageItem("Inserire il file standard che si vuole sostituire con quello personalizzato", -1, "CustomFiles." + this.CustomFiles.IndexOf(item).ToString(), MessageType.Error));
                }
                if(string.IsNullOrEmpty(item.Description))
                {
                    messageList.Add(new MessageItem("Inserire una descrizione per il file personalizzato", -1, "CustomFiles." + this.CustomFiles.IndexOf(item).ToString(), MessageType.Error));
                }
                // File and RelativePath are tested with IsNullOrWhiteSpace, so blank text fails as
                // well. One error covers either value being missing.
                if(string.IsNullOrWhiteSpace(item.File) || string.IsNullOrWhiteSpace(item.RelativePath))
                {
                    messageList.Add(new MessageItem("Specificare un File", -1, "CustomFiles." + this.CustomFiles.IndexOf(item).ToString(), MessageType.Error));
                }
            }
        }
        /// <summary>
        /// L'elenco dei custom file
        /// </summary>
        [DataMember]
        public ObservableList<SDPCustomFileRow> CustomFiles
        {
            get { return this.mCustomFiles; }
            set
            {
                if (mCustomFiles != value)
                {
                    this.RaiseNotifyPropertyChanging("CustomFiles");
                    mCustomFiles = value;
                    RaiseNotifyPropertyChanged("CustomFiles");
                }
            }
        }
    }
}
