/*
 * Turns one selected trip into timesheet rows for a worker, keeping only rows in the month of the
 * entity's start date. Choosing a trip id loads the trip through the modal command and stores it
 * on the entity. The trip browser lists only that worker's trips that match the date filters. On
 * the Ok action the outbound travel, the ordinary working days and the return travel are expanded
 * into per-day rows, each built by GetRigaTimesheet, and the list becomes the entity's result.
 * Schedule hours and start and end times come from the first row of the entity's schedule and are
 * held as seconds since midnight.
 */
using System;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.TimeSheet
{
    public class ImportazioneTrasfertaTimeSheetManager : UIManagerBase
    {
        /// <summary>
        /// Created in OnInit. Its AlbeTor is passed to the trip lookup in OnDataChanged, so trips
        /// can only be loaded after OnInit has run.
        /// </summary>
        protected ModalCommand mServerCommand;
        /// <summary>
        /// Trip lookup control. OnInit binds it to the TrasferteRighe view and to
        /// Trasferta_BrowserFilter, which narrows the choices to the entity's worker and dates.
        /// </summary>
        public CodeControlDescriptor IdTrasferta { get; protected set; }
        public ImportazioneTrasfertaTimeSheetEntity Entity
        {
            get { return (ImportazioneTrasfertaTimeSheetEntity)mEntity; }
        }

        public ImportazioneTrasfertaTimeSheetManager()
        {
        }

        public override void OnInit()
        {
            base.OnInit();
            mServerCommand = CreateCommand<ModalCommand>();

            IdTrasferta.ViewName = "TrasferteRighe";
            IdTrasferta.BrowserFilter = Trasferta_BrowserFilter;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            // Reacts only to a trip id above zero: the trip is fetched and stored on the entity,
            // or cleared if the fetched trip is not valid. A zero or negative id leaves the stored
            // trip unchanged, and no other property is handled here.
            if (e.Property == nameof(IdTrasferta))
                if (Entity.IdTrasferta > 0)
                {
                    Trasferta vTrasferta = AlbeTorTimeSheet.GetTrasferta(mServerCommand.AlbeTor, Entity.IdTrasferta);
                    if (vTrasferta.IsValid)
                        Entity.SetTrasferta(vTrasferta);
                    else
                        Entity.SetTrasferta(null);
                }
        }

        protected override void OnAction(string action)
        {
            // Only the Ok action produces rows. The new list replaces Entity.Result and is built
            // from the trip stored by OnDataChanged.
            if (action == "Ok")
                Entity.Result = GeneraRigheTimeSheetTrasferta(Entity.TrasfertaEDI);
        }


        /// <summary>
        /// Adds filters only when a worker code is set; with no worker the browser gets no extra
        /// filters.
        /// </summary>
        private void Trasferta_BrowserFilter(BrowserFilterArg arg)
        {
            if (!string.IsNullOrEmpty(Entity.Operaio))
            {
                // Each parameter name must match a token in ForceWherePattern. The date names are
                // built with nameof on the entity properties (DataInizio plus Andata1 gives
                // DataInizioAndata1), so renaming those properties also changes the tokens.
                arg.Filters.Add(new DataParameter(nameof(Entity.Operaio), "CodOperaio", "TSHTrasferteRighe", DataType.String, Operator.Equal, Entity.Operaio));

                arg.Filters.Add(new DataParameter($"{nameof(Entity.DataInizio)}Andata1", nameof(Trasferta.DataInizioAndata), "TSHTrasferteTeste", DataType.Date, Operator.GreatEqual, Entity.DataInizio));
                arg.Filters.Add(new DataParameter($"{nameof(Entity.DataFine)}Ritorno1", nameof(Trasferta.DataFineRitorno), "TSHTrasferteTeste", DataType.Date, Operator.LessEqual, Entity.DataInizio));

                arg.Filters.Add(new DataParameter($"{nameof(Entity.DataInizio)}Andata2", nameof(Trasferta.DataInizioAndata), "TSHTrasferteTeste", DataType.Date, Operator.GreatEqual, Entity.DataFine));
                arg.Filters.Add(new DataParameter($"{nameof(Entity.DataFine)}Ritorno2", nameof(Trasferta.DataFineRitorno), "TSHTrasferteTeste", DataType.Date, Operator.LessEqual, Entity.DataFine));

                // Third pair: trips that leave before DataInizio and return after DataFine, so
                // they span the whole range.
                arg.Filters.Add(new DataParameter($"{nameof(Entity.DataInizio)}Andata3", nameof(Trasferta.DataInizioAndata), "TSHTrasferteTeste", DataType.Date, Operator.Less, Entity.DataInizio));
                arg.Filters.Add(new DataParameter($"{nameof(Entity.DataFine)}Ritorno3", nameof(Trasferta.DataFineRitorno), "TSHTrasferteTeste", DataType.Date, Operator.Greater, Entity.DataFine));

                // The worker match is ANDed with an OR of the three date pairs, and the two
                // parameters in each pair are ANDed together.
                arg.Filters.ForceWherePattern = "Operaio And ((DataInizioAndata1 And DataFineRitorno1) or (DataInizioAndata2 And DataFineRitorno2) or (DataInizioAndata3 and DataFineRitorno3))";
            }
        }

        /// <summary>
        /// The call order fixes the row order: outbound travel, then ordinary work, then return
        /// travel. Each entity flag turns its group off on its own, and with both flags off the
        /// list is empty.
        /// </summary>
        protected virtual System.Collections.Generic.List<RigaTimeSheet> GeneraRigheTimeSheetTrasferta(Trasferta trasferta)
        {
            System.Collections.Generic.List<RigaTimeSheet> vLstRigheTimesheet = new System.Collections.Generic.List<RigaTimeSheet>();

            if (Entity.GeneraRigheViaggio)
                SetRigheViaggio(vLstRigheTimesheet, trasferta, true);

            if (Entity.GeneraRigheOrdinarie)
                SetRigheOrdinarie(vLstRigheTimesheet, trasferta);

            if (Entity.GeneraRigheViaggio)
                SetRigheViaggio(vLstRigheTimesheet, trasferta, false);

            return vLstRigheTimesheet;
        }

        protected virtual void SetRigheOrdinarie(System.Collections.Generic.List<RigaTimeSheet> lista, Trasferta trasferta)
        {
            // Window start is set on the outbound arrival date to the later of the arrival time
            // and the schedule start. For example, arrival 36000 (10:00) against 28800 (8:00)
            // gives 10:00.
            DateTime vOrarioMinimoCalcolo = UtilityGestionale.AssegnaOrario(trasferta.DataFineAndata, trasferta.OraArrivoAndata > Entity.InquadramentoEDI.RigheInquadramento[0].OrarioInizio ? trasferta.OraArrivoAndata : Entity.InquadramentoEDI.RigheInquadramento[0].OrarioInizio);
            // Window end is set on the return departure date to the earlier of the departure time
            // and the schedule end. For example, departure 18:00 against an end of 17:00 gives
            // 17:00.
            DateTime vOrarioMassimoCalcolo = UtilityGestionale.AssegnaOrario(trasferta.DataInizioRitorno, trasferta.OraPartenzaRitorno > Entity.InquadramentoEDI.RigheInquadramento[0].OrarioFine ? Entity.InquadramentoEDI.RigheInquadramento[0].OrarioFine : trasferta.OraPartenzaRitorno);

            RigaTimeSheet vRigaTimeSheet = new RigaTimeSheet();

            // If the window starts in a different month from DataInizio, the start is moved to
            // midnight on the first of DataInizio's month, so a trip that began the previous month
            // yields rows from day one.
            if ((vOrarioMinimoCalcolo.Month != Entity.DataInizio.Month) || (vOrarioMinimoCalcolo.Year != Entity.DataInizio.Year))
                vOrarioMinimoCalcolo = new DateTime(Entity.DataInizio.Year, Entity.DataInizio.Month, 1);
            // Days counts whole 24-hour periods, so Mon 10:00 to Wed 17:00 gives 2 and the loop
            // visits three days.
            TimeSpan gg = vOrarioMassimoCalcolo - vOrarioMinimoCalcolo;
            for (int i = 0; i <= gg.Days; i++)
            {
                DateTime vOrarioInizioTimesheet = new DateTime();
                DateTime vOrarioFineTimesheet = new DateTime();

                // The first day starts at the window start and later days start at the schedule
                // start time. Days with zero or fewer scheduled hours are skipped.
                if (i == 0)
                {
                    if (GetOreDaLavorare(vOrarioMinimoCalcolo) <= 0)
                        continue;
                    vOrarioInizioTimesheet = vOrarioMinimoCalcolo;
                }
                else
                {
                    if (GetOreDaLavorare(vOrarioMinimoCalcolo.AddDays(i)) <= 0)
                        continue;
                    vOrarioInizioTimesheet = new DateTime(vOrarioMinimoCalcolo.AddDays(i).Year, vOrarioMinimoCalcolo.AddDays(i).Month, vOrarioMinimoCalcolo.AddDays(i).Day, GetOreFromOrario(Entity.InquadramentoEDI.RigheInquadramento[0].OrarioInizio), GetSecondiFromOrario(Entity.InquadramentoEDI.RigheInquadramento[0].OrarioInizio), 0);
                }

                // The last iteration ends at the window end and the others end at the schedule end
                // time. On the last iteration the hours check uses the window end's own date.
                if (i == gg.Days)
                {
                    if (GetOreDaLavorare(vOrarioMassimoCalcolo) <= 0)
                        continue;
                    vOrarioFineTimesheet = vOrarioMassimoCalcolo;
                }
                else
                {
                    vOrarioFineTimesheet = new DateTime(vOrarioMinimoCalcolo.AddDays(i).Year, vOrarioMinimoCalcolo.AddDays(i).Month, vOrarioMinimoCalcolo.AddDays(i).Day, GetOreFromOrario(Entity.InquadramentoEDI.RigheInquadramento[0].OrarioFine), GetSecondiFromOrario(Entity.InquadramentoEDI.RigheInquadramento[0].OrarioFine), 0);
                }

                // Keeps only rows of positive length whose end falls in DataInizio's month and
                // year.
                if (vOrarioFineTimesheet > vOrarioInizioTimesheet)
                    if (vOrarioFineTimesheet.Month == Entity.DataInizio.Month)
                        if (vOrarioFineTimesheet.Year == Entity.DataInizio.Year)
                        {
                            // The hours passed are those scheduled for the window's final date.
                            // When they are positive, GetRigaTimesheet stores them as Ore in place
                            // of start and end times.
                            vRigaTimeSheet = GetRigaTimesheet(trasferta, false, vOrarioInizioTimesheet, vOrarioFineTimesheet, GetOreDaLavorare(vOrarioMassimoCalcolo));
                            if (vRigaTimeSheet != null)
                                lista.Add(vRigaTimeSheet);
                        }
            }
        }

        protected virtual void SetRigheViaggio(System.Collections.Generic.List<RigaTimeSheet> lista, Trasferta trasferta, bool isAndata)
        {
            DateTime vOrarioMinimoCalcolo = isAndata ?
                UtilityGestionale.AssegnaOrario(trasferta.DataInizioAndata, trasferta.OraPartenzaAndata) :
                UtilityGestionale.AssegnaOrario(trasferta.DataInizioRitorno, trasferta.OraPartenzaRitorno);

            DateTime vOrarioMassimoCalcolo = isAndata ?
                UtilityGestionale.AssegnaOrario(trasferta.DataFineAndata, trasferta.OraArrivoAndata) :
                UtilityGestionale.AssegnaOrario(trasferta.DataFineRitorno, trasferta.OraArrivoRitorno);

            TimeSpan gg = vOrarioMassimoCalcolo - vOrarioMinimoCalcolo;
            RigaTimeSheet vRigaTimeSheet = new RigaTimeSheet();

            // A leg that starts and ends on the same date becomes a single row if that date is in
            // DataInizio's month. Otherwise the per-day loop runs.
            if (vOrarioMinimoCalcolo.Date == vOrarioMassimoCalcolo.Date)
                if (vOrarioMinimoCalcolo.Month == Entity.DataInizio.Month)
                    if (vOrarioMinimoCalcolo.Year == Entity.DataInizio.Year)
                    {
                        vRigaTimeSheet = GetRigaTimesheet(trasferta, true, vOrarioMinimoCalcolo, vOrarioMassimoCalcolo, 0);
                        if (vRigaTimeSheet != null)
                            lista.Add(vRigaTimeSheet);
                        return;
                    }

            // Legs spanning several days are split at midnight. For example, Mon 20:00 to Wed
            // 21:00 gives Days 2 and three rows: Mon 20:00 to midnight, all of Tue, and Wed 00:00
            // to 21:00. Days outside DataInizio's month are skipped.
            for (int i = 0; i <= gg.Days; i++)
            {
                if (i == 0)
                {
                    if (vOrarioMinimoCalcolo.Month == Entity.DataInizio.Month)
                        if (vOrarioMinimoCalcolo.Year == Entity.DataInizio.Year)
                        {
                            vRigaTimeSheet = GetRigaTimesheet(trasferta, true, vOrarioMinimoCalcolo, vOrarioMinimoCalcolo.Date.AddDays(1), 0);
                            if (vRigaTimeSheet != null)
                                lista.Add(vRigaTimeSheet);
                        }
                }
                else if (i != gg.Days)
                {
                    if (vOrarioMinimoCalcolo.Date.AddDays(i).Month == Entity.DataInizio.Month)
                        if (vOrarioMinimoCalcolo.Date.AddDays(i).Year == Entity.DataInizio.Year)
                        {
                            vRigaTimeSheet = GetRigaTimesheet(trasferta, true, vOrarioMinimoCalcolo.Date.AddDays(i), vOrarioMinimoCalcolo.Date.AddDays(i + 1), 0);
                            if (vRigaTimeSheet != null)
                                lista.Add(vRigaTimeSheet);
                        }
                }
                else
                {
                    if (vOrarioMassimoCalcolo.Date.Month == Entity.DataInizio.Month)
                        if (vOrarioMassimoCalcolo.Date.Year == Entity.DataInizio.Year)
                        {
                            vRigaTimeSheet = GetRigaTimesheet(trasferta, true, vOrarioMassimoCalcolo.Date, vOrarioMassimoCalcolo, 0);
                            if (vRigaTimeSheet != null)
                                lista.Add(vRigaTimeSheet);
                        }
                }
            }
        }

        /// <summary>
        /// Returns null when the end is not after the start, and callers then add no row. The row
        /// takes job, cost centre and trip data from the trip and the role from the entity's
        /// personnel record, and isViaggio chooses the travel or the standard default time regime.
        /// </summary>
        protected virtual RigaTimeSheet GetRigaTimesheet(Trasferta trasferta, bool isViaggio, DateTime orarioInizio, DateTime orarioFine, int totaleOre)
        {
            if (orarioFine > orarioInizio)
            {
                RigaTimeSheet vRigaTimeSheet = new RigaTimeSheet();
                vRigaTimeSheet.IdTimesheet = Entity.IdTimeSheet;
                vRigaTimeSheet.Data = orarioInizio.Date;
                vRigaTimeSheet.GiornoSettimana = DateUtility.NomeGiornoSettimanaShort(vRigaTimeSheet.Data);
                vRigaTimeSheet.Commessa = trasferta.Commessa;
                vRigaTimeSheet.SottoCommessa = trasferta.SottoCommessa;
                vRigaTimeSheet.CentroDiCosto = trasferta.CentroDiCosto;
                vRigaTimeSheet.SottoCentroDiCosto = trasferta.SottoCentroDiCosto;
                vRigaTimeSheet.RegimeOrario = isViaggio ? Entity.DefaultRegimeOrarioViaggio : Entity.DefaultRegimeOrarioStandard;
                vRigaTimeSheet.DescrizioneRegimeOrario = isViaggio ? Entity.DescrizioneDefaultRegimeOrarioViaggio : Entity.DescrizioneDefaultRegimeOrarioStandard;
                vRigaTimeSheet.IdTrasferta = trasferta.IdTrasferta;
                vRigaTimeSheet.DescrizioneTrasferta = trasferta.Descrizione;
                vRigaTimeSheet.Ruolo = Entity.PersonaleEDI.Ruolo;

                // A positive totaleOre is stored as Ore alone. Otherwise OraInizio and OraFine are
                // seconds since midnight and Ore is the span in seconds, so 20:00 to the next
                // midnight gives 72000, 0 and 14400.
                if (totaleOre > 0)
                    vRigaTimeSheet.Ore = totaleOre;
                else
                {
                    vRigaTimeSheet.OraInizio = Convert.ToInt32((orarioInizio - orarioInizio.Date).TotalSeconds);
                    vRigaTimeSheet.OraFine = Convert.ToInt32((orarioFine - orarioFine.Date).TotalSeconds);
                    vRigaTimeSheet.Ore = Convert.ToInt32((orarioFine - orarioInizio).TotalSeconds);
                } 
                
                return vRigaTimeSheet;
            }
            else
                return null;
        }

        /// <summary>
        /// Passes the date to the first schedule row's GetOreDaLavorare.
        /// </summary>
        private int GetOreDaLavorare(DateTime giorno)
        {
            return Entity.InquadramentoEDI.RigheInquadramento[0].GetOreDaLavorare(giorno);
        }

        /// <summary>
        /// Whole hours of a seconds-since-midnight time, so 30600 gives 8.
        /// </summary>
        private int GetOreFromOrario(int orario)
        {
            return orario / 3600;
        }

        /// <summary>
        /// Minutes within the hour, so 30600 gives 30. The result is used as the minute part when
        /// building DateTime values.
        /// </summary>
        private int GetSecondiFromOrario(int orario)
        {
            return (orario % 3600) / 60;
        }

    }
}
