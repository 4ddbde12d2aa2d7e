/*
 * Specialises the engine for a kit card. The kit has no phases, and its deleted rows come from the
 * entity's RigheLegami. On reading an existing card it also merges still-valid rows from earlier
 * revisions. It adds quantity and deposit checks to the shared validation and uses "un Kit" in the
 * duplicate message. Under revision management it only stamps the rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.DistintaBase
{
  public class GestioneDistintaBaseKitEngine : GestioneDistintaBaseEngineBase
  {
    protected GestioneDistintaBaseKitEngine(string item)
      : base(item)
    {
    } 

    /// <summary>
    /// Hides the base property with the kit entity type; the cast throws if the entity is of
    /// another type.
    /// </summary>
    protected GestioneDistintaBaseKitEntity Entity
    {
      get { return (GestioneDistintaBaseKitEntity)mBusinessEntity; }
    }

    public override IList GetDeletedLegami()
    {
      return Entity.RigheLegami.GetDeleted();
    }

    /// <summary>
    /// Kits have no phases, so there is never a deleted-phase list.
    /// </summary>
    public override IList GetDeletedFasi()
    {
      return null;
    }

    protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
    {
      base.Read(pkValue, onlyBrowsing);
      
      // Inherited rows are merged after the base read and left Unchanged, so the save checks skip
      // them.
      LeggiRigheLegamiRevisioniPrecedenti<RigaLegameDistintaBaseKit>(); 

      return Entity;
    }

    protected override void CheckUpdateRigheLegami(MessageList messageList)
    {
      base.CheckUpdateRigheLegami(messageList);

      List<RigaLegameDistintaBase> righeLegame = Entity.GetRigheLegami<RigaLegameDistintaBase>()
                                                      .Where(a => a.State == EntityState.Modified || a.State == EntityState.Added).ToList();

      // Material and semi-finished rows need a quantity only when it is variable, but assembly
      // rows always do; e.g. a fixed-quantity material at 0 passes.
      List<RigaLegameDistintaBase> righeLegameError = righeLegame.Where(a => ((a.TipoFiglio == TipoRigaLegameDistintaBase.MateriaPrima
                                                                 || a.TipoFiglio == TipoRigaLegameDistintaBase.Semilavorato)
                                                                 && a.TipoQuantita == TipoQuantitaDistinta.Variabile
                                                                 && a.Quantita == 0)
                                                                 || (a.TipoFiglio == TipoRigaLegameDistintaBase.Montaggio
                                                                 && a.Quantita == 0)
                                                                ).ToList();
      if (righeLegameError.Count() > 0)
      {
        righeLegameError.ForEach(a => messageList.Add(new MessageItem("Legami - Sequenza: {0} - Impostare la Quantità", -1, MessageType.Error, a.Sequenza.ToString())));
      }

      // A missing deposit on material or semi-finished rows is only a warning and does not block
      // saving.
      righeLegameError = righeLegame.Where(a => (a.TipoFiglio == TipoRigaLegameDistintaBase.MateriaPrima
                                                 || a.TipoFiglio == TipoRigaLegameDistintaBase.Semilavorato)
                                                 && string.IsNullOrWhiteSpace(a.DepositoProvenienza)).ToList();
      if (righeLegameError.Count() > 0)
      {
        righeLegameError.ForEach(a => messageList.Add(new MessageItem("Legami - Sequenza: {0} - Non è stato impostato un deposito", -1, MessageType.Warning, a.Sequenza.ToString())));
      }
    }

    protected override string GetNomeDistinta()
    {
      return "un Kit"; 
    }

    /// <summary>
    /// The base method is empty, so with revision management on the kit saves its rows through the
    /// same stamping as without it.
    /// </summary>
    protected override void AggiornaRevisioniLegamiFasi(DataDB db)
    {
      base.AggiornaRevisioniLegamiFasi(db);

      AggiornaLegami();
    }
  }
}
