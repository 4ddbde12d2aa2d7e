/*
 * Builds a TimeSheetEntity from ActivityFluida records and adds one timesheet row per activity.
 * FillTimeSheetEntity stores the target entity in mTimeSheetEntity, and every other method here
 * reads that field, so it must be assigned first. The header step runs only while the entity has
 * no Operaio: it looks up personnel, default analytic accounts, the classification, the period and
 * the calendar days. The row step computes unit cost, role, accounts, hours, work type and job
 * order, calling the entity's setters in a fixed order. LeggiParametri supplies the timesheet
 * parameters that the header's calendar lookup reads.
 */
using Pellarex.Anagrafiche;
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Magazzino;
using Pellarex.Servizi;
using Pellarex.TimeSheet;
using System.Linq;
using AlbeTorCommon = Pellarex.Common.AlbeTorCommon;

namespace Pellarex.TimeSheet
{
    //CLASSE PADRE PER LA PREPARAZIONE DEI TIMESHEET
    public class TimeSheetPrepare : DataLayerBase
    {
        /// <summary>
        /// The entity being filled, shared by all methods here; it is set by FillTimeSheetEntity
        /// before any Prepare step runs.
        /// </summary>
        protected TimeSheetEntity mTimeSheetEntity;
        protected TimeSheetPrepare(string itemName) : base(itemName)
        {
        }

        #region MAIN TIMESHEET PREPARING

       /// <summary>
       /// Calling this repeatedly with the same entity fills the header only on the first call,
       /// while Operaio is still blank, and adds one row on each call.
       /// </summary>
       public virtual void FillTimeSheetEntity(ActivityFluida activityFluida, TimeSheetEntity timeSheetEntity)
        
        {
            mTimeSheetEntity = timeSheetEntity;

            PrepareTestaTimeSheet(activityFluida);

            PrepareRigheTimeSheet(activityFluida);
        }

        protected virtual void PrepareTestaTimeSheet(ActivityFluida activityFluida)
        {
            // Once Operaio is set, later activities change neither the employee, the period nor
            // the description, even if their CodOperaio or date differ.
            if (string.IsNullOrWhiteSpace(mTimeSheetEntity.Operaio))
            {
                mTimeSheetEntity.Operaio = activityFluida.CodOperaio;
                // The first lookup uses the code alone, giving PersonaleEDI for the
                // default-account check below.
                mTimeSheetEntity.SetPersonale(AlbeTorAnagrafica.GetPersonale(AlbeTor, mTimeSheetEntity.Operaio));

                if (!string.IsNullOrEmpty(mTimeSheetEntity.Operaio) && mTimeSheetEntity.PersonaleEDI != null && mTimeSheetEntity.PersonaleEDI.IsValid)
                {
                    // Default analytic accounts for labour movements, keyed by operaio and role;
                    // they are fetched only when PersonaleEDI exists and is valid.
                    mTimeSheetEntity.SetDefaultContoAnaliticoCOM(AlbeTorCommon.GetDefaultContoAnaliticoCOM(AlbeTor, null, null, TipoMovimentoAnalitico.Manodopera, null, null, mTimeSheetEntity.Operaio, mTimeSheetEntity.PersonaleEDI.Ruolo,  TipoRipartoAnalitico.Nessuno));
                    mTimeSheetEntity.SetDefaultContoAnaliticoCdC(AlbeTorCommon.GetDefaultContoAnaliticoCDC(AlbeTor, null, null, TipoMovimentoAnalitico.Manodopera, null, null, mTimeSheetEntity.Operaio, mTimeSheetEntity.PersonaleEDI.Ruolo,  TipoRipartoAnalitico.Nessuno));
                }

                // Tests the Anno and Mese already on the entity, before they are overwritten from
                // the activity date below. When Anno is 0 or Mese is Nessuno, this dated lookup is
                // skipped; otherwise, for Mese 3 it asks for personnel as of
                // DateUtility.UltimoGiornoMese(3, Anno).
                if (!string.IsNullOrEmpty(mTimeSheetEntity.Operaio) && mTimeSheetEntity.Anno > 0 && mTimeSheetEntity.Mese != RicorrenzaAnnualeMese.Nessuno)
                {
                    mTimeSheetEntity.SetPersonale(AlbeTorAnagrafica.GetPersonale(AlbeTor, mTimeSheetEntity.Operaio, DateUtility.UltimoGiornoMese((int)mTimeSheetEntity.Mese, mTimeSheetEntity.Anno)));
                }

                if (mTimeSheetEntity.PersonaleEDI.RigheInquadramento != null && mTimeSheetEntity.PersonaleEDI.RigheInquadramento.Count() != 0)
                {
                    // Only the first classification row is used.
                    mTimeSheetEntity.SetInquadramento(AlbeTorTimeSheet.GetInquadramento(AlbeTor, mTimeSheetEntity.PersonaleEDI.RigheInquadramento[0].IdInquadramento));
                }

                mTimeSheetEntity.Anno = activityFluida.DataAttivita.Year;
                // The month number 1–12 is cast straight into RicorrenzaAnnualeMese before SetDate
                // derives DataInizio and DataFine.
                mTimeSheetEntity.Mese = (RicorrenzaAnnualeMese)activityFluida.DataAttivita.Month;
                mTimeSheetEntity.SetDate();

                // Calendar days are loaded only when both period dates are set; the calendar code
                // comes from ParametriAziendaTimesheetEDI, which LeggiParametri sets.
                if (!DBHelper.IsNullDate(mTimeSheetEntity.DataInizio) && !DBHelper.IsNullDate(mTimeSheetEntity.DataFine))
                {
                    mTimeSheetEntity.SetCalendarioGiorni(AlbeTorCommon.GetCalendarioGiorni(AlbeTor, mTimeSheetEntity.ParametriAziendaTimesheetEDI.Calendario, mTimeSheetEntity.DataInizio, mTimeSheetEntity.DataFine));
                }

                // The description is the Mese enum member name, the year and the operaio code, as
                // "<month> <year> - <code>".
                mTimeSheetEntity.Descrizione = mTimeSheetEntity.Mese.ToString() + " " + mTimeSheetEntity.Anno.ToString() + " - " + mTimeSheetEntity.Operaio;
            }

            foreach (string employee in activityFluida.team_ids)
            {

            }
        }

