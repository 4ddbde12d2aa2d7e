/*
 * Produces a SchedaTrasportoResult whose Descrizione is either a multi-line text about a party
 * (name, address, contacts, tax codes) or just the city of a loading or unloading place. CreateEDI
 * copies the parameters that are present into the instance fields and picks one of three fill
 * methods. Each fill method builds its own SQL from those fields and reads only the first returned
 * row. When the query returns no rows, Descrizione is left as the new result holds it.
 */
using System.Data;
using System.Text;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;




namespace Pellarex.Common
{
  /// <summary>
  /// Specializza l'oggetto <see cref="SchedaTrasportoDataInfoProvider"/>
  /// </summary>
  public class SchedaTrasportoDataInfoProvider : EntityDataInfoProviderBase
  {
    /// <summary>
    /// Set only when the matching parameter is present, so on a reused instance a value from an
    /// earlier call survives when the parameter is omitted; on a fresh instance they hold the type
    /// defaults.
    /// </summary>
    private TipoDatoSchedaTrasporto mTipoDato;
    private TipoLuogoCaricoSchedaTrasporto mTipoLuogoCarico;
    private bool mDaProprieta;
    private int mIdAnagrafica;
    private int mIdIndirizzoMerce;

    /// <summary>
    /// Selects which fill method CreateEDI runs.
    /// </summary>
    private enum TipoResult
    {
      LuogoCarico,
      LuogoScarico,
      Anagrafica
    }



    #region Overrides

    /// <summary>
    /// Funzione virtuale che restituisce il tipo di EDIName che stiamo creando
    /// </summary>
    protected override System.Type GetEDIType(string EDIName)
    {
      return typeof(SchedaTrasportoResult);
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
      // Anagrafica is used when neither TipoLuogoCarico nor LuogoScarico is passed.
      TipoResult tipoResult = TipoResult.Anagrafica;

      if (Parameters.Contains("TipoDato"))
      {
        mTipoDato = (TipoDatoSchedaTrasporto)Parameters["TipoDato"].Value;
      }
      if (Parameters.Contains("TipoLuogoCarico"))
      {
        mTipoLuogoCarico = (TipoLuogoCaricoSchedaTrasporto)Parameters["TipoLuogoCarico"].Value;
        tipoResult = TipoResult.LuogoCarico;
      }
      // Checked after TipoLuogoCarico, so when both are present the unloading place wins; only the
      // presence of LuogoScarico matters and its value is never read.
      if (Parameters.Contains("LuogoScarico"))
      {
        tipoResult = TipoResult.LuogoScarico;
      }
      if (Parameters.Contains("DaProprieta"))
      {
        mDaProprieta = (bool)Parameters["DaProprieta"].Value;
      }
      if (Parameters.Contains("IdAnagrafica"))
      {
        mIdAnagrafica = (int)Parameters["IdAnagrafica"].Value;
      }
      if (Parameters.Contains("IdIndirizzoMerce"))
      {
        mIdIndirizzoMerce = (int)Parameters["IdIndirizzoMerce"].Value;
      }

      SchedaTrasportoResult schedaTrasportoResult = new SchedaTrasportoResult();
      switch (tipoResult)
      {
        case TipoResult.LuogoCarico:
          FillLuogoCaricoSchedaTrasportoResult(schedaTrasportoResult);
          break;
        case TipoResult.LuogoScarico:
          FillLuogoScaricoSchedaTrasportoResult(schedaTrasportoResult);
          break;
        case TipoResult.Anagrafica:
          FillDatoSchedaTrasportoResult(schedaTrasportoResult);
          break;
      }
      return schedaTrasportoResult;
    }

