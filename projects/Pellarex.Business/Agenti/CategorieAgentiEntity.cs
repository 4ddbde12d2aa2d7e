/*
 * Holds one agent category as a card entity with a code and a description, both serialized as data
 * members and mapped to columns. Each setter raises the base class's changing and changed
 * notifications around the assignment, and only when the new value differs; OnIsValid adds no
 * messages of its own.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Agenti
{
    [DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public class CategorieAgentiEntity : AbstractCardEntity
    {
        
        #region tags
        [DataMember]
        [Column(Name = "CodCatAgente")]
        public string CategoriaAgente
        {
            get { return mCategoriaAgente; }
            set
            {
                // String != compares contents, so assigning an equal string raises no
                // notifications at all.
                if (mCategoriaAgente != value)
                {
                    base.RaiseNotifyPropertyChanging("CategoriaAgente");
                    mCategoriaAgente = value;
                    base.RaiseNotifyPropertyChanged("CategoriaAgente");
                }
            }
        }
        [DataMember]
        [Required(Title = "Descrizione")]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    base.RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    base.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
        #endregion

        private string mCategoriaAgente;
        private string mDescrizione;

        protected override void OnIsValid(MessageList messageList)
        {
           
        }
    }
}
