/*
 * Holds an int key and a description as a data-contract row whose properties map to equally named
 * columns. Each setter raises the changing and changed notifications only when the value actually
 * differs.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Produzione
{
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class TestaEsitoNegativoAvanzamentoFasi : AbstractTempTableItem
    {
        #region PRIVATE
        private int mIdDocLink;
        private string mDescrizione;
        #endregion

        #region API

        [DataMember]
        [Column(Name = "IdDocLink")]
        public int IdDocLink
        {
            get { return mIdDocLink; }

            set
            {
                // A fresh object already holds 0, so setting IdDocLink to 0 first raises no
                // notification.
                if (mIdDocLink != value)
                {
                    RaiseNotifyPropertyChanging("IdDocLink");
                    mIdDocLink = value;
                    RaiseNotifyPropertyChanged("IdDocLink");
                }
            }
        }

        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }

            set
            {
                // Moving from null to null, or from a text to the same text, raises nothing,
                // whereas moving from null to an empty string does notify.
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
        #endregion
    }
}