    /// <summary>
    /// Carica dati specifici dell'anagrafica secondo il tipo di Dato Anagrafica
    /// richiesto
    /// </summary>
    /// <param name="schedaTrasportoResult"></param>
    private void FillDatoSchedaTrasportoResult(SchedaTrasportoResult schedaTrasportoResult)
    {
      StringBuilder sb = new StringBuilder();
      DataParameters parametri = new DataParameters();
      DataDB dbVsta = DataDBFactory.DBCreate();


      //parametri
      if (mTipoDato != TipoDatoSchedaTrasporto.Azienda)
      {
        // Every party type except Azienda is looked up by @IdAnagrafica; for Azienda nothing is
        // appended here, and its whole statement, which has no WHERE, is written in the switch
        // below.
        parametri.Add(new DataParameter("@IdAnagrafica", DataType.Int, mIdAnagrafica));
        // Caricatore rows come from their own table, while the others start from STDAnagrafiche;
        // Vettore also selects the register number from the carrier table joined below.
        if (mTipoDato != TipoDatoSchedaTrasporto.Caricatore)
        {
          sb.Append("SELECT STDAnagrafiche.*, StdNazioni.Descrizione as DesNazione ");
          if (mTipoDato == TipoDatoSchedaTrasporto.Vettore)
          {
            sb.Append(", STDAnagraficaVettori.NumeroIscrizioneAlbo ");
          }
          sb.Append("FROM STDAnagrafiche ");
        }
        else
        {
          sb.Append("SELECT STDAnagraficaCaricatori.*, StdNazioni.Descrizione as DesNazione ");
          sb.Append("FROM STDAnagraficaCaricatori ");
        }
      }

      // Completes the FROM part begun above. For example, Vettore yields a SELECT from
      // STDAnagrafiche with an INNER JOIN on STDAnagraficaVettori, filtered by @IdAnagrafica, so
      // an id with no carrier record returns no row.
      switch (mTipoDato)
      {
        case TipoDatoSchedaTrasporto.Vettore:
          sb.Append("INNER JOIN STDAnagraficaVettori ON STDAnagrafiche.IdAnagrafica = STDAnagraficaVettori.IdAnagrafica ");
          sb.Append("LEFT JOIN StdNazioni ON StdAnagrafiche.CodNazione = StdNazioni.CodNazione ");
          sb.Append("WHERE StdAnagrafiche.IdAnagrafica = @IdAnagrafica ");
          break;
        case TipoDatoSchedaTrasporto.Mittente:
        case TipoDatoSchedaTrasporto.Destinatario:
          sb.Append("LEFT JOIN StdNazioni ON StdAnagrafiche.CodNazione = StdNazioni.CodNazione ");
          sb.Append("WHERE StdAnagrafiche.IdAnagrafica = @IdAnagrafica ");
          break;
        case TipoDatoSchedaTrasporto.Caricatore:
          sb.Append("LEFT JOIN StdNazioni ON STDAnagraficaCaricatori.CodNazione = StdNazioni.CodNazione ");
          sb.Append("WHERE STDAnagraficaCaricatori.IdAnagrafica = @IdAnagrafica ");
          break;
        case TipoDatoSchedaTrasporto.Azienda:
          // Portatile is produced as an empty string because the text built below reads that
          // column for every type.
          sb.Append("SELECT RagioneSociale, RagioneSociale2, Indirizzo, Cap, Citta, Provincia, STDNazioni.Descrizione AS DesNazione, ");
          sb.Append("Telefono, Telefono2, '' AS Portatile, Fax, E_mail, PartitaIva, CodiceFiscale ");
          sb.Append("FROM STDParametriAzienda ");
          sb.Append("INNER JOIN STDParametriAziendaExt ON STDParametriAzienda.IdParametri = STDParametriAziendaExt.IdParametri ");
          sb.Append("LEFT JOIN STDNazioni ON STDParametriAziendaExt.CodNazione = STDNazioni.CodNazione ");
          break;
      }

      //preparo il risultato
      DataTable dt = new DataTable();

      dbVsta.ExecuteRead(dt, sb.ToString(), parametri);

      if (dt.Rows.Count > 0)
      {
        //carico il risultato
        StringBuilder sbd = new StringBuilder();

        //Ragione Sociale
        sbd.AppendLine(dt.Rows[0]["RagioneSociale"].ToString());
        // The second name line is added only when not empty; ToString of a DBNull value gives an
        // empty string, so null columns count as empty too.
        if (dt.Rows[0]["RagioneSociale2"].ToString() != string.Empty)
        {
          sbd.AppendLine(dt.Rows[0]["RagioneSociale2"].ToString());
        }

        //Indirizzo
        if (dt.Rows[0]["Indirizzo"].ToString() != string.Empty || dt.Rows[0]["Cap"].ToString() != string.Empty ||
          dt.Rows[0]["Citta"].ToString() != string.Empty || dt.Rows[0]["Provincia"].ToString() != string.Empty ||
          dt.Rows[0]["DesNazione"].ToString() != string.Empty)
        {
          // Address parts are joined on one line, each followed by a space, when at least one of
          // them is filled; empty parts still leave their space.
          sbd.Append(dt.Rows[0]["Indirizzo"].ToString() + " ");
          sbd.Append(dt.Rows[0]["Cap"].ToString() + " ");
          sbd.Append(dt.Rows[0]["Citta"].ToString() + " ");
          sbd.Append(dt.Rows[0]["Provincia"].ToString() + " ");
          sbd.AppendLine(dt.Rows[0]["DesNazione"].ToString() + " ");
        }

        //Riferimenti
        if (dt.Rows[0]["Telefono"].ToString() != string.Empty || dt.Rows[0]["Telefono2"].ToString() != string.Empty ||
          dt.Rows[0]["Portatile"].ToString() != string.Empty || dt.Rows[0]["Fax"].ToString() != string.Empty ||
          dt.Rows[0]["E_mail"].ToString() != string.Empty)
        {
          // The labels are written as soon as any contact field is filled, so a party with only a
          // fax still gets the Telefono, Cell. and Email labels with empty values.
          sbd.Append("Telefono " + dt.Rows[0]["Telefono"].ToString());
          sbd.Append(" " + dt.Rows[0]["Telefono2"].ToString());
          sbd.Append(" Cell. " + dt.Rows[0]["Portatile"].ToString());
          sbd.Append(" Fax " + dt.Rows[0]["Fax"].ToString());
          sbd.AppendLine(" Email " + dt.Rows[0]["E_mail"].ToString());
        }

        //dati fiscali
        if (dt.Rows[0]["CodiceFiscale"].ToString() != string.Empty || dt.Rows[0]["PartitaIVA"].ToString() != string.Empty)
        {
          // The tax line ends without a line break, so the Vettore register number below is
          // appended on the same line after " - ".
          sbd.Append("C.F. " + dt.Rows[0]["CodiceFiscale"].ToString());
          sbd.Append(" P.I. " + dt.Rows[0]["PartitaIVA"].ToString());
        }

        //...singoli per TipoDato
        switch (mTipoDato)
        {
          // Only Vettore adds a type-specific part; NumeroIscrizioneAlbo exists in the result only
          // for that type's query.
          case TipoDatoSchedaTrasporto.Vettore:
            //iscrizione all'albo autotrasportatori
            sbd.Append(" - Numero Iscrizione Albo Autotrasportatori " + dt.Rows[0]["NumeroIscrizioneAlbo"].ToString());
            break;
          default:
            break;
        }

        schedaTrasportoResult.Descrizione = sbd.ToString();
      }
    }

