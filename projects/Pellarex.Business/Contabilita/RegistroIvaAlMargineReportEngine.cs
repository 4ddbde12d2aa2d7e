/*
 * Produces the VAT margin register report and records definitive prints in COGBollati. Read sets
 * the year from the application date, then the quarterly flag, the period, the company parameters
 * and the stamped registers, in that order. GetLocations turns Anno and Periodo into a
 * registration date range and fills _RPTTMPRegistroIvaAlMargine in three insert passes.
 * GetFormulas and GetHeaderSelection pass the period text and optional heading data to the layout.
 * After printing, a definitive run marks the month in COGBollati, and UploadConservation sends the
 * file together with year and period.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Servizi;

namespace Pellarex.Contabilita
{
    public class RegistroIvaAlMargineReportEngine : InvioMailBaseReportEngine
    {
        #region Constructor

        protected RegistroIvaAlMargineReportEngine(string itemName) : base(itemName)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// as gives null instead of throwing when mEntity is of another type.
        /// </summary>
        protected RegistroIvaAlMargineReportEntity Entity => this.mEntity as RegistroIvaAlMargineReportEntity;

        #endregion

        #region Overrides

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            // The base result is stored back into mEntity so that Entity and the helpers below
            // read the same object.
            mEntity = base.Read(param);

            var entity = Entity;

            // The year of the application date is narrowed to short to fit Anno.
            entity.Anno = (short) UserContext.Current.DataApplicazione.Year;

            // The order matters. RiempiIvaTrimestrale looks up VAT parameters by Anno and may
            // reset Anno to 0. InizializzaValori then decodes the period from Trimestrale and
            // Periodo. The stamped registers are read last, with the final Anno and Periodo.
            RiempiIvaTrimestrale();
            InizializzaValori();

            entity.SetRegistriBollati(AlbeTorContabilita.GetRegistriBollati(this.AlbeTor, entity.Anno, entity.Periodo, Enum.TipoRegistro.RegIvaAlMargine));
            return entity;
        }

        protected override AbstractReportEntity ReadFromTemplate(string templateName)
        {
            // Unlike Read, the template path does not recompute Anno, Trimestrale or the stamped
            // registers. It only refreshes the company parameters and PeriodoTabellato.
            mEntity = base.ReadFromTemplate(templateName);

            InizializzaValori();

            return mEntity;
        }

        private void InizializzaValori()
        {
            var entity = Entity;

            entity.SettaParametriAzienda(AlbeTorCommon.GetParametriAziendaContabili(this.AlbeTor));
            entity.PeriodoTabellato = UtilityGestionale.DecodificaPeriodo(entity.Trimestrale, entity.Periodo);
        }

        protected override void EndPrintAction()
        {
            base.EndPrintAction();

            var entity = Entity;

            // The COGBollati record is written only for a definitive run, and only after the base
            // end-of-print work.
            if (entity.TipoElaborazione == TipoElaborazioneBollati.Definitiva)
            {
                CreaRecordBollato(entity.Anno, entity.Periodo);
            }
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            var list = base.GetHeaderSelection();

            // Periodo is used as a month number, so the header shows the month name in upper case
            // followed by the year.
            list.Add(new TextItem("{0} {1}", -1, DateUtility.NomeMeseLong(Entity.Periodo).ToUpper(), Entity.Anno.ToString()));

            return list;
        }

        protected override DataParameters GetFormulas()
        {
            var parameters = base.GetFormulas();

            var entity = Entity;

            // txtPeriodo, the upper-case month name plus the year, is supplied only on the
            // non-definitive branch.
            if (entity.TipoElaborazione == TipoElaborazioneBollati.Definitiva)
            {
                parameters.Add(new DataParameter("Definitiva", DataType.Boolean, false));
            }
            else
            {
                parameters.Add(new DataParameter("Definitiva", DataType.Boolean, true));
                parameters.Add(new DataParameter("txtPeriodo", DataType.String, DateUtility.NomeMeseLong(entity.Periodo).ToUpper() + " " + entity.Anno.ToString()));
            }

            // The heading formulas are sent only when IntestaBollato is set. The tax code and VAT
            // number each get a print flag, and their text is added only when not blank.
            if (entity.IntestaBollato) {
                var annoIntestazione = entity.Anno;

                var descrizione = new TextItem("Registro Iva Al Margine");
                parameters.Add(new DataParameter("Descrizione", DataType.String, descrizione.ToString()));
                parameters.Add(new DataParameter(nameof(entity.NumeroPaginaIniziale), DataType.String, entity.NumeroPaginaIniziale.ToString()));

                parameters.Add(new DataParameter("StampaIntestazione", DataType.Boolean, true));
                // The Anno formula is the year text followed by the two characters / and ".
                parameters.Add(new DataParameter("Anno", DataType.String, annoIntestazione.ToString() + "/\""));

                if (!string.IsNullOrWhiteSpace(entity.CodiceFiscaleBollato)) {
                    parameters.Add(new DataParameter("StampaCodFisc", DataType.Boolean, true));
                    parameters.Add(new DataParameter("CodFisc", DataType.String, entity.CodiceFiscaleBollato));
                }
                else {
                    parameters.Add(new DataParameter("StampaCodFisc", DataType.Boolean, false));
                }

                if (!string.IsNullOrWhiteSpace(entity.PartitaIvaBollato)) {
                    parameters.Add(new DataParameter("StampaPIva", DataType.Boolean, true));
                    parameters.Add(new DataParameter("PIva", DataType.String, entity.PartitaIvaBollato));
                }
                else {
                    parameters.Add(new DataParameter("StampaPIva", DataType.Boolean, false));
                }

                parameters.Add(new DataParameter("RagSociale", DataType.String, entity.RagioneSocialeBollato));
            }

            return parameters;
        }

        protected override List<Location> GetLocations(DataParameters parameters)
        {
            var locations = base.GetLocations(parameters);

            // In quarterly mode Periodo is treated as the last month of the span. For example,
            // Periodo 6 starts from month 4 and ends with month 6, three months in all. In monthly
            // mode both ends come from the same month.
            if (Entity.Trimestrale) {
                Entity.DataRegistrazioneDa = DateUtility.PrimoGiornoMese(Entity.Periodo - 2, Entity.Anno);
            }
            else {
                Entity.DataRegistrazioneDa = DateUtility.PrimoGiornoMese(Entity.Periodo, Entity.Anno);
            }
            Entity.DataRegistrazioneA = DateUtility.UltimoGiornoMese(Entity.Periodo, Entity.Anno);

            locations.Add(new Location
            {
                ReportTable = "_RPTTMPRegistroIvaAlMargine",
                FillReportTable = () => {
                    // The dates are added inside the lambda, so they are added when the table is
                    // filled. The SQL also uses @UserName and @ItemName, which are not added here
                    // and must already be in parameters.
                    parameters.Add(new DataParameter("@DaData", DataType.Date, Entity.DataRegistrazioneDa));
                    parameters.Add(new DataParameter("@AData", DataType.Date, Entity.DataRegistrazioneA));

                    var strSQL = new StringBuilder();

                    strSQL.Clear();
                    strSQL.Append(
                        "INSERT INTO _RPTTMPRegistroIvaAlMargine (IdRegistro,DataRegistrazione,CodArt,TipoOperazione,DataDocumento,NumeroDocumento,ImportoVB,CodIvaScorporo,MargineVB,ImpostaVB, ImponibileVB, Commento,IdDoc,IdRiga,Manuale, UserName, ItemName) ");
                    strSQL.Append(
                        "SELECT IdRegistro,DataRegistrazione,CodArt,TipoOperazione,DataDocumento,NumeroDocumento,ImportoVB,CodIvaScorporo,MargineVB,ImpostaVB, ImponibileVB, Commento,IdDoc,IdRiga,Manuale, @UserName, @ItemName ");
                    // The first pass copies operation types 3 and 4 that fall within the date
                    // range.
                    strSQL.Append("FROM COGRegistroIvaAlMargine WHERE DataRegistrazione BETWEEN @DaData AND @AData AND (TipoOperazione = 3 OR TipoOperazione = 4) ");

                    DataDBFactory.DBCreate().ExecuteCommand(strSQL.ToString(), parameters);

                    strSQL.Clear();
                    strSQL.Append(
                        "INSERT INTO _RPTTMPRegistroIvaAlMargine (IdRegistro,DataRegistrazione,CodArt,TipoOperazione,DataDocumento,NumeroDocumento,ImportoVB,CodIvaScorporo,MargineVB,ImpostaVB, ImponibileVB, Commento,IdDoc,IdRiga,Manuale, UserName, ItemName) ");
                    strSQL.Append(
                        "SELECT IdRegistro,DataRegistrazione,CodArt,TipoOperazione,DataDocumento,NumeroDocumento,ImportoVB,CodIvaScorporo,MargineVB,ImpostaVB, ImponibileVB, Commento,IdDoc,IdRiga,Manuale, @UserName, @ItemName ");
                    // The second pass copies operation types 1 and 2 within the same range.
                    strSQL.Append("FROM COGRegistroIvaAlMargine WHERE DataRegistrazione BETWEEN @DaData AND @AData AND (TipoOperazione = 1 OR TipoOperazione = 2) ");

                    DataDBFactory.DBCreate().ExecuteCommand(strSQL.ToString(), parameters);
                    
                    strSQL.Clear();
                    // The third pass depends on the type 3 rows inserted by the first pass. This
                    // query reads their article codes without a user or item filter.
                    strSQL.Append("SELECT DISTINCT CodArt FROM _RPTTMPRegistroIvaAlMargine WHERE (TipoOperazione = 3)");

                    var recordSet = DataDBFactory.DBCreate().ExecuteRead<List<RigaCodArt>>(strSQL.ToString());

                    foreach (var record in recordSet)
                    {
                        strSQL.Clear();
                        strSQL.Append(
                            $"INSERT INTO _RPTTMPRegistroIvaAlMargine (IdRegistro,DataRegistrazione,CodArt,TipoOperazione,DataDocumento,NumeroDocumento,ImportoVB,CodIvaScorporo,MargineVB,ImpostaVB, ImponibileVB, Commento,IdDoc,IdRiga,Manuale, UserName, ItemName) ");
                        strSQL.Append(
                            "SELECT IdRegistro,DataRegistrazione,CodArt,TipoOperazione,DataDocumento,NumeroDocumento,ImportoVB,CodIvaScorporo,MargineVB,ImpostaVB, ImponibileVB, Commento,IdDoc,IdRiga,Manuale, @UserName, @ItemName ");
                        // For each code, type 1 and 2 rows outside the date range are added.
                        // Single quotes in the code are doubled inside the SQL literal. The EXISTS
                        // clause keeps only codes with a type 3 row for this user and item name.
                        strSQL.Append($"FROM COGRegistroIvaAlMargine WHERE codArt = '{record.CodArt?.Replace("'", "''")}' AND (DataRegistrazione < @DaData OR DataRegistrazione > @AData) AND (TipoOperazione = 1 OR TipoOperazione = 2) ");
                        strSQL.Append("AND EXISTS (SELECT 1 FROM _RPTTMPRegistroIvaAlMargine T WHERE T.CodArt = COGRegistroIvaAlMargine.CodArt AND T.TipoOperazione = 3 AND T.UserName = @UserName AND T.ItemName = @ItemName) ");

                        DataDBFactory.DBCreate().ExecuteCommand(strSQL.ToString(), parameters);
                    }

                }
            });

            return locations;
        }

        protected override ResultEntity UploadConservation(string itemName, byte[] file, AbstractReportEntity entity)
        {
            // The base call's result is discarded. The method returns the result of the data-layer
            // upload, which receives year and period as its extra arguments.
            base.UploadConservation(itemName, file, entity);

            object[] param = null;

            RegistroIvaAlMargineReportEntity contabilitaEntity = (RegistroIvaAlMargineReportEntity)entity;
            param = new object[] { contabilitaEntity.Anno, contabilitaEntity.Periodo};            

            return CreateDataLayer<ConservazioneSostitutivaDataLayer>(nameof(ConservazioneSostitutivaDataLayer))
                .InviaReportContabileADMS(itemName, file, param);
        }

        /// <summary>
        /// Marks the register as printed for the given year and month. If a COGBollati row already
        /// exists it is updated; otherwise a new one is inserted with an id from GetNextCounter.
        /// </summary>
        private void CreaRecordBollato(short anno, short mese)
        {
            var dataTable = new DataTable();

            var db = DataDBFactory.DBCreate();

            var parameters = new DataParameters();
            parameters.Add(new DataParameter("@Anno", DataType.Int, anno));
            parameters.Add(new DataParameter("@Mese", DataType.Int, mese));

            var strSQL = "SELECT * FROM COGBollati WHERE Anno = @Anno AND Mese = @Mese";

            db.ExecuteRead(dataTable, strSQL, parameters);

            // If several rows match year and month, only the first one's IDBollato is updated.
            if (dataTable.Rows.Count > 0)
            {
                var idBollato = dataTable.Rows[0].GetField<int>("IDBollato");

                parameters.Add(new DataParameter("@idBollato", DataType.Int, idBollato));

                strSQL = "UPDATE COGBollati SET RegIvaMargStampato = 1 WHERE IdBollato = @idBollato";

                db.ExecuteCommand(strSQL, parameters);
            }
            else
            {
                var idBollato = GetNextCounter("COGBollati");

                strSQL =
                    "INSERT INTO COGBollati (Anno, Mese, IDBollato, RegIvaMargStampato, UtenteInserimento, DataInserimento) VALUES (@Anno, @Mese, @idBollato, @RegIvaMargStampato, @UtenteInserimento, @DataInserimento)";

                parameters.Add(new DataParameter("@idBollato", DataType.Int, idBollato));
                parameters.Add(new DataParameter("@RegIvaMargStampato", DataType.Boolean, true));
                parameters.Add(new DataParameter("@UtenteInserimento", DataType.String, UserContext.Current.User));
                // The insertion date recorded is the application date, not the system clock.
                parameters.Add(new DataParameter("@DataInserimento", DataType.Date, UserContext.Current.DataApplicazione));

                db.ExecuteCommand(strSQL, parameters);
            }
        }

        private void RiempiIvaTrimestrale()
        {
            var parametriIva = AlbeTorCommon.GetParametriIva(this.AlbeTor, Entity.Anno);
            if (parametriIva != null)
            {
                Entity.Trimestrale = parametriIva.IvaTrimestrale;
            }
            else
            {
                Entity.Anno = 0; //senza parametri iva registrati non si possono vedere liquidazioni
            }

            Entity.SetPeriodoTrimestrale();
        }

        #endregion
    }
}
