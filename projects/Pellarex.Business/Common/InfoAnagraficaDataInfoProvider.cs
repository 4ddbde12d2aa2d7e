/*
 * Builds one InfoAnagrafica for an account or a customer/supplier record from optional parameters,
 * each keeping its default when absent. The balance comes from a stored procedure only on request.
 * Without a type or an id, the result takes only the intergroup flag from the simplified chart of
 * accounts for the account code. Otherwise the standard registry row is read, joined with the
 * customer or supplier table by type. When no row matches, an empty result of type Nessuna comes
 * back.
 */
using System;
using System.Text;
using System.Data;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;


namespace Pellarex.Common
{
  /// <summary>
  /// Rappresenta l'oggetto <see cref="InfoAnagraficaDataInfo"/>
  /// </summary>
  public class InfoAnagraficaDataInfoProvider : EntityDataInfoProviderBase
  {
    #region Overrides

    /// <summary>
    /// Funzione virtuale che restituisce il tipo di EDIName che stiamo creando
    /// </summary>
    protected override System.Type GetEDIType(string EDIName)
    {
      return typeof(InfoAnagrafica);
    }

    /// <summary>
    /// Restituisce il tipo di parametro generico o nullo (se l'entity non ha parametri generici)
    /// </summary>
    protected override System.Type GetGenericParameterType(string ediName)
    {
      return null;
    }

    /// <summary>
    /// Crea l'oggetto EDI
    /// </summary>
    protected override EntityDataInfoBase CreateEDI(string entityName)
    {
      string codConto = string.Empty;
      // Defaults used when a parameter is absent; an id of 0 or the type Nessuna sends the method
      // down the chart-of-accounts branch below.
      DateTime dataValutazione = DBHelper.NullDateValue;
      int idAnagrafica = 0;
      TipoAnagraficaOperativa tipoAnagrafica = TipoAnagraficaOperativa.Nessuna;
      decimal saldo = 0;
      bool calcolaSaldo = false;


      //estraggo i parametri
      if ((Parameters.FindByName("CodConto") != null))
      {
        codConto = (string)Parameters["CodConto"].Value;
      }

      if ((Parameters.FindByName("DataValutazione") != null))
      {
        dataValutazione = (DateTime)Parameters["DataValutazione"].Value;
      }
      if ((Parameters.FindByName("CalcolaSaldo") != null))
      {
        calcolaSaldo = (bool)Parameters["CalcolaSaldo"].Value;
      }
      if ((Parameters.FindByName("tipoAnagrafica") != null))
      {
        tipoAnagrafica = (TipoAnagraficaOperativa)Parameters["tipoAnagrafica"].Value;
      }
      if ((Parameters.FindByName("idAnagrafica") != null))
      {
        idAnagrafica = (int)Parameters["idAnagrafica"].Value;
      }

      // The same four parameters feed both the stored procedure and the registry query, although
      // that query reads only @IdCliFor.
      DataDB dbVsta = DataDBFactory.DBCreate();

      DataTable dt = new DataTable();
      DataParameters parametri = new DataParameters();
      parametri.Add(new DataParameter("@CodConto", DataType.String, codConto));
      parametri.Add(new DataParameter("@DataCompetenza", DataType.Date, dataValutazione));
      parametri.Add(new DataParameter("@TipoCliFor", DataType.Int, tipoAnagrafica));
      parametri.Add(new DataParameter("@IdCliFor", DataType.Int, idAnagrafica));
      // Saldo stays 0 unless CalcolaSaldo is true and the procedure returns at least one row; only
      // the Saldo column of the first row is used.
      if (calcolaSaldo)
      {
        //sto per richiedere l'aggiornamento del saldo, cosa che vorrei evitare il piu' possibile!
        dbVsta.ExecuteStoredProc(dt, "COGSaldoAggiornato", parametri);
        if(dt.Rows.Count > 0)
          saldo = dt.Rows[0].GetField<decimal>("Saldo");
      }

      //devo estrarre l'id anagrafica per creare a sua volta la anagrafica
      if (tipoAnagrafica == TipoAnagraficaOperativa.Nessuna || idAnagrafica == 0 )
      {
        // Reached when either the type is Nessuna or the id is 0, for example type Cliente with id
        // 0; codConto is passed on exactly as received.
        PianoDeiContiSemplificato pdc = AlbeTorCommon.GetPianoDeiContiSemplificato((EDIAbstractFactoryBase)AlbeTor, codConto);

        return new InfoAnagrafica(codConto, tipoAnagrafica, idAnagrafica, saldo, string.Empty, 0, 0, false, true, false, pdc.Infragruppo, string.Empty, string.Empty);
      }
      else
      {
        //recupero l'anagrafica standard
        DataTable dtStd = new DataTable();
        
        StringBuilder sb = new StringBuilder();
        sb.Append("SELECT RagioneSociale, IdBancaDefault, IdBancaDitta, CodConto, SoggettoBL, Infragruppo, CodDivisa, CodAzienda, ");
        // Only suppliers read Percipiente from STDAnagraficaFornitori; every other type joins the
        // customer table and gets a constant false, so the Percipiente column read below exists in
        // both query shapes.
        if (tipoAnagrafica == TipoAnagraficaOperativa.Fornitore)
        {
          sb.Append("Percipiente FROM STDAnagrafiche LEFT JOIN STDAnagraficaFornitori ON STDAnagrafiche.IdAnagrafica = STDAnagraficaFornitori.IdAnagrafica ");
        }
        else
        {
          sb.Append("Cast(0 as bit) as Percipiente FROM STDAnagrafiche LEFT JOIN STDAnagraficaClienti ON STDAnagrafiche.IdAnagrafica = STDAnagraficaClienti.IdAnagrafica ");
        }
        sb.Append("WHERE STDAnagrafiche.IdAnagrafica = @IdCliFor");
        
        dbVsta.ExecuteRead(dtStd, sb.ToString(), parametri);
        if (dtStd.Rows.Count > 0)
        {
          // An explicit CodConto parameter wins; the registry's own account code fills in only
          // when the parameter was absent or empty.
          if (string.IsNullOrEmpty(codConto))
          {
            codConto = dtStd.Rows[0].GetField<string>("CodConto");
          }

          return new InfoAnagrafica(codConto, tipoAnagrafica, idAnagrafica, saldo, dtStd.Rows[0].GetField<string>("RagioneSociale"),
              dtStd.Rows[0].GetField<int>("IdBancaDefault"), dtStd.Rows[0].GetField<int>("IdBancaDitta"),
              dtStd.Rows[0].GetField<bool>("Percipiente"),
              true, dtStd.Rows[0].GetField<bool>("SoggettoBL"), dtStd.Rows[0].GetField<bool>("Infragruppo"),
              dtStd.Rows[0].GetField<string>("CodDivisa"), dtStd.Rows[0].GetField<string>("CodAzienda"));
        }
        else
        {
          // No registry row for the id, so the result carries empty, zero and false values and
          // type Nessuna instead of the requested type.
          return new InfoAnagrafica("", TipoAnagraficaOperativa.Nessuna, 0, 0, string.Empty, 0, 0, false, false, false, false, string.Empty, string.Empty);
        }
      }
    }
    #endregion
  }
}
