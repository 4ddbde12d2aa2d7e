/*
 * Holds a document-class category as an integer id and a name, serialized through DataContract and
 * mapped to the IDCategoria and Nome columns, with both setters raising change notifications
 * around each real change.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Servizi
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CategorieClassiDocumentaliEntity : AbstractCardEntity
    {
        private int mIdCategoria;
        private string mNome;

        protected override void OnIsValid(MessageList messageList)
        {

        }

        [DataMember]
        [Column(Name = "IDCategoria")]
        public int IdCategoria { get => mIdCategoria; set {
                // Assigning the current value returns without events; otherwise changing fires
                // while the field still has the old value and changed fires after it has the new
                // one.
                if(mIdCategoria != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdCategoria));
                    mIdCategoria = value;
                    RaiseNotifyPropertyChanged(nameof(IdCategoria));

                }
            } }
        [DataMember]
        [Column(Name = "Nome")]
        public string Nome
        {
            get => mNome; 
            set
            {
                if (mNome != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Nome));
                    mNome = value;
                    RaiseNotifyPropertyChanged(nameof(Nome));

                }
            }
        }
    }
}
