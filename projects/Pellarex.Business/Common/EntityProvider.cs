/*
 * Builds entity data info objects for Esercizio and NumerazioneDocumento, and holds shared SQL
 * fragments for company parameters. The Esercizio provider reads one Esercizio by date or by code.
 * When that record is valid, it attaches the previous and next Esercizio found through database
 * functions. Otherwise it attaches one new empty Esercizio as both neighbours. The numbering
 * provider unpacks named parameters, two of them optional, and hands the lookup to a data layer
 * created by the base class. Each query method gets its own DataDB from DataDBFactory.
 */
using System;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;

namespace Pellarex.Common
{
    #region EsercizioDataInfoProvider
    public class EsercizioDataInfoProvider : Pellarex.EstroAF.Engines.EntityDataInfoProviderBase
    {
        /// <summary>
        /// The requested name is ignored, so this provider reports Esercizio as its type for every
        /// name.
        /// </summary>
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(Esercizio);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override Pellarex.EstroAF.EntityDataInfoBase CreateEDI(string entityName)
        {
            Esercizio edi = null, eserciziPrecedente = null, eserciziSuccessivo = null;

            // The lookup depends on this.Parameters. See CercaEsercizio for how the type of the
            // first parameter picks the query.
            edi = CercaEsercizio(this.Parameters);

            // Neighbours are looked up only for a valid record, because both queries are keyed on
            // its CodiceEsercizio.
            if (edi.IsValid)
            {
                eserciziPrecedente = this.EsercizioPrecedente(edi.CodiceEsercizio);
                eserciziSuccessivo = this.EsercizioSuccessivo(edi.CodiceEsercizio);
                edi.SetEsercizi(eserciziPrecedente, eserciziSuccessivo);
            }
            else
            {

#region Crea Esercizi vuoti solo se non trova l'esercizio ricercato
                // A single empty instance is passed as both previous and next, so the two
                // neighbour references point to the same object.
                Esercizio esercizioVuoto = new Esercizio();

                edi.SetEsercizi(esercizioVuoto,esercizioVuoto);
#endregion
            }

            return edi;
        }

        private Esercizio CercaEsercizio(DataParameters parameters)
        {
            DataDB db = DataDBFactory.DBCreate();
            Esercizio result;
            if (parameters[0].Type == DataType.Date)
            {
                result = db.ExecuteRead<Esercizio>("SELECT * FROM STDEsercizi WHERE DataInizio <= @dataCorr AND DataFine >= @dataCorr", parameters);
            }
            else
            {
                result = db.ExecuteRead<Esercizio>("SELECT * FROM STDEsercizi WHERE CodEsercizio = @codEsercizio", parameters);
            }
            return result;
        }

        /// <summary>
        /// The database function FUNEsercizioPrecedente maps the given code to the code of the
        /// previous record. TOP 1 limits the result to a single row. The short code is sent as an
        /// Int parameter.
        /// </summary>
        protected Esercizio EsercizioPrecedente(short esercizio)
        {
            Pellarex.EstroAF.DataDB db = Pellarex.EstroAF.DataDBFactory.DBCreate();

            System.Data.DataTable dt = new System.Data.DataTable();
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            Pellarex.EstroAF.DataParameter par = new Pellarex.EstroAF.DataParameter("@CodEsercizio", Pellarex.EstroAF.DataType.Int, esercizio);

            sb.Append("SELECT TOP 1  CodEsercizio, DataInizio, DataFine,EsercizioChiuso, Utente, UltimaModifica, IdMemoNote, ContabilitaChiusa, MagazzinoChiuso, ");
            sb.Append("MagazzinoDaAggiornare, EsercizioTemporaneo, TipoValorizzazioneRimanenze, AmmortamentoEffettuato ");
            sb.Append("FROM STDEsercizi ");
            sb.Append("WHERE CodEsercizio = DBO.FUNEsercizioPrecedente(@CodEsercizio) ");

            return db.ExecuteRead<Esercizio>(sb.ToString(), par);
        }

