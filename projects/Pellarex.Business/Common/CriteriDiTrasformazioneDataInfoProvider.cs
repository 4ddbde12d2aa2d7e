/*
 * Loads one transformation criterion header from STDCriteriTrasformazioneTeste, either by id or by
 * matching origin and destination document types and properties. If the mapped header is valid, it
 * then sets the automatic-comment flag from the company sales or purchasing parameters and
 * attaches the criterion rows. CreateEDI hands the provider's Parameters to
 * FillCriterioDiTrasformazione, which uses the same parameter set for the header query and for the
 * row query built by CercaRighe. Both queries repeat the same match alternatives, so the rows come
 * from the headers the first query can match.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Common
{
    /// <summary>	
    /// Classe che consente di ottenere la singola istanza di CriteriTrasformazione
    /// </summary>
    public class CriteriDiTrasformazioneDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override System.Type GetEDIType(String EDIName)
        {
            return typeof(CriteriTrasformazione);
        }

        /// <summary>
        /// Returns null; the criterion lookup uses only the Parameters collection, read in
        /// FillCriterioDiTrasformazione.
        /// </summary>
        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            return FillCriterioDiTrasformazione(Parameters);
        }

        protected CriteriTrasformazione FillCriterioDiTrasformazione(DataParameters pars)
        {
            DataDB db = DataDBFactory.DBCreate();

            StringBuilder strQuery = new StringBuilder();
            strQuery.Append("SELECT * ");
            strQuery.Append("FROM STDCriteriTrasformazioneTeste ");
            // A header matches on its id, or on both document types plus both properties, or on
            // both document types plus the destination property and the default flag, or on both
            // document types plus the origin property and the default flag.
            strQuery.Append(@"WHERE IdParametri=@IdCriterio OR (TipoDocumentoOrigine = @documentoOrigine AND TipoDocumentoDestinazione = @documentoDestinazione AND ProprietaOrigine = @proprietaOrigine AND ProprietaDestinazione = @proprietaDestinazione) ");
            strQuery.Append(@"OR (TipoDocumentoOrigine = @documentoOrigine AND TipoDocumentoDestinazione = @documentoDestinazione AND ProprietaDestinazione = @proprietaDestinazione AND CriterioDefault = @CriterioDefault) ");
            strQuery.Append(@"OR (TipoDocumentoOrigine = @documentoOrigine AND TipoDocumentoDestinazione = @documentoDestinazione AND ProprietaOrigine = @proprietaOrigine AND CriterioDefault = @CriterioDefault) ");

            CriteriTrasformazione crit = db.ExecuteRead<CriteriTrasformazione>(strQuery.ToString(), pars);

            // The comment flag and the rows are loaded only for a valid header; an invalid one is
            // returned as read.
            if (crit.IsValid)
            {
                // The destination document type picks the source of the flag: active-cycle
                // destinations read it from the sales company parameters and passive-cycle ones
                // from the purchasing parameters. Any other family keeps the value mapped from the
                // header row.
                if (UtilityGestionale.TipoFamiglia(crit.TipoDocumentoDestinazione) == TipoFamigliaDocumento.CicloAttivo)
                    crit.GeneraCommentoAutomatico = AlbeTorCommon.GetParametriAziendaVendite(AlbeTor).GeneraCommentoAutomatico;

                if (UtilityGestionale.TipoFamiglia(crit.TipoDocumentoDestinazione) == TipoFamigliaDocumento.CicloPassivo)
                    crit.GeneraCommentoAutomatico = AlbeTorCommon.GetParametriAziendaAcquisti(AlbeTor).GeneraCommentoAutomatico;

                // IsDefault must be in pars as a boxed bool, because unboxing a null value throws.
                bool soloDefault = (bool)(pars["IsDefault"].Value);

                // The row query gets the same pars, so @IsDefault must also be there whenever
                // soloDefault is true.
                crit.SetRighe(db.ExecuteRead<List<CriteriTrasformazioneRighe>>(CercaRighe(soloDefault), pars));
            }

            return crit;
        }

        /// <summary>
        /// Query per il caricamento delle righe dei criteri di trasformazione
        /// </summary>
        /// <param name="soloDefault">Passa true per caricare solo criteri di default</param>
        /// <returns></returns>
        private string CercaRighe(bool soloDefault)
        {
            StringBuilder strQuery = new StringBuilder();
            strQuery.Append("SELECT C.NomeCampo, C.NomeTabella, C.TipoCampo, C.DescrizioneCampo ");
            strQuery.Append("FROM STDCriteriTrasformazioneTeste T ");
            strQuery.Append("INNER JOIN STDCriteriTrasformazioneRighe R ON T.IdParametri = R.IdParametri ");
            strQuery.Append("INNER JOIN STDViewCampiTrasformazione C ON R.IdTrasformazione = C.IdTrasformazione ");
            // The parenthesis opened here and closed after the last OR groups all the match
            // alternatives. That way the optional IsDefault filter restricts every alternative,
            // not only the last one.
            strQuery.Append("WHERE (T.IdParametri=@IdCriterio ");

            strQuery.Append(@"OR (TipoDocumentoOrigine = @documentoOrigine AND TipoDocumentoDestinazione = @documentoDestinazione AND ProprietaOrigine = @proprietaOrigine AND ProprietaDestinazione = @proprietaDestinazione) ");
            strQuery.Append(@"OR (TipoDocumentoOrigine = @documentoOrigine AND TipoDocumentoDestinazione = @documentoDestinazione AND ProprietaDestinazione = @proprietaDestinazione AND CriterioDefault = @CriterioDefault) ");
            strQuery.Append(@"OR (TipoDocumentoOrigine = @documentoOrigine AND TipoDocumentoDestinazione = @documentoDestinazione AND ProprietaOrigine = @proprietaOrigine AND CriterioDefault = @CriterioDefault) ");
            strQuery.Append(") ");

            // When soloDefault is true, only fields flagged as default in
            // STDViewCampiTrasformazione are returned; when it is false, every linked field is
            // returned.
            if (soloDefault)
                strQuery.Append("AND C.IsDefault = @IsDefault ");

            return strQuery.ToString();
        }
    }
}
