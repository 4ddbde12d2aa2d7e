/*
 * Prepares the operator cards kept in PRDOperai for the CRM calendar. Every read path copies the
 * phone-number formatting flag from the company account parameters, and the blank and by-key reads
 * also take the activity and ticket filter flags from the CRM parameters. A blank card starts with
 * the default calendar and is marked as a calendar operator. ScheduleID -1 means no schedule
 * number: when the save is prepared, a calendar operator at -1 gets the next number after the
 * highest stored ScheduleId, and a non-calendar operator is set back to -1. Before saving, a login
 * user already bound to another operator is reported as an error.
 */
using System.Text;
using System.Data;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

using Pellarex.Common;

namespace Pellarex.CRM
{
  /// <summary>
  /// Classe motore per la tabella OperatoriCalendario
  /// </summary>
  public class OperatoriCalendarioEngine : CardEngineBase
  {
    #region constructor

    /// <summary>
    /// Costruttore interno
    /// </summary>
    /// <param name="item">id della configurazione</param>
    protected OperatoriCalendarioEngine(string item) : base(item)
    {
    }

    #endregion

    #region properties

    /// <summary>
    /// Restituisce la entita 
    /// </summary>
    protected OperatoriCalendarioEntity Entity
    {
      get { return (OperatoriCalendarioEntity)mBusinessEntity; }
    }

    #endregion
    #region element read

    protected override AbstractCardEntity Read()
    {
      base.Read();

      ParametriCRM parCrm = AlbeTorCommon.GetParametriCRM(this.AlbeTor);

      Entity.IdCalendario = parCrm.IdCalendario; // id Calendario di default
      Entity.GestioneFiltriAttivita = parCrm.GestioneFiltriAttivita;
      Entity.GestioneFiltriAttivitaTicket = parCrm.GestioneFiltriTicket;
      Entity.OperatoreCalendario = true;

      // -1 is the value PrepareUpdate looks for when it hands out a new schedule number.
      Entity.ScheduleID = -1;

      ParametriAziendaConti pars = AlbeTorCommon.GetParametriAziendaConti(this.AlbeTor);
      Entity.UtilizzaFormattazioneCampiTelefonici = pars.UtilizzaFormattazioneCampiTelefonici;

      return Entity;
    }
    
    protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
    {
      base.Read(pkValue, onlyBrowsing);

      ParametriCRM parCrm = AlbeTorCommon.GetParametriCRM(this.AlbeTor);

      Entity.GestioneFiltriAttivita = parCrm.GestioneFiltriAttivita;
      Entity.GestioneFiltriAttivitaTicket = parCrm.GestioneFiltriTicket;

      ParametriAziendaConti pars = AlbeTorCommon.GetParametriAziendaConti(this.AlbeTor);
      Entity.UtilizzaFormattazioneCampiTelefonici = pars.UtilizzaFormattazioneCampiTelefonici;

      return Entity;
    }

    protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
    {
      base.ReadFromEntity(entity);

      // A copied card drops the source's schedule number, so the save numbers it afresh instead of
      // sharing the source's calendar slot; ReadFromTemplate does the same.
      Entity.ScheduleID = -1;

      ParametriAziendaConti pars = AlbeTorCommon.GetParametriAziendaConti(this.AlbeTor);
      Entity.UtilizzaFormattazioneCampiTelefonici = pars.UtilizzaFormattazioneCampiTelefonici;

      return Entity;
    }

    protected override AbstractCardEntity ReadFromTemplate(string templateName)
    {
      base.ReadFromTemplate(templateName);

      Entity.ScheduleID = -1;

      ParametriAziendaConti pars = AlbeTorCommon.GetParametriAziendaConti(this.AlbeTor);
      Entity.UtilizzaFormattazioneCampiTelefonici = pars.UtilizzaFormattazioneCampiTelefonici;

      return Entity;
    }
    #endregion

    #region Update

    protected override void CheckUpdate(MessageList messageList)
    {
      base.CheckUpdate(messageList);

      // The login check runs only for cards being added or changed. It is skipped when UtenteLogin
      // is null, empty or blank.
      if (Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.Modified)
      {
        if (!string.IsNullOrWhiteSpace(Entity.UtenteLogin))
        {

          StringBuilder sbQuery = new StringBuilder();
          DataDB db = DataDBFactory.DBCreate();
          DataParameters dataPars = new DataParameters();

          sbQuery.Append("SELECT CodOperaio FROM PRDOperai ");
          sbQuery.Append("WHERE UtenteLogin = @UtenteLogin ");

          // On an edit, the operator's own row is excluded by its code, so re-saving an operator
          // with an unchanged login does not match itself.
          if (Entity.EntityState == CardEntityState.Modified)
          {
            sbQuery.Append("AND CodOperaio <> @CodOperaio");
            dataPars.Add(new DataParameter("@CodOperaio", DataType.String, Entity.Operatore));
          }

          dataPars.Add(new DataParameter("@UtenteLogin", DataType.String, Entity.UtenteLogin));

          DataTable dt = new DataTable();
          db.ExecuteRead(dt, sbQuery.ToString(), dataPars);

          // Any row left means the login already belongs to another operator; this is added as an
          // Error, not a Warning.
          if (dt.Rows.Count > 0)
          {
            messageList.Add(new MessageItem("E' già presente un operatore con lo stesso Utente di Login associato.", -1, MessageType.Error));
          }
        }
      }
    }

    protected override void PrepareUpdate()
    {
      base.PrepareUpdate();

      if (Entity.OperatoreCalendario)
      {
        // Only -1 triggers numbering; an operator that already has a number keeps it.
        if (Entity.ScheduleID == -1)
        {
          Entity.ScheduleID = ProssimoIdOperatore();
        }
      }
      else
      {
        // Clearing the calendar flag gives up the number.
        Entity.ScheduleID = -1;
      }
    }

    private int ProssimoIdOperatore()
    {
      StringBuilder sbQuery = new StringBuilder();
      DataDB db = DataDBFactory.DBCreate();

      sbQuery.Append("SELECT MAX(ScheduleId) AS NuovoScheduleId FROM PRDOperai");

      DataTable dt = new DataTable();

      db.ExecuteRead(dt, sbQuery.ToString());

      if (dt.Rows.Count > 0)
      {
        // A stored maximum of 0 or less starts numbering at 1; otherwise a maximum of 7 gives 8.
        if (dt.Rows[0].GetField<int>("NuovoScheduleId") <= 0)
          return 1;
        else
          return dt.Rows[0].GetField<int>("NuovoScheduleId") + 1;
      }

      return 1;
    }
    #endregion
  }
}