        /// <summary>
        /// This mirrors EsercizioPrecedente but uses FUNEsercizioSuccessivo, and it selects the
        /// same column list, so both neighbours are filled alike.
        /// </summary>
        protected Esercizio EsercizioSuccessivo(short esercizio)
        {
            Pellarex.EstroAF.DataDB db = Pellarex.EstroAF.DataDBFactory.DBCreate();

            System.Data.DataTable dt = new System.Data.DataTable();
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            Pellarex.EstroAF.DataParameter par = new Pellarex.EstroAF.DataParameter("@CodEsercizio", Pellarex.EstroAF.DataType.Int, esercizio);

            sb.Append("SELECT TOP 1  CodEsercizio, DataInizio, DataFine,EsercizioChiuso, Utente, UltimaModifica, IdMemoNote, ContabilitaChiusa, MagazzinoChiuso, ");
            sb.Append("MagazzinoDaAggiornare, EsercizioTemporaneo, TipoValorizzazioneRimanenze, AmmortamentoEffettuato ");
            sb.Append("FROM STDEsercizi ");
            sb.Append("WHERE CodEsercizio = DBO.FUNEsercizioSuccessivo(@CodEsercizio) ");

            return db.ExecuteRead<Esercizio>(sb.ToString(), par);
        }
    }
    #endregion

    #region NumerazioneDocumentoDataInfoProvider
    public class NumerazioneDocumentoDataInfoProvider : Pellarex.EstroAF.Engines.EntityDataInfoProviderBase
    {
        #region EntityDataInfoProviderBase Elementi
        #region GetEDIType
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(NumerazioneDocumento);
        }
        #endregion

        #region GetGenericParameterType
        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }
        #endregion

        #region CreateEDI
        /// <summary>
        /// The six required parameters are read by name and cast directly, so each must exist with
        /// a value of the matching type. NumeroDocumentoCompleto and Protocollo are optional: they
        /// are checked with FindByName first and default to an empty string and 0 when absent.
        /// </summary>
        protected override Pellarex.EstroAF.EntityDataInfoBase CreateEDI(string entityName)
        {
            Pellarex.Enum.TipologiaDocumento tipoDocumento = (Pellarex.Enum.TipologiaDocumento)this.Parameters["TipoDocumento"].Value;
            Pellarex.Enum.TipoFamigliaDocumento tipoFamiglia = (Pellarex.Enum.TipoFamigliaDocumento)this.Parameters["TipoFamiglia"].Value;
            DateTime dataRegistrazione = (DateTime)this.Parameters["DataRegistrazione"].Value;
            Pellarex.Enum.TipoRegistro tipoRegistro = (Pellarex.Enum.TipoRegistro)this.Parameters["TipoRegistro"].Value;
            string codiceNumerazione = (string)this.Parameters["CodiceNumerazione"].Value;
            bool mantieniProtocollo = (bool)this.Parameters["MantieniProtocollo"].Value;
            string numeroDocumentoCompleto = string.Empty;
            int protocollo = 0;
            if (this.Parameters.FindByName("NumeroDocumentoCompleto") != null)
            {
                numeroDocumentoCompleto = (string)this.Parameters["NumeroDocumentoCompleto"].Value;
            }
            if (this.Parameters.FindByName("Protocollo") != null)
            {
                protocollo = (int)this.Parameters["Protocollo"].Value;
            }

            // The data layer is obtained by name through the base class's CreateDataLayer. It
            // receives every value, the defaulted optional ones included.
            NumerazioneDocumentoDataLayer dalNumerazioneDocumento = CreateDataLayer<NumerazioneDocumentoDataLayer>("NumerazioneDocumentoDataLayer");
            NumerazioneDocumento ediDati = dalNumerazioneDocumento.GetNumerazioneDocumento(
                tipoDocumento, tipoFamiglia, dataRegistrazione, tipoRegistro, codiceNumerazione, numeroDocumentoCompleto, protocollo, mantieniProtocollo);
            return ediDati;
        }
        #endregion
        #endregion
    }
    #endregion

    /// <summary>
    /// The three fragments are meant to be joined in order: columns, then table, then filter. The
    /// leading spaces in TabellaComune and WhereComune let plain concatenation yield valid SQL. The
    /// join pairs each STDParametriAzienda row with its STDParametriAziendaExt row by IdParametri,
    /// and the filter keeps IdParametri 1.
    /// </summary>
    public class CampiAzienda
    {        
        public string CampiComuni ="SELECT STDParametriAzienda.*, STDParametriAziendaExt.*";
        public string TabellaComune = " FROM STDParametriAzienda INNER JOIN STDParametriAziendaExt ON STDParametriAzienda.IdParametri = STDParametriAziendaEXT.IdParametri ";
        public string WhereComune = " WHERE STDParametriAzienda.IdParametri = 1 ";
    }
}
