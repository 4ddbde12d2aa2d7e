/*
 * Describes one row of an item availability result. For an item code and depot it carries stock
 * quantities, ordered and committed amounts, and the item's lot, serial, variant and coordinate
 * settings. There is no logic: every member is a plain auto-property that the DataContract
 * serializer exposes under its own name and that a Column attribute ties to a column name, so the
 * class only moves queried values to its callers.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Magazzino
{
    /// <summary>
    /// The contract namespace is part of the serialized type identity, so changing it breaks
    /// clients that expect this namespace.
    /// </summary>
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class RigaDisponibileDettaglioRaggruppato : AbstractTempTableItem
    {
        /// <summary>
        /// The property name and the column name differ here, so the source query must return
        /// CodArt for this value.
        /// </summary>
        [DataMember]
        [Column(Name = "CodArt")]
        public string Articolo { get; set; }

        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione { get; set; }

        [DataMember]
        [Column(Name = "ScortaMin")]
        public decimal ScortaMin { get; set; }

        /// <summary>
        /// Bound to CodDep, the same column name the warehouse header class uses for its Deposito.
        /// </summary>
        [DataMember]
        [Column(Name = "CodDep")]
        public string Deposito { get; set; }

        [DataMember]
        [Column(Name = "QtaDisponibile")]
        public decimal QtaDisponibile { get; set; }

        [DataMember]
        [Column(Name = "QtaGiacenza")]
        public decimal QtaGiacenza { get; set; }

        [DataMember]
        [Column(Name = "QtaPresuntoDisponibile")]
        public decimal QtaPresuntoDisponibile { get; set; }

        [DataMember]
        [Column(Name = "QtaVendibile")]
        public decimal QtaVendibile { get; set; }

        [DataMember]
        [Column(Name = "QtaImpegnatoCliente")]
        public decimal QtaImpegnatoCliente { get; set; }

        [DataMember]
        [Column(Name = "QtaImpegnatoTerzista")]
        public decimal QtaImpegnatoTerzista { get; set; }

        [DataMember]
        [Column(Name = "QtaImpegnatoProduzione")]
        public decimal QtaImpegnatoProduzione { get; set; }

        [DataMember]
        [Column(Name = "QtaImpegnatoPressoTerzista")]
        public decimal QtaImpegnatoPressoTerzista { get; set; }

        [DataMember]
        [Column(Name = "QtaImpegnatoPressoProduzione")]
        public decimal QtaImpegnatoPressoProduzione { get; set; }

        [DataMember]
        [Column(Name = "QtaOrdinatoFornitore")]
        public decimal QtaOrdinatoFornitore { get; set; }

        [DataMember]
        [Column(Name = "QtaOrdinatoProduzione")]
        public decimal QtaOrdinatoProduzione { get; set; }

        [DataMember]
        [Column(Name = "QtaOrdinatoTerzista")]
        public decimal QtaOrdinatoTerzista { get; set; }

        [DataMember]
        [Column(Name = "QtaImpegnato")]
        public decimal QtaImpegnato { get; set; }

        /// <summary>
        /// Changing a property name also changes its serialized member name, because these
        /// DataMember attributes set no explicit Name.
        /// </summary>
        [DataMember]
        [Column(Name = "QtaOrdinato")]
        public decimal QtaOrdinato{ get; set; }

        [DataMember]
        [Column(Name = "GestitoLotti")]
        public bool GestitoLotti { get; set; }

        [DataMember]
        [Column(Name = "GestitoMatricole")]
        public bool GestitoMatricole { get; set; }

        [DataMember]
        [Column(Name = "MatricolaEsterna")]
        public bool MatricolaEsterna { get; set; }
        
        [DataMember]
        [Column(Name = "NrVarianti")]
        public short NrVarianti { get; set; }

        /// <summary>
        /// The property is NrCoordinate but the column is NumeroCoordinate, so renaming either one
        /// must keep this mapping in step with the query.
        /// </summary>
        [DataMember]
        [Column(Name = "NumeroCoordinate")]
        public short NrCoordinate { get; set; }

        [DataMember]
        [Column(Name = "NumerazionePerAnno")]
        public bool NumerazionePerAnno { get; set; }

        /// <summary>
        /// A per-row flag read from its own column, so each row carries it alongside the
        /// quantities.
        /// </summary>
        [DataMember]
        [Column(Name = "VisualizzaArticoliAZero")]
        public bool VisualizzaArticoliAZero { get; set; }
    }
}
