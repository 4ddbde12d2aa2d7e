/*
 * Builds the parameters for a report that summarises the VAT registers for a quarter, a month or
 * an analytical advance, and records the print afterwards. Read fills the report entity with the
 * year from the application date, the default processing settings, the VAT settlement status, the
 * company accounting parameters and the plafond availability. GetHeaderSelection, GetFormulas,
 * GetRecordSelections and GetSubReportInfos then turn that entity into header text, formulas and
 * record filters for the main report and its subreports. EndPrintAction marks the period in
 * COGBollati when the processing type is Trimestrale_liquidato, and UploadConservation forwards
 * the produced file keyed by year and period.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Servizi;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Engine per la gestione del riepilogo dei registri iva con stampa per trimestre o periodo
    /// </summary>
    public class RiepilogoRegistriIvaEngine : InvioMailBaseReportEngine
    {
        /// <inheritdoc />
        protected RiepilogoRegistriIvaEngine(string itemName) : base(itemName)
        {
        }

        protected RiepilogoRegistriIvaEntity Entity
        {
            // Uses an "as" cast, so this is null when mEntity holds an entity of another type;
            // every method below relies on Read having stored a RiepilogoRegistriIvaEntity first.
            get { return mEntity as RiepilogoRegistriIvaEntity; }
        }

        /// <inheritdoc />
        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            // The base read must come first because every following line writes into the entity it
            // returns.
            mEntity = base.Read(param);
            // The year always comes from the application date, not from the parameters, and the
            // settlement lookup below uses it.
            Entity.Anno = (short)UserContext.Current.DataApplicazione.Year;

            // Inizializzo i parametri necessari
            Entity.IntestaBollato = false;
            // Read always starts in the trial processing type, so the bollato records in
            // EndPrintAction and Definitiva = true in GetFormulas only follow if TipoElaborazione
            // is later switched to Trimestrale_liquidato.
            Entity.TipoElaborazione = TipoElaborazione.Trimestrale_in_prova;
            Entity.NumeroPaginaIniziale = 0;

            // Loads the per-year quarterly flags before the current period is set and decoded on
            // the next lines.
            RiempiIvaTrimestrale();

            // Setto il periodo corrente, trimestre o mese in base alla config
            Entity.SetPeriodoCorrente();
            Entity.PeriodoTabellato = UtilityGestionale.DecodificaPeriodo(Entity.Trimestrale, Entity.Periodo);

            // Verifico se esiste la liquidazione per il periodo interessato
            LiquidazioneIva liquidazione = AlbeTorContabilita.GetLiquidazioneIva(AlbeTor, Entity.Anno, Entity.Periodo, false);
            // When no valid settlement exists for the period, LiquidazioneDefinitiva is not
            // touched and keeps whatever value the entity already had.
            if (liquidazione.IsValid)
            {
                Entity.LiquidazioneDefinitiva = liquidazione.PeriodoDefinitivo;
                Entity.EsisteLiquidazione = true;
            }
            else
            {
                Entity.EsisteLiquidazione = false;
            }

            // Leggo i parametri azienda per contabilita
            ParametriAziendaContabili paramAziendaContabili = AlbeTorCommon.GetParametriAziendaContabili(AlbeTor);
            // GestioneAttivitaSeparate is read only after the company parameters have been applied
            // to the entity.
            Entity.SettaParametriAzienda(paramAziendaContabili);

            if (Entity.GestioneAttivitaSeparate)
            {
                // With separate activities the plafond flag is worked out per activity inside
                // CheckStampaTutteLeAttivita instead of from the global VAT parameters.
                Entity.StampaTutteAttivita = CheckStampaTutteLeAttivita();
            }
            else
            {
                // Verifico se esiste il plafond disponibile
                ParametriIva paramIva = AlbeTorCommon.GetParametriIva(AlbeTor, Entity.Anno);
                // Any nonzero available plafond, positive or negative, counts as available.
                Entity.EsistePlafondDisponibile = paramIva.PlafondDisponibile != 0;
            }

            // Always set to true, whatever the parameters read above.
            Entity.RiepilogoIvaInSospensione = true;
            return Entity;            
        }

        /// <summary>
        /// Returns the IsValid of the last activity that has VAT parameters for the year and, as a
        /// side effect, sets EsistePlafondDisponibile. With no activities, or only activities whose
        /// parameters are null, it returns false. Example: with three activities valid, invalid,
        /// valid, the loop stops at the second, returns false and leaves the plafond flag false.
        /// </summary>
        private bool CheckStampaTutteLeAttivita()
        {
            bool valore = false;

            // Reset so that the flag reflects only the activities examined in this call.
            Entity.EsistePlafondDisponibile = false;

            AnagraficaAttivita[] anagraficaAttivitaArray = AlbeTorCommon.GetAnagraficaAttivitaArray(AlbeTor).ToArray();
            foreach (AnagraficaAttivita anagrafica in anagraficaAttivitaArray)
            {
                ParametriIvaAttivita paramIvaAttivita = AlbeTorCommon.GetParametriIvaAttivita(AlbeTor, Entity.Anno, anagrafica.CodAttivita);

                // Activities without VAT parameters for the year are skipped and leave both the
                // result and the plafond flag unchanged.
                if (paramIvaAttivita != null)
                {
                    valore = paramIvaAttivita.IsValid;
                    if (valore == false)
                    {
                        Entity.EsistePlafondDisponibile = false;
                        break;
                    }

                    // Once one valid activity has a nonzero plafond the flag stays true for the
                    // rest of the loop, unless a later invalid activity resets it.
                    if (Entity.EsistePlafondDisponibile == false)
                    {
                        Entity.EsistePlafondDisponibile = paramIvaAttivita.PlafondDisponibile != 0;
                    }
                }
            }

            return valore;
        }

        /// <summary>
        /// Copies the quarterly VAT flag of each year in the simplified VAT parameters into the
        /// entity's dictionary keyed by year.
        /// </summary>
        private void RiempiIvaTrimestrale()
        {
            ParametriIvaSemplificato[] parametriIvaSemplificatoArray = AlbeTorCommon.GetParametriIvaSemplificatoArray(AlbeTor).ToArray();
            foreach (ParametriIvaSemplificato param in parametriIvaSemplificatoArray)
            {
                // Only the first entry met for a year is kept; later duplicates for the same year
                // are ignored rather than overwriting it or making Add throw.
                if (Entity.ParametriIvaTrimestrali.ContainsKey(param.Anno) == false)
                {
                    Entity.ParametriIvaTrimestrali.Add(param.Anno, param.IvaTrimestrale);
                }
            }            
        }

        /// <inheritdoc />
        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> adi = base.GetHeaderSelection();

            // Da stampare il mese o il trimestre
            string stampaMenSaveOTrim = string.Empty;

            // The analytical advance takes precedence: when it is set, the quarterly flag is not
            // looked at for the header label.
            if (Entity.DatiAccontoAnalitico)
            {
                stampaMenSaveOTrim = "Acconto Analitico";
            }
            else if (Entity.Trimestrale)
            {
                stampaMenSaveOTrim = DateUtility.NomeTrimestre(Entity.Periodo);
            }
            else
            {
                stampaMenSaveOTrim = DateUtility.NomeMeseLong(Entity.Periodo);
            }

            // Appends one header line made of the upper-cased period label followed by the year,
            // for example the month name in capitals and then the year.
            adi.Add(new TextItem("{0} {1}", -1, stampaMenSaveOTrim.ToUpper(), Entity.Anno.ToString()));
            return adi;
        }

        /// <inheritdoc />
        protected override DataParameters GetFormulas()
        {
            // Stays empty unless the processing type is Trimestrale_liquidato, so the report then
            // receives an empty txtPeriodo.
            string txtPeriodo = string.Empty;
            int mesePeriodoFiltri = 0;
            string stampaMenSaveOTrim = string.Empty;

            DataParameters param = base.GetFormulas();

            if (Entity.Trimestrale)
            {
                // For a quarter, Periodo is treated as the last month of the quarter: with Periodo
                // 6 the range starts on the first day of month 4 and ends on the last day of month
                // 6. The same offset is used in GetSubReportInfos.
                mesePeriodoFiltri = Entity.Periodo - 2;
            }
            else
            {
                mesePeriodoFiltri = Entity.Periodo;
            }

            param.Add(new DataParameter("PeriodoDa", DataType.Date, DateUtility.PrimoGiornoMese(mesePeriodoFiltri, Entity.Anno)));

            if (Entity.DatiAccontoAnalitico)
            {
                // The analytical advance stops on the 20th of the period month instead of its last
                // day, for example on day 20 of month 12 when Periodo is 12.
                param.Add(new DataParameter("PeriodoA", DataType.Date, new DateTime(Entity.Anno, Entity.Periodo, 20)));
            }
            else
            {
                param.Add(new DataParameter("PeriodoA", DataType.Date, DateUtility.UltimoGiornoMese(Entity.Periodo, Entity.Anno)));
            }

            if (Entity.TipoElaborazione == TipoElaborazione.Trimestrale_liquidato)
            {
                if (Entity.Trimestrale)
                {
                    stampaMenSaveOTrim = DateUtility.NomeTrimestre(Entity.Periodo);
                }
                else
                {
                    stampaMenSaveOTrim = DateUtility.NomeMeseLong(Entity.Periodo);
                }

                txtPeriodo = stampaMenSaveOTrim + " " + Entity.Anno.ToString();
                // Definitiva is true only for the settled processing type; every other type prints
                // as a trial.
                param.Add(new DataParameter("Definitiva", DataType.Boolean, true));
            }
            else
            {
                param.Add(new DataParameter("Definitiva", DataType.Boolean, false));
            }

            param.Add(new DataParameter("txtPeriodo", DataType.String, txtPeriodo));

            // The Anno, StampaCodFisc, StampaPIva and Descrizione formulas are added only when the
            // print is headed for the stamped register; otherwise the report receives none of
            // them.
            if (Entity.IntestaBollato)
            {
                // The year is sent as text followed by a slash and a double quote.
                param.Add(new DataParameter("Anno", DataType.String, Entity.Anno.ToString() + "/\""));

                if (string.IsNullOrWhiteSpace(Entity.CodiceFiscale) == false)
                {
                    // A tax code or VAT number made only of white space counts as missing, so its
                    // print flag is false.
                    param.Add(new DataParameter("StampaCodFisc", DataType.Boolean, true));
                }
                else
                {
                    param.Add(new DataParameter("StampaCodFisc", DataType.Boolean, false));
                }

                if (string.IsNullOrWhiteSpace(Entity.PartitaIva) == false)
                {
                    param.Add(new DataParameter("StampaPIva", DataType.Boolean, true));
                }
                else
                {
                    param.Add(new DataParameter("StampaPIva", DataType.Boolean, false));
                }

                // The description follows the target register: the sales register when printing
                // into it, the VAT register summary otherwise.
                if (Entity.StampaInRegistroIva)
                {
                    param.Add(new DataParameter("Descrizione", DataType.String, "Registro Vendite"));
                }
                else
                {
                    param.Add(new DataParameter("Descrizione", DataType.String, "Riepilogo Registri IVA"));
                }
            }

            // The activity filter is applied only with separate activities and a selected code; an
            // empty code leaves every activity in the report.
            if (Entity.GestioneAttivitaSeparate && string.IsNullOrEmpty(Entity.CodAttivita) == false)
            {
                param.Add(new DataParameter("CodAttivita", DataType.String, Entity.CodAttivita));
            }

            // Adds the margin-scheme flags last; they may be missing entirely, see
            // MostraRiepiloghiIvaMargine.
            MostraRiepiloghiIvaMargine(param);

            return param;
        }

        /// <inheritdoc />
        protected override DataParameters GetRecordSelections()
        {
            DataParameters param = base.GetRecordSelections();

            // Same condition as the CodAttivita formula in GetFormulas, here applied as a record
            // filter on COGNumerazioniIva.
            if (Entity.GestioneAttivitaSeparate && string.IsNullOrEmpty(Entity.CodAttivita) == false)
            {
                param.Add(new DataParameter("CodAttivita", "CodAttivita", "COGNumerazioniIva", DataType.String, Operator.Equal, Entity.CodAttivita));
            }
            
            return param;
        }

        /// <inheritdoc />
        protected override List<SubReportInfo> GetSubReportInfos()
        {
            // Each DataParameters object below can be shared by several subreports, so a value
            // added to one affects every subreport that uses it; parSubTrimLiq, for instance,
            // feeds six of them.
            DataParameters parSubTrimLiq = new DataParameters();
            DataParameters parSubPlafond = new DataParameters();
            DataParameters parSubTotaliIva = new DataParameters();
            DataParameters parSubTotaliIvaAnalit = new DataParameters();
            DataParameters parSubPlafondAnalit = new DataParameters();
            DataParameters parSubRiepIvaMarginGestAnalitica = new DataParameters();
            DataParameters parSubAttivita = new DataParameters();
            DataParameters parRecordSelPlafondA = new DataParameters();
            short periodo = 0;

            if (Entity.Trimestrale)
            {
                // Same quarter start as in GetFormulas: Periodo 9 gives period 7 as the first
                // month.
                periodo = (short)(Entity.Periodo - 2);
            }
            else
            {
                periodo = Entity.Periodo;
            }

            // Filled by GestisciSubReportPlafond with the two ends of the Between filter on
            // DataPlafond.
            List<DateTime> date = new List<DateTime>();

            // Formule per il sottoreport della liquidazione effettuata del trimestre
            parSubTrimLiq.Add(new DataParameter("AccontoAnalitico", DataType.Boolean, Entity.DatiAccontoAnalitico));
            parSubTotaliIva.Add(new DataParameter("AccontoAnalitico", DataType.Boolean, Entity.DatiAccontoAnalitico));
            parSubPlafondAnalit.Add(new DataParameter("AccontoAnalitico", DataType.Boolean, Entity.DatiAccontoAnalitico));
            parSubTotaliIvaAnalit.Add(new DataParameter("AccontoAnalitico", DataType.Boolean, Entity.DatiAccontoAnalitico));
            parSubRiepIvaMarginGestAnalitica.Add(new DataParameter("AccontoAnalitico", DataType.Boolean, Entity.DatiAccontoAnalitico));
            parSubTrimLiq.Add(new DataParameter("PeriodoDa", DataType.Date, DateUtility.PrimoGiornoMese(periodo, Entity.Anno)));
            parSubTotaliIva.Add(new DataParameter("PeriodoDa", DataType.Date, DateUtility.PrimoGiornoMese(periodo, Entity.Anno)));
            // DichIva and the margin summary always end on the last day of the month, even for the
            // analytical advance.
            parSubTotaliIva.Add(new DataParameter("PeriodoA", DataType.Date, DateUtility.UltimoGiornoMese(Entity.Periodo, Entity.Anno)));
            parSubPlafondAnalit.Add(new DataParameter("PeriodoDa", DataType.Date, DateUtility.PrimoGiornoMese(periodo, Entity.Anno)));
            parSubTotaliIvaAnalit.Add(new DataParameter("PeriodoDa", DataType.Date, DateUtility.PrimoGiornoMese(periodo, Entity.Anno)));
            parSubRiepIvaMarginGestAnalitica.Add(new DataParameter("PeriodoDa", DataType.Date, DateUtility.PrimoGiornoMese(periodo, Entity.Anno)));
            parSubRiepIvaMarginGestAnalitica.Add(new DataParameter("PeriodoA", DataType.Date, DateUtility.UltimoGiornoMese(Entity.Periodo, Entity.Anno)));

            // Only these three sets switch their end date to the 20th for the analytical advance.
            if (Entity.DatiAccontoAnalitico)
            {
                parSubTrimLiq.Add(new DataParameter("PeriodoA", DataType.Date, new DateTime(Entity.Anno, Entity.Periodo, 20)));
                parSubPlafondAnalit.Add(new DataParameter("PeriodoA", DataType.Date, new DateTime(Entity.Anno, Entity.Periodo, 20)));
                parSubTotaliIvaAnalit.Add(new DataParameter("PeriodoA", DataType.Date, new DateTime(Entity.Anno, Entity.Periodo, 20)));
            }
            else
            {
                parSubTrimLiq.Add(new DataParameter("PeriodoA", DataType.Date, DateUtility.UltimoGiornoMese(Entity.Periodo, Entity.Anno)));
                parSubPlafondAnalit.Add(new DataParameter("PeriodoA", DataType.Date, DateUtility.UltimoGiornoMese(Entity.Periodo, Entity.Anno)));
                parSubTotaliIvaAnalit.Add(new DataParameter("PeriodoA", DataType.Date, DateUtility.UltimoGiornoMese(Entity.Periodo, Entity.Anno)));
            }

            if (Entity.RiepilogoPlafondUtilizzato)
            {
                // The arguments fill the record selections of RiepilogoPlafond.rpt
                // (parSubPlafond), the Plafond1 formula of the plafond subreports
                // (parSubPlafondAnalit) and the filters of RiepilogoPlafondAttivita.rpt. When the
                // flag is false, RiepilogoPlafond.rpt still appears in the list but without
                // Plafond1 and with no record filters.
                GestisciSubReportPlafond(parSubPlafond, parSubPlafondAnalit, parRecordSelPlafondA, periodo, date);
            }

            List<SubReportInfo> sris = new List<SubReportInfo>
            {
                new SubReportInfo {Name = "LiquidazioniEffettuate.rpt", Formulas = parSubTrimLiq},
                new SubReportInfo {Name = "RiepilogoIvaAlMargine", Formulas = parSubRiepIvaMarginGestAnalitica},
                new SubReportInfo {Name = "RiepilogoSospACQ", Formulas = parSubTrimLiq},
                new SubReportInfo {Name = "RiepilogoSospensione", Formulas = parSubTrimLiq},
                new SubReportInfo {Name = "RiepIva", Formulas = parSubTotaliIvaAnalit},
                new SubReportInfo{Name = "TotaliIva", Formulas = parSubTrimLiq},
                new SubReportInfo {Name = "Versamenti", Formulas = parSubTrimLiq},
                new SubReportInfo {Name = "RiepilogoPlafond.rpt", Formulas = parSubPlafondAnalit, RecordSelections = parSubPlafond}
            };

            if (Entity.GestioneAttivitaSeparate)
            {
                if (string.IsNullOrEmpty(Entity.CodAttivita) == false)
                {
                    // With an empty activity code both the activity totals and the activity
                    // plafond subreport keep every activity, limited only by the year filters
                    // added below.
                    parSubAttivita.Add(new DataParameter("CodAttivita", "CodAttivita", "COGIVALiquidazioniAttivita", DataType.String, Operator.Equal, Entity.CodAttivita));
                    parRecordSelPlafondA.Add(new DataParameter("CodAttivita", "CodAttivita", "COGParametriIvaAttivitaTeste", DataType.String, Operator.Equal, Entity.CodAttivita));
                }

                sris.Add(new SubReportInfo {Name = "TotaliIvaAttivita.rpt", Formulas = parSubTrimLiq, RecordSelections = parSubAttivita});
                // The year filters are added in every separate-activity case, whether or not an
                // activity code is set.
                parRecordSelPlafondA.Add(new DataParameter("Anno", "Anno", "COGNumerazioniIva", DataType.Int, Operator.Equal, Entity.Anno));
                parRecordSelPlafondA.Add(new DataParameter("AnnoAttivita", "Anno", "COGParametriIvaAttivitaRighe", DataType.Int, Operator.Equal, Entity.Anno));
                sris.Add(new SubReportInfo {Name = "RiepilogoPlafondAttivita.rpt", Formulas = parSubPlafondAnalit, RecordSelections = parRecordSelPlafondA});
            }

            FormatInfo formatValuta = CurrentUserContext.ValutaBase(UserContext.Current);
            // The payment limit is passed as text formatted with the user's base currency, so the
            // report does not format the number itself.
            parSubTotaliIva.Add(new DataParameter("LimiteVersamentoStr", DataType.String, TypeExtensions.ToString(Entity.LimiteVersamento, formatValuta)));
            sris.Add(new SubReportInfo {Name = "DichIva", Formulas = parSubTotaliIva});

            // RECORD SELECTION
            if (Entity.GestioneAttivitaSeparate == false)
            {
                DataParameters recordSelDatiStampa = new DataParameters();
                recordSelDatiStampa.Add(new DataParameter("Anno", "Anno", "COGIvaMargineGlobale", DataType.Int, Operator.Equal, Entity.Anno));
                // Both bounds are the same period, so this range selects only rows whose Periodo
                // equals the current one.
                recordSelDatiStampa.Add(new DataParameter("PeriodoDa", "Periodo", "COGIvaMargineGlobale", DataType.Int, Operator.GreatEqual, Entity.Periodo));
                recordSelDatiStampa.Add(new DataParameter("PeriodoA", "Periodo", "COGIvaMargineGlobale", DataType.Int, Operator.LessEqual, Entity.Periodo));

                sris.Add(new SubReportInfo { Name = "RiepilogoIvaMargineGlobale", RecordSelections = recordSelDatiStampa });
            }

            return sris;
        }

        /// <summary>
        /// Works out the plafond amount and builds the purchase-register filters shared by the two
        /// plafond subreports. The parameter names differ from the caller's variables: parRecordSel
        /// is the caller's parSubPlafond and parsPlafond is parSubPlafondAnalit.
        /// </summary>
        private void GestisciSubReportPlafond(DataParameters parRecordSel, DataParameters parsPlafond, DataParameters parRecordSelPlafondA, short periodo, List<DateTime> date)
        {
            ContabilitaDataLayer contaDataLayer = CreateDataLayer<ContabilitaDataLayer>("ContabilitaDataLayer");

            decimal plafond;
            if (Entity.GestioneAttivitaSeparate)
            {
                // With separate activities the calculation is limited to the selected activity
                // code, with an extra true flag; otherwise the company-wide overload is used.
                plafond = contaDataLayer.CalcolaPlafond(Entity.Anno, periodo, TipoElaborazionePlafond.Liquidati, Entity.PlafondSuProvvisorie, Entity.CodAttivita, true);
            }
            else
            {
                plafond = contaDataLayer.CalcolaPlafond(Entity.Anno, periodo, TipoElaborazionePlafond.Liquidati, Entity.PlafondSuProvvisorie);
            }

            parsPlafond.Add(new DataParameter("Plafond1", DataType.Decimal, plafond));

            // Date data da data a
            date.Clear();

            if (Entity.DatiAccontoAnalitico)
            {
                date.Add(DateUtility.PrimoGiornoMese(periodo, Entity.Anno));
                // For the analytical advance the range ends on the 20th, matching the formulas set
                // in GetSubReportInfos.
                date.Add(new DateTime(Entity.Anno, Entity.Periodo, 20));
            }
            else
            {
                date.Add(DateUtility.PrimoGiornoMese(periodo, Entity.Anno));
                date.Add(DateUtility.UltimoGiornoMese(Entity.Periodo, Entity.Anno));
            }

            parRecordSel.Add(new DataParameter("DataPlafond", "DataPlafond", "COGPrimeNoteTeste", DataType.Date, Operator.Between, date));
            // Only purchase register entries whose VAT code counts towards the plafond are
            // selected.
            parRecordSel.Add(new DataParameter("TipoRegIva", "TipoRegIva", "COGPrimeNoteTeste", DataType.Int, Operator.Equal, (short) TipoRegistro.Acquisti));
            parRecordSel.Add(new DataParameter("PlafondAcquisti", "PlafondAcquisti", "STDIva", DataType.Boolean, Operator.NotEqual, false));

            parRecordSelPlafondA.Add(new DataParameter("DataPlafond", "DataPlafond", "COGPrimeNoteTeste", DataType.Date, Operator.Between, date));
            parRecordSelPlafondA.Add(new DataParameter("TipoRegIva", "TipoRegIva", "COGPrimeNoteTeste", DataType.Int, Operator.Equal, (short) TipoRegistro.Acquisti));
            parRecordSelPlafondA.Add(new DataParameter("PlafondAcquisti", "PlafondAcquisti", "STDIva", DataType.Boolean, Operator.NotEqual, false));

            // Provisional entries are excluded only when the provisional-entries module is
            // licensed and the plafond is not computed on provisional entries; without that module
            // no filter on Provvisoria is added.
            if (LicenseHelper.IsEnabled(ModuliGestionali.PrimeNoteProvvisorie) && Entity.PlafondSuProvvisorie == false)
            {
                parRecordSel.Add(new DataParameter("Provvisoria", "Provvisoria", "COGPrimeNoteTeste", DataType.Boolean, Operator.Equal, false));
                parRecordSelPlafondA.Add(new DataParameter("Provvisoria", "Provvisoria", "COGPrimeNoteTeste", DataType.Boolean, Operator.Equal, false));
            }
        }

        /// <inheritdoc />
        protected override void EndPrintAction()
        {
            // Records the print in COGBollati only for the settled processing type; trial prints
            // leave the table untouched.
            if (Entity.TipoElaborazione == TipoElaborazione.Trimestrale_liquidato)
            {
                if (Entity.IntestaBollato)
                {
                    if (Entity.StampaInRegistroIva)
                    {
                        // When printing into the sales register two calls are made for the same
                        // year and month; the second finds the row written or updated by the first
                        // and just sets RiepilogoStampato on it again.
                        CreaRecordBollato(Entity.Anno, Entity.Periodo, Entity.SezionaleIvaDaUtilizzare, TipoRegistro.Vendite, Entity.NumeroPaginaIniziale);
                        CreaRecordBollato(Entity.Anno, Entity.Periodo, string.Empty, TipoRegistro.RiepilogoRegIva, -1);
                    }
                    else
                    {
                        CreaRecordBollato(Entity.Anno, Entity.Periodo, string.Empty, TipoRegistro.RiepilogoRegIva, Entity.NumeroPaginaIniziale);
                    }
                }
                else
                {
                    if (Entity.StampaInRegistroIva)
                    {
                        CreaRecordBollato(Entity.Anno, Entity.Periodo, Entity.SezionaleIvaDaUtilizzare, TipoRegistro.Vendite, -1);
                    }

                    CreaRecordBollato(Entity.Anno, Entity.Periodo, string.Empty, TipoRegistro.RiepilogoRegIva, -1);
                }
            }
        }
      
        /// <inheritdoc />
        protected override ResultEntity UploadConservation(string itemName, byte[] file, AbstractReportEntity entity)
        {
            // The base upload runs first, but its result is discarded; the value returned is the
            // one from the document management data layer.
            base.UploadConservation(itemName, file, entity);

            object[] keys = null;

            RiepilogoRegistriIvaEntity riepilogoRegistriIvaEntity = (RiepilogoRegistriIvaEntity) entity;
            // The file is sent with the year and period as its keys, in that order.
            keys = new object[] { riepilogoRegistriIvaEntity.Anno, riepilogoRegistriIvaEntity.Periodo };

            return CreateDataLayer<ConservazioneSostitutivaDataLayer>("ConservazioneSostitutivaDataLayer").InviaReportContabileADMS(itemName, file, keys);
        }

        /// <summary>
        /// Marks the COGBollati row for the given year and month as having its summary printed,
        /// creating the row if none exists. Only anno and mese are used in the queries below.
        /// </summary>
        private void CreaRecordBollato(short anno, short mese, string sezionale, TipoRegistro tipoRegistro, int nrPagine)
        {
            DataTable dt = new DataTable();

            DataDB db = DataDBFactory.DBCreate();

            DataParameters param = new DataParameters();

            param.Add(new DataParameter("@Anno", DataType.Int, anno));
            param.Add(new DataParameter("@Mese", DataType.Int, mese));

            string sql = "SELECT * FROM COGBollati " + "WHERE Anno = @Anno AND Mese = @Mese";

            int idBollatoLeggi = 0;
            // Only the first matching row is updated when more than one exists for the same year
            // and month.
            db.ExecuteRead(dt, sql, param);
            if (dt.Rows.Count > 0)
            {
                idBollatoLeggi = dt.Rows[0].GetField<int>("IDBollato");
                param.Add(new DataParameter("@idBollato", DataType.Int, idBollatoLeggi));
                sql = "UPDATE COGBollati SET RiepilogoStampato = 1 " +
                      "WHERE IdBollato = @idBollato";
                db.ExecuteCommand(sql, param);
            }
            else
            {
                // A new row takes its id from the COGBollati counter and is stamped with the
                // current user and the application date.
                int idBollato = GetNextCounter("COGBollati");
                sql = "INSERT INTO COGBollati (Anno, Mese, IDBollato, RiepilogoStampato, UtenteInserimento, DataInserimento) " +
                      "VALUES (@Anno, @Mese, @idBollato, @RiepilogoStampato, @UtenteInserimento, @DataInserimento)";

                param.Add(new DataParameter("@idBollato", DataType.Int, idBollato));
                // This parameter set still holds @Anno and @Mese from the lookup, which the INSERT
                // reuses.
                param.Add(new DataParameter("@RiepilogoStampato", DataType.Boolean, true));
                param.Add(new DataParameter("@UtenteInserimento", DataType.String, UserContext.Current.User));
                param.Add(new DataParameter("@DataInserimento", DataType.Date, UserContext.Current.DataApplicazione));
                db.ExecuteCommand(sql, param);
            }
        }

        /// <summary>
        /// Adds the analytical and global margin-scheme flags only when the IVA margine module is
        /// licensed and activities are not managed separately; otherwise neither formula is added.
        /// </summary>
        private void MostraRiepiloghiIvaMargine(DataParameters param)
        {
            bool stampaRiepIvaMargineAnalitico = false;
            bool stampaRiepIvaMargineGlobale = false;

            if (LicenseHelper.IsEnabled(ModuliGestionali.IvaMargine) && Entity.GestioneAttivitaSeparate == false)
            {
                ParametriIva parametriIva = AlbeTorCommon.GetParametriIva(AlbeTor, Entity.Anno);
                // Any regime other than Analitico or Globale leaves both flags false, so neither
                // margin summary prints.
                switch (parametriIva.RegimeIvaMargine)
                {
                    case RegimeIvaMargine.Analitico:
                        stampaRiepIvaMargineAnalitico = true;
                        stampaRiepIvaMargineGlobale = false;
                        break;
                    case RegimeIvaMargine.Globale:
                        stampaRiepIvaMargineAnalitico = false;
                        stampaRiepIvaMargineGlobale = true;
                        break;
                }

                param.Add(new DataParameter("StampaRiepIvaMargineAnalitico", DataType.Boolean, stampaRiepIvaMargineAnalitico));
                param.Add(new DataParameter("StampaRiepIvaMargineGlobale", DataType.Boolean, stampaRiepIvaMargineGlobale));
            }
        }
    }
}