    /// <summary>
    /// Carica i dati di Luogi di  Carico
    /// </summary>
    /// <param name="schedaTrasportoResult"></param>
    private void FillLuogoCaricoSchedaTrasportoResult(SchedaTrasportoResult schedaTrasportoResult)
    {
      StringBuilder sb = new StringBuilder();
      DataParameters parametri = new DataParameters();
      DataDB dbVsta = DataDBFactory.DBCreate();

      //preparo SQL
      sb.Append("SELECT Citta ");
      // Azienda takes the city of the company address of type SedeAmministrativa, while Deposito
      // reads STDParametriAzienda with no filter; in both cases the city of the first row is used.
      switch (mTipoLuogoCarico)
      {
        case TipoLuogoCaricoSchedaTrasporto.Azienda:
          {
            sb.Append("FROM STDIndirizziAzienda ");
            parametri.Add(new DataParameter("@TipoIndirizzo", DataType.Int, TipoIndirizzo.SedeAmministrativa));
            sb.Append("WHERE TipoIndirizzo = @TipoIndirizzo ");
            break;
          }

        case TipoLuogoCaricoSchedaTrasporto.Deposito:
          {
            sb.Append("FROM STDParametriAzienda ");
            break;
          }
      }

      //preparo il risultato
      DataTable dt = new DataTable();
      dbVsta.ExecuteRead(dt, sb.ToString(), parametri);

      if (dt.Rows.Count > 0)
      {
        //carico il risultato
        schedaTrasportoResult.Descrizione = dt.Rows[0]["Citta"].ToString();
      }
    }

    /// <summary>
    /// carica i dati LuogiDiScarico
    /// </summary>
    /// <param name="schedaTrasportoResult"></param>
    private void FillLuogoScaricoSchedaTrasportoResult(SchedaTrasportoResult schedaTrasportoResult)
    {
      StringBuilder sb = new StringBuilder();
      DataParameters parametri = new DataParameters();
      DataDB dbVsta = DataDBFactory.DBCreate();

      //preparo SQL
      sb.Append("SELECT Citta ");
      sb.Append("FROM STDAnagIndirizzi ");
      // Party, address type SedeAmministrativa and goods address id must all match, so a goods
      // address stored with another address type yields no row and Descrizione stays unset.
      parametri.Add(new DataParameter("@IdAnagrafica", DataType.Int, mIdAnagrafica));
      sb.Append("WHERE IdAnagrafica = @IdAnagrafica ");
      parametri.Add(new DataParameter("@TipoIndirizzo", DataType.Int, TipoIndirizzo.SedeAmministrativa));
      sb.Append("AND TipoIndirizzo = @TipoIndirizzo ");
      parametri.Add(new DataParameter("@IdIndirizzoMerce", DataType.Int, mIdIndirizzoMerce));
      sb.Append("AND IdIndirizzo = @IdIndirizzoMerce ");
      //preparo il risultato
      DataTable dt = new DataTable();
      dbVsta.ExecuteRead(dt, sb.ToString(), parametri);

      if (dt.Rows.Count > 0)
      {
        //carico il risultato
        schedaTrasportoResult.Descrizione = dt.Rows[0]["Citta"].ToString();
      }
    }
    
    #endregion
  }
}
