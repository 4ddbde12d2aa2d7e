/*
 * Prepares and configures the trial-balance report over the chart of accounts. Read fills the
 * entity with defaults from the current accounting year and the chart of accounts, and
 * ReadFromTemplate reloads the chart and re-ticks the accounts a saved template selected.
 * CheckEntity validates the date range, and the header, formula and record-selection methods turn
 * the entity's options into report text and parameters. GetLocations creates the shared
 * SchedaContabileDataLayer, adds its filter parameters to the caller's collection, and registers
 * the stored procedure that fills the report table. GetSubReportInfos and UploadConservation adapt
 * the output for the detail layouts and for the two conservation item names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF.Engines;
using Pellarex.Servizi;

namespace Pellarex.Contabilita
{
    public class BilancioVerificaEngine : InvioMailBaseReportEngine
    {
        /// <summary>
        /// Created in GetLocations and initialised with this entity's filters before its parameters
        /// are read.
        /// </summary>
        private SchedaContabileDataLayer mEngineComune;
        private TempTable[] mTabelle;

        /// <summary>
        /// Protected, so only derived engines can build it, each passing its own item name to the
        /// base engine.
        /// </summary>
        protected BilancioVerificaEngine(string itemName)
            : base(itemName)
        {
        }

        /// <summary>
        /// Typed view of mEntity; the 'as' cast yields null when mEntity holds another entity type.
        /// </summary>
        protected BilancioVerificaCommonEntity Entity { get { return this.mEntity as BilancioVerificaCommonEntity; } }

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            // The base read runs first so that the defaults set below overwrite whatever it put in
            // these fields.
            this.mEntity = base.Read(param);

            this.Entity.TipoPrimeNote = TipoPrimaNota.Definitiva;
            this.Entity.TipoConti = TipoBilancioConto.Generale;
            this.Entity.DataOraUtente = true;
            this.Entity.Ordinamento = TipoOrdinamento.DataCompetenza;
            this.Entity.LivelloDettaglio = (short)3;

            // The account mask decides how many chart levels the report can show.
            this.Entity.MaskConto = CurrentUserContext.MaskConto(UserContext.Current);
            // The default range covers the whole accounting year that contains the user's
            // application date.
            Esercizio lEsercizio = AlbeTorCommon.GetEsercizio(AlbeTor, UserContext.Current.DataApplicazione);
            this.Entity.DataDal = lEsercizio.DataInizio;
            this.Entity.DataAl = lEsercizio.DataFine;
            this.Entity.DataInizioEsercizio = lEsercizio.DataInizio;
            var Yor = CurrentUserContext.MaskConto(UserContext.Current);

            // Levels equal the number of dots plus one: a mask such as "XX.XX.XXX" has two dots,
            // so it has 3 levels.
            short ListCountsplit = (short)(Yor.Length - Yor.Replace(".", "").Length + 1);
            // Capped at 5, so a mask with seven segments still yields 5 levels.
            this.Entity.NumeroLivelliPianoConti = (short)((ListCountsplit <= 5) ? ListCountsplit : 5); // Questo count values assegna quanti liveli sono presenti nella maschera conto											
            // One above the chart depth: 5 levels give a MaxLivello of 6.
            this.Entity.MaxLivello = (short)(this.Entity.NumeroLivelliPianoConti + 1);
            this.Entity.DescrizioneLivelli = new TextItem("Livello Gruppi da 2 a " + this.Entity.NumeroLivelliPianoConti.ToString(), -1);

            // Padre is the code up to its last dot and Livello is the dot count plus one:
            // "01.02.003" reversed has its first dot at position 4, so LEFT keeps 9 - 4 = 5
            // characters, "01.02", at level 3. A code with no dot gets itself as Padre, because
            // CHARINDEX returns 0.
            List<RigaPianoConti> chui = DataDBFactory.DBCreate().ExecuteRead<List<RigaPianoConti>>(string.Format(
                @"SELECT CodConto, 
                         Descrizione = CodConto + ' - ' + Descrizione, 
                         Padre = LEFT(CodConto, LEN(CodConto) - CHARINDEX('.', REVERSE(CodConto))),
                         Livello = LEN(codconto) - LEN(replace(Codconto, '.', '')) + 1
                FROM STDPianoDeiConti"));

            this.Entity.RigheConti = new ObservableList<RigaPianoConti>(chui);

            // A fresh read starts with no accounts ticked; ReadFromTemplate is what restores a
            // saved selection.
            this.Entity.ContiSelezionati = new List<string>();

            return this.Entity;
        }
        protected override AbstractReportEntity ReadFromTemplate(string templateName)
        {
            // The base method loads the saved entity, and Entity reads it; the chart is then
            // queried again so it reflects the current accounts.
            base.ReadFromTemplate(templateName);

            List<RigaPianoConti> chui = DataDBFactory.DBCreate().ExecuteRead<List<RigaPianoConti>>(string.Format(
                @"SELECT CodConto, 
                         Descrizione = CodConto + ' - ' + Descrizione, 
                         Padre = LEFT(CodConto, LEN(CodConto) - CHARINDEX('.', REVERSE(CodConto))),
                         Livello = LEN(codconto) - LEN(replace(Codconto, '.', '')) + 1
                FROM STDPianoDeiConti"));

            // Each saved code ticks the matching row by its Conto value; codes no longer in the
            // chart are skipped without a message.
            if (this.Entity.ContiSelezionati != null)
            {
                foreach (string item in this.Entity.ContiSelezionati)
                {
                    RigaPianoConti riga = chui.Where(a => a.Conto == item).FirstOrDefault();
                    if (riga != null)
                    {
                        riga.IsChecked = true;
                    }
                }
            }
            this.Entity.RigheConti = new ObservableList<RigaPianoConti>(chui);
            return this.Entity;
        }

        protected override void CheckEntity(AbstractReportEntity entity, MessageList messageList)
        {
            base.CheckEntity(entity, messageList);

            // Both exercise checks need two set dates in order; otherwise the single ordering
            // warning below is raised instead.
            if (!DBHelper.IsNullDate(this.Entity.DataDal) && !DBHelper.IsNullDate(this.Entity.DataAl) && this.Entity.DataDal <= this.Entity.DataAl)
            {
                Esercizio lDataDalInfo = AlbeTorCommon.GetEsercizio(AlbeTor, this.Entity.DataDal);
                Esercizio lDataAlInfo = AlbeTorCommon.GetEsercizio(AlbeTor, this.Entity.DataAl);

                if (!lDataDalInfo.IsValid)
                {
                    messageList.Add(new MessageItem("La data di inizio selezione non appartiene ad un Esercizio definito.", -1, "DataDal", MessageType.Warning));
                }

                if (!lDataAlInfo.IsValid)
                {
                    messageList.Add(new MessageItem("La data di fine selezione non appartiene ad un Esercizio definito.", -1, "DataAl", MessageType.Warning));
                }

                // Both dates must fall in the same accounting year, compared by CodiceEsercizio;
                // this runs only when both years were found.
                if (lDataDalInfo.IsValid && lDataAlInfo.IsValid && lDataDalInfo.CodiceEsercizio != lDataAlInfo.CodiceEsercizio)
                {
                    messageList.Add(new MessageItem("Impostare date non a cavallo di due esercizi", -1, MessageType.Warning));
                }
            }
            else
            {
                messageList.Add(new MessageItem("Impostare una data di inizio selezione precedente alla data di fine selezione", -1, "DataDal", MessageType.Warning));
            }
        }

        /// <summary>
        /// Builds a new list rather than extending the base one, so only the texts added here
        /// appear in the header.
        /// </summary>
        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> lTexts = new List<TextItem>();
            FormatInfo lFormats = CurrentUserContext.Data(UserContext.Current);

            if (this.Entity.Infrannuale)
            {
                lTexts.Add(new TextItem("INFRANNUALE", -1));
            }

            // The header states the filter when zero-balance accounts are left out.
            if (!this.Entity.ContiConSaldoZero)
            {
                lTexts.Add(new TextItem("Solo Conti con saldo diverso da zero", -1));
            }

            // With both bounds one range line is written; otherwise each bound that is set gets
            // its own line.
            if (!string.IsNullOrWhiteSpace(this.Entity.ContoDal) && !string.IsNullOrWhiteSpace(this.Entity.ContoAl))
            {
                lTexts.Add(new TextItem("Dal Conto {0} al Conto {1}", -1, this.Entity.ContoDal, this.Entity.ContoAl));
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(this.Entity.ContoDal))
                {
                    lTexts.Add(new TextItem("Dal Conto {0}", -1, this.Entity.ContoDal));
                }

                if (!string.IsNullOrWhiteSpace(this.Entity.ContoAl))
                {
                    lTexts.Add(new TextItem("Fino al Conto {0}", -1, this.Entity.ContoAl));
                }
            }

            if (this.Entity.TipoConti == TipoBilancioConto.Economico)
            {
                lTexts.Add(new TextItem("Solo Conti Economici", -1));
            }

            if (this.Entity.TipoConti == TipoBilancioConto.Patrimoniale)
            {
                lTexts.Add(new TextItem("Solo Conti Patrimoniali", -1));
            }

            if (this.Entity.DettaglioClientiFornitori)
            {
                lTexts.Add(new TextItem("Dettagli Cli/For", -1));
            }

            // The comparison period is shown only when the comparison is on and both of its dates
            // are set.
            if (this.Entity.Comparato && !DBHelper.IsNullDate(this.Entity.DataCompetenzaPEDal) && !DBHelper.IsNullDate(this.Entity.DataCompetenzaPEAl))
            {
                lTexts.Add(new TextItem("Comparata Dal: {0} Al: {1}", -1, this.Entity.DataCompetenzaPEDal.ToString(lFormats), this.Entity.DataCompetenzaPEAl.ToString(lFormats)));
            }

            if (!DBHelper.IsNullDate(this.Entity.DataDal) && !DBHelper.IsNullDate(this.Entity.DataAl))
            {
                // The label shows whether the range applies to competence dates or to registration
                // dates.
                if (Entity.Ordinamento == TipoOrdinamento.DataCompetenza)
                {
                    lTexts.Add(new TextItem("Competenza Dal: {0} Al: {1}", -1, this.Entity.DataDal.ToString(lFormats), this.Entity.DataAl.ToString(lFormats)));
                }
                else
                {
                    lTexts.Add(new TextItem("Registrati Dal: {0} Al: {1}", -1, this.Entity.DataDal.ToString(lFormats), this.Entity.DataAl.ToString(lFormats)));
                }
            }

            if (this.Entity.TipoPrimeNote == TipoPrimaNota.Definitiva)
            {
                lTexts.Add(new TextItem("Prime Note Definitive", -1));
            }

            if (this.Entity.TipoPrimeNote == TipoPrimaNota.Provvisoria)
            {
                lTexts.Add(new TextItem("Prime Note Provvisorie", -1));
            }

            if (this.Entity.EscludiChiusure)
            {
                lTexts.Add(new TextItem("Chiusure Escluse", -1));
            }

            return lTexts;
        }

        protected override DataParameters GetFormulas()
        {
            DataParameters lParameters = base.GetFormulas();
            // SoloMovimentati is true when zero-balance accounts are excluded or an account range
            // is given. It is false only when zero balances are wanted and both bounds are null
            // or string.Empty. A null bound counts as unset.
            if (!this.Entity.ContiConSaldoZero)
            {
                lParameters.Add(new DataParameter("SoloMovimentati", DataType.Boolean, true));
            }
            else
            {
                if (!string.IsNullOrEmpty(this.Entity.ContoDal) || !string.IsNullOrEmpty(this.Entity.ContoAl))
                {
                    lParameters.Add(new DataParameter("SoloMovimentati", DataType.Boolean, true));
                }
                else
                {
                    lParameters.Add(new DataParameter("SoloMovimentati", DataType.Boolean, false));
                }
            }

            // For Generale both flags are false; a TipoConti value outside these three cases adds
            // neither parameter.
            switch (this.Entity.TipoConti)
            {
                case TipoBilancioConto.Patrimoniale:
                    lParameters.Add(new DataParameter("SoloEconomici", DataType.Boolean, false));
                    lParameters.Add(new DataParameter("SoloPatrimoniali", DataType.Boolean, true));
                    break;
                case TipoBilancioConto.Economico:
                    lParameters.Add(new DataParameter("SoloEconomici", DataType.Boolean, true));
                    lParameters.Add(new DataParameter("SoloPatrimoniali", DataType.Boolean, false));
                    break;
                case TipoBilancioConto.Generale:
                    lParameters.Add(new DataParameter("SoloEconomici", DataType.Boolean, false));
                    lParameters.Add(new DataParameter("SoloPatrimoniali", DataType.Boolean, false));
                    break;
            }

            return lParameters;
        }

        protected override DataParameters GetRecordSelections()
        {
            DataParameters lparameters = base.GetRecordSelections();
            // The account-type filter is applied for every non-trial layout, and for the trial
            // balance only when SoloSaldiConti is set; Generale adds no filter.
            if (this.Entity.TipoBilancio != TipoBilancio.Verifica || (this.Entity.TipoBilancio == TipoBilancio.Verifica && this.Entity.SoloSaldiConti))
            {
                switch (this.Entity.TipoConti)
                {
                    case TipoBilancioConto.Patrimoniale:
                        // Filters the section table on its computed account nature.
                        lparameters.Add(new DataParameter("TipoContoCalcolato", "TipoContoCalcolato", "_RPTTMPSezioniBil", DataType.Decimal, Operator.Equal, NaturaConto.Patrimoniale));
                        break;
                    case TipoBilancioConto.Economico:
                        lparameters.Add(new DataParameter("TipoContoCalcolato", "TipoContoCalcolato", "_RPTTMPSezioniBil", DataType.Decimal, Operator.Equal, NaturaConto.Economico));
                        break;
                }
            }
            return lparameters;
        }

        protected override List<Location> GetLocations(DataParameters parameters)
        {
            List<Location> lLocations = base.GetLocations(parameters);
            // The data layer is kept in a field; its filters take the entity and the
            // IncludiAperture decision.
            this.mEngineComune = base.CreateDataLayer<SchedaContabileDataLayer>("SchedaContabileDataLayer");
            this.mEngineComune.InizializzaFiltri(this.Entity, IncludiAperture(this.Entity.TipiMovimenti));
            // These parameters are added to the caller's collection, which the stored-procedure
            // lambdas below capture, so the procedure runs later with them included.
            foreach (DataParameter parametro in this.mEngineComune.GetParametri(true, this.Entity.Comparato))
            {
                parameters.Add(parametro);
            }

            // The comparison option chooses the procedure; both fill the same report table.
            if (this.Entity.Comparato)
            {
                lLocations.Add(new Location()
                {
                     ReportTable = "_RPTTMPBilVerifica",
                     FillReportTable = () => DataDBFactory.DBCreate().ExecuteStoredProc("COGBilancioVerificacomparato", parameters)
                });
            }
            else
            {
                lLocations.Add(new Location()
                {
                     ReportTable = "_RPTTMPBilVerifica",
                     FillReportTable = () => DataDBFactory.DBCreate().ExecuteStoredProc("COGBilancioVerifica", parameters)
                });
            }
            // The section table is added as a location with no fill action, for the same layouts
            // whose record selection filters on it.
            if ((this.Entity.TipoBilancio == TipoBilancio.Verifica && this.Entity.SoloSaldiConti) || this.Entity.TipoBilancio == TipoBilancio.DettaglioPatrimoniale || this.Entity.TipoBilancio == TipoBilancio.DettaglioEconomico)
            {
                lLocations.Add(new Location()
                {
                     ReportTable = "_RPTTMPSezioniBil",
                });
            }

            return lLocations;
        }

        protected override List<SubReportInfo> GetSubReportInfos()
        {
            // Both detail layouts use two subreports that share one list of locations: the section
            // table and the trial-balance table.
            if (this.Entity.TipoBilancio == TipoBilancio.DettaglioPatrimoniale || this.Entity.TipoBilancio == TipoBilancio.DettaglioEconomico)
            {
                List<Location> lLocations = new List<Location>();
                lLocations.Add(new Location { ReportTable = "_RPTTMPSezioniBil" });
                lLocations.Add(new Location { ReportTable = "_RPTTMPBilVerifica" });

                return new List<SubReportInfo>()
                {
                    new SubReportInfo() { Name = "SubBilancioVerifica.rpt", Locations = lLocations },
                    new SubReportInfo() { Name = "SubBilancioVerifica.rpt - 01", Locations = lLocations },
                };
            }

            return base.GetSubReportInfos();
        }

        protected override ResultEntity UploadConservation(string itemName, byte[] file, AbstractReportEntity entity)
        {
            var report = base.UploadConservation(itemName, file, entity);

            // For these two item names the base result is replaced by the result of sending the
            // report through the conservation data layer, labelled with the date range.
            if (itemName == "RptBilancioVerifica" || itemName == "RptBilancioContrapposto")
            {
                BilancioVerificaCommonEntity lEntity = (BilancioVerificaCommonEntity)entity;

                var diciture = new object[] { lEntity.DataDal, lEntity.DataAl };

                ConservazioneSostitutivaDataLayer lLayerConservazione = CreateDataLayer<ConservazioneSostitutivaDataLayer>("ConservazioneSostitutivaDataLayer");
                report = lLayerConservazione.InviaReportContabileADMS(itemName, file, diciture);
            }

            return report;
        }

        /// <summary>
        /// The flag only ever switches from false to true; any of the three checks below is enough
        /// to include opening entries.
        /// </summary>
        private bool IncludiAperture(short tipoMovimenti)
        {
            bool includiAperture = false;
            DateTime lInizioEsercizio = AlbeTorCommon.GetEsercizio(AlbeTor, UserContext.Current.DataApplicazione).DataInizio;

            if ((tipoMovimenti == 3) && ((tipoMovimenti != 0)))
            {
                includiAperture = true;
            }

            if (Entity.Ordinamento == TipoOrdinamento.DataCompetenza)
            {
                // With competence ordering, openings are included unless the range contains the
                // start of the current year: a range that begins on that first day and ends later
                // leaves the flag unchanged.
                if ((Entity.DataDal > lInizioEsercizio) || (Entity.DataAl < lInizioEsercizio))
                {
                    includiAperture = true;
                }
            }

            if (EsercizioTemporaneo())
            {
                includiAperture = true;
            }

            return includiAperture;
        }

        /// <summary>
        /// Metodo che verifica se la data selezionata sia valida per le aperture
        /// </summary>
        /// <returns>
        /// True Se l'azienda contempla l'esercizio temporaneo e nell'esercizio successivo non è
        /// ancora stata chiusa
        /// Flase negli altri casi
        /// </returns>
        private bool EsercizioTemporaneo()
        {
            bool EserTemporaneo = false;
            // Uses the year containing DataDal, whereas IncludiAperture reads the year start from
            // the application date.
            Esercizio InfoEsercizio = AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataDal);

            //Se Abbiamo un esercizio temporaneo testiamo se per l'esercizio precedente è presente il chiusura temp
            if (InfoEsercizio.EsercizioPrecedenteDefinito)
            {
                // When no previous year is defined, the result stays false.
                if (InfoEsercizio.EsercizioTemporaneo && !InfoEsercizio.EsercizioPrecedente.ContabilitaChiusa)
                {
                    EserTemporaneo = true;
                }
                else
                {
                    EserTemporaneo = false;
                }
            }
            return EserTemporaneo;
        }
    }
}
