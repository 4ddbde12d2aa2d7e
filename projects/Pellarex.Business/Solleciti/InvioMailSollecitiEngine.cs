/*
 * Drives the email workflow for payment reminders: it selects reminder rows from the database,
 * builds a simulation of the emails with letter reports, then marks the sent rows. It extends the
 * generic mail engine by overriding its SQL fragments and hooks so that reminder type, currency
 * code and document date travel alongside each row. The SQL pieces must stay consistent: columns
 * added in the selection, simulation, insert and control queries match the parameters and row
 * properties filled here. ToLastState chains refresh, selection, simulation and the send check in
 * that order.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Data;
using System.Text;

namespace Pellarex.Solleciti
{
    public class InvioMailSollecitiEngine : InvioMailEngine
    {
        /// <summary>
        /// The constructor is protected, so only derived engines can create instances; the item
        /// name is passed unchanged to the base engine.
        /// </summary>
        protected InvioMailSollecitiEngine(string itemName) : base(itemName) { }

        /// <summary>
        /// The `as` cast yields null when the loaded entity is of another type, so every member
        /// that uses Entity would then throw a NullReferenceException.
        /// </summary>
        protected InvioMailSollecitiEntity Entity => mEntity as InvioMailSollecitiEntity;

        protected override AbstractWizardEntity Read()
        {
            base.Read();
            // Set after the base read so that this value overrides whatever the base loaded for
            // the flag.
            Entity.WarningBloccanti = true;
            return Entity;
        }

        protected override string ComponiDescrizione(InvioMailRiga riga)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(base.ComponiDescrizione(riga));
            // Adds the reminder date, formatted with the format taken from the current user
            // context, after the base description.
            sb.AppendFormat("Del {0} ", riga.DataDocumento.ToString(CurrentUserContext.Data(UserContext.Current)));

            // Substitutes the document-type description for every occurrence of the %TipoDocumento
            // token, whether it came from the base text or from the appended part.
            sb.Replace("%TipoDocumento", UtilityGestionale.DescrizioneTipologiaDocumento(Entity.TipoDocumento, false));
            
            return sb.ToString();
        }

        protected override ResultEntity EseguiRefresh()
        {
            mResult = base.EseguiRefresh();

            // The base may return no result, so a fresh one is created to hold messages and data.
            if (mResult == null)
            {
                mResult = new ResultEntity();
            }
            PropertyRelation propertyRelationMaster = new PropertyRelation("IdAnagrafica", "IdAnagrafica", DataType.String);

            // Master and slave request parameters from the same "Filtri" group, so both queries
            // are filtered by identical values.
            DataParameters dpMaster = Entity.GetDataParameters("Filtri");
            DataParameters dpSlave = Entity.GetDataParameters("Filtri");


            // Master rows, one per counterparty, are linked to the reminder rows on IdAnagrafica.
            TempTable1N selezione = CreateTempTable1N<InvioMailTestaControparte, InvioMailSollecitiRiga>("Selezione", SqlMaster(), dpMaster, SqlSlave(), dpSlave, propertyRelationMaster);

            if (selezione.Master.IsEmpty)
            {
                mResult.MessageList.Add(new MessageItem("Non è stato trovato nessun documento per i filtri di ricerca impostati", -1, MessageType.Error));
                // Sends the workflow back to the filter step when nothing matched.
                mResult.Data.Add("CurrentState", "Filtri");
            }
            else
            {
                mResult.Data.Add(selezione);
            }

            // Stored even when empty, so later steps always see the latest selection.
            Entity.Selezione = selezione;

            return mResult;
        }

        protected override void AggiornaDatiRiga(InvioMailRiga riga, InvioMailSimulazione mail)
        {
            base.AggiornaDatiRiga(riga, mail);

            ((InvioMailSollecitiRiga)riga).TipoSollecito = mail.TipoSollecito;
            ((InvioMailSollecitiRiga)riga).Divisa = mail.Divisa;
            ((InvioMailSollecitiRiga)riga).DataDocumento = mail.DataDocumento;
        }

        protected override void CompilaReportEntity(InvioMailBaseReportEntity reportEntity, InvioMailRiga riga)
        {
            base.CompilaReportEntity(reportEntity, riga);

            StampeSollecitiReportEntity reportEntityStampaSollecito = (LetteraSollecitoReportEntity)reportEntity;

            reportEntityStampaSollecito.IdSollecito = riga.IdDocumento;
            reportEntityStampaSollecito.TipoSollecitoDa = ((InvioMailSollecitiRiga)riga).TipoSollecito;
            reportEntityStampaSollecito.TipoSollecitoA = ((InvioMailSollecitiRiga)riga).TipoSollecito;
            reportEntityStampaSollecito.DataDa = ((InvioMailSollecitiRiga)riga).DataDocumento;
            reportEntityStampaSollecito.DataA = ((InvioMailSollecitiRiga)riga).DataDocumento;
        }

        protected override ResultEntity EseguiSimulazione()
        {
            mResult = base.EseguiSimulazione();

            Simulazione<StampeSollecitiReportEngine, LetteraSollecitoReportEntity, InvioMailSollecitiRiga>(mResult);

            return mResult;
        }

        protected override ResultEntity ToLastState()
        {
            ResultEntity result = new ResultEntity();

            // Replays the remaining steps from the saved state; an unrecognised state returns an
            // empty result. For example, from "Filtri" with no matches, the refresh error is
            // returned and the workflow stops there.
            switch (mEntity.CurrentState)
            {
                case "Filtri":
                    result = EseguiRefresh();
                    if (result.MessageList.HasErrors)
                        break;

                    // Every selected reminder is marked before simulating, because this path skips
                    // the manual selection step.
                    SelezionaSolleciti();
                    // The simulation result is discarded; only the result of the send check is
                    // returned.
                    EseguiSimulazione();
                    result = EseguiControlloInvioEMail(true);
                    break;

                case "Selezione":
                    EseguiSimulazione();
                    result = EseguiControlloInvioEMail(true);
                    break;

                case "Simulazione":
                    result = EseguiControlloInvioEMail(true);
                    break;
            };

            return result;
        }

        /// <summary>
        /// The UPDATE has no WHERE clause, so it flags every row of the slave temp table as
        /// selected.
        /// </summary>
        protected virtual void SelezionaSolleciti()
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();

            sb.AppendFormat("UPDATE {0} ", Entity.Selezione.Slave.TableName);
            sb.AppendFormat("SET {0}.IsSelected = 1 ", Entity.Selezione.Slave.TableName);

            db.ExecuteCommand(sb.ToString());
        }

        protected override string SqlSelectSelezioni()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(base.SqlSelectSelezioni());

            sb.Append(", TipoSollecito, CodDivisa, DataDocumento ");

            return sb.ToString();
        }

        protected override string SqlSelectSimulazione()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(base.SqlSelectSimulazione());
            // Typed placeholder columns give the simulation table slots for reminder type,
            // currency and date; the real values are written later.
            sb.Append(", CAST(0 AS INT) AS TipoSollecito, CAST('' AS VARCHAR(10)) AS CodDivisa, CAST ('' AS DATETIME) AS DataDocumento ");

            return sb.ToString();
        }

        protected override string SqlInsertDocumento(string tableName)
        {
            StringBuilder sb = new StringBuilder();
            // The last three columns must line up with the three parameters that
            // SqlSelectDocumento appends, in the same order.
            sb.AppendFormat("INSERT INTO {0} (IdAnagrafica, IdDocumento, Descrizione, Entita, TipoSollecito, CodDivisa, DataDocumento) ", tableName);

            return sb.ToString();
        }
        protected override string SqlSelectDocumento()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(base.SqlSelectDocumento());
            sb.Append(", @TipoSollecito, @CodDivisa, @DataDocumento ");

            return sb.ToString();
        }

        protected override string SqlSelectControlloInvioMail()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(base.SqlSelectControlloInvioMail());
            sb.Append(", TipoSollecito, CodDivisa, DataDocumento ");

            return sb.ToString();
        }

        protected override DataParameters GetParametriDocumento(InvioMailRiga riga, EMailEntity mailEntity)
        {
            DataParameters dp = base.GetParametriDocumento(riga, mailEntity);

            // These values fill the @TipoSollecito, @CodDivisa and @DataDocumento placeholders
            // added by SqlSelectDocumento.
            dp.Add(new DataParameter("@TipoSollecito", DataType.Int, ((InvioMailSollecitiRiga)riga).TipoSollecito));
            dp.Add(new DataParameter("@CodDivisa", DataType.String, ((InvioMailSollecitiRiga)riga).Divisa));
            dp.Add(new DataParameter("@DataDocumento", DataType.Date, ((InvioMailSollecitiRiga)riga).DataDocumento));
            return dp;
        }

        protected override ResultEntity EseguiControlloInvioEMail(bool esito)
        {
            return ControlloInvioEmail<StampeSollecitiReportEngine, LetteraSollecitoReportEntity, InvioMailSollecitiRiga >(esito);
        }

        protected override string SqlSlave()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT ");
            // IdDocumento and DataDocumento are aliases of the reminder header's id and send date,
            // which is why rows later write the reminder id as the document id.
            sb.Append("Inviato, IdDocumento = T.IdSollecito, R.IdAnagrafica, STDAnagrafiche.RagioneSociale, DataDocumento = T.DataInvio,");
            sb.Append("R.CodDivisa, ImportoScaduto, ImportoSollecitato, STDTipiSolleciti.Descrizione, T.DataEstrattoConto, R.TipoSollecito ");
            // Filtri supplies the INTO, FROM and WHERE clauses that complete this SELECT.
            sb.Append(Filtri());

            return sb.ToString();
        }

        protected override string Filtri()
        {
            StringBuilder sb = new StringBuilder();
            // The result is written into the temp table named by the placeholder, not returned
            // directly.
            sb.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sb.Append("FROM COGSollecitiTeste T ");
            sb.Append("INNER JOIN COGSollecitiRighe R ");
            sb.Append("ON T.IdSollecito = R.IdSollecito ");
            sb.Append("INNER JOIN STDTipiSolleciti ON ");
            sb.Append("R.TipoSollecito = STDTipiSolleciti.TipoSollecito ");
            sb.Append("INNER JOIN STDAnagrafiche ");
            sb.Append("ON R.IdAnagrafica = STDAnagrafiche.IdAnagrafica ");

            //Controparte
            sb.AppendFormat("INNER JOIN STDAnagraficaClienti ANACLI ");
            sb.Append("ON STDAnagrafiche.IdAnagrafica = ANACLI.IdAnagrafica ");

            // A null, zero or empty parameter switches its filter off. For example, @DaData null
            // with @AData set keeps only reminders sent on or before @AData.
            sb.Append("WHERE (\t@DaData IS NULL ");
            sb.Append("OR\t\tT.DataInvio >= @DaData) ");
            sb.Append("AND\t(\t@AData IS NULL ");
            sb.Append("OR\t\tT.DataInvio <= @AData) ");
            sb.Append("AND\t(\tLEN(ISNULL(@Area, '')) = 0 ");
            sb.Append("OR\t\tANACLI.CodArea = @Area) ");
            sb.Append("AND\t(\t@IdAnagrafica = 0 ");
            sb.Append("OR\t\tSTDAnagrafiche.IdAnagrafica = @IdAnagrafica) ");
            // A non-zero @TipoSollecito requires both the customer's last reminder type and the
            // row's reminder type to equal it.
            sb.Append("AND\t(\t@TipoSollecito = 0 ");
            sb.Append("OR\t\tANACLI.TipoUltimoSollecito = @TipoSollecito) ");
            sb.Append("AND\t(\t@TipoSollecito = 0 ");
            sb.Append("OR\t\tR.TipoSollecito = @TipoSollecito) ");
            sb.Append("AND\t(\t@Agente = 0 ");
            sb.Append("OR\t\tISNULL(ANACLI.IdAgente,0) = @Agente) ");
            sb.Append("AND\t(\tLEN(ISNULL(@CategoriaControparte, '')) = 0 ");
            sb.Append("OR\t\tISNULL(ANACLI.CodCatCliente,'') = @CategoriaControparte) ");

            // Rows that AggiornaDocumento has marked as sent are skipped when this option is on.
            if (Entity.EscludiInviati)
            {
                sb.Append("AND R.Inviato <> 1 ");
            }
            // Customers flagged to be excluded from mail are filtered out regardless of options.
            sb.Append("AND ANACLI.EscludiDaInvioMail = 0 ");
            return sb.ToString();
        }

        protected override void AggiornaSimulazione()
        {
            // Runs only when some emails were edited; each edit rewrites the stored entity of the
            // matching simulation rows.
            if (Entity.MailModificateSolleciti != null && Entity.MailModificateSolleciti.Count > 0)
            {
                //Aggiorno le Entity delle mail modificate sulle righe di Simulazione
                DataDB db = DataDBFactory.DBCreate();
                foreach (var val in Entity.MailModificateSolleciti)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat("UPDATE {0} SET Entita = @Entita ", Entity.Simulazione.TableName);
                    // Rows are matched on customer, document, reminder type and currency; the date
                    // does not take part in the match.
                    sb.Append("WHERE IdAnagrafica = @IdAnagrafica AND  IdDocumento = @IdDocumento AND TipoSollecito = @TipoSollecito AND CodDivisa = @CodDivisa ");
                    DataParameters dp = new DataParameters();

                    dp.Add(new DataParameter("@IdAnagrafica", DataType.Int, val.Key.IdAnagrafica));
                    dp.Add(new DataParameter("@IdDocumento", DataType.Int, val.Key.IdDocumento));
                    dp.Add(new DataParameter("@Entita", DataType.String, val.Value));
                    dp.Add(new DataParameter("@TipoSollecito", DataType.Int, val.Key.TipoSollecito));
                    dp.Add(new DataParameter("@CodDivisa", DataType.String, val.Key.Divisa));

                    db.ExecuteCommand(sb.ToString(), dp);
                }
            }
        }


        protected override void LeggiModelli()
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();


            DataParameters dp = new DataParameters();
            // The lookup goes from the default template for this report item, to any template for
            // the item, to any template under "Root"; the first row found wins, and if all three
            // queries are empty IdTemplate keeps its previous value.
            dp.Add(new DataParameter("ItemName", DataType.String, Entity.ItemNameReport()));
            string sQuery = "SELECT IdTemplate FROM SysMailTemplate WHERE ItemName = @ItemName AND IsDefault = 1";

            db.ExecuteRead(dt, sQuery, dp);

            if (dt.Rows.Count > 0)
            {
                Entity.IdTemplate = dt.Rows[0].GetField<int>("IdTemplate");
            }
            else
            {
                sQuery = "SELECT IdTemplate FROM SysMailTemplate WHERE ItemName = @ItemName";
                db.ExecuteRead(dt, sQuery, dp);

                if (dt.Rows.Count > 0)
                {
                    Entity.IdTemplate = dt.Rows[0].GetField<int>("IdTemplate");
                }
                else
                {
                    dp = new DataParameters();
                    dp.Add(new DataParameter("ItemName", DataType.String, "Root"));
                    sQuery = "SELECT IdTemplate FROM SysMailTemplate WHERE ItemName = @ItemName";
                    db.ExecuteRead(dt, sQuery, dp);

                    if (dt.Rows.Count > 0)
                    {
                        Entity.IdTemplate = dt.Rows[0].GetField<int>("IdTemplate");
                    }
                }

            }
        }

        protected override void AggiornaDocumento(InvioMailSimulazione mail, DataDB db)
        {
            // Marks the reminder line as sent on the caller's connection, keyed on reminder id,
            // customer, currency and reminder type, so that EscludiInviati can later exclude it.
            StringBuilder sbUpdate = new StringBuilder();
            DataParameters dpUpdate = new DataParameters();
            dpUpdate.Add(new DataParameter("@IdSollecito", DataType.Int, mail.IdDocumento));
            dpUpdate.Add(new DataParameter("@IdAnagrafica", DataType.Int, mail.IdAnagrafica));
            dpUpdate.Add(new DataParameter("@CodDivisa", DataType.String, mail.Divisa));
            dpUpdate.Add(new DataParameter("@TipoSollecito", DataType.Int, mail.TipoSollecito));

            sbUpdate.Append("UPDATE COGSollecitiRighe SET Inviato = 1 ");
            sbUpdate.Append("WHERE IdSollecito = @IdSollecito ");
            sbUpdate.Append("AND IdAnagrafica = @IdAnagrafica ");
            sbUpdate.Append("AND CodDivisa = @CodDivisa ");
            sbUpdate.Append("AND TipoSollecito = @TipoSollecito ");

            db.ExecuteCommand(sbUpdate.ToString(), dpUpdate);
        }
    }
}
