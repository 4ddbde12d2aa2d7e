/*
 * Base engine for lists of issued documents. It adds emission state, up to two agents and two area
 * managers, customer or supplier category, job, sub-job and analytic cause filters to the
 * selections of ElencoDocumentoOperativoReportEngine. The derived engines shown call the base
 * method first in each override, so the items added here come before theirs. Read sets defaults
 * and loads agent parameters. GetRecordSelections turns filled-in Entity fields into conditions,
 * and GetHeaderSelection writes a readable line for the same fields. Entity casts the shared
 * mEntity with as, so an entity of another type yields null.
 */
using System;
using System.Collections.Generic;
using Pellarex.Acquisti;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Operativi;
using Pellarex.CRM;

namespace Pellarex.Vendite
{
  public class ElencoDocumentiEmessiReportEngine : ElencoDocumentoOperativoReportEngine
  {
    /// <summary>
    /// Costruttore for a new instance of ElencoDocumentiEmessiReportEngine class.
    /// </summary>
    /// <param name="itemName">Name of item.</param>
    protected ElencoDocumentiEmessiReportEngine(String itemName) : base(itemName) { }

    protected ElencoDocumentiEmessiReportEntity Entity
    {
      get { return mEntity as ElencoDocumentiEmessiReportEntity; }
    }

    protected override AbstractReportEntity Read(GenericParamEntity param)
    {
      base.Read(param);
      // The value 2 is neither 0 nor 1, so by default no Emesso condition or header line is added.
      Entity.StatoEmissione = 2;

      // GestioneAgentiinTesta is copied only when the agent parameters are valid. Otherwise the
      // entity keeps the value it had after base.Read.
      ParametriAgenti parametriAgenti = AlbeTorCommon.GetParametriAgenti(AlbeTor);
      if (parametriAgenti.IsValid)
      {
        Entity.GestioneAgentiinTesta = parametriAgenti.GestioneAgentiinTesta;
      }

      return Entity;
    }

    protected override List<TextItem> GetHeaderSelection()
    {
      List<TextItem> lTextItemCollection = base.GetHeaderSelection();

      // Each agent and area-manager id is looked up only when it is non-zero, and a name line is
      // written only if the registry record is valid. An id that resolves to no valid record still
      // adds its condition in GetRecordSelections but leaves no header line.
      if (Entity.IdAgente != 0)
      {
        Anagrafica anagrafica = AlbeTorCommon.GetAnagrafica(AlbeTor, Entity.IdAgente);
        if (anagrafica.IsValid)
        {
          lTextItemCollection.Add(new TextItem("Agente: {0}", -1, anagrafica.RagioneSociale));
        }
      }

      if (Entity.IdAgente2 != 0)
      {
        Anagrafica anagrafica = AlbeTorCommon.GetAnagrafica(AlbeTor, Entity.IdAgente2);
        if (anagrafica.IsValid)
        {
          lTextItemCollection.Add(new TextItem("Agente2: {0}", -1, anagrafica.RagioneSociale));
        }
      }

      if (Entity.IdCapoArea1 != 0)
      {
        Anagrafica anagrafica = AlbeTorCommon.GetAnagrafica(AlbeTor, Entity.IdCapoArea1);
        if (anagrafica.IsValid)
        {
          lTextItemCollection.Add(new TextItem("Capo Area1: {0}", -1, anagrafica.RagioneSociale));
        }
      }

      if (Entity.IdCapoArea2 != 0)
      {
        Anagrafica anagrafica = AlbeTorCommon.GetAnagrafica(AlbeTor, Entity.IdCapoArea2);
        if (anagrafica.IsValid)
        {
          lTextItemCollection.Add(new TextItem("Capo Area2: {0}", -1, anagrafica.RagioneSociale));
        }
      }

      if (!string.IsNullOrWhiteSpace(Entity.Categoria))
      {
        // The category label follows the document type: FatturaRicevuta is shown as a supplier
        // category and every other type as a customer category. This matches the column chosen in
        // GetRecordSelections.
        if (Entity.TipoDocumento == TipologiaDocumento.FatturaRicevuta)
        {
          lTextItemCollection.Add(new TextItem("Cat. Fornitore: {0}", -1, Entity.Categoria));
        }
        else
        {
          lTextItemCollection.Add(new TextItem("Cat. Cliente: {0}", -1, Entity.Categoria));
        }
      }

      if (Entity.StatoEmissione == 0)
      {
        lTextItemCollection.Add(new TextItem("Non Emessi", -1));
      }
      if (Entity.StatoEmissione == 1)
      {
        lTextItemCollection.Add(new TextItem("Emessi", -1));
      }

      return lTextItemCollection;
    }

