/*
 * Extends the sales document row with extra values for order invoicing, each exposed as a property
 * tagged with a column name. Most properties keep a nullable backing field, but the getters never
 * return null: a missing number reads as 0 and a missing flag reads as false. The setters take
 * non-nullable values, so once a property is assigned its field holds a real value, and a null can
 * only come from the field's initial state.
 */
using Pellarex.EstroAF;

namespace Pellarex.Vendite
{
    public class RigaDocumentoFatturazioneOrdini : RigaDocumentoVendita
    {
        /// <summary>
        /// Plain decimal with no null state, so an unset value reads as 0 like the nullable fields
        /// below.
        /// </summary>
        private decimal _QtaUtilizzata;
        [Column(Name = "QtaUtilizzata")]
        public decimal QtaUtilizzata
        {
            get { return this._QtaUtilizzata; }
            set { this._QtaUtilizzata = value; }
        }

        /// <summary>
        /// Non-nullable int, so an unset value is simply 0.
        /// </summary>
        private int _IdRigaElaborazione;
        [Column(Name = "IdRigaElaborazione")]
        public int IdRigaElaborazione
        {
            get { return this._IdRigaElaborazione; }
            set { this._IdRigaElaborazione = value; }
        }

        private int? _IdRigaLink;
        [Column(Name = "IdRigaLink")]
        public int IdRigaLink
        {
            // A null link and an explicit link of 0 both read as 0, so callers cannot tell an
            // unset link from a zero one.
            get { return this._IdRigaLink.IsNull() ? 0 : _IdRigaLink.Value; }
            set { this._IdRigaLink = value; }
        }

        private bool? _RigaAccorpata;
        [Column(Name = "RigaAccorpata")]
        public bool RigaAccorpata
        {
            // Comparing the bool? to true makes both null and false read as false.
            get { return this._RigaAccorpata == true; }
            set { this._RigaAccorpata = value; }
        }

        private int? _NrColliSimulazione;
        /// <summary>
        /// The column name here is the short form, while the property uses the longer name
        /// NumeroColliSimulazione.
        /// </summary>
        [Column(Name = "NrColliSimulazione")]
        public int NumeroColliSimulazione
        {
            get { return this._NrColliSimulazione.IsNull() ? 0 : _NrColliSimulazione.Value; }
            set { this._NrColliSimulazione = value; }
        }

        private decimal? _PesoNettoSimulazione;
        [Column(Name = "PesoNettoSimulazione")]
        public decimal PesoNettoSimulazione
        {
            get { return this._PesoNettoSimulazione.IsNull() ? 0 : _PesoNettoSimulazione.Value; }
            set { this._PesoNettoSimulazione = value; }
        }

        private decimal? _PesoLordoSimulazione;
        [Column(Name = "PesoLordoSimulazione")]
        public decimal PesoLordoSimulazione
        {
            get { return this._PesoLordoSimulazione.IsNull() ? 0 : _PesoLordoSimulazione.Value; }
            set { this._PesoLordoSimulazione = value; }
        }

        private decimal? _CubaggioSimulazione;
        [Column(Name = "CubaggioSimulazione")]
        public decimal CubaggioSimulazione
        {
            get { return this._CubaggioSimulazione.IsNull() ? 0 : _CubaggioSimulazione.Value; }
            set { this._CubaggioSimulazione = value; }
        }

        /// <summary>
        /// The explicit null is the same as the default, so the getter reads 0 until something is
        /// assigned.
        /// </summary>
        private int? _IdMovCdcManuale = null;
        [Column(Name = "IdMovCdcManuale")]
        public int IdMovCdcManuale
        {
            get { return this._IdMovCdcManuale.IsNull() ? 0 : _IdMovCdcManuale.Value; }
            set { this._IdMovCdcManuale = value; }
        }

        private int? _IdMovComManuale = null;
        [Column(Name = "IdMovComManuale")]
        public int IdMovComManuale
        {
            get { return this._IdMovComManuale.IsNull() ? 0 : _IdMovComManuale.Value; }
            set { this._IdMovComManuale = value; }
        }

        private int? _IdMovCdcDettagliManuale = null;
        [Column(Name = "IdMovCdcDettagliManuale")]
        public int IdMovCdcDettagliManuale
        {
            get { return this._IdMovCdcDettagliManuale.IsNull() ? 0 : _IdMovCdcDettagliManuale.Value; }
            set { this._IdMovCdcDettagliManuale = value; }
        }

        private decimal? _MAGImportoContributoConaiTONEURO;
        [Column(Name = "MAGImportoContributoConaiTONEURO")]
        public decimal MAGImportoContributoConaiTONEURO
        {
            get { return this._MAGImportoContributoConaiTONEURO.IsNull() ? 0 : _MAGImportoContributoConaiTONEURO.Value; }
            set { this._MAGImportoContributoConaiTONEURO = value; }
        }

        /// <summary>
        /// A null value reads as false, the same as an explicit false.
        /// </summary>
        private bool? _FlagSoggettoConaiAnagrafico;
        [Column(Name = "FlagSoggettoConaiAnagrafico")]
        public bool FlagSoggettoConaiAnagrafico
        {
            get { return this._FlagSoggettoConaiAnagrafico == true; }
            set { this._FlagSoggettoConaiAnagrafico = value; }
        }

        /// <summary>
        /// Reads as 0 both when null and when set to 0.
        /// </summary>
        private decimal? _QtaUtilizzataNonFatturata;
        [Column(Name = "QtaUtilizzataNonFatturata")]
        public decimal QtaUtilizzataNonFatturata
        {
            get { return this._QtaUtilizzataNonFatturata.IsNull() ? 0 : _QtaUtilizzataNonFatturata.Value; }
            set { this._QtaUtilizzataNonFatturata = value; }
        }

    }
}
