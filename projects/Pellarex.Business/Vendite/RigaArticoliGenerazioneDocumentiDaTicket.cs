using System;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;
 

namespace Pellarex.Vendite
{
    /// <summary>
    /// Entity per le righe della tabella articoli degli ordini 
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [Serializable]
    public class RigaArticoliGenerazioneDocumentiDaTicket : AbstractTempTableItem
    {
        /// <summary>
        /// Articolo maps to the column CodArt, the same name
        /// RigaRegoleConfigurazione.ArticoloBaseVariante uses. Both fields start null.
        /// </summary>
        private string mArticolo;
        private string mDescrizione;

        /// <summary>
        /// Costruttore classe.
        /// </summary>
        public RigaArticoliGenerazioneDocumentiDaTicket()
        {
        }

       /// <summary>
        /// Ottiene o imposta il valore del codice articolo
        /// </summary>
        [DataMember]
        [Column(Name = "CodArt")]
        public string Articolo
        {
            get
            {
                return this.mArticolo;
            }
            set
            {
                // String == compares contents ordinally, so null over null returns early, while a
                // change only in letter case raises both events.
                if (value == this.mArticolo)
                    return;
                this.RaiseNotifyPropertyChanging("Articolo");
                this.mArticolo = value;
                this.RaiseNotifyPropertyChanged("Articolo");
            }
        }

        /// <summary>
        /// Ottiene o imposta il valore della descrizione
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
                if (value == this.mDescrizione)
                    return;
                this.RaiseNotifyPropertyChanging("Descrizione");
                this.mDescrizione = value;
                this.RaiseNotifyPropertyChanged("Descrizione");
            }
        }

    }
}
