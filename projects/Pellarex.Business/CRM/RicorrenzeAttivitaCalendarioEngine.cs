/*
 * Converts a calendar recurrence between DevExpress's serialised RecurrenceInfo XML and the flat
 * fields of RicorrenzeAttivitaCalendarioEntity that a modal form edits. Read copies the start date
 * and the XML from the parameter entity, then calls LeggiRicorrenza. LeggiRicorrenza parses the
 * XML into a recurrence kind (daily, weekly, monthly or yearly), its pattern fields and an end
 * rule. On the Ok action, SalvaRicorrenza does the reverse: it builds a new pattern appointment
 * from the entity fields and returns its XML under the key RecurrenceInfo. Delete returns an empty
 * string under that same key. Both directions use the same enum pairings, so their mappings mirror
 * each other.
 */
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Compatibility;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;

namespace Pellarex.CRM
{
  /// <summary>
  /// Holds no state of its own: everything is read from and written to the entity kept in the base
  /// class's mEntity.
  /// </summary>
  public class RicorrenzeAttivitaCalendarioEngine : ModalEngineBase
  {
    /// <summary>
    /// Only derived types can call this constructor; itemName is passed unchanged to
    /// ModalEngineBase.
    /// </summary>
    protected RicorrenzeAttivitaCalendarioEngine(string itemName) : base(itemName)
    { }

    #region Proprietà

    /// <summary>
    /// Uses a hard cast, so it throws InvalidCastException if mEntity is some other entity type,
    /// and returns null before Read has assigned mEntity.
    /// </summary>
    public RicorrenzeAttivitaCalendarioEntity Entity 
    {
      get { return (RicorrenzeAttivitaCalendarioEntity) mEntity; }
    }

    #endregion 
  
    #region Overrides

    /// <summary>
    /// Order matters here: StartDate and RecurrenceInfo must be on the entity before
    /// LeggiRicorrenza runs, because that method parses Entity.RecurrenceInfo.
    /// </summary>
    protected override AbstractModalEntity Read(GenericParamEntity param)
    {
      // The base read creates the entity, and every later step writes into it through the Entity
      // property.
      mEntity = base.Read(param);

      // param must be a RicorrenzeParamEntity; with any other type the as-cast gives null and the
      // next line throws.
      var paramEntity = param as RicorrenzeParamEntity;
      
      Entity.StartDate = paramEntity.StartDate;
      Entity.RecurrenceInfo = paramEntity.RecurrenceInfo;

      // Fills the form fields from the XML just copied, so the dialog opens showing the stored
      // rule.
      LeggiRicorrenza();      

      return Entity;
    }

    /// <summary>
    /// Adds no checks of its own; validation is whatever the base class does.
    /// </summary>
    protected override void CheckEntity(MessageList messageList)
    {
      base.CheckEntity(messageList);
    }

    /// <summary>
    /// The caller reads the outcome from result.Data under the key RecurrenceInfo. An action name
    /// other than Ok or Delete returns an empty ResultEntity.
    /// </summary>
    protected override ResultEntity Action(string actionName)
    {
      ResultEntity result = new ResultEntity();

      switch (actionName)
      {
        case "Ok":
          // result is passed by ref, but SalvaRicorrenza only adds to its Data and never replaces
          // the object.
          SalvaRicorrenza(ref result);
          break;

        case "Delete":
          // An empty string under the same key tells the caller to drop the recurrence, while Ok
          // puts the new XML there.
          result.Data.Add("RecurrenceInfo", string.Empty);
          break;
      }

      return result;
    }

    #endregion

    #region Metodi Privati

