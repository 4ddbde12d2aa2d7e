/*
 * Resolves one bill-of-materials link row for a child article code and returns it as a
 * RigaLegameDistintaBaseResult. CreateEDI runs FillRigaLegameDistintaBaseResult, which works out
 * the row type, either from the caller's TipoFiglio or from the article master via
 * DeterminaTipoRiga. It maps a variant or separator-suffixed code to its base code through
 * DeterminaDistintaBaseNeutra and, for bill rows, looks up the bill head by id or by code and
 * revision. A final type-specific query over the article master then produces the entity. The
 * helpers read @Figlio from the shared Parameters collection, DeterminaDistintaBaseNeutra can
 * overwrite it, and the fill step appends the extra values the final query needs.
 */
using System;
using System.Data;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.DistintaBase
{
  public class RigaLegameDistintaBaseResultDataInfoProvider : EntityDataInfoProviderBase
  {
    /// <summary>
    /// Holds the entity returned by CreateEDI; the fill step replaces the freshly constructed
    /// instance with the one read from the database.
    /// </summary>
    private RigaLegameDistintaBaseResult mEntityInstance;

    /// <summary>
    /// Every entity name maps to the same result type.
    /// </summary>
    protected override Type GetEDIType(string EDIName)
    {
      return typeof (RigaLegameDistintaBaseResult);
    }

    protected override Type GetGenericParameterType(string ediName)
    {
      return null;
    }

    /// <summary>
    /// Constructs an empty result, but the fill step reassigns mEntityInstance to the row read from
    /// the database, so the returned object is the read result, not the instance built here.
    /// </summary>
    protected override EntityDataInfoBase CreateEDI(string entityName)
    {
      this.mEntityInstance = new RigaLegameDistintaBaseResult();
      this.FillRigaLegameDistintaBaseResult();
      return this.mEntityInstance;
    }

    /// <summary>
    /// The direct casts require TipoFiglio, IdDistintaSL, Figlio and IdRevisioneSL in Parameters to
    /// hold values of exactly those types; a null or differently typed IdDistintaSL or
    /// IdRevisioneSL makes the int cast throw.
    /// </summary>
    protected virtual void FillRigaLegameDistintaBaseResult()
    {
      DataDB dataDb = DataDBFactory.DBCreate();
      StringBuilder queryString = new StringBuilder();
      DataParameters dataParameters = this.Parameters;
      Enum.TipoRigaLegameDistintaBase tipoRigaLegameDistintaBase = (Enum.TipoRigaLegameDistintaBase) dataParameters["TipoFiglio"].Value;
      bool isCodiceDBNeutra = false;
      int idDistinta = (int) dataParameters["IdDistintaSL"].Value;
      string figlioOld = (string) dataParameters["Figlio"].Value;
      // figlioOld keeps the code as received, for the IsCodiceDBNeutra comparison. figlio is the
      // one that gets resolved.
      string figlio = (string) dataParameters["Figlio"].Value;
      int idRevisione = (int) dataParameters["IdRevisioneSL"].Value;
      // Stays 1 when no bill head row is found, so the final query still reports a ratio.
      Decimal qtaRapportoDistinta = Decimal.One;
      // Nessuno means the caller gave no type, so it is read from the article master.
      if (tipoRigaLegameDistintaBase == Enum.TipoRigaLegameDistintaBase.Nessuno)
        tipoRigaLegameDistintaBase = this.DeterminaTipoRiga(dataDb, dataParameters);
      // For a neutral code the child is first replaced by its base code, then the type is read
      // again; DeterminaTipoRiga queries @Figlio from dataParameters, which changes only when the
      // base code came from the separator cut.
      if (tipoRigaLegameDistintaBase == Enum.TipoRigaLegameDistintaBase.GestioneCodice_DB_Neutra)
      {
        figlio = this.DeterminaDistintaBaseNeutra(dataDb, figlio, dataParameters);
        tipoRigaLegameDistintaBase = this.DeterminaTipoRiga(dataDb, dataParameters);
      }
      if (tipoRigaLegameDistintaBase == Enum.TipoRigaLegameDistintaBase.DistintaBase || tipoRigaLegameDistintaBase == Enum.TipoRigaLegameDistintaBase.DistintaGhost)
      {
        DataParameters pars = new DataParameters();
        DataTable dataTable;
        // A known bill id skips the code lookup; this head query selects no IsCodiceDBNeutra
        // column.
        if (idDistinta != 0)
        {
          queryString.Clear();
          queryString.Append("SELECT TOP 1 AA.TipoArticoloProduzione AS TipoFiglio, ");
          queryString.Append("DT.IdDistinta, DT.IdRevisione, DT.QtaRapportoDistinta, DT.DistintaGhost ");
          queryString.Append("FROM PRDDistintaTesta DT ");
          queryString.Append("LEFT OUTER JOIN MAGAnagraficaArticoli AA ");
          queryString.Append("ON DT.CodDistinta = AA.CodArt ");
          queryString.Append("WHERE DT.IdDistinta = @IdDistinta ");
          pars.Add(new DataParameter("IdDistinta", DataType.Int, idDistinta));
        }
        else
        {
          figlio = this.DeterminaDistintaBaseNeutra(dataDb, figlio, dataParameters);
          // With no revision given, the revision from GetProdottiArticoli for the resolved code is
          // used when that call returns an object.
          if (idRevisione == 0)
          {
            Common.ProdottiArticoli prodottiArticoli = Common.AlbeTorCommon.GetProdottiArticoli(this.AlbeTor, figlio);
            if (prodottiArticoli != null)
              idRevisione = prodottiArticoli.IdRevisione;
          }
          if (idRevisione == 0)
          {
            // With still no revision, TOP 1 with ORDER BY IdRevisione DESC picks the highest
            // revision of the code whose ghost flag matches the current type. IsCodiceDBNeutra is
            // true only when the head has TipoDistinta 4 and its code equals the code as received,
            // before resolution.
            queryString.Append("SELECT TOP 1 AA.TipoArticoloProduzione AS TipoFiglio, ");
            queryString.Append("DT.IdDistinta, DT.IdRevisione, DT.QtaRapportoDistinta, DT.DistintaGhost, IsCodiceDBNeutra = (CASE WHEN DT.TipoDistinta = 4 AND DT.CodDistinta = @FiglioOLD THEN CAST(1 AS BIT) ELSE CAST(0 AS BIT) END) ");
            queryString.Append("FROM PRDDistintaTesta DT ");
            queryString.Append("LEFT OUTER JOIN MAGAnagraficaArticoli AA ");
            queryString.Append("ON DT.CodDistinta = AA.CodArt ");
            queryString.Append("WHERE DT.CodDistinta = @Figlio AND DT.DistintaGhost = @DistintaGhost ");
            queryString.Append("ORDER BY DT.IdRevisione DESC ");
            pars.Add(new DataParameter("Figlio", DataType.String, figlio));
            pars.Add(new DataParameter("FiglioOLD", DataType.String, figlioOld));
            pars.Add(new DataParameter("DistintaGhost", DataType.Boolean, tipoRigaLegameDistintaBase == Enum.TipoRigaLegameDistintaBase.DistintaGhost));
          }
          else
          {
            // A known revision is matched exactly, and here the ghost flag is not filtered.
            queryString.Append("SELECT TOP 1 AA.TipoArticoloProduzione AS TipoFiglio, ");
            queryString.Append("DT.IdDistinta, DT.IdRevisione, DT.QtaRapportoDistinta, DT.DistintaGhost, IsCodiceDBNeutra = (CASE WHEN DT.TipoDistinta = 4 AND DT.CodDistinta = @FiglioOLD THEN CAST(1 AS BIT) ELSE CAST(0 AS BIT) END) ");
            queryString.Append("FROM PRDDistintaTesta DT ");
            queryString.Append("LEFT OUTER JOIN MAGAnagraficaArticoli AA ");
            queryString.Append("ON DT.CodDistinta = AA.CodArt ");
            queryString.Append("WHERE DT.CodDistinta = @Figlio AND DT.IdRevisione = @IdRevisione ");
            pars.Add(new DataParameter("Figlio", DataType.String, figlio));
            pars.Add(new DataParameter("FiglioOLD", DataType.String, figlioOld));
            pars.Add(new DataParameter("IdRevisione", DataType.Int, idRevisione));
          }
        }
        dataTable = new DataTable();
        dataDb.ExecuteRead(dataTable, queryString.ToString(), pars);
        // With no head row, type, ids and ratio keep their prior values, so the final query
        // carries the input ids and a ratio of 1.
        if (dataTable.Rows.Count != 0)
        {
          // The head's ghost flag takes precedence over the article's production type.
          if (DataTableHelper.GetField<bool>(dataTable.Rows[0], "DistintaGhost"))
            tipoRigaLegameDistintaBase = Enum.TipoRigaLegameDistintaBase.DistintaGhost;
          else
            tipoRigaLegameDistintaBase = DataTableHelper.GetField<Enum.TipoRigaLegameDistintaBase>(dataTable.Rows[0], "TipoFiglio");
          isCodiceDBNeutra = DataTableHelper.GetField<bool>(dataTable.Rows[0], "IsCodiceDBNeutra");
          idDistinta = DataTableHelper.GetField<int>(dataTable.Rows[0], "IdDistinta");
          idRevisione = DataTableHelper.GetField<int>(dataTable.Rows[0], "IdRevisione");
          qtaRapportoDistinta = DataTableHelper.GetField<Decimal>(dataTable.Rows[0], "QtaRapportoDistinta");
        }
      }
      // DeterminaTipoRiga never returns Nessuno, so after this line the type is either one it
      // assigns or one read from the head row.
      if (tipoRigaLegameDistintaBase == Enum.TipoRigaLegameDistintaBase.Nessuno)
        tipoRigaLegameDistintaBase = this.DeterminaTipoRiga(dataDb, dataParameters);
      // Each branch selects from the article master for @Figlio and appends its extra values to
      // dataParameters, which is the provider's own Parameters collection, not a copy.
      switch (tipoRigaLegameDistintaBase)
      {
        case Enum.TipoRigaLegameDistintaBase.Nessuno:
        case Enum.TipoRigaLegameDistintaBase.GestioneCodice_DB_Neutra:
          queryString.Clear();
          queryString.Append("SELECT AA.CodArt AS CodFiglio, AA.Descrizione, @TipoRiga AS TipoFiglio, AA.CodUnMisBase AS CodUnMis, ");
          queryString.Append("ISNULL(AP.CodDepProvenienza,'') AS CodDepProvenienza, ISNULL(AP.Provenienza, 0) AS TipoProvenienza, ");
          // Valuation types above 4 are reported as 0: a stored 6 gives 0, a stored 3 stays 3, and
          // NULL becomes 0.
          queryString.Append("TipoValorizzazioneMateriaPrima = CASE WHEN ISNULL(AA.TipoValorizzazione, 0) <= 4 THEN ISNULL(AA.TipoValorizzazione, 0) ELSE CAST(0 AS SMALLINT) END,  ");
          queryString.Append("ISNULL(AP.PercSfrido,0) AS PercSfrido, ISNULL(AP.PercScarto,0) AS PercScarto, AA.StopEsplosione, AA.GestitoMatricole ");
          queryString.Append("FROM MAGAnagraficaArticoli AA ");
          queryString.Append("LEFT OUTER JOIN MAGArticoliProduzione AP ");
          queryString.Append("ON AA.CodArt = AP.CodArt ");
          queryString.Append("WHERE AA.CodArt = @Figlio");
          // This branch always reports the neutral type, even when the type reaching it was
          // Nessuno.
          dataParameters.Add(new DataParameter("TipoRiga", DataType.Int, Enum.TipoRigaLegameDistintaBase.GestioneCodice_DB_Neutra));
          break;
        case Enum.TipoRigaLegameDistintaBase.DistintaGhost:
        case Enum.TipoRigaLegameDistintaBase.DistintaBase:
          queryString.Clear();
          // Bill rows also return the resolved head values (revision, id, neutral flag and ratio)
          // as constant columns fed from parameters.
          queryString.Append("SELECT AA.CodArt AS CodFiglio, AA.Descrizione, @TipoRiga AS TipoFiglio, AA.CodUnMisBase AS CodUnMis, ");
          queryString.Append("ISNULL(AP.CodDepProvenienza,'') AS CodDepProvenienza, ISNULL(AP.Provenienza, 0) AS TipoProvenienza, ISNULL(AA.TipoValorizzazione, 0) AS TipoValorizzazioneSemilavorato, ");
          queryString.Append("@IdRevisione AS IdRevisioneSL, @IdDistinta AS IdDistintaSL, IsCodiceDBNeutra = @IsCodiceDBNeutra, ");
          queryString.Append("ISNULL(AP.PercSfrido,0) AS PercSfrido, ISNULL(AP.PercScarto,0) AS PercScarto, AA.StopEsplosione, AA.GestitoMatricole, @QtaRapportoDistinta AS QtaRapportoDistinta ");
          queryString.Append("FROM MAGAnagraficaArticoli AA ");
          queryString.Append("LEFT OUTER JOIN MAGArticoliProduzione AP ");
          queryString.Append("ON AA.CodArt = AP.CodArt ");
          queryString.Append("WHERE AA.CodArt = @Figlio");
          dataParameters.Add(new DataParameter("TipoRiga", DataType.Int, tipoRigaLegameDistintaBase));
          dataParameters.Add(new DataParameter("IsCodiceDBNeutra", DataType.Boolean, isCodiceDBNeutra));
          dataParameters.Add(new DataParameter("IdDistinta", DataType.Int, idDistinta));
          dataParameters.Add(new DataParameter("IdRevisione", DataType.Int, idRevisione));
          dataParameters.Add(new DataParameter("QtaRapportoDistinta", DataType.Decimal, qtaRapportoDistinta));
          break;
        // Accessory rows return only code, description, type and ImportoCosto as unit cost.
        case Enum.TipoRigaLegameDistintaBase.ArticoloAccessorio:
          queryString.Clear();
          queryString.Append("SELECT AA.CodArt AS CodFiglio, AA.Descrizione, @TipoRiga AS TipoFiglio, ");
          queryString.Append("AA.ImportoCosto As CostoUnit ");
          queryString.Append("FROM MAGAnagraficaArticoli AA ");
          queryString.Append("WHERE CodArt = @Figlio");
          dataParameters.Add(new DataParameter("TipoRiga", DataType.Int, tipoRigaLegameDistintaBase));
          break;
        // Purchased articles use CostoAcquisto as unit cost and also return the base unit of
        // measure.
        case Enum.TipoRigaLegameDistintaBase.Distinta_Acquisto:
          queryString.Clear();
          queryString.Append("SELECT AA.CodArt AS CodFiglio, AA.Descrizione, @TipoRiga AS TipoFiglio, AA.CodUnMisBase AS CodUnMis, ");
          queryString.Append("AA.CostoAcquisto As CostoUnit ");
          queryString.Append("FROM MAGAnagraficaArticoli AA ");
          queryString.Append("WHERE CodArt = @Figlio");
          dataParameters.Add(new DataParameter("TipoRiga", DataType.Int, tipoRigaLegameDistintaBase));
          break;
      }
      // Maps the single result row of the final query onto the entity that CreateEDI returns.
      this.mEntityInstance = dataDb.ExecuteRead<RigaLegameDistintaBaseResult>(queryString.ToString(), dataParameters);
    }

    /// <summary>
    /// Maps a child code to its base code. A non-empty CodArtBaseVariante in the variant definition
    /// wins. Otherwise, if the company warehouse parameters define a first separator that the code
    /// contains, the code is cut before the separator's first occurrence: with separator "-",
    /// "ABC-01" becomes "ABC". Only the separator cut rewrites Figlio in parameters; with neither
    /// match the code comes back unchanged.
    /// </summary>
    protected virtual string DeterminaDistintaBaseNeutra(
      DataDB db,
      string figlio,
      DataParameters parameters)
    {
      StringBuilder stringBuilder = new StringBuilder();
      DataParameters figlioParameters = new DataParameters();
      stringBuilder.Clear();
      stringBuilder.Append("Select CodArtBaseVariante ");
      stringBuilder.Append("FROM MAGArticoliDefinizioneVariante ");
      // Rows with a NULL or empty base variant are excluded, so any returned row carries a usable
      // code; only the first is used.
      stringBuilder.Append("WHERE CodArt = @Figlio AND ISNULL(CodArtBaseVariante, '') <> '' ");
      figlioParameters.Add(new DataParameter("Figlio", DataType.String, figlio));
      DataTable dataTable = new DataTable();
      db.ExecuteRead(dataTable, stringBuilder.ToString(), figlioParameters);
      if (dataTable.Rows.Count > 0)
      {
        figlio = DataTableHelper.GetField<string>(dataTable.Rows[0], "CodArtBaseVariante");
      }
      else
      {
        Common.ParametriAziendaMagazzino companyMagazzinoParameters = Common.AlbeTorCommon.GetParametriAziendaMagazzino(this.AlbeTor);
        if (!string.IsNullOrWhiteSpace(companyMagazzinoParameters.GenerazioneArticoliSeparatore1) && figlio.Contains(companyMagazzinoParameters.GenerazioneArticoliSeparatore1))
        {
          figlio = figlio.Substring(0, figlio.IndexOf(companyMagazzinoParameters.GenerazioneArticoliSeparatore1));
          // Removing before adding keeps a single Figlio entry, so later queries reading @Figlio
          // from this collection use the cut code.
          parameters.Remove("Figlio");
          parameters.Add(new DataParameter("Figlio", DataType.String, figlio));
        }
      }
      return figlio;
    }

    protected virtual Enum.TipoRigaLegameDistintaBase DeterminaTipoRiga(
      DataDB db,
      DataParameters parameters)
    {
      StringBuilder stringBuilder = new StringBuilder();
      Enum.TipoRigaLegameDistintaBase tipoRigaLegameDistintaBase = Enum.TipoRigaLegameDistintaBase.GestioneCodice_DB_Neutra;
      stringBuilder.Clear();
      stringBuilder.Append("SELECT AA.TipoArticolo, AA.TipoArticoloProduzione ");
      stringBuilder.Append("FROM MAGAnagraficaArticoli AA ");
      stringBuilder.Append("WHERE CodArt = @Figlio");
      DataTable dataTable = new DataTable();
      db.ExecuteRead(dataTable, stringBuilder.ToString(), parameters);
      if (dataTable.Rows.Count > 0)
      {
        short tipoArticolo = DataTableHelper.GetField<short>(dataTable.Rows[0], "TipoArticolo");
        // TipoArticolo 0 defers to the production type (0 or 3 neutral, 2 bill of materials, any
        // other stays neutral); 1 gives purchase, 3 gives accessory, and any other value,
        // including 2, keeps the neutral default.
        switch (tipoArticolo)
        {
          case 0:
            switch (DataTableHelper.GetField<short>(dataTable.Rows[0], "TipoArticoloProduzione"))
            {
              case 0:
              case 3:
                tipoRigaLegameDistintaBase = Enum.TipoRigaLegameDistintaBase.GestioneCodice_DB_Neutra;
                break;
              case 2:
                tipoRigaLegameDistintaBase = Enum.TipoRigaLegameDistintaBase.DistintaBase;
                break;
            }
            break;
          case 1:
            tipoRigaLegameDistintaBase = Enum.TipoRigaLegameDistintaBase.Distinta_Acquisto;
            break;
          case 3:
            tipoRigaLegameDistintaBase = Enum.TipoRigaLegameDistintaBase.ArticoloAccessorio;
            break;
        }
      }
      return tipoRigaLegameDistintaBase;
    }
  }
}
