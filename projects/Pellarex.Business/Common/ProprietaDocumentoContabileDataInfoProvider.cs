/*
 * Reads one row of COGPrimeNoteProprieta by @codProprieta and maps its listed columns onto a
 * ProprietaDocumentoContabile. GetEDIType reports that type and GetGenericParameterType declares
 * no typed parameter, so the code must arrive among the named parameters that CreateEDI passes to
 * ExecuteRead.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;


namespace Pellarex.Common
{
    /// <summary>
    /// Loads the properties of an accounting document type by its code.
    /// </summary>
    public class ProprietaDocumentoContabileDataInfoProvider : EntityDataInfoProviderBase
    {
        #region Metodi protetti

        /// <summary>
        /// The entity type is the same whatever EDIName is passed.
        /// </summary>
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(ProprietaDocumentoContabile);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        /// <summary>
        /// The \r\n pieces in the query text only split it into lines; SQL Server reads them as
        /// whitespace, so they do not change the statement.
        /// </summary>
        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            // Only the listed columns are read. A column added to COGPrimeNoteProprieta reaches
            // the entity only after it is listed here.
            string query = "SELECT CodProprieta, Descrizione, TipoContropartita, TipoContropartita2, TipoContropartita3, CodContropartita, DivisaSuRighe, Predefinito, \r\n" +
                                "CodPagamentoDefault, FixingSuRighe, EliminaRigheZero, CodCausaleFattIntra, CodCausaleNoteIntra, CodCausaleFattReverse, CodCausaleNoteReverse, \r\n" +
                                "CodCausaleAnaComDefault, CodCausaleAnaComDefaultVend, SezIvaAcqDef, SezIvaVenDef, SezIvaCorrDef, SezIvaAcqProvv, SezIvaVenProvv, \r\n" +
                                "SezIvaCorrProvv, SezContDef, SezContProvv, PNDocumento, DuplicaFiscalita, DuplicaIntrastat, DuplicaScadenze,CodSchemaXls, CausaleAcquistoCespite, \r\n" +
                                "CausaleContributoConcedente, CausaleDurataConcessione, ClasseCespite, TipoContropartitaPercipiente, TipoContropartitaPercipiente2, \r\n" +
                                "TipoContropartitaPercipiente3, CodContropartitaPercipiente, DuplicaParcelle, DuplicaRateiRisconti, ClasseDefaultMovimentiCDC, \r\n" +
                                "DuplicaMovimentiAnaliticiCdc, ClasseDefaultMovimentiCom, DuplicaMovimentiAnaliticiCom, TipoRigaAttivaEsclusa, CondizionePagamentoFE, ClasseAutorizzazione,  \r\n" +
                                "CodCausaleAutofattura, CodCausaleAutofatturaNC \r\n" +
                            "FROM COGPrimeNoteProprieta      \r\n" +
                            "WHERE CodProprieta = @codProprieta ";
            DataDB dataDB = DataDBFactory.DBCreate();
            // query is already a string, so ToString returns the same text.
            return dataDB.ExecuteRead<ProprietaDocumentoContabile>(query.ToString(), Parameters);
        }
        #endregion
    }
}
