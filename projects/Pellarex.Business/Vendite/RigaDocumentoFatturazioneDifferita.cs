/*
 * Extends the sales document row with extra fields. Each field is bound through a Column attribute
 * to a data column whose name matches the property. The class holds no logic: every member is an
 * auto-property that outside code sets and reads. Until assigned, each one holds its C# default
 * value (0, 0m or false).
 */
using Pellarex.EstroAF;

namespace Pellarex.Vendite
{
    public class RigaDocumentoFatturazioneDifferita : RigaDocumentoVendita
    {



        #region crudpfspfs

        /// <summary>
        /// Decimal, unlike the count and id columns below, so that fractional quantities can be
        /// stored.
        /// </summary>
        [Column(
        Name = "QtaUtilizzata"
        )]
        public decimal QtaUtilizzata { get; set; }


        /// <summary>
        /// The id properties are plain int rather than nullable, so a row with no link reads as 0,
        /// not null.
        /// </summary>
        [Column(
        Name = "IdRigaElaborazione"
        )]
        public int IdRigaElaborazione { get; set; }


        [Column(
        Name = "IdRigaLink"
        )]
        public int IdRigaLink { get; set; }


        [Column(
        Name = "RigaAccorpata"
        )]
        public bool RigaAccorpata { get; set; }


        [Column(
        Name = "ImportoScontoTotale"
        )]
        public decimal ImportoScontoTotale { get; set; }


        [Column(
        Name = "NumeroColliTotale"
        )]
        public int NumeroColliTotale { get; set; }


        [Column(
        Name = "PesoNettoTotale"
        )]
        public decimal PesoNettoTotale { get; set; }


        [Column(
        Name = "PesoLordoTotale"
        )]
        public decimal PesoLordoTotale { get; set; }


        [Column(
        Name = "CubaggioTotale"
        )]
        public decimal CubaggioTotale { get; set; }

        [Column(
        Name = "IdMovCdcManuale"
        )]
        public int IdMovCdcManuale { get; set; }


        [Column(
        Name = "IdMovComManuale"
        )]
        public int IdMovComManuale { get; set; }


        [Column(
        Name = "IdMovCdcDettagliManuale"
        )]
        public int IdMovCdcDettagliManuale { get; set; }

        [Column(
                Name = "MAGImportoContributoConaiTONEURO"
                )]
        public decimal MAGImportoContributoConaiTONEURO
        {
            get;
            set;
        }

        [Column(
               Name = "FlagSoggettoConaiAnagrafico"
               )]
        public bool FlagSoggettoConaiAnagrafico
        {
            get;
            set;
        }


        /// <summary>
        /// Kept apart from QtaUtilizzata; nothing in this class derives one from the other or keeps
        /// them in step.
        /// </summary>
        [Column(
               Name = "QtaUtilizzataNonFatturata"
               )]
        public decimal QtaUtilizzataNonFatturata
        {
            get;
            set;
        }
        #endregion
    }
}
