/*
 * Prepares the entity for a Gantt export. Read runs GanttModalBaseEngine.Read first, which copies
 * the file path and proposal rows. It then copies the export settings and order lists from the
 * parameter entity, and finally loads the exceptions and inclusions of the chosen factory
 * calendar.
 */
using Pellarex.EstroAF; // GenericParamEntity; AbstractModalEntity
using Pellarex.Produzione; // CalendarioFabbricaDataLayer; RigaEccezioni; RigaInclusioni

using System.Collections.Generic;

namespace Pellarex.ProduzioneAvanzata
{
  public class EsportaGanttModalEngine : GanttModalBaseEngine
  {

    protected EsportaGanttModalEngine(string itemName) : base(itemName)
    {
    }

    public EsportaGanttEntity Entity
    {
      get { return mEntity as EsportaGanttEntity; }
    }

    //Read
    protected override AbstractModalEntity Read(GenericParamEntity param)
    {
      base.Read(param);

      // The cast is not checked, so the parameter is expected to be an EsportaGanttParamEntity.
      EsportaGanttParamEntity paramGantt = param as EsportaGanttParamEntity;

      Entity.RigheStruttureDistinteBase = paramGantt.RigheStruttureDistinteBase;
      Entity.RigheFabbisogni = paramGantt.RigheFabbisongni;
      Entity.OrdiniProduzione = paramGantt.OrdiniProduzione;
      Entity.OrdiniTerzista = paramGantt.OrdiniTerzista;
      Entity.OrdiniFornitore = paramGantt.OrdiniFornitore;
      Entity.TaskMode = paramGantt.TaskMode;
      Entity.CollegaTask = paramGantt.CollegaTask;
      // CalendarioFabbrica must be assigned before the calendar lookups below, which read it back
      // from the entity.
      Entity.CalendarioFabbrica = paramGantt.CalendarioFabbrica;
      Entity.AccorpaPropostePFSL = paramGantt.AccorpaPropostePFSL;
      Entity.DataInizioProgetto = paramGantt.DataInizioProgetto;

      // Carico tutte le eccezioni del calendario selezionato
      CalendarioFabbricaDataLayer calendarioFabbricaDataLayer = CreateDataLayer<CalendarioFabbricaDataLayer>("CalendarioFabbricaDataLayer");


      List<RigaEccezioni> righeEccezioniCalendarioFabbrica = calendarioFabbricaDataLayer.GetEccezioniCalendario(Entity.CalendarioFabbrica);
      List<RigaInclusioni> righeInclusioniCalendarioFabbrica = calendarioFabbricaDataLayer.GetInclusioniCalendario(Entity.CalendarioFabbrica);

      // Each calendar list is created only when rows exist; with none, the entity property is not
      // assigned here. The data-layer rows are copied into a new list rather than kept.
      if (righeEccezioniCalendarioFabbrica.Count > 0)
      {
        Entity.CalendarioFabbricaRigheEccezioni = new List<RigaEccezioni>();
        Entity.CalendarioFabbricaRigheEccezioni.AddRange(righeEccezioniCalendarioFabbrica);
      }


      if (righeInclusioniCalendarioFabbrica.Count > 0)
      {
        Entity.CalendarioFabbricaRigheInclusioni = new List<RigaInclusioni>();
        Entity.CalendarioFabbricaRigheInclusioni.AddRange(righeInclusioniCalendarioFabbrica);
      }


      return Entity;
    }

  }
}
