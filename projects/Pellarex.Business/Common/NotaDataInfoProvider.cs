using System.Collections.Generic;
using System.Text;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;





namespace Pellarex.Common
{
  #region NotaDataInfoProvider

  /// <summary>
  /// Rappresenta l'oggetto <see cref="NotaDataInfo"/>
  /// </summary>
  public class NotaDataInfoProvider : EntityDataInfoProviderBase
  {
    #region Overrides

    /// <summary>
    /// Funzione virtuale che restituisce il tipo di EDIName che stiamo creando
    /// </summary>
    protected override System.Type GetEDIType(string EDIName)
    {
      return typeof(Nota);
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
    protected override EntityDataInfoBase[] CreateEDIArray(string entityName)
    {
      StringBuilder sb = new StringBuilder("");
      TipologiaDocumento tipoDocumento = (TipologiaDocumento)Parameters["TipoDocumento"].Value;
      TipoNote tipoNota = (TipoNote)Parameters["TipoNota"].Value;
      StringBuilder tabellaSql = new StringBuilder("");
      DataParameters parametri = new DataParameters(); 

      // Document types outside ImportaNote return an empty array without touching the database.
      // This also keeps NomeCampo's default branch out of reach from here.
      if (!ImportaNote(tipoDocumento))
      {
        return new List<Nota>().ToArray();
      }

      //seleziono la tabella sql in base al tipo di nota
      tabellaSql.Append("SELECT * FROM ");
      switch (tipoNota)
      {
        case TipoNote.Cliente:
        case TipoNote.Fornitore:

          // Controparte is read only for customer and supplier notes, and Articolo only for item
          // notes, so each need be supplied just for its own TipoNota.
          parametri.Add(new DataParameter("idAnagrafica", DataType.Int, (int)Parameters["Controparte"].Value));
          if (tipoNota == TipoNote.Cliente)
          {
            tabellaSql.Append("STDAnagraficaClientiNote ");
          }
          else
          {
            tabellaSql.Append("STDAnagraficaFornitoriNote ");
          }
          tabellaSql.Append(" WHERE IdAnagrafica = @idAnagrafica ");
          break;
        case TipoNote.Articolo:
          parametri.Add(new DataParameter("articolo", DataType.String, (string)Parameters["Articolo"].Value));
          tabellaSql.Append("MAGAnagraficaNote WHERE CodArt = @articolo ");
          break;
        //nessun default: cosi' da far andare il codice in warn (come su VSbase)
      }

      //adesso dipenda dal tipo di documento come leggo i campi
      sb.AppendFormat("{0} {1} ", tabellaSql.ToString(), NomeCampo(tipoDocumento, tipoNota));
      // A null from NomeCampo formats as an empty string in the line above, leaving no document
      // filter. For example, OrdineCliente with NoteCliente gives SELECT * FROM
      // STDAnagraficaClientiNote WHERE IdAnagrafica = @idAnagrafica AND OrdiniCliente = 1 ORDER BY
      // NrRiga.
      sb.Append("ORDER BY NrRiga ");

      //ora prendo tutti i dati
      EntityDataInfoBase[] dati = DataDBFactory.DBCreate().ExecuteRead<List<Nota>>(sb.ToString(), parametri).ToArray();

      return dati;
    }

    /// <summary>
    /// Indica se per il tipo documento vanno importate le note
    /// </summary>
    /// <returns></returns>
    private bool ImportaNote(TipologiaDocumento tipoDocumento)
    {
      // Every type listed here has a case in NomeCampo. A type added here without one there would
      // get its notes unfiltered by document.
      return tipoDocumento == TipologiaDocumento.OffertaDiVendita ||
        tipoDocumento == TipologiaDocumento.OrdineDaCliente ||
        tipoDocumento == TipologiaDocumento.DDT ||
        tipoDocumento == TipologiaDocumento.DDTCollegatiOrdCli ||
        tipoDocumento == TipologiaDocumento.FatturaEmessa ||
        tipoDocumento == TipologiaDocumento.NotaDiCreditoEmessa ||
        tipoDocumento == TipologiaDocumento.RicevutaFiscale || 
        tipoDocumento == TipologiaDocumento.FatturaImmediata ||
        tipoDocumento == TipologiaDocumento.NotaAccreditoImmediataVendita ||
        tipoDocumento == TipologiaDocumento.RicevutaFiscaleOpNoAcc ||
        tipoDocumento == TipologiaDocumento.OrdineAFornitore ||
        tipoDocumento == TipologiaDocumento.OrdineLavorazione ||
        tipoDocumento == TipologiaDocumento.RichiestaDiOffertaFornitore ||
        tipoDocumento == TipologiaDocumento.OrdineProduzione;
    }

    /// <summary>
    /// Restituisce il nome del campo da cercare nel dataset dipendendo dal tipo documento
    /// </summary>
    /// <returns></returns>
    private string NomeCampo(TipologiaDocumento tipoDocumento, TipoNote tipoNota)
    {
      switch (tipoDocumento)
      {
        case TipologiaDocumento.OffertaDiVendita:
          return "AND Offerte = 1";
        case TipologiaDocumento.OrdineDaCliente:
          return "AND OrdiniCliente = 1";
        case TipologiaDocumento.DDT:
          return "AND Ddt = 1";

        case TipologiaDocumento.DDTCollegatiOrdCli:
          // For delivery notes linked to customer orders, only item notes are filtered on Ddt.
          // Customer and supplier notes get null, so all of them are returned.
          if (tipoNota == TipoNote.Articolo)
          {
            return "AND Ddt = 1";
          }
          else
          {
            return null;
          }
        // Paired document types share one flag column: both invoice kinds use Fattura, and the
        // pairs below share NotaAcc and RicFisc in the same way.
        case TipologiaDocumento.FatturaEmessa:
        case TipologiaDocumento.FatturaImmediata:
          return "AND Fattura = 1";
        case TipologiaDocumento.NotaDiCreditoEmessa:
        case TipologiaDocumento.NotaAccreditoImmediataVendita:
          return "AND NotaAcc = 1";
        case TipologiaDocumento.RicevutaFiscale:
        case TipologiaDocumento.RicevutaFiscaleOpNoAcc:
          return "AND RicFisc = 1";
        case TipologiaDocumento.OrdineAFornitore:
          return "AND OrdFor = 1";
        case TipologiaDocumento.OrdineLavorazione:
          return "AND OrdTer = 1";
        case TipologiaDocumento.RichiestaDiOffertaFornitore:
          return "AND RichOffForn = 1";
        case TipologiaDocumento.OrdineProduzione:
          return "AND OrdProd = 1";
        default:
          return null;
      }
    }
    #endregion
  }
  #endregion
}
