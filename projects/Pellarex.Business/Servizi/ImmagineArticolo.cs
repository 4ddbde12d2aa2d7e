/*
 * Plain data record for one article image, with a column mapping on each property; the Articolo
 * property maps to the CodArt column. All members are auto-properties, so none raise change
 * notifications.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Servizi
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ImmagineArticolo : AbstractUpdatableEntity
    {        
        [ColumnAttribute(Name = "IdImmagine")]
        [DataMember()]
        public int IdImmagine { get; set; }

        [ColumnAttribute(Name = "CodArt")]
        [DataMember()]
        public string Articolo { get; set; }

        [DataMember()]
        [ColumnAttribute(Name = "NomeFile")]
        public string NomeFile { get; set; }

        /// <summary>
        /// The setter stores the array reference it receives; later changes to that array are
        /// visible through this property.
        /// </summary>
        [DataMember()]
        [ColumnAttribute(Name = "Immagine")]
        public byte[] Immagine { get; set; }

        [DataMember()]
        [ColumnAttribute(Name = "Predefinita")]
        public bool Predefinita { get; set; }

        [DataMember()]
        [ColumnAttribute(Name = "UltimaModifica")]
        public DateTime UltimaModifica { get; set; }
    }
}
