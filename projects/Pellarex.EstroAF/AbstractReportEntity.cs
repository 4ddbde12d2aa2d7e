/*
 * Base for entities that drive a printed report. It holds the list of report sources with their
 * selected source and file, the user and item the report belongs to, export and page settings, and
 * a virtual hook that derived classes use to load saved print settings. Every property change
 * routed through RaiseNotifyPropertyChanged also calls FetchReportSource with that property's
 * name. The exception is deserialization: the OnDeserializing and OnDeserialized callbacks raise
 * and lower a flag around the data-contract reads. RptFileName is not stored itself; it reads and
 * writes the selection inside ReportSources.
 */
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.EstroAF.Core;
using System.ComponentModel;

namespace Pellarex.EstroAF
{
    [DataContract(Namespace = CommonNamespace.EntityNS)]
    public abstract class AbstractReportEntity : AbstractParamEntity
    {
        // Rapporto di stampa selezionato
        private ReportSources mReportSources = null;

        // Indica se l'entità viene serializzata/deserializzata
        private bool mSerialize = false;

        //EDI username a cui appartiene
        private string mUserName = null;

        //EDI a cui appartiene
        private string mItemName = null;

        //Chiusura popup anteprima report
        private bool mWarningOff = false;

        /// <summary>
        /// Elenco dei rapporti di stampa disponibili
        /// </summary>
        [DataMember]
        public ReportSources ReportSources
        {
            get
            {
                return mReportSources;
            }
            set
            {
                // Setting an equal value raises no events and so does not call FetchReportSource.
                if (mReportSources != value)
                {
                    RaiseNotifyPropertyChanging("ReportSources");
                    mReportSources = value;
                    RaiseNotifyPropertyChanged("ReportSources");
                }
            }
        }

