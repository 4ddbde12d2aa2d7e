/*
 * Inserts entries for a chosen type and bank into the working table held by Entity.Scritture,
 * either once or on a recurring schedule. Read copies the table and the start and end dates from
 * the caller's parameter. The Confirm action works out how many entries to make and writes the
 * first one at DataInizio. For recurring cases it then builds an anchor date and steps it forward
 * with CalcolaData, inserting one row per step through ScriviExtraContabile. The fields mLastDate
 * and mOldDate carry the stepping state between these calls, and CheckEntity validates the
 * required inputs.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Text;

namespace Pellarex.Contabilita
{
    public class GeneraScrittureExtraContabiliEngine
      : ModalEngineBase
    {
        /// <summary>
        /// Holds the date before the weekend shift. CalcolaData sets it, and ScriviExtraContabile
        /// copies it into mLastDate so the next step starts from the schedule date, not from the
        /// Monday it was moved to.
        /// </summary>
        private DateTime mOldDate;
        /// <summary>
        /// The current step of the recurrence; each loop turn replaces it with the next date.
        /// </summary>
        private DateTime mLastDate;

        protected GeneraScrittureExtraContabiliEngine(String itemName)
          : base(itemName)
        { }

        protected GeneraScrittureExtraContabiliEntity Entity
        {
            get { return (GeneraScrittureExtraContabiliEntity)mEntity; }
        }

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            if (param != null)
            {
                var entityParam = param as GeneraScrittureExtraContabiliParamEntity;
                Entity.Scritture = entityParam.Scritture;
                Entity.DataInizio = entityParam.DataInizio;
                Entity.DataFineSenzaLimite = entityParam.DataFine;
            }
            return mEntity;
        }

        protected override ResultEntity Action(string actionName)
        {
            // Other actions go to the base class and get an empty result.
            switch (actionName)
            {
                case "Confirm":
                    return CreaResultScrittureExtra();
                default:
                    base.Action(actionName);
                    return new ResultEntity();
            }
        }

        private ResultEntity CreaResultScrittureExtra()
        {
            var result = new ResultEntity();

            // With neither an end date nor a count, the range defaults to five years from
            // DataInizio.
            if (DBHelper.IsNullDate(Entity.DataFine) && Entity.NumeroRate == 0)
            {
                Entity.DataFine = Entity.DataInizio.AddYears(5);
            }

            // The computed count includes the start date itself as the first entry.
            if (Entity.NumeroRate == 0)
                Entity.NumeroRate = CalcolaNroRate();

            // The first entry is always written at DataInizio; the loop below adds NumeroRate - 1
            // more.
            ScriviExtraContabile(Entity.DataInizio);
            if (Entity.TipoPeriodicita == PeriodicitaTipologiaScritturaExtra.NonRicorrente)
            {
                Refresh(Entity.Scritture);
                result.Data.Add(Entity.Scritture);
                return result;
            }

            // GiornoMese 0 means unset and falls back to the first of the month.
            if (Entity.GiornoMese == 0)
                Entity.GiornoMese = 1;

            // Mese is stored one above the month it stands for, and the anchor below subtracts one
            // again. With Nessuno, a DataInizio in March gives (int)Mese = 4 and an anchor in
            // month 3.
            if (Entity.Mese != RicorrenzaAnnualeMese.Nessuno)
            {
                Entity.Mese = Entity.Mese + 1;
            }
            else
            {
                Entity.Mese = (RicorrenzaAnnualeMese)Entity.DataInizio.Month + 1;
            }

            // Weekly schedules anchor on the chosen weekday on or before DataInizio.
            if (Entity.Periodicita == PeriodicitaScritturaExtra.Settimanale)
            {
                mLastDate = DataAlGiornoSettimana(Entity.DataInizio);
            }
            else
            {

                // The anchor date itself is never written; the first loop step starts from it. A
                // GiornoMese past the end of that month is limited to the month's last day.
                mLastDate = new DateTime(Entity.DataInizio.Year, (int)Entity.Mese - 1, Math.Min(Entity.GiornoMese, DateTime.DaysInMonth(Entity.DataInizio.Year, (int)Entity.Mese - 1)));
                // This check and the one below compare the already shifted Mese.
                if (Entity.DataInizio.Month == 12 && Entity.Mese == RicorrenzaAnnualeMese.Dicembre)
                {
                    mLastDate = mLastDate.AddYears(1);
                }

                if (Entity.Mese == RicorrenzaAnnualeMese.Gennaio)
                {
                    // December has 31 days, so any GiornoMese from 1 to 31 needs no clamp here.
                    mLastDate = new DateTime(Entity.DataInizio.Year, 12, Entity.GiornoMese);
                }
            }

            // The loop makes NumeroRate - 1 turns because the first entry was already written; a
            // count of 0 or 1 adds nothing.
            for (int i = 0; i < Entity.NumeroRate - 1; i++)
            {
                mLastDate = CalcolaData(mLastDate);

                ScriviExtraContabile(mLastDate);
            }

            Refresh(Entity.Scritture);

            result.Data.Add(Entity.Scritture);
            return result;

        }

        /// <summary>
        /// Runs the base checks first, then adds this engine's field errors to the same list.
        /// </summary>
        protected override void CheckEntity(MessageList messageList)
        {
            base.CheckEntity(messageList);

            ControllaDati(messageList);
        }

        /// <summary>
        /// Every failing check adds its own error, so all problems are reported together. Each
        /// error is tied to a field name except the amount error.
        /// </summary>
        private void ControllaDati(MessageList messageList)
        {
            if (DBHelper.IsNullDate(Entity.DataInizio))
            {
                messageList.Add(new MessageItem("Impostare la data di inizio periodo", -1, "DataInizio", MessageType.Error));
            }
            if (string.IsNullOrWhiteSpace(Entity.CodScritturaExtra))
            {
                messageList.Add(new MessageItem("Inserire il tipo di scrittura", -1, "CodScritturaExtra", MessageType.Error));
            }
            // A recurring type whose Periodicita is still RicorrenzaSelezionata is rejected.
            if (Entity.Periodicita == PeriodicitaScritturaExtra.RicorrenzaSelezionata &&
                Entity.TipoPeriodicita != PeriodicitaTipologiaScritturaExtra.NonRicorrente)
            {
                messageList.Add(new MessageItem("Inserire il tipo di periodicità", -1, "Periodicita", MessageType.Error));
            }
            if (Entity.IdBanca == 0)
            {
                messageList.Add(new MessageItem("Inserire la banca ditta", -1, "IdBanca", MessageType.Error));
            }
            if (string.IsNullOrWhiteSpace(Entity.Descrizione))
            {
                messageList.Add(new MessageItem("Inserire la descrizione", -1, "Descrizione", MessageType.Error));
            }
            if (Entity.Entrata == 0 && Entity.Uscita == 0)
            {
                messageList.Add(new MessageItem("Compilare un importo tra Entrata ed Uscita", -1, MessageType.Error));
            }
        }

        /// <summary>
        /// Computes the next date from the previous one by periodicity. When
        /// ConsideraSettimanaLavorativa is set, it also stores the unshifted date in mOldDate.
        /// </summary>
        private DateTime CalcolaData(DateTime lastDate)
        {
            DateTime result = new DateTime();
            if (Entity.Periodicita == PeriodicitaScritturaExtra.Settimanale)
            {
                if (Entity.ConsideraSettimanaLavorativa)
                {
                    result = DataModificata(lastDate.AddDays(7));
                    mOldDate = lastDate.AddDays(7);
                }
                else
                {
                    result = lastDate.AddDays(7);
                }

            }
            else if (Entity.Periodicita == PeriodicitaScritturaExtra.Annuale)
            {
                if (Entity.ConsideraSettimanaLavorativa)
                {
                    result = DataModificata(lastDate.AddYears(1));
                    mOldDate = lastDate.AddYears(1);
                }
                else
                {
                    result = lastDate.AddYears(1);
                }
            }
            else
            {
                // The month step comes from the enum's numeric value, less one for every
                // periodicity except Semestrale.
                int mesi = Entity.Periodicita == PeriodicitaScritturaExtra.Semestrale ? (int)Entity.Periodicita : (int)Entity.Periodicita - 1;

                if (Entity.ConsideraSettimanaLavorativa)
                {
                    // AddMonths clamps to the month's end, and AlGiornoMese pushes the day back up
                    // to GiornoMese. With GiornoMese 31, 31 Jan gives 28 Feb in a non-leap year,
                    // and the next step raises 28 Mar to 31 Mar.
                    DateTime temp = AlGiornoMese(lastDate.AddMonths(mesi));
                    result = DataModificata(temp);
                    mOldDate = temp;
                }
                else
                {
                    result = AlGiornoMese(lastDate.AddMonths(mesi));
                }
            }

            // Forcing the month end overrides the date computed above, and the weekend shift comes
            // after it. A month end on a Saturday therefore becomes the following Monday, in the
            // next month.
            if (Entity.ForzaFineMese)
            {
                result = DateUtility.UltimoGiornoMese(result.Month, result.Year);
                if (Entity.ConsideraSettimanaLavorativa)
                {
                    mOldDate = result;
                    result = DataModificata(result);
                }
            }
            return result;
        }

        /// <summary>
        /// Moves Saturday and Sunday to the following Monday; weekdays pass through unchanged.
        /// </summary>
        private DateTime DataModificata(DateTime nuovaData)
        {
            switch (nuovaData.DayOfWeek)
            {
                case DayOfWeek.Saturday: { return nuovaData.AddDays(2); }
                case DayOfWeek.Sunday: { return nuovaData.AddDays(1); }
                default: { return nuovaData; }
            }
        }

        /// <summary>
        /// Only moves forward within the month: a date already at or past the clamped GiornoMese is
        /// returned as is.
        /// </summary>
        private DateTime AlGiornoMese(DateTime data)
        {
            int giorno = Math.Min(Entity.GiornoMese, DateTime.DaysInMonth(data.Year, data.Month));
            return giorno > data.Day ? data.AddDays(giorno - data.Day) : data;
        }

        /// <summary>
        /// Walks back one day at a time until the weekday matches, so the result is at most six
        /// days before dataInizio. Nessuno is first replaced by Domenica on the entity.
        /// </summary>
        private DateTime DataAlGiornoSettimana(DateTime dataInizio)
        {
            if (Entity.GiornoSettimana == GiornoSettimana.Nessuno) Entity.GiornoSettimana = GiornoSettimana.Domenica;
            while (dataInizio.DayOfWeek != (DayOfWeek)Entity.GiornoSettimana)
            {
                dataInizio = dataInizio.AddDays(-1);
            }
            return dataInizio;
        }

        /// <summary>
        /// Inserts via INSERT ... SELECT with an inner join, so nothing is inserted when the type
        /// code or the bank id finds no row.
        /// </summary>
        private void ScriviExtraContabile(DateTime dataOperazione)
        {
            DataParameters pars = new DataParameters();

            pars.Add(new DataParameter("@idBancaDitta", DataType.Int, Entity.IdBanca));
            pars.Add(new DataParameter("@dataOperazione", DataType.Date, dataOperazione));
            // dataOperazione is already in pars, so this resets only the stepping base and not the
            // date being written.
            if (Entity.ConsideraSettimanaLavorativa)
            {
                mLastDate = mOldDate;
            }
            pars.Add(new DataParameter("@descrizione", DataType.String, Entity.Descrizione));
            pars.Add(new DataParameter("@codScritturaExtra", DataType.String, Entity.CodScritturaExtra));
            pars.Add(new DataParameter("@entrata", DataType.Decimal, Entity.Entrata));
            pars.Add(new DataParameter("@uscita", DataType.Decimal, Entity.Uscita));
            // Each new row is marked Added and stamped with the current time.
            pars.Add(new DataParameter("@tempTableColumnState ", DataType.Int, TempTableColumnState.Added));
            pars.Add(new DataParameter("@UltimaModifica", DataType.Date, DateTime.Now)); 

            StringBuilder sb = new StringBuilder();
            var db = DataDBFactory.DBCreate();

            sb.AppendFormat(@"INSERT INTO {0} (DescrizioneScrittura, CodScritturaExtra, Descrizione, Entrata, Uscita,  IdBancaDitta, DataOperazione, TempTableColumnState, DescrizioneBanca, UltimaModifica)
                                SELECT T.Descrizione as DescrizioneScrittura, @codScritturaExtra, @descrizione, @entrata, @uscita, @idBancaDitta, @dataOperazione, @tempTableColumnState, STDBancheDitta.Descrizione AS DescrizioneBanca, @UltimaModifica
                                FROM CRDTipoScrittureExtra T
                                INNER JOIN STDBancheDitta ON STDBancheDitta.IdBanca = @idBancaDitta
                                WHERE T.CodScritturaExtra = @CodScritturaExtra", Entity.Scritture.TableName);
            db.ExecuteCommand(sb.ToString(), pars);
        }

        /// <summary>
        /// Counts entries including the start date. Weekly over 20 days gives 20 / 7 = 2, plus one,
        /// so 3 entries. The other periodicities divide the month difference by their length in
        /// months.
        /// </summary>
        private int CalcolaNroRate()
        {

            switch (Entity.Periodicita)
            {
                case PeriodicitaScritturaExtra.Settimanale:
                    return (Entity.DataFine - Entity.DataInizio).Days / 7 + 1;
                case PeriodicitaScritturaExtra.Mensile:
                    return DateUtility.NumeroMesiTraDate(Entity.DataInizio, Entity.DataFine) + 1;
                case PeriodicitaScritturaExtra.Bimestrale:
                    return DateUtility.NumeroMesiTraDate(Entity.DataInizio, Entity.DataFine) / 2 + 1;
                case PeriodicitaScritturaExtra.Trimestrale:
                    return DateUtility.NumeroMesiTraDate(Entity.DataInizio, Entity.DataFine) / 3 + 1;
                case PeriodicitaScritturaExtra.QuadriMestrale:
                    return DateUtility.NumeroMesiTraDate(Entity.DataInizio, Entity.DataFine) / 4 + 1;
                case PeriodicitaScritturaExtra.Semestrale:
                    return DateUtility.NumeroMesiTraDate(Entity.DataInizio, Entity.DataFine) / 6 + 1;
                case PeriodicitaScritturaExtra.Annuale:
                    return DateUtility.NumeroMesiTraDate(Entity.DataInizio, Entity.DataFine) / 12 + 1;
                // Any other periodicity gives 0, so only the first entry at DataInizio is written,
                // since the loop then makes no turns.
                default:
                    return 0;
            }
        }
    }
}
