/*
 * Prepares the entity for a Gantt import. After the shared Gantt base Read copies the file path
 * and proposal rows, Read adds the production-plan id, the FromPianoProduzione flag and the plan's
 * output rows from the parameter entity.
 */
using Pellarex.EstroAF; // GenericParamEntity; AbstractModalEntity


namespace Pellarex.ProduzioneAvanzata
{
  public class ImportaGanttModalEngine : GanttModalBaseEngine
  {

    protected ImportaGanttModalEngine(string itemName) : base(itemName)
    {
    }

    public ImportaGanttEntity Entity
    {
      get { return mEntity as ImportaGanttEntity; }
    }

    //Read
    protected override AbstractModalEntity Read(GenericParamEntity param)
    {
      base.Read(param);

      ImportaGanttParamEntity paramGantt = param as ImportaGanttParamEntity;
      Entity.IdPianoProduzione = paramGantt.IdPianoProduzione;
      Entity.FromPianoProduzione = paramGantt.FromPianoProduzione;
      Entity.RigheOutputPianoProduzione = paramGantt.RigheOutputPianoProduzione;

      return mEntity;
    }


  }
}
