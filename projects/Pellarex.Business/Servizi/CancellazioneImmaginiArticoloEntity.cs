using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Servizi
{
    /// <summary>
    ///     entità utilizzata per la cancellazione delle immagini di aticoli web.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CancellazioneImmaginiArticoloEntity : AbstractModalEntity
    {
        /// <summary>
        ///     Costruttore
        /// </summary>
        public CancellazioneImmaginiArticoloEntity()
        {
        }

        /// <summary>
        ///     Recupera o imposta le immagini da eliminare
        /// </summary>
        [DataMember]
        public TempTable ElencoImmagini { get; set; }

        /// <summary>
        ///     Recupera o imposta l'articolo
        /// </summary>
        [DataMember]
        public String Articolo { get; set; }
    }

    /// <summary>
    ///     Entità utilizzata per la memorizzazione delle immagini da cancellare
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ImmagineArticoloDaElminiare : AbstractTempTableItem
    {
        /// <summary>
        ///     Recupera o imposta l'id immagine
        /// </summary>
        [DataMember]
        [Column(Name = "IdImmagine")]
        public Int32 IdImmagine { get; set; }

        /// <summary>
        ///     Recupera o imposta il codice articolo
        /// </summary>
        [DataMember]
        [Column(Name = "CodArt")]
        public String Articolo { get; set; }

        /// <summary>
        ///     Recupera o imposta il nome del file
        /// </summary>
        [DataMember]
        [Column(Name = "NomeFile")]
        public String NomeFile { get; set; }

        /// <summary>
        ///     Recupera o imposta se l'immagine è predefinita per visualizzazione web
        /// </summary>
        [DataMember]
        [Column(Name = "Predefinita")]
        public Boolean Predefinita { get; set; }
    }
}
