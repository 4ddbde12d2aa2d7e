/*
 * Prepares activity label records for the card framework. A blank card or one built from a
 * template gets a fresh GUID string as Id, and a blank card also gets a fixed default colour. On
 * save, a label whose LabelID is still 0 takes the next number after the highest LabelId stored in
 * CRMCalendarioEtichette, and Predefinito is cleared.
 */
using System;
using System.Data;
using System.Text;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.CRM
{
  /// <summary>
  /// Classe che gestisce l'entità delle tipologie di AttivitaEntity.
  /// </summary>
  public class EtichetteAttivitaEngine : CardEngineBase
  {
    #region constructor

    /// <summary>
    /// Costruttore interno
    /// </summary>
    /// <param name="item">id della configurazione</param>
    protected EtichetteAttivitaEngine(string item)
      : base(item)
    {

    }

    #endregion

    #region properties

    /// <summary>
    /// Restituisce la entita 
    /// </summary>
    protected EtichetteAttivitaEntity Entity
    {
      get { return (EtichetteAttivitaEntity)mBusinessEntity; }
    }

    #endregion

    #region element read

    protected override AbstractCardEntity Read()
    {
      base.Read();
      Entity.Colore = "#FF000000";
      // Each blank card gets its own GUID string as Id, generated here rather than on save.
      Entity.Id = Guid.NewGuid().ToString();
      return this.Entity;
    }

    protected override AbstractCardEntity ReadFromTemplate(string templateName)
    {
      base.ReadFromTemplate(templateName);
      Entity.Id = Guid.NewGuid().ToString();
      return this.Entity;
    }
    #endregion

    #region Update

    protected override void PrepareUpdate()
    {
      base.PrepareUpdate();

      // LabelID 0 marks a label that has no number yet; a label that already has one keeps it on
      // later saves.
      if (Entity.LabelID == 0)
      {
        Entity.LabelID = ProssimoIdEtichetta();
      }

      // This is set on every save, whatever value the card held before.
      Entity.Predefinito = false;
    }

    /// <summary>
    /// Ritorna il prossimo id Etichetta
    /// </summary>
    private int ProssimoIdEtichetta()
    {
      StringBuilder sbQuery = new StringBuilder();
      DataDB db = DataDBFactory.DBCreate();

      sbQuery.Append("SELECT MAX(LabelId) AS NuovoLabelId FROM CRMCalendarioEtichette");

      DataTable dt = new DataTable();

      // The number is computed when the save is prepared. With a stored maximum of 12 the new
      // label gets 13, and a result with no rows gives 1.
      db.ExecuteRead(dt, sbQuery.ToString());

      if (dt.Rows.Count > 0)
      {
        return dt.Rows[0].GetField<int>("NuovoLabelId") + 1;
      }

      return 1;
    }
    #endregion
  }
}