    /// <summary>
    /// Fills the entity only for the fields of the kind found. It never clears the fields of other
    /// kinds or weekday flags left from earlier, and an enum value matched by no case leaves the
    /// target field unchanged.
    /// </summary>
    private void LeggiRicorrenza()
    {
      // A pattern appointment is created only to obtain a RecurrenceInfo object that can parse and
      // hold the XML; it is never added to a scheduler.
      var evento = StaticAppointmentFactory.CreateAppointment(AppointmentType.Pattern);

      // Must come before the switches, because every case reads the values it loads.
      evento.RecurrenceInfo.FromXml(Entity.RecurrenceInfo);
      switch (evento.RecurrenceInfo.Type)
      {
        case RecurrenceType.Daily:
          Entity.TipoRicorrenza = TipoRicorrenza.Giornaliera;
          // A periodicity of zero or less is ignored, so NumeroGiorni keeps its current value in
          // that case.
          if (evento.RecurrenceInfo.Periodicity>0)
            Entity.NumeroGiorni = evento.RecurrenceInfo.Periodicity;
          break;

        case RecurrenceType.Weekly:
          Entity.TipoRicorrenza = TipoRicorrenza.Settimanale;
          Entity.NumeroSettimane = evento.RecurrenceInfo.Periodicity;
          // OR-ing a day into the mask leaves it unchanged only when that day's bit is already
          // set. Example: WeekDays Monday|Friday OR Monday gives the same value, so Lunedi is
          // ticked; OR Tuesday adds a bit, so Martedi is not. The flags are only ever set to true
          // here.
          if (evento.RecurrenceInfo.WeekDays == (evento.RecurrenceInfo.WeekDays | WeekDays.Monday)) //Lunedi
            Entity.GiornoSettimanaLunedi = true;

          if (evento.RecurrenceInfo.WeekDays == (evento.RecurrenceInfo.WeekDays | WeekDays.Tuesday)) //Martedi
            Entity.GiornoSettimanaMartedi = true;

          if (evento.RecurrenceInfo.WeekDays == (evento.RecurrenceInfo.WeekDays | WeekDays.Wednesday)) //Mercoledi
            Entity.GiornoSettimanaMercoledi = true;

          if (evento.RecurrenceInfo.WeekDays == (evento.RecurrenceInfo.WeekDays | WeekDays.Thursday)) //Giovedi
            Entity.GiornoSettimanaGiovedi = true;

          if (evento.RecurrenceInfo.WeekDays == (evento.RecurrenceInfo.WeekDays | WeekDays.Friday)) //Venerdi
            Entity.GiornoSettimanaVenerdi = true;

          if (evento.RecurrenceInfo.WeekDays == (evento.RecurrenceInfo.WeekDays | WeekDays.Saturday)) //Sabato
            Entity.GiornoSettimanaSabato = true;

          if (evento.RecurrenceInfo.WeekDays == (evento.RecurrenceInfo.WeekDays | WeekDays.Sunday)) //Domenica
            Entity.GiornoSettimanaDomenica = true;
          break;

        case RecurrenceType.Monthly:
          Entity.TipoRicorrenza = TipoRicorrenza.Mensile;
          // WeekOfMonth None marks the day-number form, such as day 15 every 2 months.
          // SalvaRicorrenza writes None for that form, so the two methods agree.
          if (evento.RecurrenceInfo.WeekOfMonth == WeekOfMonth.None)
          {
            Entity.NumeroGiornoMese = evento.RecurrenceInfo.DayNumber;
            Entity.OgniMese = evento.RecurrenceInfo.Periodicity;
          }
          else
          {
            // Maps the week ordinal to the entity's enum; the mapping is the reverse of the one in
            // SalvaRicorrenza.
            switch (evento.RecurrenceInfo.WeekOfMonth)
            {
              case WeekOfMonth.First:
                Entity.RicorrenzaMensileGiorno = RicorrenzaMensileGiorno.Primo;
                break;
              case WeekOfMonth.Fourth:
                Entity.RicorrenzaMensileGiorno = RicorrenzaMensileGiorno.Quarto;
                break;
              case WeekOfMonth.Last:
                Entity.RicorrenzaMensileGiorno = RicorrenzaMensileGiorno.Ultimo;
                break;
              case WeekOfMonth.Second:
                Entity.RicorrenzaMensileGiorno = RicorrenzaMensileGiorno.Secondo;
                break;
              case WeekOfMonth.Third:
                Entity.RicorrenzaMensileGiorno = RicorrenzaMensileGiorno.Terzo;
                break;
            }
            // Matches whole masks only. A single day or one of the three named sets (EveryDay,
            // WeekendDays, WorkDays) is found, but any other combination matches no case and
            // leaves RicorrenzaMensileGiornoSettimana unchanged.
            switch (evento.RecurrenceInfo.WeekDays)
            {
              case WeekDays.Monday:
                Entity.RicorrenzaMensileGiornoSettimana = RicorrenzaMensileGiornoSettimana.Lunedi;
                break;
              case WeekDays.Tuesday:
                Entity.RicorrenzaMensileGiornoSettimana = RicorrenzaMensileGiornoSettimana.Martedi;
                break;
              case WeekDays.Wednesday:
                Entity.RicorrenzaMensileGiornoSettimana = RicorrenzaMensileGiornoSettimana.Mercoledi;
                break;
              case WeekDays.Thursday:
                Entity.RicorrenzaMensileGiornoSettimana = RicorrenzaMensileGiornoSettimana.Giovedi;
                break;
              case WeekDays.Friday:
                Entity.RicorrenzaMensileGiornoSettimana = RicorrenzaMensileGiornoSettimana.Venerdi;
                break;
              case WeekDays.EveryDay:
                Entity.RicorrenzaMensileGiornoSettimana = RicorrenzaMensileGiornoSettimana.Tutti;
                break;
              case WeekDays.WeekendDays:
                Entity.RicorrenzaMensileGiornoSettimana = RicorrenzaMensileGiornoSettimana.GiornoSettimana;
                break;
              case WeekDays.WorkDays:
                Entity.RicorrenzaMensileGiornoSettimana = RicorrenzaMensileGiornoSettimana.GiornoLavorativo;
                break;
              case WeekDays.Saturday:
                Entity.RicorrenzaMensileGiornoSettimana = RicorrenzaMensileGiornoSettimana.Sabato;
                break;
              case WeekDays.Sunday:
                Entity.RicorrenzaMensileGiornoSettimana = RicorrenzaMensileGiornoSettimana.Domenica;
                break;
            }
            // The Nth-weekday form keeps its interval in OgniMeseSettimana, apart from OgniMese of
            // the day-number form, and SalvaRicorrenza reads the same field back.
            Entity.OgniMeseSettimana = evento.RecurrenceInfo.Periodicity;
          }
          break;

        case RecurrenceType.Yearly:
          Entity.TipoRicorrenza = TipoRicorrenza.Annuale;
          // WeekOfMonth None marks the fixed month-and-day form. Otherwise the rule is read as
          // an Nth weekday of a month. Month is cast straight to RicorrenzaAnnualeMese, so that
          // enum's values must equal the scheduler's month numbers.
          if (evento.RecurrenceInfo.WeekOfMonth == WeekOfMonth.None)
          {
            Entity.MeseAnnuale = (RicorrenzaAnnualeMese)evento.RecurrenceInfo.Month;
            Entity.GiornoMeseAnnuale = evento.RecurrenceInfo.DayNumber;
          }
          else
          {
            // The yearly ordinal and weekday reuse the monthly enum types but go into the separate
            // RicorrenzaAnnuale fields.
            switch (evento.RecurrenceInfo.WeekOfMonth)
            {
              case WeekOfMonth.First:
                Entity.RicorrenzaAnnualeGiorno = RicorrenzaMensileGiorno.Primo;
                break;
              case WeekOfMonth.Fourth:
                Entity.RicorrenzaAnnualeGiorno = RicorrenzaMensileGiorno.Quarto;
                break;
              case WeekOfMonth.Last:
                Entity.RicorrenzaAnnualeGiorno = RicorrenzaMensileGiorno.Ultimo;
                break;
              case WeekOfMonth.Second:
                Entity.RicorrenzaAnnualeGiorno = RicorrenzaMensileGiorno.Secondo;
                break;
              case WeekOfMonth.Third:
                Entity.RicorrenzaAnnualeGiorno = RicorrenzaMensileGiorno.Terzo;
                break;
            }
            // As in the monthly case, a weekday mask other than one day or a named set matches no
            // case.
            switch (evento.RecurrenceInfo.WeekDays)
            {
              case WeekDays.Monday:
                Entity.RicorrenzaAnnualeGiornoSettimana = RicorrenzaMensileGiornoSettimana.Lunedi;
                break;
              case WeekDays.Tuesday:
                Entity.RicorrenzaAnnualeGiornoSettimana = RicorrenzaMensileGiornoSettimana.Martedi;
                break;
              case WeekDays.Wednesday:
                Entity.RicorrenzaAnnualeGiornoSettimana = RicorrenzaMensileGiornoSettimana.Mercoledi;
                break;
              case WeekDays.Thursday:
                Entity.RicorrenzaAnnualeGiornoSettimana = RicorrenzaMensileGiornoSettimana.Giovedi;
                break;
              case WeekDays.Friday:
                Entity.RicorrenzaAnnualeGiornoSettimana = RicorrenzaMensileGiornoSettimana.Venerdi;
                break;
              case WeekDays.EveryDay:
                Entity.RicorrenzaAnnualeGiornoSettimana = RicorrenzaMensileGiornoSettimana.Tutti;
                break;
              case WeekDays.WeekendDays:
                Entity.RicorrenzaAnnualeGiornoSettimana = RicorrenzaMensileGiornoSettimana.GiornoSettimana;
                break;
              case WeekDays.WorkDays:
                Entity.RicorrenzaAnnualeGiornoSettimana = RicorrenzaMensileGiornoSettimana.GiornoLavorativo;
                break;
              case WeekDays.Saturday:
                Entity.RicorrenzaAnnualeGiornoSettimana = RicorrenzaMensileGiornoSettimana.Sabato;
                break;
              case WeekDays.Sunday:
                Entity.RicorrenzaAnnualeGiornoSettimana = RicorrenzaMensileGiornoSettimana.Domenica;
                break;
            }
            // The Nth-weekday form keeps its month in MeseAnnualeSettimana, apart from
            // MeseAnnuale, with the same direct cast.
            Entity.MeseAnnualeSettimana = (RicorrenzaAnnualeMese)evento.RecurrenceInfo.Month;
          }
          break;
      }
      // The end rule is read for every kind of recurrence. End is copied only for EndByDate, and
      // OccurrenceCount only for the count form.
      switch (evento.RecurrenceInfo.Range)
      {
        case RecurrenceRange.EndByDate:
          Entity.TipoFineRicorrenza = TipoFineRicorrenza.Giorno;
          Entity.GiornoFine = evento.RecurrenceInfo.End;
          break;
        case RecurrenceRange.NoEndDate:
          Entity.TipoFineRicorrenza = TipoFineRicorrenza.Nessuna;
          break;
        case RecurrenceRange.OccurrenceCount:
          Entity.TipoFineRicorrenza = TipoFineRicorrenza.NumeroRicorrenze;
          Entity.NumeroRicorrenzeFine = evento.RecurrenceInfo.OccurrenceCount;
          break;
      }
    }

