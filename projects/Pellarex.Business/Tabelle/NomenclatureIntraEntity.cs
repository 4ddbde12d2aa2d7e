/*
 * Holds one intra nomenclature record, a code and a description. Each is exposed through a
 * property that raises changing and changed notifications only when the assigned value differs
 * from the stored one.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class NomenclatureIntraEntity : AbstractCardEntity
    {

        private string mNomenclatura;
        private string mDescrizione;

        [DataMember]
        [Column(Name = "CodNomenclatura")]
        public string Nomenclatura
        {
            get { return mNomenclatura; }
            set
            {
                if (mNomenclatura != value)
                {
                    this.RaiseNotifyPropertyChanging("Nomenclatura");
                    mNomenclatura = value;
                    this.RaiseNotifyPropertyChanged("Nomenclatura");
                }
            }
        }

        [DataMember]
        [Column(Name = "Descrizione"), Required(Title = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }



        /// <summary>
        /// Adds no messages of its own. In this class only the Required attribute on Descrizione
        /// states a requirement, and Nomenclatura is not checked for blanks here.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }
    }
}
