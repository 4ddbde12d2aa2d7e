using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
 

namespace Pellarex.Vendite
{
    /// <summary>
    /// Entity che rappresenta una riga di una configurazione prodotto (MAGConfigurazioniProdottoRighe):
    /// la variante/opzione scelta, con le sue maggiorazioni di prezzo.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [Serializable]
    public class RigaConfigurazioneProdotto : RigaRiepilogoValoriVarianteOpzione
    {
        private int mIdConfigurazione;

        /// <summary>
        /// Costruttore classe.
        /// </summary>
        public RigaConfigurazioneProdotto()
        {
        }

        /// <summary>
        /// Ottiene o imposta l'identificativo della configurazione a cui appartiene la riga.
        /// </summary>
        [DataMember]
        [Column(Name = "IdConfigurazione")]
        public int IdConfigurazione
        {
            get
            {
                return this.mIdConfigurazione;
            }
            set
            {
                if (value == this.mIdConfigurazione)
                    return;
                this.RaiseNotifyPropertyChanging("IdConfigurazione");
                this.mIdConfigurazione = value;
                this.RaiseNotifyPropertyChanged("IdConfigurazione");
            }
        }
    }
}
