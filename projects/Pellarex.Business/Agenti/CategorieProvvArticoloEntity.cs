/*
 * Holds one article commission category as a card entity: a code mapped to column CodCatProvvArt
 * and a description marked Required, with change notifications raised only when a value actually
 * changes.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Agenti
{
    [DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public class CategorieProvvArticoloEntity : AbstractCardEntity
    {
        private string mCategoriaProvvigioneAgente;
        private string mDescrizione;

        /// <summary>
        /// No entity-specific rules are added here; the messageList passed in is left untouched.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }
        #region tag
        [DataMember]
        [Column(Name = "CodCatProvvArt")]
        public string CategoriaProvvigioneAgente
        {
            get { return mCategoriaProvvigioneAgente; }
            set
            {
                // Changing is raised before the field is written and Changed after it, so
                // listeners see the old value first and the new one second.
                if (mCategoriaProvvigioneAgente != value)
                {
                    base.RaiseNotifyPropertyChanging("CategoriaProvvigioneAgente");
                    mCategoriaProvvigioneAgente = value;
                    base.RaiseNotifyPropertyChanged("CategoriaProvvigioneAgente");
                }
            }
        }
        [DataMember]
        [Column(Name = "Descrizione")]
        [Required(Title = "Descrizione")]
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
    }
}
