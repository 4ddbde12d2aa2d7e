/*
 * Holds a mask's lookup rows in TagDatalists, its standard view positions, and a few flags and
 * column names. The notifying properties raise changing and changed events only when the value
 * actually differs. SDP, Auto and FilterAuto are plain auto-properties that raise no events.
 * OnIsValid adds one error for each active lookup row that lacks essential data. Current is an
 * in-memory working row that is not serialized.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Configurator
{
    [DataContract]
    public class SDPDatalistEntity : AbstractCardEntity
    {
        /// <summary>
        /// Both lists start empty so bindings can enumerate them at once. OnIsValid reads
        /// TagDatalists directly, so it must not be null when validation runs.
        /// </summary>
        public SDPDatalistEntity()
        {
            this.TagDatalists = new ObservableList<SDPDataListRow>();
            this.DatalistViewStandardPosition = new ObservableList<SDPDataListViewStandardPosition>();
        }

        private ObservableList<SDPDataListRow> mTagDatalists;
        private ObservableList<SDPDataListViewStandardPosition> mDatalistViewStandardPosition;
        private string mItem;
        private SDPDataListRow mCurrent;
        private string mOnlineDayColumn;



        protected override void OnIsValid(MessageList messageList)
        {


            // Rows whose Tipo is Nessuna are skipped. Every other row needs Sql, CardPK and Header
            // all set, and any number of missing values gives one error for that row. The path is
            // "TagDatalists." plus its zero-based index, e.g. "TagDatalists.0".
            foreach (var row in this.TagDatalists.Where(a => a.Tipo != DataListTypeEnum.Nessuna))
            {
                if (string.IsNullOrEmpty(row.Sql) || string.IsNullOrEmpty(row.CardPK) || string.IsNullOrEmpty(row.Header))
                {
                    messageList.Add(new MessageItem("Mancano alcune dati essenziali per salvare", -1, "TagDatalists." + this.TagDatalists.IndexOf(row).ToString(), MessageType.Error));
                }
            }

        }

        /// <summary>
        /// Elenco lookup in maschera
        /// </summary>
        [DataMember]
        public ObservableList<SDPDataListRow> TagDatalists
        {
            get { return this.mTagDatalists; }
            set
            {
                if (mTagDatalists != value)
                {
                    this.RaiseNotifyPropertyChanging("TagDatalists");
                    mTagDatalists = value;
                    RaiseNotifyPropertyChanged("TagDatalists");
                }
            }
        }

        /// <summary>
        /// Standard per datalist
        /// </summary>
        [DataMember]
        public ObservableList<SDPDataListViewStandardPosition> DatalistViewStandardPosition
        {
            get { return this.mDatalistViewStandardPosition; }
            set
            {
                if (mDatalistViewStandardPosition != value)
                {
                    this.RaiseNotifyPropertyChanging("DatalistViewStandardPosition");
                    mDatalistViewStandardPosition = value;
                    RaiseNotifyPropertyChanged("DatalistViewStandardPosition");
                }
            }
        }
        /// <summary>
        /// zoom 
        /// </summary>
        [DataMember]
        public string Item
        {
            get { return this.mItem; }

            set
            {
                if ((this.mItem != value))
                {
                    this.RaiseNotifyPropertyChanging("Item");
                    this.mItem = value;
                    this.RaiseNotifyPropertyChanged("Item");
                }
            }
        }



        /// <summary>
        /// Controllo per la multi lookup se per il report verrà fatto il controllo per le azioni
        /// </summary>
        [DataMember]
        public bool SDP { get; set; } = false;

        /// <summary>
        /// An auto-property defaulting to false, like SDP and FilterAuto, so changing it raises no
        /// notification.
        /// </summary>
        [DataMember]
        public bool Auto { get; set; } = false;

        /// <summary>
        /// Never returns null: the first read creates an empty SDPDataListRow and stores it without
        /// raising events. Setting null makes the next read create a fresh row. It is not a
        /// DataMember, so it is not serialized.
        /// </summary>
        public SDPDataListRow Current
        {
            get
            {
                if (this.mCurrent == null)
                {
                    this.mCurrent = new SDPDataListRow();
                }
                return this.mCurrent;
            }
            set
            {
                if (this.mCurrent != value)
                {
                    this.RaiseNotifyPropertyChanging("Current");
                    this.mCurrent = value;
                    this.RaiseNotifyPropertyChanged("Current");
                }
            }
        }

        /// <summary>
        /// Se true, filtra l'elenco dei risultati in tutte le lookup in automatico in base all'effetto di cambiamento dei 2 semafori
        /// </summary>
        [DataMember]
        public bool FilterAuto { get; set; } = false;

        /// <summary>
        /// Indica il nome della colonna nel risultato che determina se la riga è un giorno online.
        /// </summary>
        [DataMember]
        public string OnlineDayColumn {
            // Follows the same notify-on-change pattern; this class only stores the column name.
            get { return this.mOnlineDayColumn; }
            set {
                if (this.mOnlineDayColumn != value) {
                    this.RaiseNotifyPropertyChanging("OnlineDayColumn");
                    this.mOnlineDayColumn = value;
                    this.RaiseNotifyPropertyChanged("OnlineDayColumn");
                }
            }
        }

    }

}
