/*
 * Prints plafond usage. `Read` fixes the year from the application date and the type to
 * `UsoPlafond`. It then loads the company accounting options, fills a per-year quarterly-VAT map
 * and sets the current period. `CalcolaDatePeriodi` turns year, period and that map into a date
 * range, which both the header and `GetFormulas` use. `GetFormulas` computes the plafond amount
 * through `ContabilitaDataLayer` and passes it with the range. Year and activity filters go to the
 * main record selection for `TotaleUsato`, and to the subreports for `UsoPlafond`.
 */
using System;
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
    public class UtilizzoPlafondReportEngine : InvioMailBaseReportEngine
    {
        #region Costruttori
        protected UtilizzoPlafondReportEngine(string itemName)
            : base(itemName)
        {
        }
        #endregion

        #region Proprieta
        protected UtilizzoPlafondReportEntity Entity => mEntity as UtilizzoPlafondReportEntity;
        #endregion

        #region Metodi IReportEngine
        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            // The year comes from the application date, not the system clock.
            Entity.Anno = (short)UserContext.Current.DataApplicazione.Year;
            Entity.TipoElaborazione = TipoElaborazionePlafond.UsoPlafond;

            InizializzaValori();
            RiempiIvaTrimestrale();
            SetPeriodoCorrente();

            // Must follow `SetPeriodoCorrente`, because it decodes the period that was just set.
            Entity.PeriodoTabellato = UtilityGestionale.DecodificaPeriodo(Entity.Trimestrale, Entity.Periodo);
            return mEntity;
        }

        private void SetPeriodoCorrente()
        {
            // A quarterly period is stored as the last month of its quarter. `CalcolaDatePeriodi`
            // relies on this when it steps back two months.
            if (Entity.Trimestrale)
                Entity.Periodo = (short)DateUtility.UltimoMeseTrimestre(DateUtility.PeriodoTrimestre(UserContext.Current.DataApplicazione.Month));
            else
                Entity.Periodo = (short)UserContext.Current.DataApplicazione.Month;
        }        
        
        private void RiempiIvaTrimestrale()
        {
            // Il metodo si occupa di riempire il dizionario dei dati IvaTrimestrale per anno
            foreach (ParametriIvaSemplificato parIvaSem in AlbeTorCommon.GetParametriIvaSemplificatoArray(AlbeTor))
            {
                // Only the first entry per year is kept. Later duplicates are skipped, so `Add`
                // never meets an existing key.
                if (!Entity.ParametriIvaTrimestrali.ContainsKey(parIvaSem.Anno))
                {
                    Entity.ParametriIvaTrimestrali.Add(parIvaSem.Anno, parIvaSem.IvaTrimestrale);
                }
            }
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            // Starts from an empty list instead of the base header selection, unlike the other
            // engines here.
            List<TextItem> retVal = new List<TextItem>();
            DateTime periodoDa = DBHelper.NullDateValue;
            DateTime periodoA = DBHelper.NullDateValue;
            FormatInfo formatInfo = CurrentUserContext.Data(UserContext.Current);

            // The `NullDateValue` initial values are always overwritten, since both are out
            // parameters.
            CalcolaDatePeriodi(out periodoDa, out periodoA);
            // Both dates are formatted with the current user's `FormatInfo`.
            retVal.Add(new TextItem("Dal: {0} Al: {1}.", -1, new string[] { periodoDa.ToString(formatInfo), periodoA.ToString(formatInfo) }));
            if (Entity.Provvisorie)
                retVal.Add(new TextItem("Anche Provvisorie."));
            if (!string.IsNullOrEmpty(Entity.CodAttivita))
                retVal.Add(new TextItem("Codice Attività: {0}", -1, new string[] { Entity.CodAttivita }));
            return retVal;
        }

        private void CalcolaDatePeriodi(out DateTime PeriodoDa, out DateTime PeriodoA)
        {
            if (Entity.TipoElaborazione == TipoElaborazionePlafond.UsoPlafond)
            {
                bool isTrimAttivo = false;
                // If `Anno` has no entry in the map, `isTrimAttivo` stays false and a single month
                // is used.
                Entity.ParametriIvaTrimestrali.TryGetValue(Entity.Anno, out isTrimAttivo);

                if (isTrimAttivo)
                {
                    // Example: with `Periodo` 9 the range runs from the first day of month 7 to
                    // the last day of month 9 of `Anno`.
                    PeriodoDa = DateUtility.PrimoGiornoMese(Entity.Periodo - 2, Entity.Anno);
                    PeriodoA = DateUtility.UltimoGiornoMese(Entity.Periodo, Entity.Anno);
                }
                else
                {
                    // Monthly: first to last day of month `Periodo`.
                    PeriodoDa = DateUtility.PrimoGiornoMese(Entity.Periodo, Entity.Anno);
                    PeriodoA = DateUtility.UltimoGiornoMese(Entity.Periodo, Entity.Anno);
                }
            }
            else
            {
                // Any type other than `UsoPlafond` covers the whole year, January to December.
                PeriodoDa = DateUtility.PrimoGiornoMese(1, Entity.Anno);
                PeriodoA = DateUtility.UltimoGiornoMese(12, Entity.Anno);
            }
        }

        protected override DataParameters GetFormulas()
        {
            DataParameters parametri = base.GetFormulas();

            ContabilitaDataLayer cdl = CreateDataLayer<ContabilitaDataLayer>("ContabilitaDataLayer");
            DateTime periodoDa = DBHelper.NullDateValue;
            DateTime periodoA = DBHelper.NullDateValue;

            decimal retVal = 0;
            
            // Computes the range first, because `UsoPlafond` needs its start month below and the
            // range is also passed to the report.
            CalcolaDatePeriodi(out periodoDa, out periodoA);
            if (Entity.TipoElaborazione == TipoElaborazionePlafond.UsoPlafond)
            {
                // For `UsoPlafond` the month passed is the range's start month. In the quarterly
                // example above that is 7, not `Periodo` 9.
                retVal = cdl.CalcolaPlafond(Entity.Anno, (short)periodoDa.Month, TipoElaborazionePlafond.UsoPlafond, Entity.Provvisorie, Entity.CodAttivita, Entity.GestioneAttivitaSeparate);
            }
            else
            {
                // For other types, `Entity.Periodo` is passed directly with `TotaleUsato`.
                retVal = cdl.CalcolaPlafond(Entity.Anno, Entity.Periodo, TipoElaborazionePlafond.TotaleUsato, Entity.Provvisorie, Entity.CodAttivita, Entity.GestioneAttivitaSeparate);
            }
            
            // `Plafond1`, `PeriodoDa` and `PeriodoA` are always supplied. `CodAttivita` is added
            // only with separate activities and a non-empty code.
            parametri.Add(new DataParameter("Plafond1", DataType.Decimal, retVal));
            parametri.Add(new DataParameter("PeriodoDa", DataType.Date, periodoDa));
            parametri.Add(new DataParameter("PeriodoA", DataType.Date, periodoA));
            
            if (Entity.GestioneAttivitaSeparate && !string.IsNullOrEmpty(Entity.CodAttivita))
                parametri.Add(new DataParameter("CodAttivita", DataType.String, Entity.CodAttivita));
            
            return parametri;
        }

        protected override DataParameters GetRecordSelections()
        {
            DataParameters parametri = base.GetRecordSelections();
            // This filter applies only to `TotaleUsato` with separate activities and a code.
            // `UsoPlafond` filters its subreports instead.
            if (Entity.TipoElaborazione == TipoElaborazionePlafond.TotaleUsato && Entity.GestioneAttivitaSeparate && !string.IsNullOrEmpty(Entity.CodAttivita))
            {
                parametri.Add(new DataParameter("Anno", "Anno", "COGNumerazioniIva", DataType.Decimal, Operator.Equal, Entity.Anno));
                parametri.Add(new DataParameter("CodAttivita", "CodAttivita", "COGNumerazioniIva", DataType.String, Operator.Equal, Entity.CodAttivita));
            }
            return parametri;
        }

        protected override List<SubReportInfo> GetSubReportInfos()
        {
            List<SubReportInfo> retVal = base.GetSubReportInfos();
            // One `formule` instance is shared by all three subreports.
            DataParameters formule = new DataParameters();
            DataParameters recordSelections = new DataParameters();

            formule.Add(new DataParameter("Provvisorie", DataType.Boolean, Entity.Provvisorie));
            // Unlike the main selection, this does not check `GestioneAttivitaSeparate`; a
            // non-empty code alone adds the filter.
            if (!string.IsNullOrEmpty(Entity.CodAttivita) && Entity.TipoElaborazione == TipoElaborazionePlafond.UsoPlafond)
            {
                recordSelections.Add(new DataParameter("CodAttivita", "CodAttivita", "COGNumerazioniIva", DataType.String, Operator.Equal, Entity.CodAttivita));
                recordSelections.Add(new DataParameter("Anno", "Anno", "COGNumerazioniIva", DataType.Decimal, Operator.Equal, Entity.Anno));
            }

            // Only `UsoPlafond` adds subreports; other types return the base list unchanged.
            if (Entity.TipoElaborazione == TipoElaborazionePlafond.UsoPlafond)
            {
                retVal.Add(new SubReportInfo() { Name = "RiepilogoIva", Formulas = formule });
                retVal.Add(new SubReportInfo() { Name = "UsoPlafondSubReport", Formulas = formule, RecordSelections = recordSelections });
                retVal.Add(new SubReportInfo() { Name = "RiepilogoIvaAttivita.rpt", Formulas = formule, RecordSelections = recordSelections });
            }
            return retVal;
        }

        private void InizializzaValori()
        {
            ParametriAziendaContabili parAz = AlbeTorCommon.GetParametriAziendaContabili(AlbeTor);

            Entity.GestioneAttivitaSeparate = parAz.AttivitaSeparate;

            // `Provvisorie` takes the company setting only when the module is licensed; otherwise
            // it keeps its current value.
            if (LicenseHelper.IsEnabled(ModuliGestionali.PrimeNoteProvvisorie))
                Entity.Provvisorie = parAz.PlafondSuPNProvvisorie;
        }
        #endregion
    }
}