    /// <summary>
    /// Starts from a new pattern appointment each time, so any property a case does not set keeps
    /// the new object's default rather than a value from the stored XML.
    /// </summary>
    private void SalvaRicorrenza(ref ResultEntity result)
    {
      var evento = StaticAppointmentFactory.CreateAppointment(AppointmentType.Pattern);

      // The recurrence start comes from the StartDate copied in by Read, whatever the chosen kind.
      evento.RecurrenceInfo.Start = Entity.StartDate;      

      switch (Entity.TipoRicorrenza)
      {
        case TipoRicorrenza.Giornaliera:
          evento.RecurrenceInfo.Type = RecurrenceType.Daily;
          // Periodicity is set only for sub-option 0; any other sub-option leaves the default
          // periodicity of the new object.
          if (Entity.TipoRicorrenzaGiornaliera==0)
            evento.RecurrenceInfo.Periodicity = Entity.NumeroGiorni;
          break;

        case TipoRicorrenza.Settimanale:
          evento.RecurrenceInfo.Type = RecurrenceType.Weekly;
          evento.RecurrenceInfo.Periodicity = Entity.NumeroSettimane;
          // Lunedi assigns the mask, and each later ticked day is ORed into it. Example: Lunedi
          // and Venerdi give Monday|Friday.
          if (Entity.GiornoSettimanaLunedi)
            evento.RecurrenceInfo.WeekDays = WeekDays.Monday;
          if (Entity.GiornoSettimanaMartedi)
            evento.RecurrenceInfo.WeekDays = evento.RecurrenceInfo.WeekDays | WeekDays.Tuesday;
          if (Entity.GiornoSettimanaMercoledi)
            evento.RecurrenceInfo.WeekDays = evento.RecurrenceInfo.WeekDays | WeekDays.Wednesday;
          if (Entity.GiornoSettimanaGiovedi)
            evento.RecurrenceInfo.WeekDays = evento.RecurrenceInfo.WeekDays | WeekDays.Thursday;
          if (Entity.GiornoSettimanaVenerdi)
            evento.RecurrenceInfo.WeekDays = evento.RecurrenceInfo.WeekDays |  WeekDays.Friday;
          if (Entity.GiornoSettimanaSabato)
            evento.RecurrenceInfo.WeekDays = evento.RecurrenceInfo.WeekDays | WeekDays.Saturday;
          if (Entity.GiornoSettimanaDomenica)
            evento.RecurrenceInfo.WeekDays =  evento.RecurrenceInfo.WeekDays | WeekDays.Sunday;
          break;
        case TipoRicorrenza.Mensile:
          evento.RecurrenceInfo.Type = RecurrenceType.Monthly;
          // Sub-option 0 is the day-number form; any other value builds an Nth-weekday rule.
          if (Entity.TipoRicorrenzaMensile == 0)
          {
            evento.RecurrenceInfo.DayNumber = Entity.NumeroGiornoMese;
            evento.RecurrenceInfo.Periodicity = Entity.OgniMese;
            // None here is what lets LeggiRicorrenza tell this form apart when it reads the XML
            // back.
            evento.RecurrenceInfo.WeekOfMonth = WeekOfMonth.None;
            evento.RecurrenceInfo.WeekDays = WeekDays.EveryDay;
          }
          else
          {
            // Mirrors the ordinal mapping in LeggiRicorrenza; an ordinal matched by no case leaves
            // WeekOfMonth at its default.
            switch (Entity.RicorrenzaMensileGiorno)
            {
              case RicorrenzaMensileGiorno.Primo:
                evento.RecurrenceInfo.WeekOfMonth = WeekOfMonth.First;
                break;
              case RicorrenzaMensileGiorno.Secondo:
                evento.RecurrenceInfo.WeekOfMonth = WeekOfMonth.Second;
                break;
              case RicorrenzaMensileGiorno.Terzo:
                evento.RecurrenceInfo.WeekOfMonth = WeekOfMonth.Third;
                break;
              case RicorrenzaMensileGiorno.Quarto:
                evento.RecurrenceInfo.WeekOfMonth = WeekOfMonth.Fourth;
                break;
              case RicorrenzaMensileGiorno.Ultimo:
                evento.RecurrenceInfo.WeekOfMonth = WeekOfMonth.Last;
                break;
            }

            // Uses the same pairings LeggiRicorrenza reads, including GiornoSettimana with
            // WeekendDays and GiornoLavorativo with WorkDays.
            switch (Entity.RicorrenzaMensileGiornoSettimana)
            {
              case RicorrenzaMensileGiornoSettimana.Tutti:
                evento.RecurrenceInfo.WeekDays = WeekDays.EveryDay;
                break;
              case RicorrenzaMensileGiornoSettimana.GiornoLavorativo:
                evento.RecurrenceInfo.WeekDays = WeekDays.WorkDays;
                break;
              case RicorrenzaMensileGiornoSettimana.GiornoSettimana:
                evento.RecurrenceInfo.WeekDays = WeekDays.WeekendDays;
                break;
              case RicorrenzaMensileGiornoSettimana.Domenica:
                evento.RecurrenceInfo.WeekDays = WeekDays.Sunday;
                break;
              case RicorrenzaMensileGiornoSettimana.Lunedi:
                evento.RecurrenceInfo.WeekDays = WeekDays.Monday;
                break;
              case RicorrenzaMensileGiornoSettimana.Martedi:
                evento.RecurrenceInfo.WeekDays = WeekDays.Tuesday;
                break;
              case RicorrenzaMensileGiornoSettimana.Mercoledi:
                evento.RecurrenceInfo.WeekDays = WeekDays.Wednesday;
                break;
              case RicorrenzaMensileGiornoSettimana.Giovedi:
                evento.RecurrenceInfo.WeekDays = WeekDays.Thursday;
                break;
              case RicorrenzaMensileGiornoSettimana.Venerdi:
                evento.RecurrenceInfo.WeekDays = WeekDays.Friday;
                break;
              case RicorrenzaMensileGiornoSettimana.Sabato:
                evento.RecurrenceInfo.WeekDays = WeekDays.Saturday;
                break;
            }
            // Saved from OgniMeseSettimana, the field LeggiRicorrenza fills for this form.
            evento.RecurrenceInfo.Periodicity = Entity.OgniMeseSettimana;
          }
          break;

        case TipoRicorrenza.Annuale:
          evento.RecurrenceInfo.Type = RecurrenceType.Yearly;
          // Sub-option 0 means a fixed month and day. Periodicity is forced to 1, so the rule
          // repeats every year. LeggiRicorrenza recognises this form by its WeekOfMonth None.
          if (Entity.TipoRicorrenzaAnnuale==0)
          {
            // The cast writes the enum's numeric value straight into Month, so the enum must
            // follow the scheduler's month numbers, as on the read side.
            evento.RecurrenceInfo.Month = (int) Entity.MeseAnnuale;
            evento.RecurrenceInfo.WeekOfMonth = WeekOfMonth.None;
            evento.RecurrenceInfo.DayNumber = Entity.GiornoMeseAnnuale;
            evento.RecurrenceInfo.Periodicity = 1;
          }
          else
          {
            // The yearly ordinal uses the same mapping as the monthly one, taken from the
            // RicorrenzaAnnuale fields.
            switch (Entity.RicorrenzaAnnualeGiorno)
            {
              case RicorrenzaMensileGiorno.Primo:
                evento.RecurrenceInfo.WeekOfMonth = WeekOfMonth.First;
                break;
              case RicorrenzaMensileGiorno.Secondo:
                evento.RecurrenceInfo.WeekOfMonth = WeekOfMonth.Second;
                break;
              case RicorrenzaMensileGiorno.Terzo:
                evento.RecurrenceInfo.WeekOfMonth = WeekOfMonth.Third;
                break;
              case RicorrenzaMensileGiorno.Quarto:
                evento.RecurrenceInfo.WeekOfMonth = WeekOfMonth.Fourth;
                break;
              case RicorrenzaMensileGiorno.Ultimo:
                evento.RecurrenceInfo.WeekOfMonth = WeekOfMonth.Last;
                break;
            }

            // Same weekday pairings as in the monthly branch.
            switch (Entity.RicorrenzaAnnualeGiornoSettimana)
            {
              case RicorrenzaMensileGiornoSettimana.Tutti:
                evento.RecurrenceInfo.WeekDays = WeekDays.EveryDay;
                break;
              case RicorrenzaMensileGiornoSettimana.GiornoLavorativo:
                evento.RecurrenceInfo.WeekDays = WeekDays.WorkDays;
                break;
              case RicorrenzaMensileGiornoSettimana.GiornoSettimana:
                evento.RecurrenceInfo.WeekDays = WeekDays.WeekendDays;
                break;
              case RicorrenzaMensileGiornoSettimana.Domenica:
                evento.RecurrenceInfo.WeekDays = WeekDays.Sunday;
                break;
              case RicorrenzaMensileGiornoSettimana.Lunedi:
                evento.RecurrenceInfo.WeekDays = WeekDays.Monday;
                break;
              case RicorrenzaMensileGiornoSettimana.Martedi:
                evento.RecurrenceInfo.WeekDays = WeekDays.Tuesday;
                break;
              case RicorrenzaMensileGiornoSettimana.Mercoledi:
                evento.RecurrenceInfo.WeekDays = WeekDays.Wednesday;
                break;
              case RicorrenzaMensileGiornoSettimana.Giovedi:
                evento.RecurrenceInfo.WeekDays = WeekDays.Thursday;
                break;
              case RicorrenzaMensileGiornoSettimana.Venerdi:
                evento.RecurrenceInfo.WeekDays = WeekDays.Friday;
                break;
              case RicorrenzaMensileGiornoSettimana.Sabato:
                evento.RecurrenceInfo.WeekDays = WeekDays.Saturday;
                break;
            }

            // Saved from MeseAnnualeSettimana, the field LeggiRicorrenza fills for the Nth-weekday
            // yearly form.
            evento.RecurrenceInfo.Month = (int)Entity.MeseAnnualeSettimana;
          }
          break;
      }

      // Sets the range after the pattern, whatever the kind. A value matched by no case leaves the
      // new object's default range.
      switch (Entity.TipoFineRicorrenza)
      {
        case TipoFineRicorrenza.Nessuna:
          evento.RecurrenceInfo.Range = RecurrenceRange.NoEndDate;            
          // With no end, End is still set to a fixed far-future date alongside NoEndDate.
          evento.RecurrenceInfo.End = new DateTime(2099, 12, 31);
          break;
        case TipoFineRicorrenza.NumeroRicorrenze:
          evento.RecurrenceInfo.Range = RecurrenceRange.OccurrenceCount;
          // Only the count is saved; End keeps its default in this case.
          evento.RecurrenceInfo.OccurrenceCount = Entity.NumeroRicorrenzeFine;
          break;
        case TipoFineRicorrenza.Giorno:
          evento.RecurrenceInfo.Range = RecurrenceRange.EndByDate;
          evento.RecurrenceInfo.End = Entity.GiornoFine;
          break;
      }

      // Serialises the built rule. This is the XML LeggiRicorrenza parses with FromXml when the
      // form is next opened.
      result.Data.Add("RecurrenceInfo", evento.RecurrenceInfo.ToXml());
    }

    #endregion

    #region Metodi statici

    #endregion
  }
}
