/*
 * Prepares a depreciation-quota report for one financial year in three ways: fiscal, civil or
 * financial, chosen by TipoCalcolo. GetFormulas passes the year and two display flags to the
 * report. GetLocations registers one report table, together with an INSERT…SELECT that fills it.
 * The INSERT copies rows from the entity's quota table, and when exhausted assets are requested it
 * also copies rows from the exhausted-assets table. The SQL text is assembled by one of three
 * private builders and runs later, when the location's FillReportTable delegate is invoked.
 * GetHeaderSelection echoes the chosen filters as header lines. GetRecordSelections adds nothing
 * to the base selection.
 */
using System.Text;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Cespiti;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Cespiti
{
    /// <summary>
    /// Summary description for DeterminazioneQuoteReportEngine.
    /// </summary>
    public class DeterminazioneQuoteReportEngine : InvioMailBaseReportEngine
    {
        /// <summary>
        /// Constructor Member
        /// </summary>
        /// <param name="itemName">Friendly Name of the engine implementation</param>
        protected DeterminazioneQuoteReportEngine(string itemName) : base (itemName)
        {}

        /// <summary>
        /// Property Strong Typing for my Entity
        /// <para>Edit template ReportEngine: ReportEngines for <c>reportEngineName="DeterminazioneQuoteReportEngine"</c> in file ReportEngineTemplates.xml</para>
        /// </summary>
        protected DeterminazioneQuoteReportEntity Entity { get { return mEntity as DeterminazioneQuoteReportEntity; } }

        /// <summary>
        /// Here are the formulas to pass in
        /// <para><c>DataParameters to the mail engine</c></para>
        /// <para><c>DataParameters to the file engine</c></para>
        /// </summary>
        /// <returns></returns>
        protected override DataParameters GetFormulas()
        {
            // Starts from the base formulas, so any parameters the base engine defines stay in the
            // list ahead of the ones added here.
            DataParameters dataParameters = base.GetFormulas();
            dataParameters.Add(new DataParameter("CodEsercizio", DataType.Int, Entity.CodEsercizio));
            // AmmtoFiscale is added only for fiscal quotas. For civil and financial quotas the
            // parameter is absent, not false, so the report sees whatever default it declares.
            if (Entity.TipoCalcolo == TipoQuoteCespiti.Fiscali)
            {
                dataParameters.Add(new DataParameter("AmmtoFiscale", DataType.Boolean, true)); // Parameter per il report
            }
            // Unlike AmmtoFiscale, StDescrizione is always supplied, with the value true or false
            // copied from StampaDescrizioni.
            if (Entity.StampaDescrizioni)
            {
                dataParameters.Add(new DataParameter("StDescrizione", DataType.Boolean, true)); // Parameter per il report
            }
            else
            {
                dataParameters.Add(new DataParameter("StDescrizione", DataType.Boolean, false)); // Parameter per il report
            }
            return dataParameters;
        }

        /// <summary>
        /// Here are the locations to create report Tables before printing
        /// </summary>
        /// <returns></returns>
        protected override List<Location> GetLocations(DataParameters parameters)
        {
            // A null from the base is replaced by an empty list, so the Add below always has a
            // list to work on.
            List<Location> locations = base.GetLocations(parameters) ?? new List<Location>();

            base.CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");
            DataDBFactory.DBCreate();

            StringBuilder sqlLocation = new StringBuilder();
            sqlLocation.Clear();

            string nameTable = string.Empty;

            // The choice of builder and the choice of target table go together. Fiscal and
            // financial quotas both fill _RPTTMPDeterminazioneQuoteEsercizio and differ only in
            // which amount columns they copy and which they zero. Civil quotas fill
            // _RPTTMPDeterminazioneQuoteBil, whose columns are different.
            switch (Entity.TipoCalcolo)
            {
                case TipoQuoteCespiti.Fiscali:
                    GetSqlFiscali(sqlLocation);
                    nameTable = "_RPTTMPDeterminazioneQuoteEsercizio";
                    break;
                case TipoQuoteCespiti.Civilistiche:
                    GetSqlCivilistiche(sqlLocation);
                    nameTable = "_RPTTMPDeterminazioneQuoteBil";
                    break;
                case TipoQuoteCespiti.Finanziarie:
                    GetSqlFinanziarie(sqlLocation);
                    nameTable = "_RPTTMPDeterminazioneQuoteEsercizio";
                    break;
            }

            // The lambda captures sqlLocation and parameters and opens a fresh
            // DataDBFactory.DBCreate() when it runs, so no SQL is executed inside GetLocations
            // itself. Every statement refers to @UserName and @ItemName, so the parameters passed
            // in must supply both names.
            locations.Add(new Location { ReportTable = nameTable, FillReportTable = () => DataDBFactory.DBCreate().ExecuteCommand(sqlLocation.ToString(), parameters) });
            return locations;
        }

        /// <summary>
        /// Appends the fiscal INSERT to sqlLocation. QuotaAmmortamento, PercAmmtoEs and
        /// ValoreResiduoFiscale are copied from the source, while QuotaAmmortamentoFin,
        /// DurataConcessione and ContributoConcedente are written as 0.
        /// </summary>
        private void GetSqlFiscali(StringBuilder sqlLocation)
        {
            // selezioni dei cespiti esauriti
            if (Entity.StampaCespitiEsauriti)
            {
                // The two source tables are merged with UNION ALL, so their IdColumn values are
                // not copied. ROW_NUMBER renumbers the combined rows in CodCespite order instead.
                // For example, 3 quota rows and 2 exhausted rows get IdColumn 1 to 5, sorted by
                // code. Because SELECT * places IdColumn after the derived columns, IdColumn must
                // stay last in the INSERT list. The derived SELECTs must also keep the same column
                // order as that list.
                sqlLocation.AppendFormat(
                    @"
                    INSERT INTO _RPTTMPDeterminazioneQuoteEsercizio
                        (Esercizio, TipoAmmortamento, Qta, QtaCorrente, IsSelected, TempTableColumnState,
                            QuotaAmmortamento, QuotaAmmortamentoFin, PercAmmtoEs, Rivalutazioni, Svalutazioni, ManutenzioneStraordinaria, AmmodernamentoTrasformazione, CostoStoricoVisualizzato, 
	                        ResiduoAttuale, VariazioneFondo, ValoreResiduoFiscale, FondoPrec, CostoStorico, QuotaPersaPost2003, CSNonAmmortizzabile, FondoDismesso, ValoreDismesso, 
                            Plusvalenza, Minusvalenza, Insussistenza, RicavoVendita, AmmortamentoSospeso, DurataConcessione, ContributoConcedente, CodCespite,Descrizione, UserName, ItemName, IdColumn) 
                    SELECT *,ROW_NUMBER() OVER (ORDER BY CodCespite)IdColumn
                    FROM
                        (
                            SELECT Esercizio, TipoAmmortamento, Qta, QtaCorrente, IsSelected, TempTableColumnState, QuotaAmmortamento, 0 as QuotaAmmortamentoFin, PercAmmtoEs,Rivalutazioni,Svalutazioni,
                                ManutenzioneStraordinaria,AmmodernamentoTrasformazione,CostoStoricoVisualizzato,ResiduoAttuale,VariazioneFondo,ValoreResiduoFiscale,FondoPrec,CostoStorico,
                                QuotaPersaPost2003,CSNonAmmortizzabile,FondoDismesso,ValoreDismesso,Plusvalenza,Minusvalenza,Insussistenza,RicavoVendita,AmmortamentoSospeso,0 as DurataConcessione,0 as ContributoConcedente,CodCespite,Descrizione,@UserName as UserName , @ItemName as ItemName
	                            FROM {0}
                            UNION ALL
                            SELECT Esercizio, TipoAmmortamento, Qta, QtaCorrente, IsSelected, TempTableColumnState, QuotaAmmortamento, 0 as QuotaAmmortamentoFin, PercAmmtoEs,Rivalutazioni,Svalutazioni,
                                ManutenzioneStraordinaria,AmmodernamentoTrasformazione,CostoStoricoVisualizzato,ResiduoAttuale,VariazioneFondo,ValoreResiduoFiscale,FondoPrec,CostoStorico,
                                QuotaPersaPost2003,CSNonAmmortizzabile,FondoDismesso,ValoreDismesso,Plusvalenza,Minusvalenza,Insussistenza,RicavoVendita,AmmortamentoSospeso,0 as DurataConcessione,0 as ContributoConcedente,CodCespite,Descrizione,@UserName as UserName , @ItemName as ItemName
	                            FROM {1}
                        ) AS Der", Entity.TabellaQuoteCespitiTableName, Entity.TabellaCespitiEsauritiTableName);
            }
            else
            {
                // Only the quota table is read here, so its own IdColumn values are copied as they
                // are, and IdColumn sits in fifth position to match the SELECT. The table name is
                // inserted into the SQL text through {0}.
                sqlLocation.AppendFormat(
                    @"
                        INSERT INTO _RPTTMPDeterminazioneQuoteEsercizio
                            (Esercizio, TipoAmmortamento, Qta, QtaCorrente, IdColumn, IsSelected, TempTableColumnState,
                             QuotaAmmortamento, QuotaAmmortamentoFin, PercAmmtoEs, Rivalutazioni, Svalutazioni, ManutenzioneStraordinaria, AmmodernamentoTrasformazione, CostoStoricoVisualizzato, 
	                         ResiduoAttuale, VariazioneFondo, ValoreResiduoFiscale, FondoPrec, CostoStorico, QuotaPersaPost2003, CSNonAmmortizzabile, FondoDismesso, ValoreDismesso, 
                             Plusvalenza, Minusvalenza, Insussistenza, RicavoVendita, AmmortamentoSospeso, DurataConcessione, ContributoConcedente, CodCespite,Descrizione, UserName, ItemName) 
                        SELECT Esercizio, TipoAmmortamento, Qta, QtaCorrente, IdColumn, IsSelected, TempTableColumnState, QuotaAmmortamento, 0, PercAmmtoEs,Rivalutazioni,Svalutazioni,
                            ManutenzioneStraordinaria,AmmodernamentoTrasformazione,CostoStoricoVisualizzato,ResiduoAttuale,VariazioneFondo,ValoreResiduoFiscale,FondoPrec,CostoStorico,
                            QuotaPersaPost2003,CSNonAmmortizzabile,FondoDismesso,ValoreDismesso,Plusvalenza,Minusvalenza,Insussistenza,RicavoVendita,AmmortamentoSospeso,0,0,CodCespite,Descrizione,@UserName,@ItemName 
                        FROM {0}", Entity.TabellaQuoteCespitiTableName);
            }
        }

        /// <summary>
        /// Appends the financial INSERT to the same table as the fiscal one, with the amounts the
        /// other way round. QuotaAmmortamento, PercAmmtoEs and ValoreResiduoFiscale are written as
        /// 0. QuotaAmmortamentoFin, DurataConcessione and ContributoConcedente are copied from the
        /// source.
        /// </summary>
        private void GetSqlFinanziarie(StringBuilder sqlLocation)
        {
            // selezioni dei cespiti esauriti
            if (Entity.StampaCespitiEsauriti)
            {
                // The combined rows are renumbered the same way as in the fiscal variant. In a
                // UNION ALL the result column names come from the first SELECT, and the INSERT
                // matches columns by position, so the aliases in the second SELECT do not decide
                // where values land.
                sqlLocation.AppendFormat(
                    @"
                    INSERT INTO _RPTTMPDeterminazioneQuoteEsercizio
                        (Esercizio, TipoAmmortamento, Qta, QtaCorrente, IsSelected, TempTableColumnState,
                            QuotaAmmortamento, QuotaAmmortamentoFin, PercAmmtoEs, Rivalutazioni, Svalutazioni, ManutenzioneStraordinaria, AmmodernamentoTrasformazione, CostoStoricoVisualizzato, 
	                        ResiduoAttuale, VariazioneFondo, ValoreResiduoFiscale, FondoPrec, CostoStorico, QuotaPersaPost2003, CSNonAmmortizzabile, FondoDismesso, ValoreDismesso, 
                            Plusvalenza, Minusvalenza, Insussistenza, RicavoVendita, AmmortamentoSospeso, DurataConcessione, ContributoConcedente, CodCespite,Descrizione, UserName, ItemName, IdColumn) 
                    SELECT *,ROW_NUMBER() OVER (ORDER BY CodCespite)IdColumn
                    FROM
                        (
                            SELECT Esercizio,TipoAmmortamento,Qta,QtaCorrente,IsSelected,TempTableColumnState,0 as QuotaAmmortamento,QuotaAmmortamentoFin,0 as PercAmmtoEs,Rivalutazioni,Svalutazioni, 
	                        ManutenzioneStraordinaria,AmmodernamentoTrasformazione,CostoStoricoVisualizzato,ResiduoAttuale,VariazioneFondo,0 as ValoreResiduoFiscale,FondoPrec,CostoStorico, 
	                        QuotaPersaPost2003,CSNonAmmortizzabile,FondoDismesso,ValoreDismesso,Plusvalenza,Minusvalenza,Insussistenza,RicavoVendita,AmmortamentoSospeso, 
	                        DurataConcessione,ContributoConcedente,CodCespite,Descrizione,@UserName AS UserName,@ItemName AS ItemName
	                            FROM {0}
                            UNION ALL
                            SELECT Esercizio,TipoAmmortamento,Qta,QtaCorrente,IsSelected,TempTableColumnState,0 as QuotaAmmortamento,QuotaAmmortamentoFin,0 asPercAmmtoEs,Rivalutazioni,Svalutazioni, 
	                        ManutenzioneStraordinaria,AmmodernamentoTrasformazione,CostoStoricoVisualizzato,ResiduoAttuale,VariazioneFondo,0 as ValoreResiduoFiscale,FondoPrec,CostoStorico, 
	                        QuotaPersaPost2003,CSNonAmmortizzabile,FondoDismesso,ValoreDismesso,Plusvalenza,Minusvalenza,Insussistenza,RicavoVendita,AmmortamentoSospeso, 
	                        DurataConcessione,ContributoConcedente,CodCespite,Descrizione,@UserName AS UserName,@ItemName AS ItemName
	                            FROM {1}
                        ) AS Der", Entity.TabellaQuoteCespitiTableName, Entity.TabellaCespitiEsauritiTableName);
            }
            else
            {
                // Copies the source IdColumn in the same positional layout as the fiscal
                // single-table INSERT, zeroing the fiscal-only columns.
                sqlLocation.AppendFormat(
                    @"INSERT INTO _RPTTMPDeterminazioneQuoteEsercizio
                            (Esercizio, TipoAmmortamento, Qta, QtaCorrente, IdColumn, IsSelected, TempTableColumnState,
                            QuotaAmmortamento, QuotaAmmortamentoFin, PercAmmtoEs, Rivalutazioni, Svalutazioni, ManutenzioneStraordinaria, AmmodernamentoTrasformazione, CostoStoricoVisualizzato, 
	                        ResiduoAttuale, VariazioneFondo, ValoreResiduoFiscale, FondoPrec, CostoStorico, QuotaPersaPost2003, CSNonAmmortizzabile, FondoDismesso, ValoreDismesso, 
                            Plusvalenza, Minusvalenza, Insussistenza, RicavoVendita, AmmortamentoSospeso, DurataConcessione, ContributoConcedente, CodCespite,Descrizione, UserName, ItemName) 
                        SELECT Esercizio,TipoAmmortamento,Qta,QtaCorrente,IdColumn,IsSelected,TempTableColumnState,0,QuotaAmmortamentoFin,0,Rivalutazioni,Svalutazioni, 
	                        ManutenzioneStraordinaria,AmmodernamentoTrasformazione,CostoStoricoVisualizzato,ResiduoAttuale,VariazioneFondo,0,FondoPrec,CostoStorico, 
	                        QuotaPersaPost2003,CSNonAmmortizzabile,FondoDismesso,ValoreDismesso,Plusvalenza,Minusvalenza,Insussistenza,RicavoVendita,AmmortamentoSospeso, 
	                        DurataConcessione,ContributoConcedente,CodCespite,Descrizione,@UserName,@ItemName 
                        FROM {0}", Entity.TabellaQuoteCespitiTableName);
            }
        }

        /// <summary>
        /// Appends the civil INSERT into _RPTTMPDeterminazioneQuoteBil, copying the balance-sheet
        /// columns unchanged and zeroing none of them. It follows the same rule as the other two
        /// builders: the exhausted-assets table is added only when StampaCespitiEsauriti is set.
        /// </summary>
        private void GetSqlCivilistiche(StringBuilder sqlLocation)
        {
            if (Entity.StampaCespitiEsauriti)
            {
                // IdColumn is regenerated with ROW_NUMBER over CodCespite, as in the other union
                // queries, so it must stay last in the INSERT list for SELECT * to line up.
                sqlLocation.AppendFormat(
                    @"
                    INSERT INTO _RPTTMPDeterminazioneQuoteBil
                        (Esercizio, DurataAmmtoBil, NrGGEsercizio, TipoAmmortamento, QtaCorrente, 
                        IsSelected, TempTableColumnState, QuotaAmmortamentoBil, PercAmmtoBil, FondoDismessoBil, PlusvalenzaBil, MinusvalenzaBil, InsussistenzaBil, 
                        VariazioneFondoBil, ValoreResiduoCivilistico, CostoStoricoCivilistico, FondoBilPrec, ResiduoBilAttuale, QuotaPersaPost2003, DataFineVitaUtileCorrente,
                        CodCespite, Descrizione, UserName, ItemName, IdColumn) 
                    SELECT *,ROW_NUMBER() OVER (ORDER BY CodCespite)IdColumn
                    FROM
                        (
                            SELECT Esercizio,DurataAmmtoBil,NrGGEsercizio,TipoAmmortamento,QtaCorrente,IsSelected,TempTableColumnState,QuotaAmmortamentoBil,PercAmmtoBil,FondoDismessoBil, 
                            PlusvalenzaBil,MinusvalenzaBil,InsussistenzaBil,VariazioneFondoBil,ValoreResiduoCivilistico,CostoStoricoCivilistico,FondoBilPrec,ResiduoBilAttuale,QuotaPersaPost2003, 
                            DataFineVitaUtileCorrente,CodCespite,Descrizione,@UserName AS UserName, @ItemName AS ItemName
	                            FROM {0}
                            UNION ALL
                            SELECT Esercizio,DurataAmmtoBil,NrGGEsercizio,TipoAmmortamento,QtaCorrente,IsSelected,TempTableColumnState,QuotaAmmortamentoBil,PercAmmtoBil,FondoDismessoBil, 
                            PlusvalenzaBil,MinusvalenzaBil,InsussistenzaBil,VariazioneFondoBil,ValoreResiduoCivilistico,CostoStoricoCivilistico,FondoBilPrec,ResiduoBilAttuale,QuotaPersaPost2003, 
                            DataFineVitaUtileCorrente,CodCespite,Descrizione,@UserName AS UserName, @ItemName AS ItemName
	                            FROM {1}
                        ) AS Der", Entity.TabellaQuoteCespitiTableName, Entity.TabellaCespitiEsauritiTableName);
            }
            else
            {
                // With only the quota table as source, the stored IdColumn values pass through
                // unchanged.
                sqlLocation.AppendFormat(
                                @"
                INSERT INTO _RPTTMPDeterminazioneQuoteBil (Esercizio, DurataAmmtoBil, NrGGEsercizio, TipoAmmortamento, QtaCorrente, 
                    IdColumn, IsSelected, TempTableColumnState, QuotaAmmortamentoBil, PercAmmtoBil, FondoDismessoBil, PlusvalenzaBil, MinusvalenzaBil, InsussistenzaBil, 
                    VariazioneFondoBil, ValoreResiduoCivilistico, CostoStoricoCivilistico, FondoBilPrec, ResiduoBilAttuale, QuotaPersaPost2003, DataFineVitaUtileCorrente,
                    CodCespite, Descrizione, UserName, ItemName) 
                SELECT Esercizio,DurataAmmtoBil,NrGGEsercizio,TipoAmmortamento,QtaCorrente,IdColumn,IsSelected,TempTableColumnState,QuotaAmmortamentoBil,PercAmmtoBil,FondoDismessoBil, 
                    PlusvalenzaBil,MinusvalenzaBil,InsussistenzaBil,VariazioneFondoBil,ValoreResiduoCivilistico,CostoStoricoCivilistico,FondoBilPrec,ResiduoBilAttuale,QuotaPersaPost2003, 
                    DataFineVitaUtileCorrente,CodCespite,Descrizione,@UserName,@ItemName
                FROM {0}", Entity.TabellaQuoteCespitiTableName);
            }
        }

        /// <summary>
        /// Here are the records selected in the main query to print.
        /// </summary>
        /// <returns></returns>
        protected override List<TextItem> GetHeaderSelection()
        {
            // The year and the quota type are always listed. The optional filters follow in a
            // fixed order, and each appears only when it is set.
            List<TextItem> items = base.GetHeaderSelection();

            // formatInfo is used only to format the two acquisition dates below.
            FormatInfo formatInfo = CurrentUserContext.Data(UserContext.Current);
            items.Add(new TextItem(string.Format("Esercizio: {0}", Entity.CodEsercizio), -1));
            items.Add(new TextItem(string.Format("Quote: {0}", Entity.TipoCalcolo), -1));

            if (!string.IsNullOrWhiteSpace(Entity.DalCodiceCespite))
            {
                items.Add(new TextItem(string.Format("Dal Codice Cespite: {0}", Entity.DalCodiceCespite), -1));
            }
            if (!string.IsNullOrWhiteSpace(Entity.AlCodiceCespite))
            {
                items.Add(new TextItem(string.Format("Al Codice Cespite: {0}", Entity.AlCodiceCespite), -1));
            }
            if (!string.IsNullOrWhiteSpace(Entity.ClasseCespite))
            {
                items.Add(new TextItem(string.Format("Classe: {0}", Entity.ClasseCespite), -1));
            }
            if (!string.IsNullOrWhiteSpace(Entity.SottoClasseCespite))
            {
                items.Add(new TextItem(string.Format("Sottoclasse: {0}", Entity.SottoClasseCespite), -1));
            }
            if (!string.IsNullOrWhiteSpace(Entity.Categoria))
            {
                items.Add(new TextItem(string.Format("Categoria: {0}", Entity.Categoria), -1));
            }
            // A date is listed only when DBHelper.IsNullDate does not treat it as empty.
            if (!DBHelper.IsNullDate(Entity.DataAcquisizioneDa))
            {
                items.Add(new TextItem(string.Format("Data Acquisizione da: {0}", Entity.DataAcquisizioneDa.ToString(formatInfo)), -1));
            }
            if (!DBHelper.IsNullDate(Entity.DataAcquisizioneA))
            {
                items.Add(new TextItem(string.Format("Data Acquisizione a: {0}", Entity.DataAcquisizioneA.ToString(formatInfo)), -1));
            }
            // The value Nessuno in either enum means no selection, so no header line is added for
            // it.
            if (Entity.TipoAmmtoSelezionato != TipoAmmortamento.Nessuno)
            {
                items.Add(new TextItem(string.Format("Tipologia Ammortamento: {0}", Entity.TipoAmmtoSelezionato), -1));
            }
            if (Entity.TipoCespite != TipologiaCespite.Nessuno)
            {
                items.Add(new TextItem(string.Format("Tipologia Cespiti: {0}", Entity.TipoCespite), -1));
            }
            // A value of 0 means no cost limit, so no header line is added for it.
            if (Entity.MaxCostoStorico != 0)
            {
                items.Add(new TextItem(string.Format("Costo Storico inferiore a: {0}", Entity.MaxCostoStorico), -1));
            }
            // This mirrors the StampaCespitiEsauriti check used in the SQL builders, so the header
            // says exhausted assets are included exactly when their table is added to the union.
            if (Entity.StampaCespitiEsauriti)
            {
                items.Add(new TextItem("Anche Cespiti Esauriti", -1));
            }

            return items;
        }

        /// <summary>
        /// Here are the records selected in the main query to print
        /// </summary>
        /// <returns></returns>
        protected override DataParameters GetRecordSelections()
        {
            // The base selection is returned unchanged, so this engine adds no record filters of
            // its own.
            return base.GetRecordSelections();
        }
    }
}
