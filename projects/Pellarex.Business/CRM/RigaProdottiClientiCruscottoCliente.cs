#region << Using >>

using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Common;

#endregion

namespace Pellarex.CRM
{
    /// <summary>
    /// Classe che contiene le righe dei prodotti del cliente del cruscotto (TempTable)
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaProdottiClientiCruscottoCliente : RigaProdottiClienti
    {
        private string mDescrizione;

        #region << Properties >>

        /// <summary>
        /// Ottiene o imposta la proprietà "Descrizione".
        /// </summary>
        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get
            {
                return this.mDescrizione;
            }
            set
            {
                // DataMember has no Name here, so the serialized name is the property name
                // Descrizione. Renaming the property changes the data contract.
                if (this.mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    this.mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
        #endregion
    }
}