    /// <summary>
    /// Get the available Formulas
    /// </summary>
    protected override DataParameters GetFormulas()
    {
      DataParameters param = base.GetFormulas();

      // Utente passes UserContext.Current.User to the report as a formula.
      param.Add(new DataParameter("Utente", DataType.String, UserContext.Current.User));

      return param;
    }

    /// <summary>
    /// Get the available record selections
    /// </summary>
    protected override DataParameters GetRecordSelections()
    {
      DataParameters param = base.GetRecordSelections();

      // StatoEmissione 0 keeps documents with Emesso false, 1 keeps those with Emesso true, and
      // any other value adds nothing.
      if (Entity.StatoEmissione == 0)
      {
        param.Add(new DataParameter("Emesso", "Emesso", Entity.TableName, DataType.Boolean, Operator.Equal,
                                    false));
      }

      if (Entity.StatoEmissione == 1)
      {
        param.Add(new DataParameter("Emesso", "Emesso", Entity.TableName, DataType.Boolean, Operator.Equal,
                                    true));
      }

      if (Entity.IdAgente != 0)
      {
        param.Add(new DataParameter("IdAgente", "IdAgente", Entity.TableName, DataType.Int, Operator.Equal,
                                    Entity.IdAgente));
      }

      if (Entity.IdAgente2 != 0)
      {
        param.Add(new DataParameter("IdAgente2", "IdAgente2", Entity.TableName, DataType.Int, Operator.Equal,
                                    Entity.IdAgente2));
      }

      if (Entity.IdCapoArea1 != 0)
      {
        param.Add(new DataParameter("IdCapoArea1", "IdCapoArea1", Entity.TableName, DataType.Int,
                                    Operator.Equal, Entity.IdCapoArea1));
      }

      if (Entity.IdCapoArea2 != 0)
      {
        param.Add(new DataParameter("IdCapoArea2", "IdCapoArea2", Entity.TableName, DataType.Int,
                                    Operator.Equal, Entity.IdCapoArea2));
      }

      // The category condition is placed on AnagraficaTableName, not on the document table.
      // FatturaRicevuta uses CodCatFornitore and any other type uses CodCatCliente.
      if (!string.IsNullOrWhiteSpace(Entity.Categoria))
      {
        if (Entity.TipoDocumento == TipologiaDocumento.FatturaRicevuta)
        {
          param.Add(new DataParameter("CodCatFornitore", "CodCatFornitore", Entity.AnagraficaTableName,
                                      DataType.String, Operator.Equal, Entity.Categoria));
        }
        else
        {
          param.Add(new DataParameter("CodCatCliente", "CodCatCliente", Entity.AnagraficaTableName, DataType.String,
                                      Operator.Equal, Entity.Categoria));
        }
      }

      // For the Sintetica print, the job, analytic cause and sub-job conditions target the header
      // table TableName. Any other print type targets TableNameRighe instead.
      if (!string.IsNullOrWhiteSpace(Entity.Commessa))
      {
        if (Entity.TipoStampa == TipoStampaSinteticaDettagliata.Sintetica)
        {
          param.Add(new DataParameter("Commessa", "CodCommessa", Entity.TableName, DataType.String, Operator.Equal, Entity.Commessa));
        }
        else
        {
          param.Add(new DataParameter("Commessa", "CodCommessa", Entity.TableNameRighe, DataType.String, Operator.Equal, Entity.Commessa));
        }
      }

      if (!string.IsNullOrWhiteSpace(Entity.CausaleAnalitica))
      {
        if (Entity.TipoStampa == TipoStampaSinteticaDettagliata.Sintetica)
        {
          // The analytic cause column differs by table: CodCausaleAnaCom on the header table and
          // CodCausaleAnalitica on the rows table, while the parameter name stays
          // CausaleAnalitica.
          param.Add(new DataParameter("CausaleAnalitica", "CodCausaleAnaCom", Entity.TableName, DataType.String, Operator.Equal, Entity.CausaleAnalitica));
        }
        else
        {
          param.Add(new DataParameter("CausaleAnalitica", "CodCausaleAnalitica", Entity.TableNameRighe, DataType.String, Operator.Equal, Entity.CausaleAnalitica));
        }
      }

      if (!string.IsNullOrWhiteSpace(Entity.Sottocommessa)) {
        if (Entity.TipoStampa == TipoStampaSinteticaDettagliata.Sintetica) {
          param.Add(new DataParameter("SottoCommessa", "CodSottoCommessa", Entity.TableName, DataType.String, Operator.Equal, Entity.Sottocommessa));
        }
        else {
          param.Add(new DataParameter("SottoCommessa", "CodSottoCommessa", Entity.TableNameRighe, DataType.String, Operator.Equal, Entity.Sottocommessa));
        }
      }

      return param;
    }

  }
}
