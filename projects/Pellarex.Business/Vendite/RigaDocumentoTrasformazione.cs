using Pellarex.EstroAF;

namespace Pellarex.Vendite
{
    /// <summary>
    /// Extends a sales line with the working fields of a transformation. Each property is filled
    /// from the column named in its Column attribute, so that name must change with the query.
    /// </summary>
    public class RigaDocumentoTrasformazione : RigaDocumentoVendita
    {
        #region PROPERTIES

        /// <summary>
        /// Qtà utilizzata nel documento mastro per il calcolo trasformazioni
        /// </summary>
        [Column(Name = "QtaUtilizzata")]
        public decimal QtaUtilizzata { get; set; }

        /// <summary>
        /// Riga in elaborazione nel calcolo delle trasformazioni
        /// </summary>
        [Column(Name = "IdRigaElaborazione")]
        public int IdRigaElaborazione { get; set; }

        /// <summary>
        /// ID della riga genitore del documento in trasformazione (documento "mastro")
        /// </summary>
        [Column(Name = "IdRigaLink")]
        public int IdRigaLink { get; set; }

        /// <summary>
        /// Indica se la riga del documento in creazione è ottenuta accorpando diverse righe del medesimo documento mastro
        /// </summary>
        [Column(Name = "RigaAccorpata")]
        public bool RigaAccorpata { get; set; }

        /// <summary>
        /// Packaging-levy amount carried with the line while it is transformed.
        /// </summary>
        [Column(Name = "MAGImportoContributoConaiTONEURO")]
        public decimal MAGImportoContributoConaiTONEURO { get; set; }

        [Column(Name = "FlagSoggettoConaiAnagrafico")]
        public bool FlagSoggettoConaiAnagrafico { get; set; }

        [Column(Name = "QtaUtilizzataNonFatturata")]
        public decimal QtaUtilizzataNonFatturata { get; set; }
        #endregion
    }
}
