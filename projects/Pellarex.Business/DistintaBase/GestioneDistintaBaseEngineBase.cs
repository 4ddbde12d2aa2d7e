/*
 * Drives a card for a parent/child component structure: it reads a header with its component rows,
 * copies company parameters onto the entity, checks the rows before saving and stamps them for
 * writing. A new card gets revision 1 and ratio quantity 1. An existing card also gets its base
 * unit and article type from the product record. A card copied from another entity or a template
 * has its identity cleared and its rows renumbered. CheckUpdate runs shared row checks and then
 * the virtual CheckUpdateRigheLegami hook. Update stamps the rows or hands revisions to
 * AggiornaRevisioniLegamiFasi, then pushes the ratio quantity to rows that point at this header,
 * then calls base.Update.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.DistintaBase
{
  public class GestioneDistintaBaseEngineBase : CardEngineBase
  {
    protected GestioneDistintaBaseEngineBase(string item) : base(item)
    {
    }

    /// <summary>
    /// Casts the base entity field on every access, so a business entity of any other type throws
    /// InvalidCastException here.
    /// </summary>
    protected GestioneDistintaBaseEntityBase Entity
    {
      get { return (GestioneDistintaBaseEntityBase)mBusinessEntity; }
    }

    protected override AbstractCardEntity Read()
    {
      // Entity must be assigned before LeggiParametri, which writes through it; nuovo=true makes
      // the valuation type come from the company parameters.
      mBusinessEntity = base.Read() as GestioneDistintaBaseEntityBase;

      LeggiParametri(true);

      Entity.IdRevisione = 1;
      Entity.QuantitaRapportoDistinta = 1;

      return Entity;
    }

    protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
    {
      // The base return value is ignored; this relies on base.Read leaving the loaded entity in
      // mBusinessEntity, which LeggiParametri(false) then reads for CodiceDistinta.
      base.Read(pkValue, onlyBrowsing);

      LeggiParametri(false);

      ProdottiArticoli prodottiArticoli = AlbeTorCommon.GetProdottiArticoli(AlbeTor, Entity.CodiceDistinta);
      // TipoArticolo is set only when the product lookup is valid; otherwise it keeps whatever
      // value the base read gave it.
      if (prodottiArticoli.IsValid)
      {
        Entity.TipoArticolo = prodottiArticoli.TipoProdotto;
      }


      return Entity;
    }

    /// <summary>
    /// Merges into the current entity the rows of earlier revisions of the same parent code that
    /// are still valid at the current revision, keeping the list ordered by Sequenza.
    /// </summary>
    public virtual void LeggiRigheLegamiRevisioniPrecedenti<T>() where T : RigaLegameDistintaBase
    {
      int indice;
      int idDistinta, idRiga, sequenza;

      StringBuilder strb = new StringBuilder();

      DataDB db = DataDBFactory.DBCreate();

      DataParameters parameters = new DataParameters();

      parameters.Add(new DataParameter("@IdDistinta", DataType.Int, Entity.IdDistinta));
      parameters.Add(new DataParameter("@Distinta", DataType.String, Entity.CodiceDistinta));
      parameters.Add(new DataParameter("@IdRevisione", DataType.Int, Entity.IdRevisione));

      strb.Clear();

      // Selects rows with a lower revision and a different IdDistinta whose end revision is 0
      // (open) or above the current one, and joins the phase that is valid at the header's
      // revision.
      strb.Append("SELECT DL.*, SequenzaFase = DF.Sequenza, DF.CodFase ");
      strb.Append("FROM PRDDistintaTesta DT ");
      strb.Append("INNER JOIN PRDDistintaLegami DL ");
      strb.Append("ON DT.CodDistinta = DL.CodPadre AND DT.IdRevisione = DL.IdRevisione ");
      strb.Append("LEFT JOIN MAGAnagraficaArticoli AA ");
      strb.Append(" ON DL.CodFiglio = AA.CodArt ");
      strb.Append("LEFT JOIN PRDDistintaFasi DF ");
      strb.Append("ON DL.IdDistintaFase = DF.IdDistinta AND DL.IdRigaFase = DF.IdRiga AND DL.CodPadre = DF.CodPadre ");
      strb.Append("AND DF.IdRevisione <= DT.IdRevisione AND(DF.IdRevisioneFineValidita = 0 OR DF.IdRevisioneFineValidita > DT.IdRevisione) ");
      strb.Append("WHERE DL.IdRevisione <= DT.IdRevisione AND (DL.IdRevisioneFineValidita = 0 OR DL.IdRevisioneFineValidita > @IdRevisione) ");
      strb.Append("AND DL.CodPadre = @Distinta AND DL.IdRevisione < @IdRevisione AND DL.IdDistinta <> @IdDistinta ");
      strb.Append("ORDER BY DL.Sequenza DESC ");

      foreach (T rigaLegame in db.ExecuteRead<List<T>>(strb.ToString(), parameters))
      {
        // Inserts before the first existing row with a higher Sequenza and appends when the index
        // is -1; e.g. existing 10 and 30 with fetched 20 gives index 1, so the list becomes 10,
        // 20, 30.
        indice = Entity.GetRigheLegami().IndexOf(Entity.GetRigheLegami<T>().FirstOrDefault(a => a.Sequenza > rigaLegame.Sequenza));
        idDistinta = rigaLegame.IdDistinta;
        idRiga = rigaLegame.IdRiga;
        sequenza = rigaLegame.Sequenza;
        if (indice != -1)
        {
          Entity.GetRigheLegami().Insert(indice, rigaLegame);
        }
        else
        {
          Entity.GetRigheLegami().Add(rigaLegame);
        }
        // If adding to the list reassigns these keys, the values read from the database are put
        // back.
        rigaLegame.IdDistinta = idDistinta;
        rigaLegame.IdRiga = idRiga;
        rigaLegame.Sequenza = sequenza;
        // Marked Unchanged so that the checks on Added/Modified rows and AggiornaLegami leave
        // these inherited rows alone.
        rigaLegame.State = EntityState.Unchanged;
      }
    }

    protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
    {
      base.ReadFromEntity(entity);

      ImpostaDistintaBaseReadFrom();

      return Entity;
    }

    protected override AbstractCardEntity ReadFromTemplate(string templateName)
    {
      base.ReadFromTemplate(templateName);

      ImpostaDistintaBaseReadFrom();

      return Entity;
    }

    /// <summary>
    /// Turns a copied entity into a new card: the key, code, description, unit and deposit are
    /// cleared and the revision restarts at 1.
    /// </summary>
    protected virtual void ImpostaDistintaBaseReadFrom()
    {
      LeggiParametri(true);
      
      Entity.IdDistinta = 0;
      Entity.CodiceDistinta = null;
      Entity.IdRevisione = 1;
      Entity.Descrizione = null;
      Entity.UnitaMisuraBase = null;
      Entity.Provenienza = TipoProvenienza.ProduzioneInterna;
      Entity.DepositoProvenienza = null;
      // This overwrites the valuation type that LeggiParametri(true) just took from the
      // parameters, so copies always start at cost.
      Entity.TipoValorizzazione = TipoValorizzazioneProdottoFinitoSemilavorati.A_Costo;

      // Rows are renumbered in list order and tied to revision 1 with no end revision; e.g. three
      // copied rows get IdRiga 1, 2, 3.
      int ctgRiga = 1;

      foreach (RigaLegameDistintaBase rigaLegame in Entity.GetRigheLegami<RigaLegameDistintaBase>())
      {
        rigaLegame.IdDistinta = 0;
        rigaLegame.IdRiga = ctgRiga;
        rigaLegame.IdRevisione = Entity.IdRevisione;
        rigaLegame.IdRevisioneFineValidita = 0;

        ctgRiga++;
      }

      Entity.IsFromEntityOrFromTemplate = true;
    }

    protected override void CheckUpdate(MessageList messageList)
    {
      base.CheckUpdate(messageList);

      DataTable dtDistinta = new DataTable();

      DataDB db = DataDBFactory.DBCreate();

      StringBuilder strb = new StringBuilder();

      ParametriAziendaDistintaBase parametriAziendaDistintaBase = AlbeTorCommon.GetParametriAziendaDistintaBase(AlbeTor);

      DataParameters parameters = new DataParameters();
      parameters.Add(new DataParameter("TempTableColumnState", DataType.Int, 3));

      // Most checks look only at rows being added or changed; the duplicate checks below look at
      // every row that is not deleted.
      List<RigaLegameDistintaBase> righeLegame = Entity.GetRigheLegami<RigaLegameDistintaBase>()
                                                      .Where(a => a.State == EntityState.Modified || a.State == EntityState.Added).ToList();

      if (Entity.EntityState == CardEntityState.Added)
      {
        parameters.Add(new DataParameter("@CodDistinta", DataType.String, Entity.CodiceDistinta));
        parameters.Add(new DataParameter("@IDRevisione", DataType.String, Entity.IdRevisione));

        // Only a new card is checked for an existing header with the same code and revision; the
        // message shows the revision only when revision management is on.
        if (db.ExecuteScalar<int>("SELECT COUNT(IdDistinta) As NrDistinta FROM PRDDistintaTesta WHERE CodDistinta = @CodDistinta and IdRevisione = @IdRevisione", parameters) != 0)
        {
          if (Entity.GestioneRevisioni == true)
          {
            messageList.Add(new MessageItem("Già presente {0} associata al prodotto {1} con Revisione = {2} ", -1, MessageType.Error, GetNomeDistinta(), Entity.CodiceDistinta, Entity.IdRevisione.ToString()));
          }
          else
          {
            messageList.Add(new MessageItem("Già presente {0} associata al prodotto {1} ", -1, MessageType.Error, GetNomeDistinta(), Entity.CodiceDistinta));
          }
        }
      }

      // Any changed row with Sequenza 0 makes these the only errors reported: every other check,
      // including the subclass hook, is skipped.
      List<RigaLegameDistintaBase> righeLegameError = righeLegame.Where(a => a.Sequenza == 0).ToList();
      if (righeLegameError.Count() > 0)
      {
        righeLegameError.ForEach(a => messageList.Add(new MessageItem("Legami - Impostare la Sequenza per l'elemento '{0}'", -1, MessageType.Error, a.CodiceFiglio)));
      }
      else
      {
        // Gives one message per repeated Sequenza value; e.g. two rows at 10 produce a single
        // error for 10.
        foreach (IGrouping<int, RigaLegameDistintaBase> grp in Entity.GetRigheLegami<RigaLegameDistintaBase>()
                                                                           .Where(a => a.State != EntityState.Deleted)
                                                                           .GroupBy(a => a.Sequenza)
                                                                           .Where(a => a.Count() > 1))
        {
          messageList.Add(new MessageItem("Legami - La Sequenza {0} è duplicata", -1, MessageType.Error, grp.Key.ToString()));
        }

        // The duplicate child-code check depends on a company parameter and ignores rows with a
        // blank code.
        if (parametriAziendaDistintaBase.ControlloDuplicazioneFiglio == true)
        {
          foreach (IGrouping<string, RigaLegameDistintaBase> grp in Entity.GetRigheLegami<RigaLegameDistintaBase>().Where(a => !string.IsNullOrWhiteSpace(a.CodiceFiglio)  && a.State != EntityState.Deleted).GroupBy(a => a.CodiceFiglio).Where(a => a.Count() > 1))
          {
            messageList.Add(new MessageItem("Legami - L'elemento {0} è duplicato", -1, MessageType.Error, grp.Key.ToString()));
          }
        }

        righeLegameError = righeLegame.Where(a => a.TipoFiglio == TipoRigaLegameDistintaBase.Nessuno).ToList();
        if (righeLegameError.Count() > 0)
        {
          righeLegameError.ForEach(a => messageList.Add(new MessageItem("Legami - Sequenza: {0} - Impostare il Tipo Riga", -1, MessageType.Error, a.Sequenza.ToString())));
        }

        // Material, semi-finished and assembly rows need a child code; note rows need a
        // description instead.
        righeLegameError = righeLegame.Where(a => (a.TipoFiglio == TipoRigaLegameDistintaBase.MateriaPrima || a.TipoFiglio == TipoRigaLegameDistintaBase.Semilavorato || a.TipoFiglio == TipoRigaLegameDistintaBase.Montaggio) && string.IsNullOrWhiteSpace(a.CodiceFiglio)).ToList();
        if (righeLegameError.Count() > 0)
        {
          righeLegameError.ForEach(a => messageList.Add(new MessageItem("Legami - Sequenza: {0} - Impostare il Codice Elemento", -1, MessageType.Error, a.Sequenza.ToString())));
        }

        righeLegameError = righeLegame.Where(a => a.TipoFiglio == TipoRigaLegameDistintaBase.Nota && string.IsNullOrWhiteSpace(a.Descrizione)).ToList();
        if (righeLegameError.Count() > 0)
        {
          righeLegameError.ForEach(a => messageList.Add(new MessageItem("Legami - Sequenza: {0} - Impostare una Descrizione", -1, MessageType.Error, a.Sequenza.ToString())));
        }

        righeLegameError = righeLegame.Where(a => (a.TipoFiglio == TipoRigaLegameDistintaBase.MateriaPrima || a.TipoFiglio == TipoRigaLegameDistintaBase.Semilavorato) && string.IsNullOrWhiteSpace(a.UnitaMisura)).ToList();
        if (righeLegameError.Count() > 0)
        {
          righeLegameError.ForEach(a => messageList.Add(new MessageItem("Legami - Sequenza: {0} - Impostare l'Unità di Misura", -1, MessageType.Error, a.Sequenza.ToString())));
        }

        // The subclass checks run here, after the type, code and unit checks and before the date
        // checks.
        CheckUpdateRigheLegami(messageList);

        // The dates are compared only when both are set; an open start or end never fails this
        // check.
        righeLegameError = righeLegame.Where(a => !DBHelper.IsNullDate(a.DataInizioValidita) && !DBHelper.IsNullDate(a.DataFineValidita) && a.DataInizioValidita > a.DataFineValidita).ToList();
        if (righeLegameError.Count() > 0)
        {
          righeLegameError.ForEach(a => messageList.Add(new MessageItem("Legami - Sequenza: {0} - Impostare una Data Inizio Validità inferiore alla Data Fine Validità", -1, MessageType.Error, a.Sequenza.ToString())));
        }

        // A serial-tracked material or semi-finished row must have waste 0.
        righeLegameError = righeLegame.Where(a => (a.TipoFiglio == TipoRigaLegameDistintaBase.MateriaPrima || a.TipoFiglio == TipoRigaLegameDistintaBase.Semilavorato) && a.PercentualeSfrido != 0 && a.GestitoMatricole == true).ToList();
        if (righeLegameError.Count() > 0)
        {
          righeLegameError.ForEach(a => messageList.Add(new MessageItem("Legami - Sequenza: {0} - Impostare la Percentuale Sfrido a 0, l'elemento è gestito a matricole e non può gestire lo sfrido", -1, MessageType.Error, a.Sequenza.ToString())));
        }
      }
    }

    /// <summary>
    /// Empty by default; subclasses add checks on their own row type.
    /// </summary>
    protected virtual void CheckUpdateRigheLegami(MessageList messageList)
    {
    }
    
    /// <summary>
    /// Fills the {0} placeholder of the duplicate-header message; the default is empty.
    /// </summary>
    protected virtual string GetNomeDistinta()
    {
      return string.Empty; 
    }

    /// <summary>
    /// Returns null by default; subclasses return their list's deleted rows.
    /// </summary>
    public virtual IList GetDeletedLegami()
    {
      return null;
    }

    public virtual IList GetDeletedFasi()
    {
      return null;
    }

    protected override void Update(DataDB db)
    {
      // Rows are stamped only for added, modified or template-created cards; with revision
      // management the work goes to AggiornaRevisioniLegamiFasi instead of
      // AggiornaLegami/AggiornaFasi.
      if (Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.Modified || Entity.EntityState == CardEntityState.NewFromTemplate)
      {
        if (Entity.ParametriDistintaBase.GestioneRevisioni == true)
        {
          AggiornaRevisioniLegamiFasi(db);
        }
        else
        {
          AggiornaLegami();
          AggiornaFasi();
        }
      }

      // The ratio-quantity update and the row stamping both run before base.Update(db).
      AggiornaQtaRapportoDistinta(db);

      base.Update(db);
    }

    /// <summary>
    /// Gives each added or changed row the header's revision and sets its phase header to the row's
    /// own IdDistinta when it points at a phase; e.g. IdRigaFase 3 with IdDistinta 57 gives
    /// IdDistintaFase 57, and IdRigaFase 0 gives 0.
    /// </summary>
    protected virtual void AggiornaLegami()
    {
      foreach (RigaLegameDistintaBase rigaLegame in Entity.GetRigheLegami<RigaLegameDistintaBase>().Where(a => a.State == EntityState.Modified || a.State == EntityState.Added))
      {
        rigaLegame.IdRevisione = Entity.IdRevisione;
        if (rigaLegame.IdRigaFase > 0)
        {
          rigaLegame.IdDistintaFase = rigaLegame.IdDistinta;
        }
        else
        {
          rigaLegame.IdDistintaFase = 0;
        }
      }
    }

    protected virtual void AggiornaRevisioniLegamiFasi(DataDB db)
    {
    }

    protected virtual void AggiornaFasi()
    {
    }

    protected virtual List<RigaFaseDistintaBase> GetRigheCancellate()
    {
      return null;
    }

    /// <summary>
    /// Copies the validity-date, waste and structure parameters on every read;
    /// SetParametriDistintaBase must come first because the new-card branch reads
    /// Entity.ParametriDistintaBase.
    /// </summary>
    private void LeggiParametri(bool nuovo)
    {
      ParametriAziendaMagazzino parametriAziendaMagazzino = AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);
      Entity.AbilitaGestioneDateValidita = parametriAziendaMagazzino.AbilitaGestioneDateValidita;

      ParametriAziendaProduzione parAziendaProduzione = AlbeTorCommon.GetParametriAziendaProduzione(AlbeTor);
      Entity.GestioneSfrido = parAziendaProduzione.GestisciSfrido;
      
      Entity.SetParametriDistintaBase(AlbeTorCommon.GetParametriAziendaDistintaBase(AlbeTor));

      if (nuovo == false)
      {
        // For an existing card the base unit always comes from the product record of
        // CodiceDistinta.
        ProdottiArticoli prodottiArticoli = AlbeTorCommon.GetProdottiArticoli(AlbeTor, Entity.CodiceDistinta);
        Entity.UnitaMisuraBase = prodottiArticoli.UnitaMisuraBase;
      }
      else
      {
        Entity.TipoValorizzazione = Entity.ParametriDistintaBase.TipoValorizzazioneProdottoFinito; 
      }
    }

    private void AggiornaQtaRapportoDistinta(DataDB db)
    {
      // Runs only for a modified card that is not being saved as a new revision.
      if (Entity.EntityState == CardEntityState.Modified && Entity.NuovaRevisione == false)
      {
        StringBuilder strb = new StringBuilder();

        DataParameters prm = new DataParameters();
        prm = new DataParameters();
        prm.Add(new DataParameter("@IdDistinta", DataType.Int, Entity.IdDistinta));
        prm.Add(new DataParameter("@QtaRapportoDistinta", DataType.Double, Entity.QuantitaRapportoDistinta));

        strb.Clear();
        // Writes this header's ratio quantity into every component row anywhere whose IdDistintaSL
        // points at this header.
        strb.Append("UPDATE DL SET QtaRapportoDistintaSL = @QtaRapportoDistinta FROM PRDDistintaLegami DL ");
        strb.Append("WHERE DL.IdDistintaSL = @IdDistinta ");
        
        db.ExecuteCommand(strb.ToString(), prm);
      }
    }
  }
}
