/*
 * Row types for stock and availability data. Three of them derive from AbstractTempTableItem and
 * bind each property to a column through the Column attribute; the column name can differ from the
 * property name, as with Articolo and CodArt. The fourth, RigaInventarioDettagliata, has no
 * attributes. It carries an inventory row's lot, serial, variant and coordinate values both as
 * integer ids and as strings, next to the flags that say how the article and the depot handle
 * them.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;
using Pellarex.Common;

namespace Pellarex.Magazzino
{
    /// <summary>
    /// Temp-table row that lists an article with its description, base unit of measure and
    /// available quantity.
    /// </summary>
    public class RigaArticoliEquivalenti : AbstractTempTableItem
    {
        /// <summary>
        /// The Column name, not the property name, gives the column, so renaming Articolo leaves
        /// the CodArt binding as it is.
        /// </summary>
        [DataMember]
        [Column(Name="CodArt")]
        public string Articolo { get; set; }

        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione { get; set; }

        [DataMember]
        [Column(Name = "CodUnMisBase")]
        public string CodUnMisBase { get; set; }

        [DataMember]
        [Column(Name = "QtaDisponibile")]
        public decimal QtaDisponibile { get; set; }
    }

    /// <summary>
    /// Temp-table row that links an article and a depot to a document, identified by type and id,
    /// and to a DateTime.
    /// </summary>
    public class RigaArticoloDeposito : AbstractTempTableItem
    {
        [DataMember]
        [Column(Name ="CodArt")]
        public string Articolo { get; set; }

        [DataMember]
        [Column(Name ="CodDep")]
        public string Deposito { get; set; }

        [DataMember]
        [Column(Name = "TipoDocumento")]
        public Pellarex.Enum.TipologiaDocumento TipoDocumento { get; set; }

        [DataMember]
        [Column(Name = "IdDoc")]
        public int IdDocumento { get; set; }

        /// <summary>
        /// DateTime is a value type, so an unset value reads as DateTime.MinValue rather than null.
        /// </summary>
        [DataMember]
        [Column(Name = "DataPresuntoDisponibile")]
        public DateTime DataPresuntoDisponibile { get; set; }
    }

    /// <summary>
    /// Temp-table row with the availability detail of one article in one depot, broken down by lot,
    /// serial, four coordinates, five variants, attribute and the commessa fields, followed by one
    /// decimal column per quantity kind.
    /// </summary>
    public class RigaDisponibileTemporaneoDettaglio : AbstractTempTableItem
    {
        [DataMember]
        [Column(Name ="CodArt")]
        public string Articolo { get; set; }

        [DataMember]
        [Column(Name="CodDep")]
        public string Deposito { get; set; }

        /// <summary>
        /// The id columns are plain int, so an unset id cannot be told apart from a stored 0.
        /// </summary>
        [DataMember]
        [Column(Name = "IdLotto")]
        public int IdLotto { get; set; }

        [DataMember]
        [Column(Name = "IdMatricola")]
        public int IdMatricola { get; set; }

        /// <summary>
        /// Matricola holds the code read from CodMatricola, while IdMatricola above holds the
        /// numeric id.
        /// </summary>
        [DataMember]
        [Column(Name = "CodMatricola")]
        public string Matricola { get; set; }

        /// <summary>
        /// Four coordinate ids, X, Y, Z and W, each bound to its own column.
        /// </summary>
        [DataMember]
        [Column(Name = "IdCoordinataX")]
        public int IdCoordinataX { get; set; }

        [DataMember]
        [Column(Name = "IdCoordinataY")]
        public int IdCoordinataY { get; set; }

        [DataMember]
        [Column(Name = "IdCoordinataZ")]
        public int IdCoordinataZ { get; set; }

        [DataMember]
        [Column(Name = "IdCoordinataW")]
        public int IdCoordinataW { get; set; }

        /// <summary>
        /// Five variant ids, numbered 1 to 5, each in its own column.
        /// </summary>
        [DataMember]
        [Column(Name = "IdVariante1")]
        public int IdVariante1 { get; set; }

        [DataMember]
        [Column(Name = "IdVariante2")]
        public int IdVariante2 { get; set; }

        [DataMember]
        [Column(Name = "IdVariante3")]
        public int IdVariante3 { get; set; }

        [DataMember]
        [Column(Name = "IdVariante4")]
        public int IdVariante4 { get; set; }

        [DataMember]
        [Column(Name = "IdVariante5")]
        public int IdVariante5 { get; set; }

        [DataMember]
        [Column(Name = "Attributo")]
        public string Attributo { get; set; }

        [DataMember]
        [Column(Name = "CodCommessa")]
        public string Commessa { get; set; }

        [DataMember]
        [Column(Name = "CodSottoCommessa")]
        public string SottoCommessa { get; set; }

        /// <summary>
        /// Quantities are decimal, so sums and differences keep exact decimal digits with no binary
        /// rounding.
        /// </summary>
        [DataMember]
        [Column(Name = "QtaDisponibile")]
        public decimal QtaDisponibile { get; set; }

        [DataMember] 
        [Column(Name = "QtaGiacenza")]
        public decimal QtaGiacenza { get; set; }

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
        [Column(Name = "QtaPresuntoDisponibile")]
        public decimal QtaPresuntoDisponibile { get; set; }

        /// <summary>
        /// QtaVendibile is the last of the fifteen quantity columns of this row.
        /// </summary>
        [DataMember]
        [Column(Name = "QtaVendibile")]
        public decimal QtaVendibile { get; set; }
    }

    /// <summary>
    /// No serialization or column attributes here, unlike the types above, so this class is not
    /// bound to a temp table or a data contract by attributes.
    /// </summary>
    public class RigaInventarioDettagliata
    {
        /// <summary>
        /// IdRiga and NrDettaglioMovimentazione are the two integer keys of the row.
        /// </summary>
        public int IdRiga { get; set; }
        public int NrDettaglioMovimentazione { get; set; }

        public string Articolo { get; set; }
        public string UnitaMisura { get; set; }
        public string Deposito { get; set; }

        /// <summary>
        /// FattoreConversione is decimal and sits next to UnitaMisura.
        /// </summary>
        public decimal FattoreConversione { get; set; }
        /// <summary>
        /// Giacenza, GiacenzaFisica and QuantitaRettifica are all decimal, with the same
        /// exact-decimal arithmetic.
        /// </summary>
        public decimal Giacenza { get; set; }
        public decimal GiacenzaFisica { get; set; }
        public decimal QuantitaRettifica { get; set; }

        /// <summary>
        /// The integer ids here pair with the string fields below, such as IdLotto with Lotto and
        /// IdCoordinataX with CoordinataX.
        /// </summary>
        public int IdLotto { get; set; }
        public int IdMatricola { get; set; }
        public int IdVariante1 { get; set; }
        public int IdVariante2 { get; set; }
        public int IdVariante3 { get; set; }
        public int IdVariante4 { get; set; }
        public int IdVariante5 { get; set; }
        public int IdCoordinataX { get; set; }
        public int IdCoordinataY { get; set; }
        public int IdCoordinataZ { get; set; }
        public int IdCoordinataW { get; set; }

        /// <summary>
        /// Attributo, Commessa and SottoCommessa have string fields only, with no matching ids.
        /// </summary>
        public string Lotto { get; set; }
        public string Matricola { get; set; }
        public string Variante1 { get; set; }
        public string Variante2 { get; set; }
        public string Variante3 { get; set; }
        public string Variante4 { get; set; }
        public string Variante5 { get; set; }
        public string CoordinataX { get; set; }
        public string CoordinataY { get; set; }
        public string CoordinataZ { get; set; }
        public string CoordinataW { get; set; }
        public string Attributo { get; set; }
        public string Commessa { get; set; }
        public string SottoCommessa { get; set; }

        /// <summary>
        /// Four flags for lots, then the same four for serials (Matricole), set one by one with no
        /// link between them in this class.
        /// </summary>
        public bool GestitoLotti { get; set; }
        public bool LottiAutomatici { get; set; }
        public bool LottiCaricoAutomatico { get; set; }
        public bool LottiScaricoAutomatico { get; set; }

        public bool GestitoMatricole { get; set; }
        public bool MatricoleAutomatiche { get; set; }
        public bool MatricoleCaricoAutomatico { get; set; }
        public bool MatricoleScaricoAutomatico { get; set; }

        public bool GestitoVarianti { get; set;  }
        /// <summary>
        /// NumeroVarianti is a short, next to the GestitoVarianti flag.
        /// </summary>
        public short NumeroVarianti { get; set; }


        public bool GestisceUbicazioni { get; set; }

        public bool GestitoDettagli { get; set;  }

        /// <summary>
        /// Properties with the Deposito_ prefix describe the depot, while the unprefixed flags
        /// above describe the article.
        /// </summary>
        public bool Deposito_GestisceUbicazioni { get; set; }
        public bool Deposito_UbicazioniFacoltative { get; set; }
        public short Deposito_NumeroCoordinate { get; set; }

        /// <summary>
        /// ImportatoDaFile is also present on RigaInventarioResult.
        /// </summary>
        public bool ImportatoDaFile { get; set; }
    }
}