        /// <summary>
        /// UserName and ItemName both belong to the LocationParameters parameter group and map to
        /// columns of the same name; each change reaches FetchReportSource through the override
        /// below.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        [Column(Name = "UserName")]
        public string UserName
        {
            get { return mUserName; }
            set
            {
                if (mUserName != value)
                {
                    RaiseNotifyPropertyChanging("UserName");
                    mUserName = value;
                    RaiseNotifyPropertyChanged("UserName");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        [Column(Name = "ItemName")]
        public string ItemName
        {
            get { return mItemName; }
            set
            {
                if (mItemName != value)
                {
                    RaiseNotifyPropertyChanging("ItemName");
                    mItemName = value;
                    RaiseNotifyPropertyChanged("ItemName");
                }
            }
        }

        /// <summary>
        /// The base notification runs first and FetchReportSource only after it, so listeners see
        /// the new value before any report settings are loaded. The fetch is skipped during
        /// deserialization because DataMember setters run while the payload is still being read.
        /// </summary>
        protected override void RaiseNotifyPropertyChanged(string propertyName)
        {
            base.RaiseNotifyPropertyChanged(propertyName);

            if (!mSerialize)
            {
                FetchReportSource(propertyName);
            }
        }

        /// <summary>
        /// Nome del file rpt attualmente selezionato
        /// </summary>
        public string RptFileName
        {
            get
            {
                // A missing link anywhere in the chain (ReportSources, selected source, its Files,
                // selected file) yields an empty string rather than null.
                if (ReportSources == null) return string.Empty;
                if (ReportSources.SelectedItem == null) return string.Empty;
                var source = ReportSources.SelectedItem;
                if (source.Files == null) return string.Empty;
                if (source.Files.SelectedItem == null) return string.Empty;
                return source.Files.SelectedItem.Name;
            }
            set
            {
                // With no ReportSources the assignment is ignored.
                if (ReportSources == null) return;

                // Picks the first source whose Files contain a file with the given name; for
                // example, if sources A and B both hold x.rpt, A is selected.
                var source = ReportSources.FirstOrDefault(x => x.Files.FindByName(value) != null);

                // If no source holds that name, the current selection is left unchanged.
                if (source != null)
                {
                    ReportSources.SelectedItem = source;
                    // Once the source is selected, its file selection is set to the first file
                    // whose Name equals the value exactly.
                    ReportSources.SelectedItem.Files.SelectedItem = ReportSources.SelectedItem.Files.FirstOrDefault(x => x.Name == value);
                }
            }
        }

        /// <summary>
        /// Proprietà che indica se mostrare o meno il popup alla chiusura
        /// </summary>
        [DataMember]
        public bool WarningOff
        {
            get
            {
                return mWarningOff;
            }

            // Unlike the other properties, setting WarningOff raises no change notification and so
            // never triggers FetchReportSource.
            set
            {
                mWarningOff = value;
            }
        }

        /// <summary>
        /// Scarica le impostazioni di stampa salvate per la classe AbstractReportEntity, in particolare la struttura di tipo ReportSources, contenente informazioni inerenti la stampa del report sia in Thin Client che in Win Form.
        /// </summary>
        /// <param name="propertyName">Nome della proprietà della classe AbstractReportEntity su cui poter agire.</param>
        protected virtual void FetchReportSource(string propertyName)
        {
        }

        /// <summary>
        /// Clears the flag once all members are read, so later property changes trigger
        /// FetchReportSource again.
        /// </summary>
        [OnDeserialized]
        void OnDeserializedMethod(StreamingContext context)
        {
            mSerialize = false;
        }

        /// <summary>
        /// Called by the data-contract serializer before any member is read; the flag suppresses
        /// FetchReportSource for the setters that run during deserialization.
        /// </summary>
        [OnDeserializing]
        void OnDeserializingMethod(StreamingContext context)
        {
            mSerialize = true;
        }

        private bool mNoDBSource = false;
        [DataMember]
        public bool NoDBSource
        {
            get
            {
                return mNoDBSource;
            }
            set
            {
                if (mNoDBSource != value)
                {
                    RaiseNotifyPropertyChanging("NoDBSource");
                    mNoDBSource = value;
                    RaiseNotifyPropertyChanged("NoDBSource");
                }
            }
        }

        private int mNumberOfPages = 0;
        [NoTemplate]
        public int NumberOfPages
        {
            get
            {
                return mNumberOfPages;
            }
            // This setter raises both events on every assignment, even when the value is
            // unchanged. NumberOfPages is not a DataMember, so serialization does not carry it.
            set
            {
                mNumberOfPages = 0;
                RaiseNotifyPropertyChanging("NumberOfPages");
                mNumberOfPages = value;
                RaiseNotifyPropertyChanged("NumberOfPages");
            }
        }

        string mDefaultExportFileName = null;
        /// <summary>
        /// Serialized, and carries the NoTemplate and MapInputProperty markers.
        /// </summary>
        [NoTemplate]
        [MapInputProperty]
        [DataMember]
        public string DefaultExportFileName
        {
            get
            {
                return mDefaultExportFileName;
            }
            set
            {
                if (mDefaultExportFileName != value)
                {
                    RaiseNotifyPropertyChanging("DefaultExportFileName");
                    mDefaultExportFileName = value;
                    RaiseNotifyPropertyChanged("DefaultExportFileName");
                }
            }
        }


        /// <summary>
        /// Serialized but hidden from editor IntelliSense by EditorBrowsableState.Never; as an
        /// auto-property it raises no change events.
        /// </summary>
        [DataMember]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Core.VBReportItem VBReportItem
        {
            get; set;
        }

        /// <summary>
        /// Returns null here; derived classes can override it to supply the item name and link of a
        /// report attachment.
        /// </summary>
        public virtual DmsReportAttachment DmsReportAttachment()
        {
            return null;
        }
    }

    /// <summary>
    /// Holds the item name and link returned by DmsReportAttachment; it carries no data-contract
    /// attributes.
    /// </summary>
    public class DmsReportAttachment
    {
        public string ItemName{ get; set; }
        public string PkLink { get; set; }
    }
}
