/*
 * Carries the criteria and results of a document search: category, class and tag lists, a paged
 * result list, templates, metadata to show, a search mode and free-text filters. The notifying
 * setters compare lists by reference and strings, dates and the enum by value, raising
 * notifications only on a difference. OnIsValid checks the Between conditions in ClassTags and
 * adds at most one warning of its own: a missing second value ends the check, otherwise the first
 * tag whose first value exceeds its second is reported. CopyFromTemplate reuses a source search's
 * class and tag lists and resets results and templates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Gestisce i dati per la ricerca di documenti
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class DMSSearchEntity : AbstractParamEntity
    {
        private List<DMSCategory> mCatagories;
        private List<DMSClass> mClasses;
        private List<DMSClassTags> mClassTags;
        /// <summary>
        /// Typed as AbstractPagedData; CopyFromTemplate sets it back to null.
        /// </summary>
        private AbstractPagedData mDocInfoList;
        private List<DMSGroupedMetadataEntity> mMetadataList;
        private SearchMode mSearchMode;
        private string mMetadataFilter;
        private string mFullTextFileName;
        /// <summary>
        /// Stays DateTime.MinValue until a date is assigned.
        /// </summary>
        private DateTime mFullTextCreationDate;
        private string mFullTextExtensionFile ;
        private string mFullTextRicercaFullText;

        /// <summary>
        /// Classi di metadati
        /// </summary>
        [DataMember()]
        public List<DMSCategory> Catagories { get => mCatagories; set 
            { 
                // != on lists compares references. Assigning the same list instance again, even
                // after changing its contents, raises no notification.
                if (mCatagories != value) 
                {
                    RaiseNotifyPropertyChanging("Catagories");
                    mCatagories = value;
                    RaiseNotifyPropertyChanged("Catagories");
                }
            } 
        }

        /// <summary>
        /// Classi di documenti
        /// </summary>
        [DataMember()]
        public List<DMSClass> Classes
        {
            get => mClasses;
            set
            {
                if (mClasses != value)
                {
                    RaiseNotifyPropertyChanging("Classes");
                    mClasses = value;
                    RaiseNotifyPropertyChanged("Classes");
                }
            }
        }

        /// <summary>
        /// Tag inseriti nei criteri di ricerca
        /// </summary>
        [DataMember()]
        public List<DMSClassTags> ClassTags
        {
            get => mClassTags;
            set
            {
                if (mClassTags != value)
                {
                    RaiseNotifyPropertyChanging("ClassTags");
                    mClassTags = value;
                    RaiseNotifyPropertyChanged("ClassTags");
                }
            }
        }

        /// <summary>
        /// Informazioni sui documenti
        /// </summary>
        [DataMember()]
        public AbstractPagedData DocInfoList
        {
            get => mDocInfoList;
            set
            {
                if (mDocInfoList != value)
                {
                    RaiseNotifyPropertyChanging("DocInfoList");
                    mDocInfoList = value;
                    RaiseNotifyPropertyChanged("DocInfoList");
                }
            }
        }

        /// <summary>
        /// Elenco dei modelli di documenti da utilizzare
        /// </summary>
        [DataMember()]
        public List<TemplateEntity> Templates { get; set; }

        /// <summary>
        /// Elenco dei metadati da visualizzare
        /// </summary>
        [DataMember()]
        public List<DMSGroupedMetadataEntity> MetadataList
        {
            get => mMetadataList;
            set
            {
                if (mMetadataList != value)
                {
                    RaiseNotifyPropertyChanging("MetadataList");
                    mMetadataList = value;
                    RaiseNotifyPropertyChanged("MetadataList");
                }
            }
        }

        /// <summary>
        /// Modalità di ricerca
        /// </summary>
        [DataMember()]
        public SearchMode SearchMode
        {
            get => mSearchMode;
            set
            {
                if (mSearchMode != value)
                {
                    RaiseNotifyPropertyChanging("SearchMode");
                    mSearchMode = value;
                    RaiseNotifyPropertyChanged("SearchMode");
                }
            }
        }

        /// <summary>
        /// Filtro sui metadati
        /// </summary>
        [DataMember()]
        [Column(Name = "Name")]
        public string MetadataFilter
        {
            // Mapped to a column named Name even though the property is MetadataFilter. It is the
            // only property in this class with a Column attribute.
            get => mMetadataFilter;
            set
            {
                if (mMetadataFilter != value)
                {
                    RaiseNotifyPropertyChanging("MetadataFilter");
                    mMetadataFilter = value;
                    RaiseNotifyPropertyChanged("MetadataFilter");
                }
            }
        }

        /// <summary>
        /// Filtro libero
        /// </summary>
        [DataMember()]
        public string FullTextFileName
        {
            get => mFullTextFileName;
            set
            {
                if (mFullTextFileName != value)
                {
                    RaiseNotifyPropertyChanging("FullTextFileName");
                    mFullTextFileName = value;
                    RaiseNotifyPropertyChanged("FullTextFileName");
                }
            }
        }

        /// <summary>
        /// Filtro libero
        /// </summary>
        [DataMember()]
        public DateTime FullTextCreationDate
        {
            get => mFullTextCreationDate;
            set
            {
                if (mFullTextCreationDate != value)
                {
                    RaiseNotifyPropertyChanging("FullTextCreationDate");
                    mFullTextCreationDate = value;
                    RaiseNotifyPropertyChanged("FullTextCreationDate");
                }
            }
        }

        /// <summary>
        /// Filtro libero
        /// </summary>
        [DataMember()]
        public string FullTextExtensionFile
        {
            get => mFullTextExtensionFile;
            set
            {
                if (mFullTextExtensionFile != value)
                {
                    RaiseNotifyPropertyChanging("FullTextExtensionFile");
                    mFullTextExtensionFile = value;
                    RaiseNotifyPropertyChanged("FullTextExtensionFile");
                }
            }
        }

        /// <summary>
        /// Filtro libero
        /// </summary>
        [DataMember()]
        public string FullTextRicercaFullText
        {
            get => mFullTextRicercaFullText;
            set
            {
                if (mFullTextRicercaFullText != value)
                {
                    RaiseNotifyPropertyChanging("FullTextRicercaFullText");
                    mFullTextRicercaFullText = value;
                    RaiseNotifyPropertyChanged("FullTextRicercaFullText");
                }
            }
        }

        protected override void OnIsValid(MessageList messageList)
        {
            // The base checks run first, so any messages they add come before the Between warnings
            // in messageList.
            base.OnIsValid(messageList);
            // A null ClassTags is treated as an empty list. The
            // query is deferred, so each FirstOrDefault below runs it again over the current list.
            IEnumerable<DMSClassTags> betweenTags = (ClassTags ?? new List<DMSClassTags>()).Where(a => a.Operator == Operator.Between);

            // Only Between tags are considered. The first one without OtherValue gets the warning,
            // and later ones are not reported in this call.
            DMSClassTags t = betweenTags.FirstOrDefault(a => a.OtherValue == null);
            if (t != null)
            {
                messageList.Add(new MessageItem("Definire il secondo valore di confronto per il dato '{0}'", -1, MessageType.Warning, t.Description));
                // Returning here means the comparison below only runs when every Between tag has a
                // non-null second value.
                return;
            }

            // DateTime values are unboxed as nullable, so non-null values must be boxed DateTime values
            // and an empty first value is not flagged.
            // The numeric types go through Convert, so numeric strings also work. For example,
            // Integer with "5" and "3" gives 5 > 3 and the tag is flagged. Any other data type is
            // never flagged.
            t = betweenTags.FirstOrDefault(a => {
                // Only a strictly greater first value is flagged: Int with 3 and 3 passes.
                switch (a.DataType)
                {
                    case DataType.Date:
                        // Full DateTime values are compared, including time of day, so the same
                        // date with a later time in the first value is flagged.
                        return ((DateTime?)a.Value) > ((DateTime?)a.OtherValue);
                    case DataType.Int:
                        // Convert.ToInt32 of a null first value gives 0. A boxed double such as
                        // 2.5 is rounded to the nearest even integer, 2, before comparing.
                        return Convert.ToInt32(a.Value) > Convert.ToInt32(a.OtherValue);
                    case DataType.Double:
                        // Strings are parsed with the current culture. For example, 3.5 against
                        // 3.25 is flagged.
                        return Convert.ToDouble(a.Value) > Convert.ToDouble(a.OtherValue);
                    case DataType.Decimal:
                        return Convert.ToDecimal(a.Value) > Convert.ToDecimal(a.OtherValue);
                    default:
                        return false;
                }
            });
            // Reports only the first inverted range, in list order.
            if (t != null)
                messageList.Add(new MessageItem("Il primo valore di confronto per '{0}' deve essere maggiore del secondo valore", -1, MessageType.Warning, t.Description));
        }

        protected override void CopyFromTemplate(AbstractBindableEntity source)
        {
            // Any other source type leaves this instance unchanged. Categories, metadata list,
            // search mode and free-text filters are not copied and keep their current values.
            if (source is DMSSearchEntity s)
            {
                // The source's list instances are shared, not copied, so later edits to those
                // lists are visible through both objects.
                Classes = s.Classes;
                ClassTags = s.ClassTags;
                // Results are cleared so the copy starts without the source's documents. Setting
                // null raises notifications only if a result list was present.
                DocInfoList = null;
                // A new empty list replaces the templates rather than reusing the source's.
                // Templates is an auto-property, so this assignment raises no notification.
                Templates = new List<TemplateEntity>();
            }
        }
    }
}
