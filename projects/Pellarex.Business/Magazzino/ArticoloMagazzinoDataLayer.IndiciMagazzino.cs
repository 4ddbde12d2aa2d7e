/*
 * Reads warehouse quantities and unit-of-measure facts for one article, using stored procedures
 * and ad hoc SQL on a DataDB created fresh in each method. The quantity getters and
 * GetIndiciMagazzino build the same filter set: both ends of the article range are set to the one
 * code, the other category filters are passed empty, and the calculation date, document type and
 * document id are added. GetIndiciMagazzino then sums the rows that MAGIndiciMagazzino leaves in
 * the shared _MAGIndiciMagazzino table for the current user. It also checks availability and
 * minimum stock, adding any warnings to the caller's MessageList. The FattConvUnMis overloads end
 * in two procedures that return the factor through output parameters, while
 * CheckFattoreConversione and the GetArticoliEquivalenti overloads query unit and article tables
 * directly.
 */
using System;
using System.Data;
using System.Data.SqlTypes;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Magazzino
    {
    public partial class ArticoloMagazzinoDataLayer : Pellarex.EstroAF.Engines.DataLayerBase
        {
        /// <summary>
        /// Returns the quantity ordered from subcontractors for one article and deposit. The
        /// parameter set is passed both to CreateTempTableSP and to a direct run of
        /// MAGQtaOrdinatoTerzista into dTb. The value returned is the QtaOrdinatoTerzista column of
        /// the first row of dTb, or zero when the procedure gives back no rows.
        /// </summary>
        public decimal GetOrdinatoTerzista(string codArt, string codDep, DateTime dataCalcolo, TipologiaDocumento tipoDocumento, int idDocumento, DateTime dataPresuntaConsegna)
            {
            DataDB dataDB = DataDBFactory.DBCreate();
            DataTable dTb = new DataTable();
            DataParameters parameters = new DataParameters();

            StringBuilder sb = new StringBuilder();

            // The same code goes to both ends of the article range so the procedure works on the
            // single article codArt; the other filters are sent as empty strings and the
            // production type as zero.
            parameters.Add(new DataParameter("@ArticoloDa", DataType.String, codArt));
            parameters.Add(new DataParameter("@ArticoloA", DataType.String, codArt));
            parameters.Add(new DataParameter("@Descrizione", DataType.String, ""));
            parameters.Add(new DataParameter("@TipoArticoloProduzione", DataType.Decimal, 0));
            parameters.Add(new DataParameter("@Deposito", DataType.String, codDep));
            parameters.Add(new DataParameter("@CategoriaMerceologica", DataType.String, ""));
            parameters.Add(new DataParameter("@CategoriaStatistica", DataType.String, ""));
            parameters.Add(new DataParameter("@Famiglia", DataType.String, ""));
            parameters.Add(new DataParameter("@Classe", DataType.String, ""));
            parameters.Add(new DataParameter("@Natura", DataType.String, ""));
            parameters.Add(new DataParameter("@Marca", DataType.String, ""));
            parameters.Add(new DataParameter("@Modello", DataType.String, ""));
            parameters.Add(new DataParameter("@CategoriaProvvigioni", DataType.String, ""));
            parameters.Add(new DataParameter("@Reparto", DataType.String, ""));
            parameters.Add(new DataParameter("@CategoriaValorizzazione", DataType.String, ""));
            parameters.Add(new DataParameter("@DataDisponibile", DataType.Date, dataCalcolo));
            // Unlike GetAcquistato and GetVenduto, this call also passes the expected delivery
            // date.
            parameters.Add(new DataParameter("@DataPresuntaConsegna", DataType.Date, dataPresuntaConsegna));
            // Whether validity dates are considered is not chosen by the caller; it is read from
            // the company warehouse parameters on every call.
            parameters.Add(new DataParameter("@ConsideraDateValidita", DataType.Boolean, Common.AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor).AbilitaGestioneDateValidita));
            // The enum is cast to int and sent as a Decimal parameter.
            parameters.Add(new DataParameter("@TipoDocumento", DataType.Decimal, (int)tipoDocumento));
            parameters.Add(new DataParameter("@IdDocumento", DataType.Decimal, idDocumento));

            parameters.Add(new DataParameter("@InternalCall", DataType.Decimal, 0));

            TempTable tempTable = CreateTempTableSP<RigaDisponibileTemporaneoDettaglio>("OrdinatoTerzista", "MAGQtaOrdinatoTerzista", parameters);

            sb.AppendFormat("SELECT CodArt, CodDep, QtaOrdinatoTerzista = SUM(QtaOrdinatoTerzista) FROM {0} GROUP BY CodArt, CodDep", tempTable.TableName);

            dataDB.ExecuteStoredProc(dTb, "MAGQtaOrdinatoTerzista", parameters);

            // Only the first row is read. An empty result gives decimal.Zero, so the caller cannot
            // tell "no rows" from a real zero quantity.
            if (dTb.Rows.Count > 0)
                {
                return DataTableHelper.GetField<decimal>(dTb.Rows[0], "QtaOrdinatoTerzista");
                }
            return decimal.Zero;
            }

        /// <summary>
        /// Uses the same parameters as GetOrdinatoTerzista, without the expected delivery date, and
        /// runs MAGQtaAcquistata. It returns QtaAcquistata from the first row, or zero when there
        /// are no rows.
        /// </summary>
        public decimal GetAcquistato(string codArt, string codDep, DateTime dataCalcolo, TipologiaDocumento tipoDocumento, int idDocumento)
            {
            DataDB dataDB = DataDBFactory.DBCreate();
            DataTable dTb = new DataTable();
            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("@ArticoloDa", DataType.String, codArt));
            parameters.Add(new DataParameter("@ArticoloA", DataType.String, codArt));
            parameters.Add(new DataParameter("@Descrizione", DataType.String, ""));
            parameters.Add(new DataParameter("@TipoArticoloProduzione", DataType.Decimal, 0));
            parameters.Add(new DataParameter("@Deposito", DataType.String, codDep));
            parameters.Add(new DataParameter("@CategoriaMerceologica", DataType.String, ""));
            parameters.Add(new DataParameter("@CategoriaStatistica", DataType.String, ""));
            parameters.Add(new DataParameter("@Famiglia", DataType.String, ""));
            parameters.Add(new DataParameter("@Classe", DataType.String, ""));
            parameters.Add(new DataParameter("@Natura", DataType.String, ""));
            parameters.Add(new DataParameter("@Marca", DataType.String, ""));
            parameters.Add(new DataParameter("@Modello", DataType.String, ""));
            parameters.Add(new DataParameter("@CategoriaProvvigioni", DataType.String, ""));
            parameters.Add(new DataParameter("@Reparto", DataType.String, ""));
            parameters.Add(new DataParameter("@CategoriaValorizzazione", DataType.String, ""));
            parameters.Add(new DataParameter("@DataDisponibile", DataType.Date, dataCalcolo));
            parameters.Add(new DataParameter("@ConsideraDateValidita", DataType.Boolean, Common.AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor).AbilitaGestioneDateValidita));
            parameters.Add(new DataParameter("@TipoDocumento", DataType.Decimal, (int)tipoDocumento));
            parameters.Add(new DataParameter("@IdDocumento", DataType.Decimal, idDocumento));
            parameters.Add(new DataParameter("@InternalCall", DataType.Decimal, 0));

            dataDB.ExecuteStoredProc(dTb, "MAGQtaAcquistata", parameters);

            if (dTb.Rows.Count > 0)
                {
                return DataTableHelper.GetField<decimal>(dTb.Rows[0], "QtaAcquistata");
                }
            return decimal.Zero;
            }

        /// <summary>
        /// Same parameter set and result handling as GetAcquistato, but it runs MAGQtaVenduta and
        /// reads the QtaVenduta column.
        /// </summary>
        public decimal GetVenduto(string codArt, string codDep, DateTime dataCalcolo, TipologiaDocumento tipoDocumento, int idDocumento)
            {
            DataDB dataDB = DataDBFactory.DBCreate();
            DataTable dTb = new DataTable();
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@ArticoloDa", DataType.String, codArt));
            parameters.Add(new DataParameter("@ArticoloA", DataType.String, codArt));
            parameters.Add(new DataParameter("@Descrizione", DataType.String, ""));
            parameters.Add(new DataParameter("@TipoArticoloProduzione", DataType.Decimal, 0));
            parameters.Add(new DataParameter("@Deposito", DataType.String, codDep));
            parameters.Add(new DataParameter("@CategoriaMerceologica", DataType.String, ""));
            parameters.Add(new DataParameter("@CategoriaStatistica", DataType.String, ""));
            parameters.Add(new DataParameter("@Famiglia", DataType.String, ""));
            parameters.Add(new DataParameter("@Classe", DataType.String, ""));
            parameters.Add(new DataParameter("@Natura", DataType.String, ""));
            parameters.Add(new DataParameter("@Marca", DataType.String, ""));
            parameters.Add(new DataParameter("@Modello", DataType.String, ""));
            parameters.Add(new DataParameter("@CategoriaProvvigioni", DataType.String, ""));
            parameters.Add(new DataParameter("@Reparto", DataType.String, ""));
            parameters.Add(new DataParameter("@CategoriaValorizzazione", DataType.String, ""));
            parameters.Add(new DataParameter("@DataDisponibile", DataType.Date, dataCalcolo));
            parameters.Add(new DataParameter("@ConsideraDateValidita", DataType.Boolean, Common.AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor).AbilitaGestioneDateValidita));
            parameters.Add(new DataParameter("@TipoDocumento", DataType.Decimal, (int)tipoDocumento));
            parameters.Add(new DataParameter("@IdDocumento", DataType.Decimal, idDocumento));
            parameters.Add(new DataParameter("@InternalCall", DataType.Decimal, 0));

            dataDB.ExecuteStoredProc(dTb, "MAGQtaVenduta", parameters);


            if (dTb.Rows.Count > 0)
                {
                return DataTableHelper.GetField<decimal>(dTb.Rows[0], "QtaVenduta");
                }
            return decimal.Zero;
            }

        #region Ottieni indici magazzino
        /// <summary>
        /// Computes the warehouse indices for one article and deposit, then validates a planned
        /// unload of quantitaScarico. Problems are reported by appending to messageList, not by
        /// exceptions, and the indices are always returned, even when a warning was added.
        /// </summary>
        public IndiciMagazzino GetIndiciMagazzino(string articolo, string deposito, DateTime dataCalcolo, DateTime dataPresuntaConsegna, TipoControlloDisponibilita tipoControlloDisponibilita, decimal quantitaScarico, TipologiaDocumento tipoDocumento, int idDocumento, MessageList messageList)
            {
            DataDB dataDB = DataDBFactory.DBCreate();
            DataTable dTb = new DataTable();
            DataParameters parameters = new DataParameters();

            StringBuilder sb = new StringBuilder();

            parameters.Add(new DataParameter("@ArticoloDa", DataType.String, articolo));
            parameters.Add(new DataParameter("@ArticoloA", DataType.String, articolo));
            parameters.Add(new DataParameter("@Descrizione", DataType.String, ""));
            parameters.Add(new DataParameter("@TipoArticoloProduzione", DataType.Decimal, 0));
            parameters.Add(new DataParameter("@Deposito", DataType.String, deposito));
            parameters.Add(new DataParameter("@CategoriaMerceologica", DataType.String, ""));
            parameters.Add(new DataParameter("@CategoriaStatistica", DataType.String, ""));
            parameters.Add(new DataParameter("@Famiglia", DataType.String, ""));
            parameters.Add(new DataParameter("@Classe", DataType.String, ""));
            parameters.Add(new DataParameter("@Natura", DataType.String, ""));
            parameters.Add(new DataParameter("@Marca", DataType.String, ""));
            parameters.Add(new DataParameter("@Modello", DataType.String, ""));
            parameters.Add(new DataParameter("@CategoriaProvvigioni", DataType.String, ""));
            parameters.Add(new DataParameter("@Reparto", DataType.String, ""));
            parameters.Add(new DataParameter("@CategoriaValorizzazione", DataType.String, ""));
            parameters.Add(new DataParameter("@DataDisponibile", DataType.Date, dataCalcolo));
            parameters.Add(new DataParameter("@DataPresuntaConsegna", DataType.Date, dataPresuntaConsegna));
            parameters.Add(new DataParameter("@ConsideraDateValidita", DataType.Boolean, Common.AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor).AbilitaGestioneDateValidita));
            // Here the enum is passed as is, without the int cast used in the getters above. The
            // same value also keys the TipoDoc filter in the DELETE and SELECT statements below.
            parameters.Add(new DataParameter("@TipoDocumento", DataType.Decimal, tipoDocumento));
            parameters.Add(new DataParameter("@IdDocumento", DataType.Decimal, idDocumento));
            // The current user's name is the second key of the rows in _MAGIndiciMagazzino. Every
            // DELETE and SELECT below filters on both Utente and TipoDoc, so each user and
            // document type works on its own slice of the table.
            parameters.Add(new DataParameter("@Utente", DataType.String, UserContext.Current.User));
            // In this method @InternalCall is a Boolean false, while the quantity getters send it
            // as Decimal 0.
            parameters.Add(new DataParameter("@InternalCall", DataType.Boolean, false));

            // The slice is emptied before the procedure runs, so rows left by an earlier call for
            // the same user and document type are not added into the sums below.
            sb.Clear();
            sb.Append("DELETE _MAGIndiciMagazzino ");
            sb.AppendFormat("WHERE Utente = @Utente AND TipoDoc = @TipoDocumento ");

            dataDB.ExecuteCommand(sb.ToString(), parameters);
            // The procedure gets the full parameter set, @Utente included; the SELECT that follows
            // reads its rows back from _MAGIndiciMagazzino.
            dataDB.ExecuteStoredProc("MAGIndiciMagazzino", parameters);
            sb.Clear();
            // Each quantity column is summed per article and deposit, so several rows the
            // procedure writes for the same pair collapse into one set of totals that maps onto
            // IndiciMagazzino.
            sb.Append("SELECT CodArt As Articolo, CodDep As Deposito, ");
            sb.Append("SUM(QtaDisponibile) As QtaDisponibile, SUM(QtaGiacenza) As QtaGiacenza, SUM(QtaImpegnatoCliente) As QtaImpegnatoCliente, ");
            sb.Append("SUM(QtaImpegnatoTerzista) As QtaImpegnatoTerzista, SUM(QtaImpegnatoProduzione) As QtaImpegnatoProduzione, SUM(QtaImpegnatoPressoTerzista) As QtaImpegnatoPressoTerzista, ");
            sb.Append("SUM(QtaImpegnatoPressoProduzione) As QtaImpegnatoPressoProduzione, SUM(QtaOrdinatoFornitore) As QtaOrdinatoFornitore, SUM(QtaOrdinatoRDA) As QtaOrdinatoRDA, SUM(QtaOrdinatoProduzione) As QtaOrdinatoProduzione, ");
            sb.Append("SUM(QtaOrdinatoTerzista) As QtaOrdinatoTerzista, SUM(QtaImpegnato) As QtaImpegnato, SUM(QtaOrdinato) As QtaOrdinato, ");
            sb.Append("SUM(QtaPresuntoDisponibile) As QtaPresuntoDisponibile, SUM(QtaVendibile) As QtaVendibile ");
            sb.Append("FROM _MAGIndiciMagazzino ");
            sb.AppendFormat("WHERE Utente = @Utente AND TipoDoc = @TipoDocumento ");
            sb.Append("GROUP BY CodArt, CodDep");
            IndiciMagazzino indiciMagazzino = dataDB.ExecuteRead<IndiciMagazzino>(sb.ToString(), parameters);

            // The slice is deleted again after the read, so the work table keeps no rows for this
            // user and document type between calls.
            sb.Clear();
            sb.Append("DELETE _MAGIndiciMagazzino ");
            sb.AppendFormat("WHERE Utente = @Utente AND TipoDoc = @TipoDocumento ");

            dataDB.ExecuteCommand(sb.ToString(), parameters);

            // When no row was read, a new IndiciMagazzino is used, so the checks below never run
            // on null.
            if (indiciMagazzino == null)
                indiciMagazzino = new IndiciMagazzino();


            // The article record is needed only for its NoMagazzino flag in the Disponibile check,
            // but it is loaded whether or not a deposit was given.
            ProdottiArticoli art = Pellarex.Common.AlbeTorCommon.GetProdottiArticoli(AlbeTor, articolo);
            // Controllo disponibilita'
            if (!string.IsNullOrWhiteSpace(deposito))
                {
                // The control type decides which index is compared with the quantity to unload.
                // For example, with Vendibile = 10 and quantitaScarico = 12, the Vendibile case
                // adds one message built by GeneraMessaggio.
                switch (tipoControlloDisponibilita)
                    {
                    case TipoControlloDisponibilita.Disponibile:
                        // Only the Disponibile check skips articles flagged NoMagazzino; the
                        // PresuntoDisponibile and Vendibile checks apply to every article.
                        if (indiciMagazzino.Disponibile < quantitaScarico && !art.NoMagazzino)
                            messageList.Add(GeneraMessaggio(tipoControlloDisponibilita, 0, articolo, deposito));
                        break;
                    case TipoControlloDisponibilita.PresuntoDisponibile:
                        if (indiciMagazzino.PresuntoDisponibile < quantitaScarico)
                            messageList.Add(GeneraMessaggio(tipoControlloDisponibilita, 0, articolo, deposito));
                        break;
                    case TipoControlloDisponibilita.Vendibile:
                        if (indiciMagazzino.Vendibile < quantitaScarico)
                            messageList.Add(GeneraMessaggio(tipoControlloDisponibilita, 0, articolo, deposito));
                        break;
                    // Any other control type does no availability check here.
                    default:
                        break;
                    }
                }

            decimal sottoScortaValore;
            // Count() covers every message in the list, including ones the caller added before
            // this call. So any message already present skips the minimum-stock check.
            // GetScortaMinima supplies the threshold through its out parameter, and the check runs
            // only when it returns true.
            if (messageList.Count() == 0 && this.GetScortaMinima(articolo, deposito, out sottoScortaValore))
                {
                // If the stock is already below the minimum, the warning does not depend on the
                // unload. Example: minimum 5 and Disponibile 3 gives "già in sotto scorta",
                // whatever quantitaScarico is.
                if (indiciMagazzino.Disponibile < sottoScortaValore)
                    messageList.Add(new MessageItem("Attenzione, l'articolo {0} è già in sotto scorta nel deposito {1}", -1, MessageType.Warning, articolo, deposito));
                else
                    {
                    // Otherwise the warning is about the stock left after the unload. Example:
                    // minimum 5, Disponibile 8, unload 4 gives 8 − 4 = 4 < 5, so the "andrà in
                    // sotto scorta" warning is added. An unload of 3 leaves exactly 5, and no
                    // warning is added.
                    if (indiciMagazzino.Disponibile - quantitaScarico < sottoScortaValore)
                        messageList.Add(new MessageItem("Attenzione, l'articolo {0} andrà in sotto scorta nel deposito {1}", -1, MessageType.Warning, articolo, deposito));
                    }
                }

            return indiciMagazzino;
            }
        #endregion
        /// <summary>
        /// Shortest overload: it passes fattConvReale as false and drops the found flag.
        /// </summary>
        public decimal FattConvUnMis(string codArt, string codUnMis)
            {
            return FattConvUnMis(codArt, codUnMis, false);
            }

        public decimal FattConvUnMis(string codArt, string codUnMis, bool fattConvReale)
            {
            // The found flag is only a local for the ref parameter, and its value is discarded.
            bool found = false;
            return FattConvUnMis(codArt, codUnMis, fattConvReale, ref found);
            }

        /// <summary>
        /// Runs MAGFattConvUnMis and returns the factor through output parameters. trovato is
        /// overwritten with the procedure's Found output, so its value on entry does not matter.
        /// </summary>
        public decimal FattConvUnMis(string codArt, string codUnMis, bool fattConvReale, ref bool trovato)
            {
            DataDB dataDB = DataDBFactory.DBCreate();

            decimal fatt = 0;
            bool found = false;

            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("@Articolo", DataType.String, codArt));
            parameters.Add(new DataParameter("@UnitaMisura", DataType.String, codUnMis));
            // The caller's fattConvReale flag is sent as @DefaultAZero.
            parameters.Add(new DataParameter("@DefaultAZero", DataType.Boolean, fattConvReale));
            parameters.Add(new DataParameter("@FattoreConversione", DataType.Decimal, fatt, StoredProcedureDirection.Output));
            parameters.Add(new DataParameter("@Found", DataType.Boolean, found, StoredProcedureDirection.Output));

            dataDB.ExecuteStoredProc("MAGFattConvUnMis", parameters);

            // Both output values are unboxed directly with casts, so the procedure must return
            // Found as a bool and FattoreConversione as a decimal.
            trovato = (bool)parameters["Found"].Value;

            return (decimal)parameters["FattoreConversione"].Value;
            }

        /// <summary>
        /// Passes fattConvReale as false to the two-unit overload below.
        /// </summary>
        public decimal FattConvUnMis(string codArt, string codUnMis, string codUnMisSec)
            {
            return FattConvUnMis(codArt, codUnMis, codUnMisSec, false);
            }


        /// <summary>
        /// Restituisce il fattore di conversione tra due unità di misura
        /// </summary>
        public decimal FattConvUnMis(string codArt, string codUnMis, string codUnMisSec, bool fattConvReale)
            {
            DataDB dataDB = DataDBFactory.DBCreate();

            decimal fatt = 0;
            bool found = false;

            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("@Articolo", DataType.String, codArt));
            parameters.Add(new DataParameter("@UnitaMisuraPrincipale", DataType.String, codUnMis));
            parameters.Add(new DataParameter("@UnitaMisuraSecondaria", DataType.String, codUnMisSec));
            parameters.Add(new DataParameter("@DefaultAZero", DataType.Boolean, fattConvReale));
            parameters.Add(new DataParameter("@FattoreConversione", DataType.Decimal, fatt, StoredProcedureDirection.Output));
            parameters.Add(new DataParameter("@Found", DataType.Boolean, found, StoredProcedureDirection.Output));

            // Runs MAGFattConvTraDueUnMis with the article, the main and secondary units and
            // @DefaultAZero. The result is the @FattoreConversione output, unboxed the same way as
            // in the single-unit overload.
            dataDB.ExecuteStoredProc("MAGFattConvTraDueUnMis", parameters);

            return (decimal)parameters["FattoreConversione"].Value;
            }

        /// <summary>
        /// Verifica se l'abbinamento codArt-codUnMis è corretto
        /// </summary>
        public bool CheckFattoreConversione(string codArt, string codUnMis)
            {
            // Looks up the pair in three steps and stops at the first that finds a row. First it
            // checks the article's own unit table. Then it checks the default rows from the
            // article's base unit to codUnMis, and finally the default rows in the reverse
            // direction. The article is loaded first because its UnitaMisuraBase is needed in both
            // fallback steps.
            ProdottiArticoli art = Common.AlbeTorCommon.GetProdottiArticoli(AlbeTor, codArt);
            StringBuilder sb = new StringBuilder();
            DataDB dataDB = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@CodArt", DataType.String, codArt));
            parameters.Add(new DataParameter("@CodUnMis", DataType.String, codUnMis));

            sb.Append("SELECT CodArt ");
            sb.Append("FROM MAGUnitaMisuraArticolo ");
            sb.Append("WHERE CodArt = @CodArt AND ");
            sb.Append("CodUnMis = @CodUnMis ");

            DataTable dt = new DataTable();

            dataDB.ExecuteRead(dt, sb.ToString(), parameters);
            // First fallback: there is no article-specific row, so it looks for a default
            // conversion with the article's base unit as base and codUnMis as secondary.
            if (dt.Rows.Count == 0)
                {
                // A new parameter set is built because the default-row query uses different
                // parameter names. The StringBuilder is emptied with Remove before the new query
                // is written.
                parameters = new DataParameters();
                sb.Remove(0, sb.Length);
                sb.Append("SELECT FattoreConversione ");
                sb.Append("FROM MAGUnitaMisuradefaultrighe ");
                sb.Append("WHERE CodUnMisBase = @CodUnMisBase AND ");
                sb.Append("CodUnMisSec = @CodUnMisSec ");
                parameters.Add(new DataParameter("@CodUnMisBase", DataType.String, art.UnitaMisuraBase));
                parameters.Add(new DataParameter("@CodUnMisSec", DataType.String, codUnMis));
                // The same DataTable is reused. This step runs only when the table is empty, so
                // the row count afterwards depends only on this query.
                dataDB.ExecuteRead(dt, sb.ToString(), parameters);
                }

            // Second fallback: the same default table is searched with base and secondary swapped,
            // so a conversion defined in either direction is accepted.
            if (dt.Rows.Count == 0)
                {
                parameters = new DataParameters();
                sb.Remove(0, sb.Length);
                sb.Append("SELECT FattoreConversione ");
                sb.Append("FROM MAGUnitaMisuradefaultrighe ");
                sb.Append("WHERE CodUnMisBase = @CodUnMisBase AND ");
                sb.Append("CodUnMisSec = @CodUnMisSec ");
                parameters.Add(new DataParameter("@CodUnMisBase", DataType.String, codUnMis));
                parameters.Add(new DataParameter("@CodUnMisSec", DataType.String, art.UnitaMisuraBase));
                dataDB.ExecuteRead(dt, sb.ToString(), parameters);
                }

            // True when any of the three queries found a row. The factor value itself is not
            // checked.
            return (dt.Rows.Count > 0);
            }
        public bool ArticoloMovimentato(string codArt, bool checkOnlyPRD)
            {

            bool result = false;

            DataDB dataDB = DataDBFactory.DBCreate();

            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("@Articolo", DataType.String, codArt));
            parameters.Add(new DataParameter("@Result", DataType.Boolean, result, StoredProcedureDirection.Output));
            parameters.Add(new DataParameter("@CheckOnlyPRD", DataType.Boolean, checkOnlyPRD));


            dataDB.ExecuteStoredProc("MAGArticoloMovimentato", parameters);

            return (bool)parameters["Result"].Value;
            }

        /// <summary>
        /// Passes checkOnlyPRD as false.
        /// </summary>
        public bool ArticoloMovimentato(string codArt)
            {
            return ArticoloMovimentato(codArt, false);
            }

        /// <summary>
        /// Ritorna l'elenco degli articoli equivalenti 
        /// con eventuali controlli alle date e alla disponibilità
        /// </summary>
        /// <param name="articolo">Articolo di riferimento</param>
        /// <param name="deposito">Deposito per la ricerca della disponibilità</param>
        /// <param name="dataCalcoloDisponibile">Data calcolo disponibilità</param>
        /// <param name="escludiArticoliNonDisponibili">Se true esclude i prodotti equivalenti senza quantità disponibile</param>
        public TempTable GetArticoliEquivalenti(string articolo, string deposito, DateTime dataCalcoloDisponibile, bool escludiArticoliNonDisponibili)
            {

            // The filtering by date and availability is done by the stored procedure; this method
            // only passes the four values.
            DataParameters dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("@Articolo", DataType.String, articolo));
            dataParameters.Add(new DataParameter("@Deposito", DataType.String, deposito));
            dataParameters.Add(new DataParameter("@DataCalcolo", DataType.Date, dataCalcoloDisponibile));
            dataParameters.Add(new DataParameter("@EscludiArticoliNonDisponibili", DataType.Boolean, escludiArticoliNonDisponibili));

            // The procedure's result is loaded into a temp table named ArticoliEquivalenti with
            // RigaArticoliEquivalenti as its row type. The parameterless-date overload below uses
            // the same name and row type.
            return CreateTempTableSP<RigaArticoliEquivalenti>("ArticoliEquivalenti", "MAGArticoliEquivalentiDisponibile", dataParameters);
            }

        /// <summary>
        /// Ritorna l'elenco degli articoli equivalenti 
        /// </summary>
        /// <param name="articolo">Articolo di riferimento</param>
        public TempTable GetArticoliEquivalenti(string articolo)
            {
            StringBuilder sb = new StringBuilder();
            DataDB dataDB = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();

            sb.Clear();
            // The query selects INTO the TempTablePlaceHolder marker, and the SQL text is handed
            // to CreateTempTable. The equivalent code is returned as CodArt, so the columns match
            // RigaArticoliEquivalenti as in the procedure-based overload.
            sb.AppendFormat("SELECT MAGArticoliEquivalenti.CodArtEquiv AS CodArt, MAGAnagraficaArticoli.Descrizione, MAGAnagraficaArticoli.CodUnMisBase INTO {0} ", TempTablePlaceHolder);
            // Because of the inner join, an equivalent whose code has no row in
            // MAGAnagraficaArticoli is left out of the result.
            sb.Append("FROM MAGArticoliEquivalenti INNER JOIN MAGAnagraficaArticoli ");
            sb.Append("ON MAGArticoliEquivalenti.CodArtEquiv = MAGAnagraficaArticoli.CodArt ");
            sb.Append("WHERE MAGArticoliEquivalenti.CodArt = @Articolo ");

            parameters.Add(new DataParameter("@Articolo", DataType.String, articolo));
            DataTable dTb = new DataTable();


            // Unlike the overload above, this one applies no deposit, date or availability filter;
            // it lists every equivalent recorded for the article.
            return CreateTempTable<RigaArticoliEquivalenti>("ArticoliEquivalenti", sb.ToString(), parameters);
            }

        }
    }
