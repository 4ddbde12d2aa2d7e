/*
 * Extends the supplier product row with a description read from the Descrizione column, raising
 * changing and changed notifications only when the new string differs from the stored one.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Common;

namespace Pellarex.CRM
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class RigaProdottiFornitoriCruscottoFornitore : RigaProdottiFornitori
    {
        #region MEMBRI
        string mDescrizione;
        #endregion
        #region PROPRIETA
        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get
            {
                return mDescrizione;
            }
            set
            {
                // String != compares contents, so assigning an equal string raises no
                // notifications.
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
