/*
 * Produces the monthly warehouse journal for one warehouse and, on a definitive run, records the
 * printed month in COGBollati. Read and ReadFromTemplate load the entity, then refresh company and
 * register parameters. GetRecordSelections and GetFormulas turn Anno, Periodo and the row options
 * into report filters and formulas. After printing, EndPrintAction writes the month's COGBollati
 * row with a cumulative row count. CalcolaNumeroRighePeriodoPrecedente reads that count back, so
 * later months of the same year continue numbering from it. UploadConservation sends the produced
 * file with year, month and warehouse.
 */
namespace Pellarex.Magazzino
{
    using Common;
    using Servizi;
    using Contabilita;
    using EstroAF;
    using EstroAF.Factories;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Text;

    public class GiornaleMagazzinoEngine : InvioMailBaseReportEngine
    {
        protected GiornaleMagazzinoEngine(string itemName)
            : base(itemName)
        {
        }

        /// <summary>
        /// This is null if mEntity is not a GiornaleMagazzinoEntity; every member below
        /// dereferences it unchecked.
        /// </summary>
        protected GiornaleMagazzinoEntity Entity => mEntity as GiornaleMagazzinoEntity;

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            // base.Read must run first, because it assigns the mEntity that Entity casts.
            mEntity = base.Read(param);
            // Every fresh read starts on the application date's year and month and as Simulazione,
            // so a definitive run requires the type to be changed explicitly.
            Entity.Anno = (short)UserContext.Current.DataApplicazione.Year;
            Entity.Periodo = (short)UserContext.Current.DataApplicazione.Month;
            ((GiornaleMagazzinoEntity) mEntity).TipoElaborazione = TipoElaborazioneBollati.Simulazione;
            // This runs after Anno and Periodo are set, because the registers it loads depend on
            // them.
            InizializzaValori();
            return mEntity;
        }

        protected override AbstractReportEntity ReadFromTemplate(string templateName)
        {
            // A template keeps its stored Anno, Periodo and TipoElaborazione; only company and
            // register values are reloaded.
            mEntity = base.ReadFromTemplate(templateName);
            InizializzaValori();
            return mEntity;
        }

        protected override void EndPrintAction()
        {
            base.EndPrintAction();
            // Only a definitive run writes to the database; a simulation just prints.
            if (Entity.TipoElaborazione == TipoElaborazioneBollati.Definitiva)
            {
                CreaRecordBollato(Entity.Anno, Entity.Periodo);
            }
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> list = base.GetHeaderSelection();
            // Adds one header line with the month name in upper case followed by the year.
            list.Add(new TextItem("{0} {1}", -1, DateUtility.NomeMeseLong(Entity.Periodo).ToUpper(), Entity.Anno.ToString()));
            return list;
        }

