/*
 * Base for the Gantt export and import engines: Read runs the modal base Read, then copies the
 * output file path and the proposal rows from the parameter entity onto the entity.
 */
using Pellarex.EstroAF; // GenericParamEntity; AbstractModalEntity
using Pellarex.EstroAF.Engines; // ModalEngineBase

namespace Pellarex.ProduzioneAvanzata

{

  public class GanttModalBaseEngine : ModalEngineBase
  {
    protected GanttModalBaseEngine(string itemName) : base(itemName)
    {
    }

    public BaseGanttEntity Entity
    {
      get { return mEntity as BaseGanttEntity; }
    }

    protected override AbstractModalEntity Read(GenericParamEntity param)
    {
      base.Read(param);
      BaseGanttParamEntity paramGanttBase = param as BaseGanttParamEntity;

      //PercorsoNomeFile
      Entity.PercorsoNomeFile = paramGanttBase.PercorsoNomeFile;
      Entity.RigheProposte = paramGanttBase.RigheProposte;


      return Entity;
    }

  }

}
