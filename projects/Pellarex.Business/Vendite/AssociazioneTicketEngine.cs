/*
 * Lets the user pick which of a customer's CRM tickets not yet imported into an intervention to
 * bring into a sales document, and turns the billable activities of the picked tickets into priced
 * sales rows. Read copies the document context from the parameter entity and uses LeggiTicket to
 * fill a temporary table of candidate tickets, and the user's choice is stored in that table's
 * IsSelected column. CheckEntity and CreaResult both query that temporary table by name, so Read
 * must run first. On Ok, the selected tickets and one priced service row per billable activity are
 * returned in a RigheAssociazioneTicketResult.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

using Pellarex.EstroAF;

using Pellarex.EstroAF.Engines;
using Pellarex.Common;
using Pellarex.Operativi;
using Pellarex.Enum;

namespace Pellarex.Vendite
{
  public class AssociazioneTicketEngine : Pellarex.EstroAF.Engines.ModalEngineBase
  {
    #region Constructors

    protected AssociazioneTicketEngine(string itemName)
		: base(itemName)
    {
    }

    #endregion

    #region Protected Properties

    /// <summary>
    /// Typed view of the entity held by the base class. It yields null when mEntity is of another
    /// type, so it is usable only after Read has assigned it.
    /// </summary>
    protected AssociazioneTicketEntity Entity
    {
      get { return mEntity as AssociazioneTicketEntity; }
    }

    #endregion

    #region Protected Members

    /// <summary>
    /// Blocks the dialog unless at least one row of the temporary ticket table has a nonzero
    /// IsSelected. COUNT over the filtered rows returns a single row, so the second error branch
    /// covers only an empty result set. With 3 ticket rows and none ticked, TotSelect is 0 and the
    /// error is added.
    /// </summary>
    protected override void CheckEntity(MessageList messageList)
    {
      StringBuilder sql = new StringBuilder();
      DataDB db = Pellarex.EstroAF.DataDBFactory.DBCreate();
      DataTable dt = new DataTable();

      sql.AppendFormat("SELECT CAST(COUNT(IsSelected) As int) As TotSelect FROM {0}", Entity.RigheAssociazioneTicket.TableName);
      sql.Append("WHERE IsSelected <> 0 ");

      db.ExecuteRead(dt, sql.ToString());
      if (dt.Rows.Count > 0)
      {
        if (dt.Rows[0].GetField<int>("TotSelect") <= 0)
          messageList.Add(new Pellarex.EstroAF.MessageItem("Per proseguire occorre selezionare almeno una riga", -1, MessageType.Error));
      }
      else
        messageList.Add(new Pellarex.EstroAF.MessageItem("Per proseguire occorre selezionare almeno una riga", -1, MessageType.Error));
    }

    /// <summary>
    /// Always returns a result object, but only the Ok action fills it, so any other action name
    /// yields a result with empty lists.
    /// </summary>
    protected override ResultEntity Action(string actionName)
    {
       RigheAssociazioneTicketResult result = new RigheAssociazioneTicketResult();

      if (actionName == "Ok")
        CreaResult(result);

      return result;
    }

    protected override AbstractModalEntity Read(GenericParamEntity param)
    {
      // The base read creates mEntity, and the typed Entity property depends on it, so every
      // assignment below must follow this call.
      mEntity = base.Read(param);

      // The fields are copied so that CreaResult can price rows against the same customer, dates,
      // document type, supply condition and currency as the calling document.
      AssociazioneTicketParamEntity parametriAssociazioneTicket = param as AssociazioneTicketParamEntity;

      Entity.IdAnagrafica = parametriAssociazioneTicket.IdAnagrafica;
      Entity.TipoAnagrafica = parametriAssociazioneTicket.TipoAnagrafica;
      Entity.CondizioneGeneraleFornitura = parametriAssociazioneTicket.CondizioneGeneraleFornitura;
      Entity.Proprieta = parametriAssociazioneTicket.Proprieta;
      Entity.DataRegistrazione = parametriAssociazioneTicket.DataRegistrazione;
      Entity.DataDocumento = parametriAssociazioneTicket.DataDocumento;
      Entity.TipoDocumento = parametriAssociazioneTicket.TipoDocumento;
      Entity.TipoFamigliaDocumento = parametriAssociazioneTicket.TipoFamigliaDocumento;
      Entity.IdDocContratto = parametriAssociazioneTicket.IdDocContratto;
      Entity.CambioDocumentoEDI = parametriAssociazioneTicket.CambioDocumentoEDI;

      // Builds the temporary table of candidate tickets. CheckEntity and CreaResult later use its
      // name to query it.
      Entity.RigheAssociazioneTicket = LeggiTicket(parametriAssociazioneTicket);

      return mEntity;
    }
    #endregion

    #region Metodi Privati
    /// <summary>
    /// Fills the result in two passes over the selected rows of the temporary table: first the
    /// ticket rows themselves, then one sales row per activity of those tickets whose activity code
    /// has an article. The query drops activities whose code has a null or empty CodArt, so a
    /// selected ticket with only such activities adds no service row.
    /// </summary>
    private void CreaResult(RigheAssociazioneTicketResult result)
    {
      StringBuilder sql = new StringBuilder();
      DataDB db = DataDBFactory.DBCreate();

      sql.AppendFormat("SELECT * FROM {0}", Entity.RigheAssociazioneTicket.TableName);
      sql.Append("WHERE IsSelected <> 0 ");

      result.RigheTicket = db.ExecuteRead<List<RigaAssociazioneTicket>>(sql.ToString());

      sql.Clear();
      // Servizi
      sql.Append("SELECT R.IdTicket, C.CodArt, C.DescrizioneInFattura, C.CodCategoriaAttivitaTicket, C.AddebitaCostoOrario, A.DataInizio, A.DataFine ");
      sql.AppendFormat("FROM {0} R ", Entity.RigheAssociazioneTicket.TableName);
      sql.Append("INNER JOIN CRMTicketAttivita A ON R.IdTicket = A.IdTicket ");
      sql.Append("INNER JOIN CRMCodiciAttivitaTicket C ON A.CodAttivitaTicket = C.CodAttivitaTicket ");
      sql.Append("WHERE IsSelected <> 0 AND ISNULL(C.CodArt, '') <> '' ");

      DataTable dt = new DataTable();

      // The supply condition is loaded once, and only when at least one billable activity exists.
      db.ExecuteRead(dt, sql.ToString());
      if (dt.Rows.Count > 0)
      {
        CondizioneGeneraleFornitura condizioneGeneraleFornitura = Pellarex.Common.AlbeTorCommon.GetCondizioneGeneraleFornitura(this.AlbeTor, Entity.CondizioneGeneraleFornitura);

        foreach(DataRow dr in dt.Rows)
        {
          RigaDocumentoVenditeParamEntity param = new RigaDocumentoVenditeParamEntity();

          param.Articolo = dr.GetField<string>("CodArt");
          param.Descrizione = dr.GetField<string>("DescrizioneInFattura");
          param.TipoRiga = TipoRigaDocumento.Articolo;

          decimal quantita;
          // Hourly-billed activities use their duration in hours, rounded to two decimals, as the
          // quantity: 09:00 to 10:20 gives 1.333 hours and a quantity of 1.33. All other
          // activities are billed as one unit.
          if (dr.GetField<bool>("AddebitaCostoOrario"))
          {
            TimeSpan durataLavorazione = dr.GetField<DateTime>("DataFine") - dr.GetField<DateTime>("DataInizio");
            quantita = Math.Round(Convert.ToDecimal(durataLavorazione.TotalHours), 2);
          }
          else
            quantita = 1;

          param.Quantita = quantita;
          param.IdAnagrafica = Entity.IdAnagrafica;
          param.DataRegistrazione = Entity.DataRegistrazione;
          param.DataDocumento = Entity.DataDocumento;
          param.TipoDocumento = Entity.TipoDocumento;
          param.Proprieta = Entity.Proprieta;
          param.TipoFamiglia = Entity.TipoFamigliaDocumento;
          param.TipoAnagrafica = Entity.TipoAnagrafica;
          param.CodFornitura = Entity.CondizioneGeneraleFornitura;
          param.RigaDaTicket = true;
          param.CambioDocumentoEDI = Entity.CambioDocumentoEDI;
          param.DataListino = Entity.DataRegistrazione;
          param.Divisa = Entity.CambioDocumentoEDI.ValutaDocumento.Divisa;

          // Se la condizione di fornitura ha definito servizi gratuiti, allora marco la riga corrente come gratuita
          if (condizioneGeneraleFornitura.AttivitaGratuite ||
             (condizioneGeneraleFornitura.RigheAttivita.Count > 0 &&
              condizioneGeneraleFornitura.RigheAttivita.Where(a => a.CategoriaAttivitaTicket == dr.GetField<string>("CodCategoriaAttivitaTicket")).Count() > 0))
          {
            // A row is free when the supply condition makes all activities free, or when one of
            // its activity lines has the same category as this activity. The flag is set before
            // param is passed to the pricing call.
            param.RigaGratuitaDaTiket = true;
          }

          // Pricing is handed to the shared sales row logic with the full document context built
          // above.
          RigaDocumentoVenditaResult rigaDocumentoVenditaResult = AlbeTorVendite.GetRigaDocumentoVenditaResult(this.AlbeTor, param);

          rigaDocumentoVenditaResult.LinkIdTicket = dr.GetField<int>("IdTicket");       // Salvo un riferimento al ticket utilizzato nel prospetto per il collegamento del servizio in fase di Associazione Ticket Interventi

          // Rows are appended in the order the query returns the activities, and that query has no
          // ORDER BY.
          result.RigheServizio.Add(rigaDocumentoVenditaResult);
        }
      }
    }

    /// <summary>
    /// Selects into a temporary table the customer's tickets that are not yet imported into an
    /// intervention and whose contract matches. Descriptive columns come from LEFT joins, so a
    /// missing operator, group, state or type leaves that column null instead of dropping the
    /// ticket. The query writes its rows INTO the TempTablePlaceHolder target and is passed to
    /// CreateTempTable under the name RigheAssociazioneTicket.
    /// </summary>
    private TempTable LeggiTicket(AssociazioneTicketParamEntity parametriAssociazioneTicket)
    {
      StringBuilder sql = new StringBuilder();
      DataParameters dpars = new DataParameters();

      dpars.Add(new DataParameter("@IdAnagrafica", DataType.Int, parametriAssociazioneTicket.IdAnagrafica));
      dpars.Add(new DataParameter("@IdDocContratto", DataType.Int, parametriAssociazioneTicket.IdDocContratto));

      sql.Append("SELECT CRMTicket.IdTicket, ISNULL(CRMTicket.DataInserimentoTicket, CRMTicket.DataInserimento) AS DataInserimento, STDAnagrafiche.RagioneSociale, ");
      sql.Append("CRMTicket.Titolo, PRDOperai.Descrizione AS Operatore, ");
      sql.Append("CRMGruppi.DescrizioneGruppo AS Gruppo, CRMStatoTicket.Descrizione AS StatoTicket, CRMTipologiaTicket.Descrizione AS TipologiaTicket, ");
      sql.Append("CRMTicket.DataInizio, CRMTicket.DataFine ");
      sql.AppendFormat("INTO {0} ", TempTablePlaceHolder);
      sql.Append("FROM CRMTicket ");
      sql.Append("LEFT OUTER JOIN STDAnagrafiche ON CRMTicket.IdAnagrafica = STDAnagrafiche.IdAnagrafica ");
      sql.Append("LEFT OUTER JOIN PRDOperai ON CRMTicket.CodOperaio = PRDOperai.CodOperaio ");
      sql.Append("LEFT OUTER JOIN CRMGruppi ON CRMTicket.CodiceGruppo = CRMGruppi.CodiceGruppo ");
      sql.Append("LEFT OUTER JOIN CRMStatoTicket ON CRMTicket.IdStatoTicket = CRMStatoTicket.IdStatoTicket ");
      sql.Append("LEFT OUTER JOIN CRMTipologiaTicket ON CRMTicket.CodTipologiaTicket = CRMTipologiaTicket.CodTipologiaTicket ");
      sql.Append("WHERE CRMTicket.IdAnagrafica = @IdAnagrafica AND CRMTicket.ImportatoInIntervento = 0 ");
      // With @IdDocContratto = 0, only tickets without a contract (null or 0) match. With 57, only
      // tickets of contract 57 match.
      sql.Append("AND (CRMTicket.IdDocContratto = @IdDocContratto OR (@IdDocContratto = 0 AND ISNULL(CRMTicket.IdDocContratto,0) = 0)) ");

      // Se è stata ricevuta una lista di ticket, escludo questi tickets dalla query
      if (parametriAssociazioneTicket.IdTicketAssociati.Count > 0)
      {
        // Tickets already associated by the caller are excluded. The clause is added only for a
        // non-empty list, since NOT IN() with nothing inside is not valid SQL.
        sql.AppendFormat("AND CRMTicket.IdTicket NOT IN({0}) ", ComponiListaIdTicket(parametriAssociazioneTicket.IdTicketAssociati));
      }

      // Newest tickets come first, sorted on the raw insertion date rather than on the ISNULL
      // value shown in the DataInserimento column.
      sql.Append("ORDER BY CRMTicket.DataInserimento DESC");

      return CreateTempTable<RigaAssociazioneTicket>("RigheAssociazioneTicket", sql.ToString(), dpars);
    }

    /// <summary>
    /// Crea la lista di ticket da escludere dalla query
    /// </summary>
    /// <param name="idTicketAssociati"></param>
    /// <returns></returns>
    private string ComponiListaIdTicket(List<int> idTicketAssociati)
    {
      // Joins the ids with commas and no spaces, so [5, 9, 12] gives "5,9,12". The first id is
      // written bare because the string is still empty at that point, and an empty list returns an
      // empty string.
      string lstTicketId = string.Empty;

      foreach (int idTicket in idTicketAssociati)
      {
        if (string.IsNullOrWhiteSpace(lstTicketId))
          lstTicketId = idTicket.ToString();
        else
          lstTicketId += "," + idTicket.ToString();
      }

      return lstTicketId;
    }



    #endregion
  }
}
