/*
 * Lets a user apply the same change to many customer, supplier or lead records at once, working
 * through a temporary table. Read loads company settings into the entity and starts with
 * customers. Refresh fills the temp table from a stored procedure. ReplicaValore writes one value
 * into every selected temp row and marks those rows modified. Save copies the selected rows'
 * columns into the shared master table and the table for the chosen record type, inside one
 * transaction. ReplicaValore and Save both operate on the table Refresh creates, through
 * Entity.AnagrafichedaModificare.TableName, so Refresh has to run before either of them.
 */
using System;
using System.Reflection;
using System.Text;
using Pellarex;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Servizi
{
    public class ModificheMassiveAnagraficheEngine : ActionViewEngineBase 
    {
        protected ModificheMassiveAnagraficheEngine(string itemName) : base(itemName) { }

        protected ModificheMassiveAnagraficheEntity Entity => (ModificheMassiveAnagraficheEntity)mEntity;
        /// <summary>
        /// After the base read, the entity picks up the company's validity-date switch, account
        /// mask and number of sales discounts, and is set to customer records; the user can change
        /// the record type later.
        /// </summary>
        protected override AbstractActionViewEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            ParametriAzienda parametriAzienda = AlbeTorCommon.GetParametriAzienda(AlbeTor);
            Entity.AbilitaGestioneDateValidita = parametriAzienda.AbilitaGestioneDateValidita;
            Entity.MaskConto = parametriAzienda.MaskConto;

            ParametriAziendaVendite parametriAziendaVendite = AlbeTorCommon.GetParametriAziendaVendite(AlbeTor);
            // The sales parameter is cast to int for the entity.
            Entity.NumeroSconti = (int)parametriAziendaVendite.NumeroScontiVendita;
            Entity.TipoAnagrafica = TipoAnagraficaClienteFornitoreLeads.Cliente;

            return Entity;
        }


        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = new ResultEntity();
            DataDB db = DataDBFactory.DBCreate();
            switch (actionName)
            {
                // Rebuilds the temp table from STDAnagrafichedaModificare, filtered by the
                // entity's "Refresh" parameters, and returns it for display.
                case "Refresh":

                    DataParameters actionParameters = Entity.GetDataParameters("Refresh");

                    var tablAnagrafichedaModificare = CreateTempTableSP<AnagrafichedaModificare>("AnagrafichedaModificare", "STDAnagrafichedaModificare", actionParameters, "RagioneSociale");
                    result.Data.Add(tablAnagrafichedaModificare);

                    return result ;
                // Only rows whose IsSelected differs from Unselected are updated, and each of them
                // is marked Modified. The column name is inserted into the SQL text, but the value
                // is always a parameter typed to match that column.
                case "ReplicaValore": //Replica stesso valore su tutti gli elementi selezionati della tabella
                    DataParameters parameters = null;
                    StringBuilder sql = null;

                    // These five columns show a description that belongs to a linked record, so a
                    // second column (NomeLinkDataValueDaModificare) holding the link value has to
                    // be set together with it.
                    if (Entity.NomeProprietaDaModificare == "RagioneSocialeAgente" || Entity.NomeProprietaDaModificare == "DescrizioneBanca" || Entity.NomeProprietaDaModificare == "RagioneSocialeVettore" || Entity.NomeProprietaDaModificare == "RagioneSocialeVettore2" || Entity.NomeProprietaDaModificare == "RagioneSocialeVettore3")
                    {
                        parameters = new DataParameters();
                        parameters.Add(new EstroAF.DataParameter("@ValoreCampoLikedDataValue", GetColumnType(), Entity.ValoreLinkDataValueDaModificare));
                        parameters.Add(new EstroAF.DataParameter("@ValoreCampo", GetColumnType(), Entity.ValoreProprietaDaModificare));
                        parameters.Add(new EstroAF.DataParameter("@IsSelectedUnSelected", DataType.Int, TempTableColumnIsSelected.Unselected));
                        parameters.Add(new EstroAF.DataParameter("@TempTableColumnState", DataType.Int, TempTableColumnState.Modified));

                        // The link column name is concatenated into the UPDATE text, so it is
                        // accepted only if it names a public instance property of
                        // AnagrafichedaModificare; otherwise the action stops with an error
                        // message and nothing is written.
                        if (typeof(AnagrafichedaModificare).GetProperty(Entity.NomeLinkDataValueDaModificare ?? string.Empty, BindingFlags.Instance | BindingFlags.Public) == null)
                        {
                            result.MessageList.Add(new MessageItem("Campo non valido: " + Entity.NomeLinkDataValueDaModificare, -1, MessageType.Error));
                            return result;
                        }

                        sql = new StringBuilder();
                        sql.AppendFormat("UPDATE {0} SET {1} = @ValoreCampo, {2} = @ValoreCampoLikedDataValue , ", Entity.AnagrafichedaModificare.TableName, Entity.NomeProprietaDaModificare, Entity.NomeLinkDataValueDaModificare);
                        sql.Append("TempTableColumnState = @TempTableColumnState ");
                        sql.Append("WHERE IsSelected <> @IsSelectedUnSelected ");
                    }
                    else
                    {
                        parameters = new DataParameters();
                        parameters.Add(new EstroAF.DataParameter("@ValoreCampo", GetColumnType(), Entity.ValoreProprietaDaModificare));
                        parameters.Add(new EstroAF.DataParameter("@IsSelectedUnSelected", DataType.Int, TempTableColumnIsSelected.Unselected));
                        parameters.Add(new EstroAF.DataParameter("@TempTableColumnState", DataType.Int, TempTableColumnState.Modified));

                        sql = new StringBuilder();
                        sql.AppendFormat("UPDATE {0} SET {1} = @ValoreCampo, TempTableColumnState = @TempTableColumnState ", Entity.AnagrafichedaModificare.TableName, Entity.NomeProprietaDaModificare);
                        sql.Append("WHERE IsSelected <> @IsSelectedUnSelected ");

                        // The withholding columns depend on one another. The three CodLavAut codes
                        // change only on rows already marked as Percipiente, and Percipiente
                        // changes only on rows where all three codes are zero. Selected rows that
                        // fail the condition are left untouched.
                        switch (Entity.NomeProprietaDaModificare)
                        {
                            case "CodLavAutPercipiente":
                            case "CodLavAutSpese":
                            case "CodLavAutBolli":
                                sql.Append("AND Percipiente != 0 ");
                                break;

                            case "Percipiente":
                                sql.Append("AND CodLavAutPercipiente = 0 ");
                                sql.Append("AND CodLavAutSpese = 0 ");
                                sql.Append("AND CodLavAutBolli = 0 ");
                                break;
                            default:
                                break;
                        } 
                    }

                    // This runs without an explicit Open or transaction, and it only touches the
                    // temp table; the real records are not changed until Save.
                    db.ExecuteCommand(sql.ToString(), parameters);

                    // The temp table is reloaded so that the returned data shows the values just
                    // written.
                    this.Refresh(Entity.AnagrafichedaModificare);
                    result.Data.Add(Entity.AnagrafichedaModificare);

                    return result;
                case "Save":
                    StringBuilder sqlAnagrafiche = new StringBuilder();
                    StringBuilder sqlClienti = new StringBuilder();
                    StringBuilder sqlFornitori = new StringBuilder();
                    StringBuilder sqlLeads = new StringBuilder();

                    DataParameters saveParameters = new DataParameters();
                    // Both statements for the chosen record type share this parameter set, which
                    // holds the selection filter and the current user for the Utente columns.
                    saveParameters.Add(new EstroAF.DataParameter("IsSelectedUnSelected", DataType.Int, TempTableColumnIsSelected.Unselected));
                    saveParameters.Add(new EstroAF.DataParameter("@Utente", DataType.String, UserContext.Current.User));

                    // The clock time is built without zero padding, so 9 h 5 min 7 s 30 ms becomes
                    // "9:5:7.30". GetSqlAnagrafiche places it after the application date.
                    string oraUltimaModifica = DateTime.Now.Hour.ToString() + ":" + DateTime.Now.Minute.ToString() + ":" + DateTime.Now.Second.ToString() + "." + DateTime.Now.Millisecond.ToString();

                    // Every record type updates the master table first and then its own table.
                    // Leads use the CRM tables (the true argument), while customers and suppliers
                    // use the STD ones.
                    switch (Entity.TipoAnagrafica)
                    {
                        case TipoAnagraficaClienteFornitoreLeads.Cliente:
                            sqlAnagrafiche = GetSqlAnagrafiche(oraUltimaModifica, false);
                            sqlClienti = GetSqlAnagraficaClienti(oraUltimaModifica);
                            break;
                        case TipoAnagraficaClienteFornitoreLeads.Fornitore:
                            sqlAnagrafiche = GetSqlAnagrafiche(oraUltimaModifica, false);
                            sqlFornitori = GetSqlAnagraficaFornitori(oraUltimaModifica);
                            break;
                        case TipoAnagraficaClienteFornitoreLeads.Lead:
                            sqlAnagrafiche = GetSqlAnagrafiche(oraUltimaModifica, true);
                            sqlLeads = GetSqlAnagraficaLeads();
                            break;
                    }

                    // Both UPDATEs run in one transaction, so the master and type-specific changes
                    // are committed together or not at all.
                    try
                    {
                        db.Open();
                        db.BeginTransaction();

                        switch (Entity.TipoAnagrafica)
                        {
                            case TipoAnagraficaClienteFornitoreLeads.Cliente:
                                db.ExecuteCommand(sqlAnagrafiche.ToString(), saveParameters);
                                db.ExecuteCommand(sqlClienti.ToString(), saveParameters);
                                break;
                            case TipoAnagraficaClienteFornitoreLeads.Fornitore:
                                db.ExecuteCommand(sqlAnagrafiche.ToString(), saveParameters);
                                db.ExecuteCommand(sqlFornitori.ToString(), saveParameters);
                                break;
                            case TipoAnagraficaClienteFornitoreLeads.Lead:
                                db.ExecuteCommand(sqlAnagrafiche.ToString(), saveParameters);
                                db.ExecuteCommand(sqlLeads.ToString(), saveParameters);
                                break;
                        }

                        db.CommitTransaction();
                        result.MessageList.Add(new MessageItem("Operazione avvenuta con successo", -1, MessageType.Info));
                    }
                    catch (Exception ex)
                    {
                        // Rollback is attempted only when a transaction is still active, because
                        // the failure may come from Open or BeginTransaction.
                        if (db.IsTranctionActive)
                        {
                            db.RollbackTransaction();
                        }
                        // Only the inner exception is shown; when there is none, the
                        // null-conditional gives null and the message ends after the colon.
                        result.MessageList.Add(new MessageItem("Si è verificato un errore durante il salvataggio delle modifiche: " + ex.InnerException?.ToString(), -1, MessageType.Error));
                    }
                    finally
                    {
                        db.Close();
                    }

                    return result;
                // Unknown action names return null, unlike the other branches, which always return
                // a ResultEntity.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Copies the temp table's VAT, offsetting-account, category, payment, area, validity-end
        /// and agent columns into CRMAnagraficaClienti for the selected rows, matching on
        /// IdAnagrafica. The temp column CodCat maps to CodCatLeads. Unlike the other two record
        /// types, this statement does not set Utente.
        /// </summary>
        private StringBuilder GetSqlAnagraficaLeads()
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("UPDATE L ");
            sql.Append("SET CodIvaDefault = Tmp.CodIvaDefault, CodContropartita = Tmp.Contropartita, ");
            sql.Append("CodCatLeads = Tmp.CodCat, CodPagamento = Tmp.CodPagamento, ");
            sql.Append("CodArea = Tmp.CodArea, FineValidita = Tmp.FineValidita, IdAgente = Tmp.IdAgente ");
            sql.AppendFormat("FROM {0} Tmp ", Entity.AnagrafichedaModificare.TableName);
            sql.Append("INNER JOIN CRMAnagraficaClienti AS L ");
            sql.Append("ON Tmp.IdAnagrafica = L.IdAnagrafica ");
            sql.Append("WHERE IsSelected <> @IsSelectedUnSelected ");
            return sql;
        }

        /// <summary>
        /// Updates STDAnagraficaFornitori from the selected temp rows, matched on IdAnagrafica.
        /// Some temp columns are renamed on the way, for example SezIvaDefault to SezionaleIva and
        /// Sconto1–4 to PercSconto1–4. Unlike the customer statement, it carries the withholding
        /// columns (Percipiente and the three CodLavAut codes) and CodRegime, but no agent.
        /// </summary>
        private StringBuilder GetSqlAnagraficaFornitori(string oraUltimaModifica)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("UPDATE F ");
            sql.Append("SET SezionaleIva = Tmp.SezIvaDefault, CodIvaDefault = Tmp.CodIvaDefault, CodContropartita = Tmp.Contropartita, ");
            sql.Append("CodCatFornitore = Tmp.CodCat, CodPagNoteCredito = Tmp.CodPagNoteCredito, CodPagamento = Tmp.CodPagamento, ");
            sql.Append("IdBancaDitta = Tmp.IdBancaDitta, IdVettore1 = Tmp.IdVettore1, IdVettore2 = Tmp.IdVettore2, IdVettore3 = Tmp.IdVettore3, ");
            sql.Append("CodArea = Tmp.CodArea, CodPorto = Tmp.CodPorto, ");
            sql.Append("ContoAnaCdcDefault = Tmp.DefaultContoCDC, ContoAnaComDefault = Tmp.DefaultContoCom, ");
            sql.Append("ScontoAValore = Tmp.ScontoAValore, PercSconto1 = Tmp.Sconto1, PercSconto2 = Tmp.Sconto2, PercSconto3 = Tmp.Sconto3, PercSconto4 = Tmp.Sconto4, ");
            sql.Append("AddSpeseIncasso = Tmp.AddebitaSpeseIncasso, AddIvaSuOmaggi = Tmp.AddebitaIvaOmaggio, AddBolli = Tmp.AddebitaBolli, ");
            sql.Append("StampaNoteArticolo = Tmp.StampaNoteArticolo, ");
            sql.Append("FineValidita = Tmp.FineValidita, GiorniRitardoDF = Tmp.GiorniRitardoDF, RatingDF = Tmp.RatingDF, VoceFinanziariaDF = Tmp.VoceFinanziariaDF, CodRegime = Tmp.CodRegime,  ");
            sql.Append("Percipiente = Tmp.Percipiente, CodLavAutPercipiente = Tmp.CodLavAutPercipiente, CodLavAutSpese = Tmp.CodLavAutSpese, CodLavAutBolli= Tmp.CodLavAutBolli,  ");
            sql.Append("InSospensione = Tmp.InSospensione,  ");
            sql.Append("CodCausaleIntra = Tmp.CodCausaleIntra, ");
            sql.Append("Utente = @Utente ");
            sql.AppendFormat("FROM {0} Tmp ", Entity.AnagrafichedaModificare.TableName);
            sql.Append("INNER JOIN STDAnagraficaFornitori AS F ");
            sql.Append("ON Tmp.IdAnagrafica = F.IdAnagrafica ");
            sql.Append("WHERE IsSelected <> @IsSelectedUnSelected ");
            return sql;
        }

        /// <summary>
        /// Updates STDAnagraficaClienti from the selected temp rows, matched on IdAnagrafica.
        /// Compared with suppliers, it also sets the agent, billing type, business line, supply
        /// condition, B2B flag, collection type and the invoice options, such as due dates on the
        /// invoice and summary invoices.
        /// </summary>
        private StringBuilder GetSqlAnagraficaClienti(string oraUltimaModifica)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("UPDATE C ");
            sql.Append("SET SezionaleIva = Tmp.SezIvaDefault, CodIvaDefault = Tmp.CodIvaDefault, CodContropartita = Tmp.Contropartita, IdAgente = Tmp.IdAgente, ");
            sql.Append("CodCatCliente = Tmp.CodCat, CodPagNoteCredito = Tmp.CodPagNoteCredito, CodPagamento = Tmp.CodPagamento, ");
            sql.Append("IdBancaDitta = Tmp.IdBancaDitta, IdVettore1 = Tmp.IdVettore1, IdVettore2 = Tmp.IdVettore2, IdVettore3 = Tmp.IdVettore3, ");
            sql.Append("CodArea = Tmp.CodArea, CodPorto = Tmp.CodPorto, CodTipologiaFat = Tmp.CodTipologiaFatturazione, ");
            sql.Append("ContoAnaCdcDefault = Tmp.DefaultContoCDC, ContoAnaComDefault = Tmp.DefaultContoCom, CodUnitaBusiness = Tmp.LineaBusiness, CodFornitura = Tmp.CondizioneGeneraleFornitura, ");
            sql.Append("ScontoAValore = Tmp.ScontoAValore, PercSconto1 = Tmp.Sconto1, PercSconto2 = Tmp.Sconto2, PercSconto3 = Tmp.Sconto3, PercSconto4 = Tmp.Sconto4, ");
            sql.Append("AddSpeseIncasso = Tmp.AddebitaSpeseIncasso, AddIvaSuOmaggi = Tmp.AddebitaIvaOmaggio, AddBolli = Tmp.AddebitaBolli, ScadInFattura = Tmp.ScadenzeinFattura, ");
            sql.Append("StampaNoteArticolo = Tmp.StampaNoteArticolo, FattureRiepilogate = Tmp.FattureRiepilogate, AccorpaArticoli = Tmp.AccorpaArticoli, AccorpaServizi = Tmp.AccorpaArticoli, ");
            sql.Append("FineValidita = Tmp.FineValidita, SoggettoB2B = Tmp.SoggettoB2B, GiorniRitardoDF = Tmp.GiorniRitardoDF, RatingDF = Tmp.RatingDF, VoceFinanziariaDF = Tmp.VoceFinanziariaDF, ");
            sql.Append("InSospensione = Tmp.InSospensione, ");
            sql.Append("TipoIncasso = Tmp.TipoIncasso, ");
            sql.Append("CodCausaleIntra = Tmp.CodCausaleIntra, ");
            sql.Append("FlagFluida = Tmp.FlagFluida, ");
            sql.Append("Utente = @Utente ");
            sql.AppendFormat("FROM {0} Tmp ", Entity.AnagrafichedaModificare.TableName);
            sql.Append("INNER JOIN STDAnagraficaClienti AS C ");
            sql.Append("ON Tmp.IdAnagrafica = C.IdAnagrafica ");
            sql.Append("WHERE IsSelected <> @IsSelectedUnSelected ");
            return sql;
        }

        /// <summary>
        /// Updates nation, currency and language in the shared master table (CRMAnagrafiche for
        /// leads, STDAnagrafiche otherwise) and stamps the user and last-modified value on each
        /// selected record.
        /// </summary>
        private StringBuilder GetSqlAnagrafiche(string oraUltimaModifica, bool leads = false)
        {
            var dataApplicazione = UserContext.Current.DataApplicazione;
            // The date part is year, two-digit month and two-digit day, so month 3 and day 5
            // become "03" and "05", followed by a space and the clock time. The date comes from
            // the application date in the user context, and the time comes from the system clock.
            string ultimaModifica = dataApplicazione.Year.ToString() + dataApplicazione.Month.ToString().PadLeft(2, '0') + dataApplicazione.Day.ToString().PadLeft(2, '0') + " " + oraUltimaModifica;

            StringBuilder sql = new StringBuilder();
            sql.Append("UPDATE A ");
            sql.Append("SET CodNazione = Tmp.CodNazione, CodDivisa = Tmp.CodDivisa, CodLingua = Tmp.CodLingua, ");
            // The last-modified value is written into the SQL text as a quoted literal rather than
            // passed as a parameter.
            sql.AppendFormat("Utente = @Utente, UltimaModifica = '{0}' ", ultimaModifica);
            sql.AppendFormat("FROM {0} Tmp ", Entity.AnagrafichedaModificare.TableName);
            if (leads)
            {
                sql.Append("INNER JOIN CRMAnagrafiche AS A ");
            }
            else
            {
                sql.Append("INNER JOIN STDAnagrafiche AS A ");
            }
            sql.Append("ON Tmp.IdAnagrafica = A.IdAnagrafica ");
            sql.Append("WHERE IsSelected <> @IsSelectedUnSelected ");
            return sql;
        }

        private Pellarex.EstroAF.DataType GetColumnType()
        {
            var pInfo = typeof(AnagrafichedaModificare).GetProperty(Entity.NomeProprietaDaModificare, BindingFlags.Instance | BindingFlags.Public);
            return DBHelper.GetDbColumnType(pInfo.PropertyType);
        }
    }
}