        protected override DataParameters GetFormulas()
        {
            DataParameters dataParameters = base.GetFormulas();
            int val = 0;
            // A simulation gets Definitiva false and an empty txtPeriodo; a definitive run gets
            // the first and last day of the month as text.
            dataParameters.Add(new DataParameter("Definitiva", DataType.Boolean, Entity.TipoElaborazione == TipoElaborazioneBollati.Definitiva));
            if (Entity.TipoElaborazione == TipoElaborazioneBollati.Definitiva)
            {
                dataParameters.Add(new DataParameter("txtPeriodo", DataType.String, "Dal " + DateUtility.PrimoGiornoMese(Entity.Periodo, Entity.Anno).ToString("dd/MM/yyyy") + " Al " + DateUtility.UltimoGiornoMese(Entity.Periodo, Entity.Anno).ToString("dd/MM/yyyy")));
            }
            else
            {
                dataParameters.Add(new DataParameter("txtPeriodo", DataType.String, ""));
            }
            // With NumerazioneProgressiva, the previous month's stored count (for example 120)
            // becomes NroRigaPrec; otherwise it stays 0.
            if (Entity.NumerazioneProgressiva)
            {
                val = CalcolaNumeroRighePeriodoPrecedente(Entity.Anno, Entity.Periodo);
            }
            dataParameters.Add(new DataParameter("NroRigaPrec", DataType.Int, val));
            // BoolStampa is a formula string evaluated per row on {@NrRiga}. With both bounds at
            // 10 and 20, it is true for rows below 10 and above 20. With only DallaRiga at 10, it
            // is true below 10. With both at 0, it is always false. With DallaRiga at 0 and
            // AllaRiga set, it is true above AllaRiga.
            string value = "True";
            // The four conditions cover every combination of zero and non-zero bounds, so exactly
            // one of them sets value.
            if (Entity.DallaRiga != 0 && Entity.AllaRiga != 0)
            {
                value = "ToNumber({@NrRiga}) < " + Entity.DallaRiga + " or ToNumber({@NrRiga}) > " + Entity.AllaRiga;
            }
            if (Entity.DallaRiga != 0 && Entity.AllaRiga == 0)
            {
                value = "ToNumber({@NrRiga}) < " + Entity.DallaRiga;
            }
            if (Entity.DallaRiga == 0 && Entity.AllaRiga != 0)
            {
                value = "ToNumber({@NrRiga}) > " + Entity.AllaRiga;
            }
            if (Entity.DallaRiga == 0 && Entity.AllaRiga == 0)
            {
                value = "False";
            }
            dataParameters.Add(new DataParameter("BoolStampa", DataType.Boolean, value));
            // Without IntestaBollato, only StampaIntestazione false is sent and none of the other
            // heading parameters exist.
            if (Entity.IntestaBollato)
            {
                dataParameters.Add(new DataParameter("NumeroPaginaIniziale", DataType.String, Entity.NumeroPaginaIniziale.ToString()));
                dataParameters.Add(new DataParameter("StampaIntestazione", DataType.Boolean, value: true));
                dataParameters.Add(new DataParameter("Anno", DataType.String, Entity.Anno + "/"));
                // Tax code and VAT number each get their own print flag; the value parameter is
                // added only when the value is not blank.
                if (!string.IsNullOrWhiteSpace(Entity.CodiceFiscaleBollato))
                {
                    dataParameters.Add(new DataParameter("StampaCodFisc", DataType.Boolean, value: true));
                    dataParameters.Add(new DataParameter("CodFisc", DataType.String, Entity.CodiceFiscaleBollato));
                }
                else
                {
                    dataParameters.Add(new DataParameter("StampaCodFisc", DataType.Boolean, value: false));
                }
                if (!string.IsNullOrWhiteSpace(Entity.PartitaIvaBollato))
                {
                    dataParameters.Add(new DataParameter("StampaPIva", DataType.Boolean, value: true));
                    dataParameters.Add(new DataParameter("PIva", DataType.String, Entity.PartitaIvaBollato));
                }
                else
                {
                    dataParameters.Add(new DataParameter("StampaPIva", DataType.Boolean, value: false));
                }
                dataParameters.Add(new DataParameter("Descrizione", DataType.String, "Giornale Magazzino"));
                dataParameters.Add(new DataParameter("RagSociale", DataType.String, Entity.RagioneSocialeBollato));
            }
            else
            {
                dataParameters.Add(new DataParameter("StampaIntestazione", DataType.Boolean, value: false));
            }
            return dataParameters;
        }

        protected override DataParameters GetRecordSelections()
        {
            DataParameters dataParameters = base.GetRecordSelections();
            // The pair holds the first and last day of the selected month as the bounds for
            // DataReg.
            dataParameters.Add(new DataParameter("DataReg", "DataReg", "MAGMovTeste", DataType.Date, Operator.In, new DateTime[2]
            {
                DateUtility.PrimoGiornoMese(Entity.Periodo, Entity.Anno),
                DateUtility.UltimoGiornoMese(Entity.Periodo, Entity.Anno)
            }));
            // Only movements of the single warehouse in Entity.Magazzino are selected.
            dataParameters.Add(new DataParameter("CodMag", "CodMag", "MAGDepositi", DataType.String, Operator.Equal, Entity.Magazzino));
            return dataParameters;
        }

