/*
 * Fills the tables behind an inventory article list report by adding two report tables to those
 * the base engine lists. Each added location holds a fill action that copies rows with one INSERT
 * ... SELECT, the entity's RigheArticoli master table into the first table and its slave table
 * into the detail table. Each copied row is stamped with @UserName and @ItemName. The actions are
 * only defined here and run later, when FillReportTable is invoked, so they read Entity and the
 * parameters at that moment.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;

namespace Pellarex.Magazzino
{
  public class ListaArticoliInventarioEngine : InvioMailBaseReportEngine
  {
    /// <summary>
    /// The as cast yields null when mEntity holds another type, so mEntity must be a
    /// ListaArticoliInventarioEntity by the time either fill action runs.
    /// </summary>
    protected ListaArticoliInventarioEntity Entity { get { return mEntity as ListaArticoliInventarioEntity; } }

    /// <summary>
    /// The constructor is protected, so only a derived engine can create one, and itemName goes to
    /// the base unchanged.
    /// </summary>
    protected ListaArticoliInventarioEngine(string itemName) : base(itemName) { }

    protected override List<Location> GetLocations(DataParameters parameters)
    {
      // The base locations come first and these two are appended after them, so the master table
      // is listed before its detail table.
      var locations = base.GetLocations(parameters);

      locations.Add(new Location()
      {
        ReportTable = "_RPTTMPArticoliDaInventariare",
        FillReportTable = () =>
        {
          StringBuilder sb = new StringBuilder();
          // The INSERT column list and the SELECT list are matched by position. A column added to
          // one must go at the same place in the other.
          sb.Append("INSERT INTO _RPTTMPArticoliDaInventariare (Articolo,Descrizione,Deposito,UnitaMisura,Giacenza,GiacenzaFisica,QuantitaRettifica,ValoreUnitario,UserName,ItemName) ");
          // This method adds no parameters, so @UserName and @ItemName must already be in the
          // parameters instance that both actions receive when they run.
          sb.Append("SELECT Articolo,Descrizione,Deposito,UnitaMisura,Giacenza,GiacenzaFisica,QuantitaRettifica,ValoreUnitario,@UserName, @ItemName ");
          // The source table name is spliced into the text because a SQL parameter can carry only
          // a value, not a table name.
          sb.AppendFormat("FROM {0} ", Entity.RigheArticoli.Master.TableName);
          // Each action gets its own connection from DBCreate and runs a single command.
          DataDBFactory.DBCreate().ExecuteCommand(sb.ToString(), parameters);
        }
      });
      locations.Add(new Location()
      {
        ReportTable = "_RPTTMPArticoliDaInventariareDettagli",
        FillReportTable = () =>
        {
          StringBuilder sb = new StringBuilder();
          sb.Append("INSERT INTO _RPTTMPArticoliDaInventariareDettagli ");
          sb.Append("(IdRiga, NrDettaglioMovimentazione, Articolo, IdLotto, Lotto, IdMatricola, Matricola, ");
          sb.Append("IdCoordinataX, CoordinataX, IdCoordinataY, CoordinataY, IdCoordinataZ, CoordinataZ, IdCoordinataW, CoordinataW, ");
          sb.Append("IdVariante1, Variante1, IdVariante2, Variante2, IdVariante3, Variante3, IdVariante4, Variante4, IdVariante5, Variante5, ");
          sb.Append("Attributo, CodCommessa, CodSottoCommessa, Giacenza, GiacenzaFisica, QuantitaRettifica, ");
          sb.Append("ImportatoDaFile, Deposito_GestisceUbicazioni, Deposito_NumeroCoordinate, Deposito_UbicazioniFacoltative, ");
          sb.Append("GestitoLotti, LottiAutomatici, GeneraCodiceLottoPreSalvataggio, CodClasseNumerazioneLotti, ");
          sb.Append("GestitoMatricole, MatricoleAutomatiche, GeneraCodiceMatricolaPreSalvataggio, CodClasseNumerazioneMatricole, ");
          sb.Append("LottiCaricoAutomatico, MatricoleCaricoAutomatico, LottiScaricoAutomatico, MatricoleScaricoAutomatico, ");
          sb.Append("GestitoVarianti, NrVarianti, Precompilata, IsSelected, UserName, ItemName) ");
          // The SELECT repeats the INSERT column list line for line, so each Append here pairs
          // with the one nine lines above and the two must change together.
          sb.Append("SELECT IdRiga, NrDettaglioMovimentazione, Articolo, IdLotto, Lotto, IdMatricola, Matricola, ");
          sb.Append("IdCoordinataX, CoordinataX, IdCoordinataY, CoordinataY, IdCoordinataZ, CoordinataZ, IdCoordinataW, CoordinataW, ");
          sb.Append("IdVariante1, Variante1, IdVariante2, Variante2, IdVariante3, Variante3, IdVariante4, Variante4, IdVariante5, Variante5, ");
          sb.Append("Attributo, CodCommessa, CodSottoCommessa, Giacenza, GiacenzaFisica, QuantitaRettifica, ");
          // A detail row with no ImportatoDaFile value is stored as 0, not NULL.
          sb.Append("ISNULL(ImportatoDaFile,0), Deposito_GestisceUbicazioni, Deposito_NumeroCoordinate, Deposito_UbicazioniFacoltative, ");
          sb.Append("GestitoLotti, LottiAutomatici, GeneraCodiceLottoPreSalvataggio, CodClasseNumerazioneLotti, ");
          sb.Append("GestitoMatricole, MatricoleAutomatiche, GeneraCodiceMatricolaPreSalvataggio, CodClasseNumerazioneMatricole, ");
          sb.Append("LottiCaricoAutomatico, MatricoleCaricoAutomatico, LottiScaricoAutomatico, MatricoleScaricoAutomatico, ");
          sb.Append("GestitoVarianti, NrVarianti, Precompilata, IsSelected, @UserName, @ItemName ");
          // The detail table is filled from the Slave table, while the first table is filled from
          // the Master table.
          sb.AppendFormat("FROM {0} ", Entity.RigheArticoli.Slave.TableName);
          DataDBFactory.DBCreate().ExecuteCommand(sb.ToString(), parameters);
        }
      });

      // The list returned is the one built by the base, now ending with these two entries.
      return locations;
    }
  }
}
