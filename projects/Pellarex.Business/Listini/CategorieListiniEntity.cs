/*
 * Editable card entity for a price-list category, holding a code and a description mapped to table
 * columns. Its setters raise change notifications, and validation rejects a blank description.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Listini
{
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class CategorieListiniEntity : AbstractCardEntity
    {
        #region Private Field
        private string mCategoriaListino;
        private string mDescrizione;

        #endregion

        #region Public Property
        /// <summary>
        /// The property name differs from its column: CategoriaListino reads and writes
        /// CodCatListino.
        /// </summary>
        [ColumnAttribute(Name = "CodCatListino")]
        [DataMember]
        public string CategoriaListino
        {
            get { return mCategoriaListino; }
            set
            {
                // Notifications fire only when the value really changes; assigning the same string
                // again raises neither the changing nor the changed event.
                if (mCategoriaListino != value)
                {
                    RaiseNotifyPropertyChanging("CategoriaListino");
                    mCategoriaListino = value;
                    RaiseNotifyPropertyChanged("CategoriaListino");
                }
            }
        }

        [ColumnAttribute(Name = "Descrizione")]
        [Required(Title = "Descrizione")]
        [DataMember]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
        #endregion

        #region override
        /// <summary>
        /// Validation hook that adds one message keyed to the Descrizione property. Null, empty and
        /// whitespace-only text such as "  " all fail. CategoriaListino is not checked here.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            if (string.IsNullOrWhiteSpace(Descrizione))
            {
                messageList.Add(new MessageItem("Impostare la descrizione", -1, "Descrizione"));
            }
        }
        #endregion
    }
}
