/*
 * Holds the settings of one saved SQL query as a bindable data-contract entity. These cover the
 * query text and an optional detail query, display and source flags, the data-entry card and
 * report opened from a result row, filters, total columns, ordering and templates. Each property
 * setter compares the new value with the stored one. Only when they differ does it raise the
 * changing event, store the value, then raise the changed event, so a listener on the first event
 * still reads the old value. OnIsValid overrides the base card entity's hook. It adds error
 * messages to the caller's MessageList instead of stopping at the first problem, covering the SQL
 * text, the card name and key pairing, the filter list and the template list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Core = Pellarex.EstroAF.Core;

namespace Configurator
{
    /// <summary>
    /// Serialized under DataContract rules, where only members marked DataMember take part. The
    /// non-serialized state of this class is therefore limited to what the attributes below select.
    /// </summary>
    [DataContract]
    public class DataQueryEntity : AbstractCardEntity
    {
        /// <summary>
        /// Sets the defaults a new query starts with: DBSources "Tutte", Enabled true, ItemType
        /// None, and empty Filters and Templates lists that validation and bindings can enumerate
        /// at once. The assignments go through the property setters, so each one already raises
        /// changing and changed notifications during construction. Visible, CommandTimeout and the
        /// other strings keep their type defaults of false, 0 and null.
        /// </summary>
        public DataQueryEntity()
        {
            this.DBSources = "Tutte";
            this.Enabled = true;
            this.ItemType = ItemType.None;
            this.Filters = new ObservableList<DataQueryFilter>();
            this.Templates = new ObservableList<DataQueryTemplateEntity>();
        }

        /// <summary>
        /// Backing fields for the properties below. This class writes them only inside the matching
        /// setters, so every change made through the class raises its notifications.
        /// </summary>
        private string mItem;
        private string mFile;
        private string mDescription;
        private string mParent;
        private ItemType mItemType;
        private bool mEnabled;
        private int mCommandTimeout;
        private bool mVisible;
        private string mDBSources;
        private bool mSDP;
        private string mPrimaryKey;
        private string mSql;
        private string mSqlDetail;
        private string mCardPK;
        private string mCardItemName;
        private string mDocumentKey;
        private string mDocumentType;
        private string mDBMetadata;
        private ObservableList<DataQueryFilter> mFilters;
        private string mColumnTotal1;
        private string mColumnTotal2;
        private string mColumnTotal3;
        private string mColumnTotal4;
        private string mColumnTotal5;
        private string mOrderBy;
        private string mDefaultTemplate;
        private ObservableList<DataQueryTemplateEntity> mTemplates;
        private bool mIsMandatory;

        /// <summary>
        /// Collects every problem in one pass: each check adds its own messages and validation
        /// continues. Most messages carry -1 and the name or indexed path of the property they
        /// concern, so one bad entity can report several errors at once.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // Sql is validated even when empty, so a query with no text gets whatever messages the
            // helper returns for that. SqlDetail is optional and is checked only when it has text.
            // The second argument passes the property name each check relates to.
            messageList.AddRange(Core.SqlSelectHelper.ValidateSql(this.Sql, "Sql"));
            if (!string.IsNullOrEmpty(this.SqlDetail))
            {
                messageList.AddRange(Core.SqlSelectHelper.ValidateSql(this.SqlDetail, "SqlDetail"));
            }

            // CardItemName and CardPK must be set together. A card name without a key field gives
            // an error on CardPK that quotes the card name. For example, CardItemName "Customers"
            // with CardPK empty reports the missing key for "Customers".
            if (!string.IsNullOrEmpty(this.CardItemName) && string.IsNullOrEmpty(this.CardPK))
            {
                messageList.Add(new MessageItem("Definire il nome della campo chiave per accedere alla maschera di inserimento dati {0}", -1, "CardPK", MessageType.Error, this.CardItemName));
            }

            // The reverse case of the pairing rule: a key field with no card name gives an error
            // on CardItemName that quotes the key value.
            if (string.IsNullOrEmpty(this.CardItemName) && !string.IsNullOrEmpty(this.CardPK))
            {
                messageList.Add(new MessageItem("E' stata impostata la chiave {0} di una maschera di inserimento dati senza specificare a quale maschera appartenga.", -1, "CardItemName", MessageType.Error, this.CardPK));
            }

            // Filter checks run only when the list exists and has rows. Each check adds its
            // findings independently, so one faulty filter can appear in several messages.
            if (this.Filters != null && this.Filters.Count > 0)
            {
                // Every filter without a field name is reported on its own. The path is "Filters."
                // plus its zero-based index, e.g. "Filters.2" for the third row. These rows are
                // excluded from the field-name checks below but still take part in the position
                // checks.
                foreach (var item in this.Filters.Where(a => string.IsNullOrEmpty(a.FieldName)))
                {
                    messageList.Add(new MessageItem("Impostare il nome del campo su cui eseguire il filtro", -1, "Filters." + this.Filters.IndexOf(item).ToString(), MessageType.Error));
                }

                // A filter of type MultipleSelection must also name a ViewName. Only filters that
                // already have a field name are tested, so a row missing both is reported just
                // once, by the check above.
                foreach (var item in this.Filters.Where(a => !string.IsNullOrEmpty(a.FieldName) && a.FilterType == Core.DataQueryFilterType.MultipleSelection && string.IsNullOrEmpty(a.ViewName)))
                {
                    messageList.Add(new MessageItem("Impostare la vista da utilizzare per il filtro in multiselezione sul campo {0}", -1, "Filters." + this.Filters.IndexOf(item).ToString(), MessageType.Error, item.FieldName));
                }

                // Field names are compared case-insensitively through ToLower, so "Code" and
                // "code" fall into one group keyed "code". One error is added per repeated name
                // rather than per repeated row, and it carries no property path.
                foreach (var item in this.Filters.Where(a => !string.IsNullOrEmpty(a.FieldName)).GroupBy(a => a.FieldName.ToLower()).Where(a => a.Count() > 1))
                {
                    messageList.Add(new MessageItem("Il filtro sul campo {0} è stato indicato più di una volta", -1, MessageType.Error, item.Key));

                }

                // Position 0 is rejected. All filters at position 0 are gathered into a single
                // message listing their field names, e.g. two filters "Code" and "Name" at 0 give
                // "Code, Name".
                var filter = this.Filters.Where(a => a.Position == 0);
                if (filter.Count() > 0)
                {
                    var listNullOZeroValue = filter.Select(a => a.FieldName).ToList();
                    messageList.Add(new MessageItem("Il valore 0 come posizione dei filtri non è un valore valido, inserire un numero maggiore 0", -1, string.Join(", ", listNullOZeroValue)));
                }

                // Positions must be unique. Every group of two or more filters sharing a position
                // adds all its field names to one combined message. With A at 1, B and C at 2, and
                // D and E at 3, the list is "B, C, D, E".
                var dup = this.Filters.GroupBy(a => a.Position).Where(a => a.Count() > 1);
                if (dup.Count() > 0)
                {
                    // Two or more filters left at position 0 also form a duplicate group. They are
                    // therefore named both here and in the position-0 message above.
                    var listDup = dup.SelectMany(a => a.Select(b => b.FieldName)).ToList();
                    messageList.Add(new MessageItem("Uno o più filtri occupano la stessa posizione, controllare la posizione di {0}", -1, MessageType.Error, string.Join(", ", listDup)));
                }
            }

            // Template checks run only on a non-empty list. TemplateName is grouped exactly as
            // stored, unlike filter field names, so names differing only in letter case count as
            // distinct.
            if(this.Templates != null && this.Templates.Count > 0)
            {
                // One error is added per repeated template name, quoting that name. For example,
                // two templates called "Standard" give a single message for "Standard".
                var duplicateTemplates = this.Templates.GroupBy(a => a.TemplateName).Where(a => a.Count() > 1).ToList();
                foreach(var item in duplicateTemplates)
                {
                    messageList.Add(new MessageItem("Esiste già un template con nome {0}", -1, MessageType.Error, item.Key));
                }

                // At most one template may have IsMandatory set. Two or more give a single error,
                // while none at all is accepted. DefaultTemplate is not compared with this flag or
                // with the template names here.
                if(this.Templates.Count(x => x.IsMandatory)>1)
                    messageList.Add(new MessageItem("Selezionare un solo templete di default", -1, MessageType.Error));
            }
        }

        /// <summary>
        /// Nome dell'oggetto (query) a cui si   riferisce.
        /// (tipicamente la Properties.Name)
        /// </summary>
        [Required]
        [DataMember]
        [NoTemplate]
        public string Item
        {
            get { return this.mItem; }

            // The pattern shared by every notifying property: an equal value is ignored with no
            // events. Strings compare by content, so assigning an identical copy raises nothing.
            // The property name is passed as a literal string and must be changed by hand if the
            // property is renamed.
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
        /// Nome della pagina web in cui si trova la query.
        /// </summary>
        [DataMember]
        [NoTemplate]
        public string File
        {
            get { return this.mFile; }

            set
            {
                if ((this.mFile != value))
                {
                    this.RaiseNotifyPropertyChanging("File");
                    this.mFile = value;
                    this.RaiseNotifyPropertyChanged("File");
                }
            }
        }


        /// <summary>
        /// Descrizione dell'oggetto visualizzata nella lista di scelta.
        /// </summary>
        [Required]
        [DataMember]
        public string Description
        {
            get { return this.mDescription; }

            set
            {
                if ((this.mDescription != value))
                {
                    this.RaiseNotifyPropertyChanging("Description");
                    this.mDescription = value;
                    this.RaiseNotifyPropertyChanged("Description");
                }
            }
        }


        /// <summary>
        /// Parent carries Required like Item, Description and PrimaryKey. OnIsValid does not test
        /// any of these properties itself.
        /// </summary>
        [Required]
        [DataMember]
        public string Parent
        {
            get { return this.mParent; }

            set
            {
                if ((this.mParent != value))
                {
                    this.RaiseNotifyPropertyChanging("Parent");
                    this.mParent = value;
                    this.RaiseNotifyPropertyChanged("Parent");
                }
            }
        }


        /// <summary>
        /// Il significato dipende dall'oggetto:
        ///     se SDP != 0 indica se la query richiede economia positiva
        /// </summary>
        [DataMember]
        public ItemType ItemType
        {
            get { return this.mItemType; }

            set
            {
                if ((this.mItemType != value))
                {
                    this.RaiseNotifyPropertyChanging("ItemType");
                    this.mItemType = value;
                    this.RaiseNotifyPropertyChanged("ItemType");
                }
            }
        }


        /// <summary>
        /// 0- La query è disabilitata
        /// 1- La query è abilitata
        /// </summary>
        [DataMember]
        public bool Enabled
        {
            get { return this.mEnabled; }

            set
            {
                if ((this.mEnabled != value))
                {
                    this.RaiseNotifyPropertyChanging("Enabled");
                    this.mEnabled = value;
                    this.RaiseNotifyPropertyChanged("Enabled");
                }
            }
        }


        /// <summary>
        /// Timeout di esecuzione della query. Se 0, la connessione rimane aperta.
        /// </summary>
        [DataMember]
        public int CommandTimeout
        {
            get { return this.mCommandTimeout; }

            set
            {
                if ((this.mCommandTimeout != value))
                {
                    this.RaiseNotifyPropertyChanging("CommandTimeout");
                    this.mCommandTimeout = value;
                    this.RaiseNotifyPropertyChanged("CommandTimeout");
                }
            }
        }


        /// <summary>
        /// 0- non  Visualizzato
        /// 1- Visualizzato
        /// </summary>
        [DataMember]
        public bool Visible
        {
            get { return this.mVisible; }

            set
            {
                if ((this.mVisible != value))
                {
                    this.RaiseNotifyPropertyChanging("Visible");
                    this.mVisible = value;
                    this.RaiseNotifyPropertyChanged("Visible");
                }
            }
        }


        /// <summary>
        /// elenco dei database accessibili:
        ///     blank -> nessuno
        ///     'TUTTE' -> tutti
        ///     altrimenti nomi separati da virgola, senza spazi
        /// </summary>
        [DataMember]
        public string DBSources
        {
            get { return this.mDBSources; }

            set
            {
                if ((this.mDBSources != value))
                {
                    this.RaiseNotifyPropertyChanging("DBSources");
                    this.mDBSources = value;
                    this.RaiseNotifyPropertyChanged("DBSources");
                }
            }
        }


        /// <summary>
        /// utilizzabile in SDP
        /// </summary>
        [DataMember]
        public bool SDP
        {
            get { return this.mSDP; }

            set
            {
                if ((this.mSDP != value))
                {
                    this.RaiseNotifyPropertyChanging("SDP");
                    this.mSDP = value;
                    this.RaiseNotifyPropertyChanged("SDP");
                }
            }
        }


        /// <summary>
        /// La chiave primaria.
        /// NON E' PIU' UTILIZZATA, manteniamo solo per retro-compatibilità 
        /// che ciployimao la colonna separata da virgola.
        /// </summary>
        [Required]
        [DataMember]
        public string PrimaryKey
        {
            get { return this.mPrimaryKey; }

            set
            {
                if ((this.mPrimaryKey != value))
                {
                    this.RaiseNotifyPropertyChanging("PrimaryKey");
                    this.mPrimaryKey = value;
                    this.RaiseNotifyPropertyChanged("PrimaryKey");
                }
            }
        }


        /// <summary>
        /// il testo della query .
        /// </summary>
        [DataMember]
        public string Sql
        {
            get { return this.mSql; }

            set
            {
                if ((this.mSql != value))
                {
                    this.RaiseNotifyPropertyChanging("Sql");
                    this.mSql = value;
                    this.RaiseNotifyPropertyChanged("Sql");
                }
            }
        }


        /// <summary>
        /// Query di dettaglio opzionale.
        /// </summary>
        [DataMember]
        public string SqlDetail
        {
            get { return this.mSqlDetail; }

            set
            {
                if ((this.mSqlDetail != value))
                {
                    this.RaiseNotifyPropertyChanging("SqlDetail");
                    this.mSqlDetail = value;
                    this.RaiseNotifyPropertyChanged("SqlDetail");
                }
            }
        }


        /// <summary>
        /// In caso di doppio click nel risultato, il campo da passare come parametro alla maschera di dettaglio
        /// </summary>
        [DataMember]
        public string CardPK
        {
            get { return this.mCardPK; }

            set
            {
                if ((this.mCardPK != value))
                {
                    this.RaiseNotifyPropertyChanging("CardPK");
                    this.mCardPK = value;
                    this.RaiseNotifyPropertyChanged("CardPK");
                }
            }
        }


        /// <summary>
        /// In caso di doppio click nel risultato, la maschera da aprire
        /// </summary>
        [DataMember]
        public string CardItemName
        {
            get { return this.mCardItemName; }

            set
            {
                if ((this.mCardItemName != value))
                {
                    this.RaiseNotifyPropertyChanging("CardItemName");
                    this.mCardItemName = value;
                    this.RaiseNotifyPropertyChanged("CardItemName");
                }
            }
        }


        /// <summary>
        /// In caso di doppio click nel risultato, il campo da passare come parametro al report
        /// </summary>
        [DataMember]
        public string DocumentKey
        {
            get { return this.mDocumentKey; }

            set
            {
                if ((this.mDocumentKey != value))
                {
                    this.RaiseNotifyPropertyChanging("DocumentKey");
                    this.mDocumentKey = value;
                    this.RaiseNotifyPropertyChanged("DocumentKey");
                }
            }
        }


        /// <summary>
        /// In caso di doppio click nel risultato, il report da aprire
        /// </summary>
        [DataMember]
        public string DocumentType
        {
            get { return this.mDocumentType; }

            set
            {
                if ((this.mDocumentType != value))
                {
                    this.RaiseNotifyPropertyChanging("DocumentType");
                    this.mDocumentType = value;
                    this.RaiseNotifyPropertyChanged("DocumentType");
                }
            }
        }
        [DataMember]

        public string DBMetadata
        {
            get { return this.mDBMetadata; }

            set
            {
                if ((this.mDBMetadata != value))
                {
                    this.RaiseNotifyPropertyChanging("DBMetadata");
                    this.mDBMetadata = value;
                    this.RaiseNotifyPropertyChanged("DBMetadata");
                }
            }
        }


        /// <summary>
        /// OnIsValid checks this list for field names, view names, duplicate names and positions.
        /// Assigning a new list raises notifications through this setter, but adding or editing
        /// rows inside the list does not pass through it.
        /// </summary>
        [DataMember]
        public ObservableList<DataQueryFilter> Filters
        {
            get { return this.mFilters; }

            set
            {
                if ((this.mFilters != value))
                {
                    this.RaiseNotifyPropertyChanging("Filters");
                    this.mFilters = value;
                    this.RaiseNotifyPropertyChanged("Filters");
                }
            }
        }
        /// <summary>
        /// ColumnTotal1 to ColumnTotal5 are five independent string slots with the same
        /// notify-on-change pattern. This class does not check them against the columns of Sql.
        /// </summary>
        [DataMember]
        public string ColumnTotal1
        {
            get { return this.mColumnTotal1; }

            set
            {
                if ((this.mColumnTotal1 != value))
                {
                    this.RaiseNotifyPropertyChanging("ColumnTotal1");
                    this.mColumnTotal1 = value;
                    this.RaiseNotifyPropertyChanged("ColumnTotal1");
                }
            }
        }


        [DataMember]
        public string ColumnTotal2
        {
            get { return this.mColumnTotal2; }

            set
            {
                if ((this.mColumnTotal2 != value))
                {
                    this.RaiseNotifyPropertyChanging("ColumnTotal2");
                    this.mColumnTotal2 = value;
                    this.RaiseNotifyPropertyChanged("ColumnTotal2");
                }
            }
        }


        [DataMember]
        public string ColumnTotal3
        {
            get { return this.mColumnTotal3; }

            set
            {
                if ((this.mColumnTotal3 != value))
                {
                    this.RaiseNotifyPropertyChanging("ColumnTotal3");
                    this.mColumnTotal3 = value;
                    this.RaiseNotifyPropertyChanged("ColumnTotal3");
                }
            }
        }


        [DataMember]
        public string ColumnTotal4
        {
            get { return this.mColumnTotal4; }

            set
            {
                if ((this.mColumnTotal4 != value))
                {
                    this.RaiseNotifyPropertyChanging("ColumnTotal4");
                    this.mColumnTotal4 = value;
                    this.RaiseNotifyPropertyChanged("ColumnTotal4");
                }
            }
        }


        [DataMember]
        public string ColumnTotal5
        {
            get { return this.mColumnTotal5; }

            set
            {
                if ((this.mColumnTotal5 != value))
                {
                    this.RaiseNotifyPropertyChanging("ColumnTotal5");
                    this.mColumnTotal5 = value;
                    this.RaiseNotifyPropertyChanged("ColumnTotal5");
                }
            }
        }


        /// <summary>
        /// Serve per conservare il campo di ordinamento nel caso di CombinedQuery con mappatura dei campi, 
        /// il valore di ordinamento viene passato da una query all'altra memorizzato in questo campo
        /// </summary>
        [DataMember]
        public string OrderBy
        {
            get { return this.mOrderBy; }

            set
            {
                if ((this.mOrderBy != value))
                {
                    this.RaiseNotifyPropertyChanging("OrderBy");
                    this.mOrderBy = value;
                    this.RaiseNotifyPropertyChanged("OrderBy");
                }
            }
        }
        /// <summary>
        /// A plain name string. This class does not check it against the entries in Templates.
        /// </summary>
        [DataMember]
        public string DefaultTemplate
        {
            get { return this.mDefaultTemplate; }

            set
            {
                if ((this.mDefaultTemplate != value))
                {
                    this.RaiseNotifyPropertyChanging("DefaultTemplate");
                    this.mDefaultTemplate = value;
                    this.RaiseNotifyPropertyChanged("DefaultTemplate");
                }
            }
        }

        /// <summary>
        /// Shares the NoTemplate attribute with Item and File. OnIsValid requires unique template
        /// names in this list and at most one template with IsMandatory set.
        /// </summary>
        [DataMember]
        [NoTemplate]
        public ObservableList<DataQueryTemplateEntity> Templates
        {
            get { return this.mTemplates; }

            set
            {
                if ((this.mTemplates != value))
                {
                    this.RaiseNotifyPropertyChanging("Templates");
                    this.mTemplates = value;
                    this.RaiseNotifyPropertyChanged("Templates");
                }
            }
        }

        /// <summary>
        /// Mapped to the column "IsMandatory" but not marked DataMember. It is therefore left out
        /// of DataContract serialization, unlike the other properties of this class.
        /// </summary>
        [Column(Name = "IsMandatory")]
        public bool IsMandatory
        {
            get { return this.mIsMandatory; }

            set
            {
                if ((this.mIsMandatory != value))
                {
                    this.RaiseNotifyPropertyChanging("IsMandatory");
                    this.mIsMandatory = value;
                    this.RaiseNotifyPropertyChanged("IsMandatory");
                }
            }
        }
    }
}
