using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.CRM
{
  /// <summary>
  /// Classe che gestisce gli stati delle opportunità
  /// </summary>
  public class StatiOpportunitaEngine : CardEngineBase
  {
    #region constructor

    /// <summary>
    /// Costruttore interno
    /// </summary>
    /// <param name="item">id della configurazione</param>
    protected StatiOpportunitaEngine(string item) : base(item)
    {
    }

    #endregion

    #region properties

    /// <summary>
    /// Restituisce la entita 
    /// </summary>
    protected StatiOpportunitaEntity Entity
    {
      get { return (StatiOpportunitaEntity)mBusinessEntity; }
    }

    #endregion

    #region element read

    protected override AbstractCardEntity Read()
    {
      base.Read();
      // Set after base.Read, so every new state gets a fresh GUID string as its Id.
      Entity.Id = Guid.NewGuid().ToString();

      return Entity;
    }

    protected override AbstractCardEntity ReadFromTemplate(string templateName)
    {
      base.ReadFromTemplate(templateName);
      // A template's Id is replaced, so two states made from one template never share it.
      Entity.Id = Guid.NewGuid().ToString();

      return Entity;
    } 

    #endregion
  }
}