        /// <summary>
        /// Builds one row from the activity and appends it at the end; cost and summary setters are
        /// called in order, and the later steps see the values set by earlier ones.
        /// </summary>
        protected virtual void PrepareRigheTimeSheet(ActivityFluida activityFluida)
        {
            RigaTimeSheet timeSheetRow = mTimeSheetEntity.RigheTotaliTimeSheet.CreateRow();

            

            timeSheetRow.Data = activityFluida.DataAttivita;

            // The blank checks on this new row fall back to the personnel defaults.
            if (string.IsNullOrEmpty(timeSheetRow.CentroLavoro))
            {
                timeSheetRow.CentroLavoro = mTimeSheetEntity.PersonaleEDI.CentroLavoro;
            }

            mTimeSheetEntity.SetDefaultRegimeOrario(timeSheetRow);

            // With no hour regime, unit cost is CostoManodopera plus a hundredth of it, e.g. 20.00
            // gives 20.20. Otherwise the regime is looked up by code and its multiplier is passed
            // to SetCostoUnitario.
            if (string.IsNullOrEmpty(timeSheetRow.RegimeOrario))
            {
                timeSheetRow.CostoUnitario = mTimeSheetEntity.PersonaleEDI.CostoManodopera + (mTimeSheetEntity.PersonaleEDI.CostoManodopera / 100);
            }
            else
            {
                RegimeOrario regimeOrario = AlbeTorTimeSheet.GetRegimeOrario(AlbeTor, timeSheetRow.RegimeOrario);
                mTimeSheetEntity.SetCostoUnitario(timeSheetRow, regimeOrario.CodRegimeOrario, regimeOrario.Moltiplicatore);
            }

            mTimeSheetEntity.SetCostoVB(timeSheetRow);

            if (string.IsNullOrEmpty(timeSheetRow.Ruolo))
            {
                timeSheetRow.Ruolo = mTimeSheetEntity.PersonaleEDI.Ruolo;
            }

            if (string.IsNullOrEmpty(timeSheetRow.ContoAnaliticoCommessa))
            {
                // The default accounts are fetched only in the header's valid-personnel branch;
                // here their Conto fills any blank account.
                timeSheetRow.ContoAnaliticoCommessa = mTimeSheetEntity.DefaultContoAnaliticoCOM.Conto;
            }
            if (string.IsNullOrEmpty(timeSheetRow.ContoAnaliticoCdc))
            {
                timeSheetRow.ContoAnaliticoCdc = mTimeSheetEntity.DefaultContoAnaliticoCdC.Conto;
            }

            mTimeSheetEntity.PopolaListaRiepilogo(true, true);

            // Short weekday name of the row date.
            timeSheetRow.GiornoSettimana = DateUtility.NomeGiornoSettimanaShort(timeSheetRow.Data);

            mTimeSheetEntity.SetTotaliRegime();

                // Hours come from the activity duration; PopolaListaRiepilogo and SetCostoVB are
                // called again after this assignment.
                timeSheetRow.Ore = activityFluida.duration;

                mTimeSheetEntity.PopolaListaRiepilogo(true, true);

                mTimeSheetEntity.SetCostoVB(timeSheetRow);

                //ASSIGN THE LAVORAZIONI ANALITICHE INFO
                if (activityFluida.TipoAttivitaFluida == TipoAttivitaFluida.IntermediaEsterna)
                {
                    timeSheetRow.AnagraficaLavorazioni = activityFluida.CodLavorazioneInterna;

                    ProdottiLavorazioni prodottiLavorazioni = AlbeTorCommon.GetProdottiLavorazioni(AlbeTor, timeSheetRow.AnagraficaLavorazioni);

                    timeSheetRow.DescrizioneAnagraficaLavorazione = prodottiLavorazioni.Descrizione;

                    timeSheetRow.LavorazioneInterna = prodottiLavorazioni.CategoriaLavorazione;

                    LavorazioniAnalitiche lavorazioniAnalitiche = AlbeTorAnalitica.GetLavorazioniAnalitiche(AlbeTor, timeSheetRow.LavorazioneInterna, TipoArticolo.LavorazioneInterna);

                    timeSheetRow.DescrizioneLavorazione = lavorazioniAnalitiche.Descrizione;
                }
                else
                {
                    timeSheetRow.LavorazioneInterna = activityFluida.CodLavorazioneInterna;

                    LavorazioniAnalitiche lavorazioniAnalitiche = AlbeTorAnalitica.GetLavorazioniAnalitiche(AlbeTor, timeSheetRow.LavorazioneInterna, TipoArticolo.LavorazioneInterna);

                    timeSheetRow.DescrizioneLavorazione = lavorazioniAnalitiche.Descrizione;
                }

                timeSheetRow.Commessa = activityFluida.CodCommessa;

                Commessa commessa = AlbeTorAnalitica.GetCommessa(AlbeTor, timeSheetRow.Commessa);

                timeSheetRow.DescrizioneCommessa = commessa.Descrizione;

                // Uses the job order's default sub-order when it has one; otherwise both sub-order
                // fields are blanked.
                if (!string.IsNullOrWhiteSpace(commessa.SottoCommessaDefault))
                {
                    timeSheetRow.SottoCommessa = commessa.SottoCommessaDefault;
                    timeSheetRow.DescrizioneSottoCommessa = commessa.DescrizioneSottoCommessaDefault;
                }
                else
                {
                    timeSheetRow.SottoCommessa = string.Empty;
                    timeSheetRow.DescrizioneSottoCommessa = string.Empty;
                }

                timeSheetRow.Commento = activityFluida.notes;

                // Stores the activity id on the row to link it back to its source activity.
                timeSheetRow.IdFluida = activityFluida.id;

                foreach (string employee in activityFluida.team_ids)
                {

                }

                // The row joins RigheTotaliTimeSheet only here, after all its fields are set.
                mTimeSheetEntity.RigheTotaliTimeSheet.Add(timeSheetRow);
        }

        #endregion
        #region OPERATION ON THE FOOTER

        /// <summary>
        /// For a new document, reads the parameters with applicaDefault set to true.
        /// </summary>
        protected virtual void ImpostaDocumentoInNuovo()
        {
            LeggiParametri(true);
        }

        /// <summary>
        /// Stores the company timesheet parameters on mTimeSheetEntity; the header's calendar
        /// lookup reads them, and mTimeSheetEntity must already be assigned.
        /// </summary>
        protected virtual void LeggiParametri(bool applicaDefault)
        {
            ParametriAzienda parametriAzienda = AlbeTorCommon.GetParametriAzienda(AlbeTor);

            ParametriAziendaTimesheet parametriTimesheet = AlbeTorCommon.GetParametriAziendaTimesheet(AlbeTor);

            mTimeSheetEntity.SetParametriAziendaTimeSheet(parametriTimesheet);
        }

        #endregion
    }
}
