/*
 * Serializable inventory result row holding an article and depot, its unit value, stock, physical
 * stock and adjustment, and the lot, serial and location settings that go with them. Each member
 * is serialized under a short fixed name, R1 to R28, so the data contract depends on those names
 * and not on the property names.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Magazzino
{
    /// <summary>
    /// Only the members marked DataMember below go into the contract under this namespace.
    /// </summary>
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class RigaInventarioResult : EntityDataInfoBase
    {
        /// <summary>
        /// IsValid is set to true on construction, so a newly created row starts out valid.
        /// </summary>
        public RigaInventarioResult()
        {
            IsValid = true;
        }

        /// <summary>
        /// The wire names are fixed strings, so renaming a property keeps the contract, while
        /// changing a Name breaks any reader that expects the old name.
        /// </summary>
        [DataMember(Name = "R1")]
        public int IdRiga { get; set; }

        /// <summary>
        /// IsSelected uses the TempTableColumnIsSelected type, not a bool.
        /// </summary>
        [DataMember(Name = "R2")]
        public TempTableColumnIsSelected IsSelected { get; set; }

        [DataMember(Name = "R3")]
        public string Articolo { get; set; }

        [DataMember(Name = "R4")]
        public string Descrizione { get; set; }

        [DataMember(Name = "R5")]
        public string Deposito { get; set; }

        [DataMember(Name = "R6")]
        public decimal ValoreUnitario { get; set; }

        [DataMember(Name = "R7")]
        public string UnitaMisura { get; set; }

        [DataMember(Name = "R8")]
        public decimal Giacenza { get; set; }

        [DataMember(Name = "R9")]
        public decimal GiacenzaFisica { get; set; }

        [DataMember(Name ="R10")]
        public decimal QuantitaRettifica { get; set; }

        [DataMember(Name ="R11")]
        public bool ImportatoDaFile { get; set; }

        [DataMember(Name ="R12")]
        public bool AggiungiArticolo { get; set; }

        [DataMember(Name ="R13")]
        public bool AggiornaDescrizione { get; set; }

        [DataMember(Name = "R14")]
        public bool Deposito_GestisceUbicazioni { get; set; }

        /// <summary>
        /// Deposito_NumeroCoordinate is a short and sits next to the two other Deposito_ location
        /// settings.
        /// </summary>
        [DataMember(Name = "R15")]
        public short Deposito_NumeroCoordinate { get; set; }

        [DataMember(Name = "R16")]
        public bool Deposito_UbicazioniFacoltative { get; set; }

        [DataMember(Name ="R17")]
        public bool GestitoLotti { get; set; }

        [DataMember(Name ="R18")]
        public bool LottiAutomatici { get; set; }

        /// <summary>
        /// Each of lots and serials has a pre-save code generation flag and a numbering class code
        /// in addition to its automatic flag.
        /// </summary>
        [DataMember(Name = "R19")]
        public bool GeneraCodiceLottoPreSalvataggio { get; set; }

        [DataMember(Name = "R20")]
        public string CodClasseNumerazioneLotti { get; set; }

        [DataMember(Name ="R21")]
        public bool GestitoMatricole { get; set; }

        [DataMember(Name ="R22")]
        public bool MatricoleAutomatiche { get; set; }

        [DataMember(Name = "R23")]
        public bool GeneraCodiceMatricolaPreSalvataggio { get; set; }

        [DataMember(Name = "R24")]
        public string CodClasseNumerazioneMatricole { get; set; }

        /// <summary>
        /// R25 to R28 hold the automatic load and unload flags for lots and serials.
        /// </summary>
        [DataMember(Name ="R25")]
        public bool LottiCaricoAutomatico { get; set; }

        [DataMember(Name ="R26")]
        public bool MatricoleCaricoAutomatico { get; set; }

        [DataMember(Name = "R27")]
        public bool LottiScaricoAutomatico { get; set; }

        [DataMember(Name = "R28")]
        public bool MatricoleScaricoAutomatico { get; set; }
    }
}
