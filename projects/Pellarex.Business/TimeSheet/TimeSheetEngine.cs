/*
 * Drives the time sheet card, one worker's hours for one month, through loading, validation,
 * saving and the creation of linked analytic movements. The Read overloads fill the entity with
 * company time sheet parameters, a calendar, document numbering and personnel data that later
 * steps depend on. CheckUpdate validates against the calendar and the staff grading
 * (inquadramento). PrepareUpdate rebuilds the rows to persist from the working list
 * RigheTotaliTimeSheet. GenerateLinkedEntity then creates, regenerates or deletes one commessa
 * movement and one cost centre movement per day, matched to existing ones by the list
 * GetMovimentiAnaliticiCollegati loads.
 */
using Pellarex.Analitica;
using Pellarex.Anagrafiche;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace Pellarex.TimeSheet {
    public class TimeSheetEngine : CardEngineBase {
        /// <summary>
        /// Row hours are compared with and divided by this value as seconds per hour. For example,
        /// 28800 becomes 8 hours and shows as "8:00".
        /// </summary>
        const int DIVISORE = 3600;

        protected TimeSheetEngine(string itemName)
            : base(itemName) {}

        public TimeSheetEntity Entity { get { return (TimeSheetEntity)mBusinessEntity; } }

        /// <summary>
        /// Builds a new, empty card. Parameters are loaded first because the default causale and
        /// class are taken from them.
        /// </summary>
        protected override AbstractCardEntity Read() {
            base.Read();
            Entity.SetParametriAziendaTimeSheet(AlbeTorCommon.GetParametriAziendaTimesheet(AlbeTor));

            if (!string.IsNullOrEmpty(Entity.ParametriAziendaTimesheetEDI.CausaleComTimeSheetDefault)) {
                Entity.CausaleAnalitica = Entity.ParametriAziendaTimesheetEDI.CausaleComTimeSheetDefault;
                Entity.SetCausaleMovimentoAnalitico(AlbeTorAnalitica.GetCausaleMovimentoAnalitico(AlbeTor, Entity.CausaleAnalitica));
            }
            Entity.CausaleAnalitica = Entity.ParametriAziendaTimesheetEDI.CausaleComTimeSheetDefault;
            Entity.Classe = Entity.ParametriAziendaTimesheetEDI.ClasseTimeSheetDefault;

            // Numbering is looked up only when a default class exists, because the class is one of
            // the lookup keys.
            if (!string.IsNullOrEmpty(Entity.Classe)) {
                NumerazioneDocumento num = AlbeTorCommon.GetNumerazioneDocumento(AlbeTor, Entity.TipoDocumento, Entity.DataDocumento, Entity.TipoFamiglia, TipoRegistro.TimeSheet, Entity.Classe);
                Entity.SetNumerazioneDocumento(num, true);
            }

            // Anno and Mese are set before SetDate, so SetDate works from the application year and
            // January.
            Entity.Anno = UserContext.Current.DataApplicazione.Year;
            Entity.Mese = RicorrenzaAnnualeMese.Gennaio;
            Entity.SetDate();
            return Entity;
        }

        /// <summary>
        /// Loads a saved card. Parameters come first because the calendar lookup needs
        /// ParametriAziendaTimesheetEDI.Calendario. The calendar covers DataInizio to DataFine and
        /// is what CheckOreLavorate walks day by day.
        /// </summary>
        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing) {
            base.Read(pkValue, onlyBrowsing);

            Entity.SetParametriAziendaTimeSheet(AlbeTorCommon.GetParametriAziendaTimesheet(AlbeTor));
            Entity.SetCalendarioGiorni(AlbeTorCommon.GetCalendarioGiorni(AlbeTor, Entity.ParametriAziendaTimesheetEDI.Calendario, Entity.DataInizio, Entity.DataFine));

            NumerazioneDocumento num = AlbeTorCommon.GetNumerazioneDocumento(AlbeTor, Entity.TipoDocumento, Entity.DataDocumento, Entity.TipoFamiglia, TipoRegistro.TimeSheet, Entity.Classe);
            Entity.SetNumerazioneDocumento(num, false);

            if (!string.IsNullOrEmpty(Entity.CausaleAnalitica)) {
                Entity.SetCausaleMovimentoAnalitico(AlbeTorAnalitica.GetCausaleMovimentoAnalitico(AlbeTor, Entity.CausaleAnalitica));
            }

            // Saved rows are marked editable and copied into RigheTotaliTimeSheet, the list that
            // PrepareUpdate later filters back into RigheTimeSheet.
            foreach (RigaTimeSheet riga in Entity.RigheTimeSheet) {
                riga.CanEdit = true;
                Entity.RigheTotaliTimeSheet.Add(riga);
            }

            // The hours summary is loaded before OrdinaRighe because OrdinaRighe also sorts
            // RigheRiepilogoOre.
            Entity.SetRiepilogoOre(AlbeTorTimeSheet.GetRiepilogoOre(AlbeTor, Entity.Operaio, Entity.DataInizio, Entity.DataFine, false), false);
            OrdinaRighe();
            Entity.SetPersonale(AlbeTorAnagrafica.GetPersonale(AlbeTor, Entity.Operaio, DateUtility.UltimoGiornoMese((int)Entity.Mese, Entity.Anno)));
            // Loads the movements already linked to this time sheet, so GenerateLinkedEntity can
            // regenerate them instead of creating duplicates.
            GetMovimentiAnaliticiCollegati();

            // Only the first grading row of the personnel record is used to pick the Inquadramento
            // that the update checks rely on.
            if (Entity.PersonaleEDI != null && Entity.PersonaleEDI.RigheInquadramento.Count > 0)
                Entity.SetInquadramento(AlbeTorTimeSheet.GetInquadramento(AlbeTor, Entity.PersonaleEDI.RigheInquadramento[0].IdInquadramento));

            // Default commessa and cost centre analytic accounts are resolved from the worker's
            // work centre, the worker code and the role, for labour movements.
            Entity.SetDefaultContoAnaliticoCOM(AlbeTorCommon.GetDefaultContoAnaliticoCOM(AlbeTor, Entity.PersonaleEDI.CentroLavoro, null, TipoMovimentoAnalitico.Manodopera, null, null, Entity.Operaio, Entity.PersonaleEDI.Ruolo, TipoRipartoAnalitico.Nessuno));

            Entity.SetDefaultContoAnaliticoCdC (AlbeTorCommon.GetDefaultContoAnaliticoCDC(AlbeTor, Entity.PersonaleEDI.CentroLavoro, null, TipoMovimentoAnalitico.Manodopera, null, null, Entity.Operaio, Entity.PersonaleEDI.Ruolo, TipoRipartoAnalitico.Nessuno));

            return Entity;
        }

        /// <summary>
        /// Rebuilds support data for an entity passed in from outside. The calendar is loaded only
        /// when both period dates are set, so a card with no dates yet has no calendar.
        /// </summary>
        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity) {
            base.ReadFromEntity(entity);

            Entity.SetParametriAziendaTimeSheet(AlbeTorCommon.GetParametriAziendaTimesheet(AlbeTor));
            if (!DBHelper.IsNullDate(Entity.DataInizio) && !DBHelper.IsNullDate(Entity.DataFine)) {
                Entity.SetCalendarioGiorni(AlbeTorCommon.GetCalendarioGiorni(AlbeTor, Entity.ParametriAziendaTimesheetEDI.Calendario, Entity.DataInizio, Entity.DataFine));
            }
            NumerazioneDocumento num = AlbeTorCommon.GetNumerazioneDocumento(AlbeTor, Entity.TipoDocumento, Entity.DataDocumento, Entity.TipoFamiglia, TipoRegistro.TimeSheet, Entity.Classe);
            Entity.SetNumerazioneDocumento(num, true);
            Entity.SetPersonale(AlbeTorAnagrafica.GetPersonale(AlbeTor, Entity.Operaio, DateUtility.UltimoGiornoMese(Entity.Anno, (int)Entity.Mese)));

            return Entity;
        }

        /// <summary>
        /// Same steps as ReadFromEntity, applied after the entity has been filled from the named
        /// template.
        /// </summary>
        protected override AbstractCardEntity ReadFromTemplate(string templateName) {
            base.ReadFromTemplate(templateName);

            Entity.SetParametriAziendaTimeSheet(AlbeTorCommon.GetParametriAziendaTimesheet(AlbeTor));
            if (!DBHelper.IsNullDate(Entity.DataInizio) && !DBHelper.IsNullDate(Entity.DataFine)) {
                Entity.SetCalendarioGiorni(AlbeTorCommon.GetCalendarioGiorni(AlbeTor, Entity.ParametriAziendaTimesheetEDI.Calendario, Entity.DataInizio, Entity.DataFine));
            }
            NumerazioneDocumento num = AlbeTorCommon.GetNumerazioneDocumento(AlbeTor, Entity.TipoDocumento, Entity.DataDocumento, Entity.TipoFamiglia, TipoRegistro.TimeSheet, Entity.Classe);
            Entity.SetNumerazioneDocumento(num, true);
            Entity.SetPersonale(AlbeTorAnagrafica.GetPersonale(AlbeTor, Entity.Operaio, DateUtility.UltimoGiornoMese(Entity.Anno, (int)Entity.Mese)));

            return Entity;
        }

        /// <summary>
        /// Runs the period uniqueness check first. The hours and regime checks run only if the
        /// grading has rows, since both join time sheet rows to those rows; otherwise a single
        /// message names the worker.
        /// </summary>
        protected override void CheckUpdate(MessageList messageList) {
            base.CheckUpdate(messageList);

            CheckEsistenzaTimesheetPeriodo(messageList);
            if(Entity.InquadramentoEDI.RigheInquadramento.Count > 0)
            {
                CheckOreLavorate(messageList);
                CheckPresenzaRegimeOrarioInquadramento(messageList);
            } else {
                messageList.Add(new MessageItem("Non esiste un Inquadramento valido per il Personale {0}", -1, Entity.Operaio));
            }
            // When the timing type in the parameters is anything other than Libero, each row that
            // fails Entity.CheckTipoOrario adds one error with its date and commessa.
            if (Entity.ParametriAziendaTimesheetEDI.TipoOrarioTimesheet != TipologiaOrarioTimeSheet.Libero) {
                foreach (var timesheetValoreOrario in Entity.RigheTimeSheet.Where(p => !Entity.CheckTipoOrario(p))) {
                    messageList.Add(new MessageItem("Giorno {0}, Commessa {1}: Orario non Conforme alla Tipologia dei Parametri", -1, MessageType.Error, new[] { timesheetValoreOrario.Data.ToString("dd/MM/yyyy"), timesheetValoreOrario.Commessa }));
                }
            }
        }
        
        /// <summary>
        /// Groups rows by RegimeOrario so each distinct regime is checked once. Each regime missing
        /// from the grading adds one error, however many rows use it.
        /// </summary>
        private void CheckPresenzaRegimeOrarioInquadramento(MessageList messageList) {
            foreach (var rigaTime in Entity.RigheTimeSheet.GroupBy(a => new { a.RegimeOrario })
                                                    .Select(b => new RigaTimeSheet {
                                                        RegimeOrario = b.First().RegimeOrario,
                                                    }).ToList()) {
                if (Entity.InquadramentoEDI.RigheInquadramento.FirstOrDefault(a => a.RegimeOrario == rigaTime.RegimeOrario) == null) {

                    messageList.Add(new MessageItem("Il regime orario " + rigaTime.RegimeOrario + " non è presente nell'inquadramento", -1, rigaTime.RegimeOrario, MessageType.Error));
                }
            }
        }

        /// <summary>
        /// Compares, for each calendar day, the hours booked under non-overlappable grading regimes
        /// with the hours that the first non-overlappable grading row requires for that date.
        /// </summary>
        private void CheckOreLavorate(MessageList messageList) {
            var sb = new StringBuilder();
            var context = CurrentUserContext.Data(UserContext.Current);

            // Inner joins keep only rows whose regime is in the grading and whose date is in the
            // calendar, restricted to regimes with Sovrapponibile false. Rows outside the calendar
            // never count.
            var listaOreSoloSovrapponibili = from rigaOre in Entity.RigheTimeSheet.ToList().Cast<RigaTimeSheet>()
                                             join rigaInquadramento in Entity.InquadramentoEDI.RigheInquadramento.Cast<RigaInquadramentoEDI>()
                                             on rigaOre.RegimeOrario equals rigaInquadramento.RegimeOrario
                                             join rigaGiorno in Entity.CalendarioGiorniEDI.Giorni.Cast<CalendarioGiorniRiga>()
                                             on rigaOre.Data equals rigaGiorno.Data
                                             where !rigaInquadramento.Sovrapponibile
                                             select new { rigaOre, rigaGiorno };

            // Sums the filtered hours per date, giving one DateOre per day that has at least one
            // matching row.
            var controlloOre = from item in listaOreSoloSovrapponibili
                               group item by item.rigaGiorno.Data into oreRaggruppateSoloSovrapponibili
                               select new DateOre {
                                   Data = oreRaggruppateSoloSovrapponibili.Key,
                                   Ore = oreRaggruppateSoloSovrapponibili.Sum(p => p.rigaOre.Ore)
                               };

            foreach (var giorno in Entity.CalendarioGiorniEDI.Giorni) {

                double oreSovrapponibili = controlloOre.Where(a => a.Data == giorno.Data)
                                                    .FirstOrDefault()
                                                    .Ore;


                // Stays 0 when the grading has no non-overlappable row, so the shortfall check
                // below can never fire in that case.
                int oreDiLavoro = 0;

                if (Entity.InquadramentoEDI.RigheInquadramento.Where(a => !a.Sovrapponibile).FirstOrDefault() != null)
                {
                    oreDiLavoro = Entity.InquadramentoEDI.RigheInquadramento.Where(a => !a.Sovrapponibile).FirstOrDefault().GetOreDaLavorare(giorno.Data);
                }
  
                // Only working days with too few hours are reported. While the card is in
                // Compilazione, a day with 0 hours is skipped as not yet filled and a partly
                // filled day is an Error. In Completato, every short day is a Warning. Example:
                // 14400 booked against 28800 required reads "4:00 ore invece di 8:00".
                if (giorno.Lavorativo && oreSovrapponibili < oreDiLavoro) {
                    if ((Entity.Stato == StatoTimeSheet.Compilazione && oreSovrapponibili > 0) || Entity.Stato == StatoTimeSheet.Completato) {
                        sb.Clear();
                        // The required hours are cast to double before dividing so that, for
                        // example, 27000 gives 7.5 hours ("7:30") and not 7.
                        sb.AppendFormat("Giorno {0}: sono state lavorate {1} ore invece di {2}", giorno.Data.ToString(context),TimeSpan.FromHours(oreSovrapponibili/DIVISORE).ToString(@"h\:mm"),TimeSpan.FromHours(oreDiLavoro/(double)DIVISORE).ToString(@"h\:mm"));
                        messageList.Add(new MessageItem(sb.ToString(), -1, Entity.Stato == StatoTimeSheet.Compilazione ? MessageType.Error : MessageType.Warning));
                    }
                }
                // 86400 is 24 × 3600, so any day above 24 hours adds an error whatever the state.
                if (oreSovrapponibili > 86400)
                    messageList.Add(new MessageItem("Giorno {0}: Il Totale delle ore lavorate è maggiore di 24", -1, MessageType.Error, new[] { giorno.Data.ToString(context) }));
            }        
        }

        /// <summary>
        /// Looks for another time sheet with the same year, month and worker. The current
        /// IdTimesheet is excluded so a saved card does not match itself. Any hit adds one message.
        /// </summary>
        private void CheckEsistenzaTimesheetPeriodo(MessageList messageList) {
            DataDB dataDb = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();

            string sqlEsisteTimesheet = "select IdTimeSheet from TSHTimesheetTeste where Anno = @Anno and mese = @Mese and CodOperaio = @CodOperaio and IdTimesheet <> @IdTimeSheet";

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("Anno",DataType.Int, Entity.Anno));
            parameters.Add(new DataParameter("Mese", DataType.Int, (int)Entity.Mese));
            parameters.Add(new DataParameter("CodOperaio", DataType.String, Entity.Operaio));
            parameters.Add(new DataParameter("IdTimeSheet", DataType.Int, Entity.IdTimesheet));
            dataDb.ExecuteRead(dt,sqlEsisteTimesheet,parameters);
            if (dt.Rows.Count > 0) {
                messageList.Add(new MessageItem("Esiste già un TimeSheet per questo periodo",-1));
            }
        }

        /// <summary>
        /// Discards RigheTimeSheet and refills it from RigheTotaliTimeSheet. Only editable rows
        /// that have hours or are automatic are kept, so editable manual rows with 0 hours are not
        /// saved.
        /// </summary>
        protected override void PrepareUpdate() {
            base.PrepareUpdate();
            Entity.RigheTimeSheet.Clear();

            Entity.RigheTotaliTimeSheet.Where(p => (p.CanEdit && p.Ore > 0) || (p.CanEdit && p.RigaAutomatica)).ToList().ForEach(p => {
                RigaTimeSheet row = Entity.RigheTimeSheet.CreateRow();
                // Key and state fields are excluded from the copy so that each new row keeps its
                // own identity. It is then tied to this time sheet through IdTimesheet.
                EntityMapper.Copy(p, row, new List<string> { "IdTimeSheet", "IdRiga", "NrRiga", "State" });
                row.IdTimesheet = Entity.IdTimesheet;
                Entity.RigheTimeSheet.Add(row);
            });
        }

        /// <summary>
        /// Walks each day of the month from DataInizio. Nothing is generated unless a causale
        /// movement is loaded and it generates commessa movements, or cost centre movements with a
        /// non-empty causale.
        /// </summary>
        protected override List<CardEngineBase> GenerateLinkedEntity() {
            List<CardEngineBase> listLinked = base.GenerateLinkedEntity() ?? new List<CardEngineBase>();

            MovimentiAnaliticiComDataLayer dataLayer = CreateDataLayer<MovimentiAnaliticiComDataLayer>("MovimentiAnaliticiComDataLayer");
            for (int giornoMese = 1; giornoMese <= Entity.GetGiorniMese(); giornoMese++) {
                // Day 1 maps to DataInizio itself, day 2 to DataInizio plus one day, and so on up
                // to GetGiorniMese.
                DateTime dataCorrente = Entity.DataInizio.AddDays(giornoMese-1);
                List<RigaTimeSheet> righeOreGiornoCorrente = Entity.RigheTimeSheet.Where(p => p.Ore > 0 && p.Data.Equals(dataCorrente)).ToList();
                if (Entity.CausaleMovimentoAnaliticoEDI != null) {
                    if ((!String.IsNullOrEmpty(Entity.CausaleAnalitica) && Entity.CausaleMovimentoAnaliticoEDI.GeneraMovimentoCentroDiCosto)
                        || Entity.CausaleMovimentoAnaliticoEDI.GeneraMovimentoCommessa) {
                        if (Entity.CausaleMovimentoAnaliticoEDI.GeneraMovimentoCommessa) {
                            MovimentiCommesseScollegatiEngine movimentiCommesseEngine = CreateEngine<MovimentiCommesseScollegatiEngine>("MovCommesse");
                            movimentiCommesseEngine.LinkedEngineName = @"Movimento Analitico per Commessa da TimeSheet";

                            MovimentoCommessaScollegatoEntity movimentiCommesseEntity = null;
                            // A commessa movement already linked for this date (TimeSheet type) is
                            // reloaded through ExecuteReadRegenerate with its IdMovimento.
                            // Otherwise a new one is read, so each day has at most one.
                            if (Entity.MovimentiAnaliticiCollegati.Count(a => a.TipoDocumento == TipologiaDocumento.TimeSheet && a.Data.Equals(dataCorrente)) == 0) {
                                movimentiCommesseEntity = movimentiCommesseEngine.ExecuteRead<MovimentoCommessaScollegatoEntity>();
                            } else {
                                movimentiCommesseEntity = movimentiCommesseEngine.ExecuteReadRegenerate<MovimentoCommessaScollegatoEntity>(Entity.MovimentiAnaliticiCollegati.Find(a => a.TipoDocumento == TipologiaDocumento.TimeSheet && a.Data.Equals(dataCorrente)).IdMovimento);
                            }
                            // A day with no hours marks its movement Deleted, so a previously
                            // generated movement is removed when its hours are cleared. Otherwise
                            // the data layer fills it from that day's rows.
                            if (righeOreGiornoCorrente.FirstOrDefault(a => a.Data == dataCorrente) == null) {
                                movimentiCommesseEntity.EntityState = CardEntityState.Deleted;
                            } else {
                                dataLayer.Prepare_Analitica_Commessa_Da_TimeSheet(Entity.Operaio, Entity.CausaleAnalitica, Entity.IdTimesheet, dataCorrente, righeOreGiornoCorrente, movimentiCommesseEntity);
                            }
                            listLinked.Add(movimentiCommesseEngine);
                        }
                        
                        if (Entity.CausaleMovimentoAnaliticoEDI.GeneraMovimentoCentroDiCosto) {
                            MovimentiCentriDiCostoScollegatiDettEngine movimentiCdcEngine = CreateEngine<MovimentiCentriDiCostoScollegatiDettEngine>("MovCdcDettagli");
                            movimentiCdcEngine.LinkedEngineName = @"Movimento Analitico per Centro di Costo da TimeSheet";

                            MovimentiCentriDiCostoScollegatiEntity movimentiCdcEntity = null;
                            // Same matching as for commesse, but on the Timesheet_Cdc type, so the
                            // two movement kinds for one date never collide.
                            if (Entity.MovimentiAnaliticiCollegati.Count(a => a.TipoDocumento == TipologiaDocumento.Timesheet_Cdc && a.Data.Equals(dataCorrente)) == 0) {
                                movimentiCdcEntity = movimentiCdcEngine.ExecuteRead<MovimentiCentriDiCostoScollegatiEntity>();
                            } else {
                                movimentiCdcEntity = movimentiCdcEngine.ExecuteReadRegenerate<MovimentiCentriDiCostoScollegatiEntity>(Entity.MovimentiAnaliticiCollegati.Find(a => a.TipoDocumento == TipologiaDocumento.Timesheet_Cdc && a.Data.Equals(dataCorrente)).IdMovimento);
                            }
                            if (righeOreGiornoCorrente.FirstOrDefault(a => a.Data == dataCorrente) == null) {
                                movimentiCdcEntity.EntityState = CardEntityState.Deleted;
                            } else { 
                                // The causale's TipoRipartizione is passed so the data layer can
                                // split the day's hours across cost centres.
                                dataLayer.Prepare_Analitica_Cdc_Da_TimeSheet(Entity.Operaio, Entity.IdTimesheet, Entity.CausaleAnalitica, Entity.CausaleMovimentoAnaliticoEDI.TipoRipartizione, dataCorrente, righeOreGiornoCorrente, movimentiCdcEntity);
                            }
                            listLinked.Add(movimentiCdcEngine);
                        }
                    }
                }
            }
            return listLinked;
        }

        /// <summary>
        /// Extra work runs only for new cards. It reserves the next document number through the
        /// same DataDB that saves the card.
        /// </summary>
        protected override void Update(DataDB db) {
            base.Update(db);
            if (Entity.EntityState == CardEntityState.Added) {
                Update_Added(db);
            }
        }

        /// <summary>
        /// For a newly added card, the linked movements are reloaded after saving and placed in the
        /// data bag under "MovimentiAnaliticiCollegati".
        /// </summary>
        protected override void UpdateDataBag(DataBag dataBag) {
            base.UpdateDataBag(dataBag);
            if (Entity.EntityState == CardEntityState.Added) {
                GetMovimentiAnaliticiCollegati();
                dataBag.Add("MovimentiAnaliticiCollegati", Entity.MovimentiAnaliticiCollegati);
            }
        }

        /// <summary>
        /// Applies the default causale from the parameters and loads its movement definition only
        /// when that default is not empty; otherwise the current causale is left unchanged.
        /// </summary>
        private void SetCausaleAnalitica() {
            if (!string.IsNullOrEmpty(Entity.ParametriAziendaTimesheetEDI.CausaleComTimeSheetDefault)) {
                Entity.CausaleAnalitica = Entity.ParametriAziendaTimesheetEDI.CausaleComTimeSheetDefault;
                Entity.SetCausaleMovimentoAnalitico(AlbeTorAnalitica.GetCausaleMovimentoAnalitico(AlbeTor, Entity.CausaleAnalitica));
            }
        }

        /// <summary>
        /// Starts a timing log entry, then advances the numbering counter for type, family, date,
        /// register and class, using the document number already assigned.
        /// </summary>
        private void Update_Added(DataDB db) {
            Logger.StartTime(null, mItemName);
            NumerazioneDocumentoDataLayer dl = CreateDataLayer<NumerazioneDocumentoDataLayer>("NumerazioneDocumentoDataLayer");
            dl.SetProssimoNumero(db, Entity.TipoDocumento, Entity.TipoFamiglia, Entity.DataDocumento, TipoRegistro.TimeSheet, Entity.Classe, Entity.NumeroDocumento);
        }

        /// <summary>
        /// Replaces Entity.MovimentiAnaliticiCollegati with the movements currently stored for this
        /// time sheet ID, read on a fresh DataDB.
        /// </summary>
        private void GetMovimentiAnaliticiCollegati() {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sql = new StringBuilder();

            // The constant tagging each branch must equal TipologiaDocumento.TimeSheet for the
            // commessa rows and TipologiaDocumento.Timesheet_Cdc for the cost centre rows, because
            // GenerateLinkedEntity looks movements up by those members. Grouping reduces detail
            // rows to one entry per movement and date.
            sql.Append(@"select TipoDocumento = @TipoMovCommessa, IdMovimento = IdMovCommessa, DataComp 
                        from ANAMovCommessaTeste 
                        where TipoDocumento = 73 and IdDoc = @IdDocumento
                        group by IdMovCommessa,DataComp 
                        UNION ALL
                        select TipoDocumento = @TipoMovCdc, IdMovimento = IdMovCdc, DataComp 
                        from ANAMovCdcTesta 
                        where TipoDocumento = 73 and IdDoc = @IdDocumento
                        group by IdMovCdc,DataComp ");

            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("IdDocumento", DataType.Int, Entity.IdTimesheet));
            parameters.Add(new DataParameter("TipoMovCommessa", DataType.Int, (int)TipologiaDocumento.TimeSheet));
            parameters.Add(new DataParameter("TipoMovCdc", DataType.Int, (int)TipologiaDocumento.Timesheet_Cdc));
            Entity.MovimentiAnaliticiCollegati = db.ExecuteRead<List<MovimentiCollegatiTimesheet>>(sql.ToString(), parameters);
        }

        /// <summary>
        /// Both lists are rebuilt in a new order. A false value sorts before true, so non-editable
        /// rows come first, then rows are sorted by date. In the summary, non-editable rows come
        /// first, automatic rows lead among equals, then rows are sorted by commessa.
        /// </summary>
        private void OrdinaRighe() {
            Entity.RigheTotaliTimeSheet = new ObservableList<RigaTimeSheet>(Entity.RigheTotaliTimeSheet.OrderBy(p => p.CanEdit).ThenBy(z => z.Data).ToList());
            Entity.RigheRiepilogoOre = new ObservableList<RigaRiepilogoOre>(Entity.RigheRiepilogoOre.OrderBy(p => p.CanEdit).ThenByDescending(y => y.RigaAutomatica).ThenBy(z => z.Commessa).ToList());
        }

    }
}
