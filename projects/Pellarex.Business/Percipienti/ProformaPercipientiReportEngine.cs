/*
 * Fills the temporary table _RPTTmpProformaPercipienti with the PRCDatiParcelle rows, joined to
 * their COGPrimeNoteTeste heads, that pass the entity's filters. GetLocations adds a Location
 * whose FillReportTable delegate builds an INSERT ... SELECT statement, adds each filter's SQL
 * parameters to the same DataParameters passed into GetLocations, then executes it through
 * DataDBFactory. Each inserted row gets the constant IdParametri 1 and NrRiga1 to NrRiga5 set to 1
 * through 5, plus @UserName and @ItemName, which are not added here and must already be present in
 * that parameter set.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Pellarex.Enum;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Percipienti
{
  #region Proforma Percipienti ReportEngine

  public class ProformaPercipientiReportEngine : InvioMailBaseReportEngine
  {
    #region Constructors

    protected ProformaPercipientiReportEngine(string itemName) : base(itemName)
    { }

    #endregion

    #region Private Properties

    private ProformaPercipientiReportEntity Entity
    {
      get { return this.mEntity as ProformaPercipientiReportEntity; }
    }

    #endregion

    #region Protected Methods

    protected override AbstractReportEntity Read(GenericParamEntity param)
    {
      return base.Read(param);
    }

    protected override void CheckEntity(AbstractReportEntity entity, MessageList messageList)
    {
      base.CheckEntity(entity, messageList);
    }

    protected override DataParameters GetRecordSelections()
    {
      return base.GetRecordSelections();
    }

    protected override List<Location> GetLocations(DataParameters parameters)
    {
      List<Location> result = base.GetLocations(parameters);

      result.Add(new Location()
      {
        ReportTable = "_RPTTmpProformaPercipienti",
        FillReportTable = () => {

          StringBuilder sql = new StringBuilder();

          sql.Append("INSERT INTO _RPTTmpProformaPercipienti (IdPrimaNota, IdParametri, NrRiga1, NrRiga2, NrRiga3, NrRiga4, NrRiga5, UserName, ItemName) ");
          sql.Append("SELECT P.IdPrimaNota, CAST(1 As Integer) AS IdParametri, CAST(1 As Integer) AS NrRiga1, CAST(2 As Integer) AS NrRiga2, ");
          sql.Append("CAST(3 As Integer) AS NrRiga3, CAST(4 As Integer) AS NrRiga4, CAST(5 As Integer) AS NrRiga5, @UserName, @ItemName ");

          sql.Append("FROM PRCDatiParcelle AS P ");
          sql.Append("INNER JOIN COGPrimeNoteTeste AS T ON T.IdPrimaNota = P.IdPrimaNota ");
          
          // This join is added only when a selection table is named; it keeps fee rows whose
          // IdAnagrafica and document number match a row flagged IsSelected = 1 in that table.
          if (this.Entity.ProformaDatiParcella != null && !string.IsNullOrWhiteSpace(this.Entity.ProformaDatiParcella.TableName))
            sql.AppendFormat("INNER JOIN {0} PDP ON P.IdAnagrafica = PDP.IdAnagrafica AND T.NumeroDocumento = PDP.NumeroDocumento AND PDP.IsSelected = 1 ", this.Entity.ProformaDatiParcella.TableName);

          // The WHERE clause always opens with the Provvisoria test, so every later filter can
          // begin with AND.
          sql.Append("WHERE ");

          #region Provvisorie Definitive

          //Tiranno le prime note
          if (Entity.TipoPrimaNota == TipoPrimaNota.Definitiva)
            sql.Append("T.Provvisoria = 0 ");
          else
            sql.Append("T.Provvisoria = 1 ");

          #endregion

          #region Percipiente

          // An IdAnagrafica of zero means no percipiente filter.
          if (this.Entity.IdAnagrafica != 0)
          {
            sql.Append("AND P.IdAnagrafica = @IdAnagrafica ");
            parameters.Add(new DataParameter("@IdAnagrafica", DataType.Int, this.Entity.IdAnagrafica));
          }

          #endregion

          #region Filtro Data Registrazione
          
          // Each date bound is applied only when it is set, so a null date leaves that side open;
          // both bounds are inclusive.
          if (!DBHelper.IsNullDate(this.Entity.DallaDataRegistrazione))
          {
            sql.Append("AND T.DataRegistrazione >= @DallaDataRegistrazione ");
            parameters.Add(new DataParameter("@DallaDataRegistrazione", DataType.Date, this.Entity.DallaDataRegistrazione));
          }

          if (!DBHelper.IsNullDate(this.Entity.AllaDataRegistrazione))
          {
            sql.Append("AND T.DataRegistrazione <= @AllaDataRegistrazione ");
            parameters.Add(new DataParameter("@AllaDataRegistrazione", DataType.Date, this.Entity.AllaDataRegistrazione));
          }

          #endregion

          #region Filtro Data Documento

          if (!DBHelper.IsNullDate(this.Entity.DallaDataDocumento))
          {
            sql.Append("AND T.DataDocumento >= @DallaDataDocumento ");
            parameters.Add(new DataParameter("@DallaDataDocumento", DataType.Date, this.Entity.DallaDataDocumento));
          }

          if (!DBHelper.IsNullDate(this.Entity.AllaDataDocumento))
          {
            sql.Append("AND T.DataDocumento <= @AllaDataDocumento ");
            parameters.Add(new DataParameter("@AllaDataDocumento", DataType.Date, this.Entity.AllaDataDocumento));
          }

          #endregion

          #region Filtro per Numero Documento

          List<string> listaCodici = new List<string>();
          UtilityGestionaleDataLayer utilityGestionaleDataLayer = base.CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");
          
          // CodBetween takes the length from the size attribute on DalNumeroDocumento; when it
          // returns values, the first two are used as the inclusive lower and upper document
          // numbers, and an empty list adds no filter.
          listaCodici = utilityGestionaleDataLayer.CodBetween(Entity.DalNumeroDocumento, Entity.AlNumeroDocumento, EntityHelper.GetStringLenFromAttribute(Entity, "DalNumeroDocumento"), false, "COGPrimeNoteTeste", "NumeroDocumento");
          
          if (listaCodici.Count > 0)
          {
            parameters.Add(new DataParameter("@DaNumeroDocumento", DataType.String, listaCodici[0]));
            parameters.Add(new DataParameter("@ANumeroDocumento", DataType.String, listaCodici[1]));

            sql.Append("AND T.NumeroDocumento >= @DaNumeroDocumento AND T.NumeroDocumento <= @ANumeroDocumento ");

          }
          #endregion

          #region Filtro per Proprieta

          if (!string.IsNullOrWhiteSpace(this.Entity.Proprieta))
          {
            // ISNULL turns a null CodProprieta into an empty string before the comparison; the
            // whole filter is skipped when Proprieta is blank.
            sql.Append("AND ISNULL(T.CodProprieta,'') = @Proprieta ");

            parameters.Add(new DataParameter("@Proprieta", DataType.String, Entity.Proprieta));
          }
          #endregion

          #region Filtro per SezionaleIva

          if (!string.IsNullOrWhiteSpace(this.Entity.SezionaleIva))
          {
            // Same pattern as Proprieta: a null SezionaleIva compares as an empty string, and a
            // blank entity value skips the filter.
            sql.Append("AND ISNULL(T.SezionaleIva,'') = @SezionaleIva ");

            parameters.Add(new DataParameter("@SezionaleIva", DataType.String, Entity.SezionaleIva));
          }
          #endregion

          // The command runs with the whole parameter set, including whatever the caller passed
          // into GetLocations.
          DataDB factory = DataDBFactory.DBCreate();
          factory.ExecuteCommand(sql.ToString(), parameters);
        }
      });

      return result;
    }

    #endregion
  }

  #endregion
}
