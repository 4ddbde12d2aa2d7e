/*
 * Holds an article discount category as a code and a required description. Setters raise changing
 * and changed notices only when the stored value differs, and OnIsValid reports a description that
 * is null, empty or whitespace.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CategorieScontoArticoloEntity : AbstractCardEntity
    {
        /// <summary>
        /// Exposed under the column name CodCatScontoArt.
        /// </summary>
        private string mCategoriaScontoArticolo;
        private string mDescrizione;

        [DataMember]
        [Column(Name = "CodCatScontoArt")]
        public string CategoriaScontoArticolo
        {
            get
            {
                return this.mCategoriaScontoArticolo;
            }
            set
            {
                // Compared by value, so assigning the same code again raises no notice.
                if (this.mCategoriaScontoArticolo != value)
                {
                    this.RaiseNotifyPropertyChanging("CategoriaScontoArticolo");
                    this.mCategoriaScontoArticolo = value;
                    this.RaiseNotifyPropertyChanged("CategoriaScontoArticolo");
                }
            }
        }

        [DataMember]
        [Column(Name = "Descrizione")]
        [Pellarex.EstroAF.Required(Title = "Descrizione")]
        public string Descrizione
        {
            get
            {
                return this.mDescrizione;
            }
            set
            {
                if (this.mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    this.mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }


        /// <summary>
        /// A description such as "  " counts as blank here and yields a message tied to
        /// Descrizione.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            if(string.IsNullOrWhiteSpace(this.Descrizione))
            {
                messageList.Add(new MessageItem("Impostare la descrizione",-1,"Descrizione"));
            }
        }
    }
}
