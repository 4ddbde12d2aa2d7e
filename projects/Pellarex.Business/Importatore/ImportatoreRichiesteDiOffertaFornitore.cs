/*
 * Builds the header, line and header-linked line queries the import base class uses to load
 * supplier offer requests into temp tables. Each method takes the three StringBuilder parts from
 * ComponiSQLTeste or ComponiSQLRighe, appends AND conditions and a final ORDER BY to part 2, then
 * joins the parts with spaces and hands them on with their parameters. The header query and the
 * standalone line query both require a state other than Chiuso and Emesso = 1. When the
 * GestioneAutorizzazioni module is licensed they also require one of three authorization states,
 * plus optional offer class, validity and ChiusuraAValore filters. Only the line queries exclude
 * some TipoRigaParcella values and apply the delivery-date filter.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Importatore
{
    public class ImportatoreRichiesteDiOffertaFornitore : ImportatoreDataLayerBase
    {
        #region costruttori
        /// <summary>
        /// Costruttore parametrico ImportatoreRichiesteDiOffertaFornitore
        /// </summary>
        /// <param name="ItemName">Nome da dare alla tabella temporanea</param>
        protected ImportatoreRichiesteDiOffertaFornitore(string ItemName)
            : base(ItemName)
        { }

        #endregion

        #region Metodi temporanee Teste

        /// <summary>
        /// Header query named "Teste", returned with its parameters; no table is created here.
        /// </summary>
        public override ImportatoreTempTableParameter GetTmpTableTeste(EstroAF.TempTable tempTableRigheDocumento)
        {
            #region variabili di lavoro

            List<StringBuilder> buffWhere = new List<StringBuilder>();
            DataParameters dataParameters = new DataParameters();

            #endregion

            buffWhere = this.ComponiSQLTeste(tempTableRigheDocumento, ref dataParameters);

            buffWhere[2].Append("AND StatoChiusura <> " + (short)Enum.StatoChiusuraDocumento.Chiuso + " ");
            buffWhere[2].Append("AND Emesso = 1 ");

            // The license check runs when the query is built. With the module unlicensed no
            // StatoAutorizzazione condition is added and every state passes. With it licensed only
            // Autorizzato, DaAutorizzare and AutorizzatoParziale pass.
            if (EstroAF.LicenseHelper.IsEnabled(Enum.ModuliGestionali.GestioneAutorizzazioni))
            {
                buffWhere[2].Append("AND (StatoAutorizzazione = " + (short)StatoAutorizzazione.Autorizzato + " ");
                buffWhere[2].Append("OR StatoAutorizzazione = " + (short)StatoAutorizzazione.DaAutorizzare + " ");
                buffWhere[2].Append("OR StatoAutorizzazione = " + (short)StatoAutorizzazione.AutorizzatoParziale + ") ");
            }

            if (!string.IsNullOrWhiteSpace(this.Entity.Numerazione))
            {
                dataParameters.Add(new EstroAF.DataParameter("@CodClasseOfferta", EstroAF.DataType.String, this.Entity.Numerazione));
                buffWhere[2].Append("AND T.CodClasseOfferta = @CodClasseOfferta ");
            }
            // ISNULL gives an offer with no DataFineVal the end date 2100-01-01, so it counts as
            // valid. An offer whose DataFineVal is before @DataValidita is dropped. DateTime.Now
            // is captured when the query is built, not when it runs.
            if (this.Entity.SoloOfferteValide)
            {
                dataParameters.Add(new EstroAF.DataParameter("@DataValidita", EstroAF.DataType.Date, DateTime.Now));
                buffWhere[2].Append("AND ISNULL(O.DataFineVal,'2100-01-01') >= @DataValidita ");
            }
            if (this.Entity.ChiusuraAValore)
                buffWhere[2].Append("AND R.TipoRiga IN (2,3) ");

            // This must stay the last text added to part 2; the earliest DataEvasione comes first,
            // then the newest documents.
            buffWhere[2].Append("ORDER BY DataEvasione ASC, DataDocumento DESC, ");
            buffWhere[2].Append("NumeroDocumento DESC");

            ImportatoreTempTableParameter retVal = new ImportatoreTempTableParameter();
            retVal.SqlQuery = buffWhere[0].ToString() + " " + buffWhere[1].ToString() + " " + buffWhere[2].ToString();
            retVal.ParametriWhere = dataParameters;
            retVal.TempTableName = "Teste";

            return retVal;
        }

        #endregion

        #region Metodi tabella temporanea Righe

        /// <summary>
        /// Standalone line query. It fills paramSoloRighe by reference with the query, its
        /// parameters and the name "SoloRighe". It builds the TestaRigaImportatoreRichOfferta temp
        /// table only when mSoloStruttura is true and returns null otherwise.
        /// </summary>
        public override EstroAF.TempTable GetTmpTableRighe(EstroAF.TempTable tempTableRigheDocumento, ref ImportatoreTempTableParameter paramSoloRighe)
        {
            List<StringBuilder> buffWhere = new List<StringBuilder>();
            DataParameters dataParameters = new DataParameters();

            buffWhere = this.ComponiSQLRighe(tempTableRigheDocumento, ref dataParameters);

            //mostro solo le righe che non sono complete
            dataParameters.Add(new EstroAF.DataParameter("@StatoChiusura", EstroAF.DataType.Int, Enum.StatoChiusuraDocumento.Chiuso));
            buffWhere[2].Append("AND StatoChiusura <> @StatoChiusura ");
            // Lines with a TipoRiga other than 2 always pass. A TipoRiga 2 line passes only if
            // TipoRigaParcella is neither 4 nor 5. Because NOT IN against NULL is not true in SQL,
            // a TipoRiga 2 line with a NULL TipoRigaParcella is dropped.
            buffWhere[2].Append("AND ((R.TIPORIGA = 2 AND R.TIPORIGAPARCELLA  NOT IN (4,5)) OR R.TIPORIGA <> 2) ");

            // aggiungo il filtro di emesso per bypassare la problematica unique index di Sql Server che genera 
            //l'errore: Cannot insert duplicate key row in object 'dbo.TMPT16...'
            buffWhere[2].Append("AND Emesso = 1 ");

            // Same three authorization states as the header query, again added only when the
            // module is licensed.
            if (EstroAF.LicenseHelper.IsEnabled(Enum.ModuliGestionali.GestioneAutorizzazioni))
            {
                buffWhere[2].Append("AND (StatoAutorizzazione = " + (short)StatoAutorizzazione.Autorizzato + " ");
                buffWhere[2].Append("OR StatoAutorizzazione = " + (short)StatoAutorizzazione.DaAutorizzare + " ");
                buffWhere[2].Append("OR StatoAutorizzazione = " + (short)StatoAutorizzazione.AutorizzatoParziale + ") ");
            }

            // When DataPresuntaConsegna is set, a line passes if its DataPresConsegna, or else its
            // DataPresConsegnaRichiesta, is on or before @DataEvasione, or if it has neither date.
            if (!EstroAF.DBHelper.IsNullDate(this.Entity.DataPresuntaConsegna))
            {
                dataParameters.Add(new EstroAF.DataParameter("@DataEvasione", EstroAF.DataType.Date, this.Entity.DataPresuntaConsegna));
                buffWhere[2].Append("AND (ISNULL(R.DataPresConsegna,R.DataPresConsegnaRichiesta) Is Null ");
                buffWhere[2].Append("OR ISNULL(R.DataPresConsegna,R.DataPresConsegnaRichiesta) <= @DataEvasione) ");
            }

            if (!string.IsNullOrWhiteSpace(this.Entity.Numerazione))
            {
                dataParameters.Add(new EstroAF.DataParameter("@CodClasseOfferta", EstroAF.DataType.String, this.Entity.Numerazione));
                buffWhere[2].Append("AND T.CodClasseOfferta = @CodClasseOfferta ");
            }

            // Same validity rule as the header query: a missing DataFineVal counts as valid, and
            // the reference time is taken at build time.
            if (this.Entity.SoloOfferteValide)
            {
                dataParameters.Add(new EstroAF.DataParameter("@DataValidita", EstroAF.DataType.Date, DateTime.Now));
                buffWhere[2].Append("AND ISNULL(O.DataFineVal,'2100-01-01') >= @DataValidita ");
            }

            if (this.Entity.ChiusuraAValore)
                buffWhere[2].Append("AND R.TipoRiga IN (2,3) ");

            // Lines sort by delivery date first, then newest document, then line number within a
            // document.
            buffWhere[2].Append("ORDER BY DataPresConsegna ASC, T.DataDocumento DESC, ");
            buffWhere[2].Append("T.NumeroDocumento DESC, ");
            buffWhere[2].Append("R.NrRiga ASC ");

            paramSoloRighe.SqlQuery = buffWhere[0].ToString() + " " + buffWhere[1].ToString() + " " + buffWhere[2].ToString();
            paramSoloRighe.ParametriWhere = dataParameters;
            paramSoloRighe.TempTableName = "SoloRighe";

            EstroAF.TempTable tempTable = null;

            if (this.mSoloStruttura)
                tempTable = this.CreateTempTable<TestaRigaImportatoreRichOfferta>("SoloRighe", buffWhere[0].ToString() + " " + buffWhere[1].ToString() + " " + buffWhere[2].ToString(), dataParameters);

            return tempTable;
        }

        /// <summary>
        /// Joins header type TestaImportatoreRichOfferta and line type RigaImportatoreRichOfferta
        /// into a 1:N temp table named "TempTableTesteRighe" through propertyRelation.
        /// </summary>
        protected override EstroAF.TempTable1N CreaTestaRigheImportatore(string sqlQueryTesta, EstroAF.DataParameters parametriWhereTesta, string sqlQueryRighe, EstroAF.DataParameters parametriWhereRighe, EstroAF.PropertyRelation propertyRelation)
        {
            return this.CreateTempTable1N<TestaImportatoreRichOfferta, RigaImportatoreRichOfferta>("TempTableTesteRighe", sqlQueryTesta, parametriWhereTesta, sqlQueryRighe, parametriWhereRighe, propertyRelation);
        }

        /// <summary>
        /// Line query for the lines of the headers in tempTableTeste, named "Righe". It re-applies
        /// the delivery-date, TipoRigaParcella and ChiusuraAValore filters, but not the closure,
        /// Emesso, authorization, offer class or validity filters.
        /// </summary>
        public override ImportatoreTempTableParameter GetTmpTableRighe(EstroAF.TempTable tempTableTeste, EstroAF.TempTable tempTableRigheDocumento)
        {
            List<StringBuilder> buffWhere = new List<StringBuilder>();
            DataParameters dataParameters = new DataParameters();

            buffWhere = this.ComponiSQLRighe(tempTableTeste, tempTableRigheDocumento, ref dataParameters);

            if (!EstroAF.DBHelper.IsNullDate(this.Entity.DataPresuntaConsegna))
            {
                dataParameters.Add(new EstroAF.DataParameter("@DataEvasione", EstroAF.DataType.Date, this.Entity.DataPresuntaConsegna));
                buffWhere[2].Append("AND (ISNULL(R.DataPresConsegna,R.DataPresConsegnaRichiesta) Is Null ");
                buffWhere[2].Append("OR ISNULL(R.DataPresConsegna,R.DataPresConsegnaRichiesta) <= @DataEvasione) ");
            }

            buffWhere[2].Append("AND ((R.TIPORIGA = 2 AND R.TIPORIGAPARCELLA  NOT IN (4,5)) OR R.TIPORIGA <> 2) ");

            if (this.Entity.ChiusuraAValore)
                buffWhere[2].Append("AND R.TipoRiga IN (2,3) ");

            // Ordering is by NrRiga alone, with no delivery date or document keys.
            buffWhere[2].Append("ORDER BY R.NrRiga ASC ");

            ImportatoreTempTableParameter retVal = new ImportatoreTempTableParameter();
            retVal.SqlQuery = buffWhere[0].ToString() + " " + buffWhere[1].ToString() + " " + buffWhere[2].ToString();
            retVal.ParametriWhere = dataParameters;
            retVal.TempTableName = "Righe";

            return retVal;
        }
        #endregion
    }

}