        protected override ResultEntity UploadConservation(string itemName, byte[] file, AbstractReportEntity entity)
        {
            // The base upload runs first. Year, month and warehouse are then taken from the entity
            // passed in, not from Entity, and sent to InviaReportContabileADMS.
            base.UploadConservation(itemName, file, entity);
            object[] param = null;
            
             var giornaleMagEntity=(GiornaleMagazzinoEntity)entity;
            param = new object[3]
            {
                giornaleMagEntity.Anno,
                giornaleMagEntity.Periodo,
                giornaleMagEntity.Magazzino
            };
            return CreateDataLayer<ConservazioneSostitutivaDataLayer>("ConservazioneSostitutivaDataLayer").InviaReportContabileADMS(itemName, file, param);
        }

        private void InizializzaValori()
        {
            Entity.SettaParametriAzienda(Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(this.AlbeTor));
            // Registers are looked up for the current Anno and Periodo, so any later change of
            // period needs this to run again.
            Entity.SetRegistriBollati(AlbeTorContabilita.GetRegistriBollatiGiornaleMagazzino(AlbeTor, Entity.Anno, Entity.Periodo, true));
        }

        /// <summary>
        /// Upserts the COGBollati row for the year and month, marking the journal printed and
        /// storing its cumulative row count.
        /// </summary>
        private void CreaRecordBollato(short anno, short mese)
        {
            DataTable data = new DataTable();
            DataDB dataDB = DataDBFactory.DBCreate();
            DataParameters dataParameters = new DataParameters();
            int idBollato = 0;
            int righePeriodo = 0;
            int righePeriodoPrecedente = 0;
            dataDB.Open();
            righePeriodo = CalcolaNumeroRighePeriodo(anno, mese);
            righePeriodoPrecedente = CalcolaNumeroRighePeriodoPrecedente(anno, mese);
            dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("@Anno", DataType.Int, anno));
            dataParameters.Add(new DataParameter("@Mese", DataType.Int, mese));
            dataParameters.Add(new DataParameter("@Utente", DataType.String, UserContext.Current.User));
            dataParameters.Add(new DataParameter("@UltimaModifica", DataType.Date, DateTime.Now));
            // The count is cumulative. For example, 35 rows this month plus 120 stored for the
            // last printed month gives 155, which the next month then reads as its starting count.
            dataParameters.Add(new DataParameter("@GiorMagNrRighe", DataType.Int, righePeriodo + righePeriodoPrecedente));
            string commandText = "SELECT * FROM COGBollati WHERE Anno = @Anno AND Mese = @Mese";
            // The lookup runs before the transaction begins; the transaction covers only the
            // write.
            dataDB.ExecuteRead(data, commandText, dataParameters);
            try
            {
                dataDB.BeginTransaction();
                // If a row exists for the month, the first one's IDBollato is updated in place, so
                // a reprint overwrites the count. Otherwise a new id comes from GetNextCounter and
                // a row is inserted.
                if (data.Rows.Count != 0)
                {
                    idBollato = data.Rows[0].GetField<int>( "IDBollato");
                    dataParameters.Add(new DataParameter("@idBollato", DataType.Int, idBollato));
                    commandText = "UPDATE COGBollati SET Anno = @Anno, Mese = @Mese, Utente = @Utente, UltimaModifica = @UltimaModifica, \r\n                                                GiorMagStampato = 1, GiorMagNrRighe = @GiorMagNrRighe  \r\n                            WHERE IDBollato = @idBollato";
                }
                else
                {
                    idBollato = GetNextCounter("COGBollati");
                    dataParameters.Add(new DataParameter("@idBollato", DataType.Int, idBollato));
                    // The insert writes only year, month, id, the printed flag and the count;
                    // Utente and UltimaModifica are set only by the update.
                    commandText = "INSERT INTO COGBollati (Anno, Mese, IDBollato, GiorMagStampato, GiorMagNrRighe) \r\n                            VALUES (@Anno, @Mese, @idBollato, 1, @GiorMagNrRighe)";
                }
                dataDB.ExecuteCommand(commandText, dataParameters);
                dataDB.CommitTransaction();
            }
            catch (Exception)
            {
                // On any failure, the write is rolled back and the exception is rethrown to
                // EndPrintAction's caller. The connection is closed in every case.
                dataDB.RollbackTransaction();
                throw;
            }
            finally
            {
                dataDB.Close();
            }
        }

        private int CalcolaNumeroRighePeriodo(short anno, short mese)
        {
            StringBuilder stringBuilder = new StringBuilder();
            DataTable data = new DataTable();
            DataDB dataDB = DataDBFactory.DBCreate();
            DataParameters dataParameters = new DataParameters();
            // The month range comes from Entity.Periodo and Entity.Anno; the anno and mese
            // arguments are not used in this query.
            dataParameters.Add(new DataParameter("@dataPrimoGiornoMese", DataType.Date, DateUtility.PrimoGiornoMese(Entity.Periodo, Entity.Anno)));
            dataParameters.Add(new DataParameter("@dataUltimoGiornoMese", DataType.Date, DateUtility.UltimoGiornoMese(Entity.Periodo, Entity.Anno)));
            stringBuilder.Clear();
            stringBuilder.Append("SELECT COUNT(*) as numRd ");
            stringBuilder.Append("FROM MAGMovTeste ");
            stringBuilder.Append("INNER JOIN MAGMovRighe ");
            stringBuilder.Append("ON MAGMovTeste.IdMovMag = MAGMovRighe.IdMovMag ");
            stringBuilder.Append("INNER JOIN MAGMovDettaglioRighe ");
            stringBuilder.Append("ON MAGMovRighe.IdMovMag = MAGMovDettaglioRighe.IdMovMag ");
            stringBuilder.Append("AND MAGMovRighe.IDRiga = MAGMovDettaglioRighe.IDRiga ");
            stringBuilder.Append("LEFT OUTER JOIN MAGCausaliMagazzino ");
            stringBuilder.Append("ON MAGMovDettaglioRighe.CodCausale = MAGCausaliMagazzino.CodCausale ");
            // No warehouse condition is applied, so the count covers every warehouse's movements
            // registered in the month. It returns 0 when no row comes back.
            stringBuilder.Append("WHERE MAGMovTeste.DataReg BETWEEN @dataPrimoGiornoMese AND @dataUltimoGiornoMese ");
            stringBuilder.Append("AND NoGiornaleMag = 0");
            dataDB.ExecuteRead(data, stringBuilder.ToString(), dataParameters);
            if (data.Rows.Count != 0)
            {
                return data.Rows[0].GetField<int>("numRd");
            }
            return 0;
        }

        private int CalcolaNumeroRighePeriodoPrecedente(short anno, short mese)
        {
            DataTable data = new DataTable();
            StringBuilder stringBuilder = new StringBuilder();
            DataDB dataDB = DataDBFactory.DBCreate();
            DataParameters dataParameters = new DataParameters();
            // Takes the latest earlier month of the same year that has been printed. For month 1,
            // or a year with no printed month, no row matches and 0 is returned, so numbering
            // restarts each year.
            stringBuilder.Append("SELECT TOP 1 GiorMagNrRighe ");
            stringBuilder.Append("FROM COGBollati ");
            stringBuilder.Append("WHERE Anno = @anno AND Mese < @mese ");
            stringBuilder.Append("AND GiorMagStampato = 1 ");
            stringBuilder.Append("ORDER BY Anno DESC, Mese DESC");
            dataParameters.Add(new DataParameter("@anno", DataType.Int, anno));
            dataParameters.Add(new DataParameter("@mese", DataType.Int, mese));
            dataDB.ExecuteRead(data, stringBuilder.ToString(), dataParameters);
            if (data.Rows.Count != 0)
            {
                return data.Rows[0].GetField<int>("GiorMagNrRighe");
            }
            return 0;
        }
    }
}
