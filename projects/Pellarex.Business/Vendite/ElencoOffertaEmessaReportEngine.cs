/*
 * Adds offer-specific selections to the issued-documents engine: an offer class taken from
 * Numerazione, an open-only option, and header lines naming the counterpart as a lead or a
 * customer. Read is inherited unchanged, so the defaults come from the base engine.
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
  public class ElencoOffertaEmessaReportEngine : ElencoDocumentiEmessiReportEngine
  {
    /// <summary>
    /// Costruttore for a new instance of ElencoOffertaEmessaReportEngine class.
    /// </summary>
    /// <param name="itemName">Name of item.</param>
    protected ElencoOffertaEmessaReportEngine(String itemName) : base(itemName) { }

    protected ElencoOffertaDiVenditaReportEntity Entity
    {
      get { return mEntity as ElencoOffertaDiVenditaReportEntity; }
    }

    protected override DataParameters GetRecordSelections()
    {
      DataParameters param = base.GetRecordSelections();

      if (!string.IsNullOrWhiteSpace(Entity.Numerazione))
      {
        param.Add(new DataParameter("CodClasseOfferta", "CodClasseOfferta", Entity.TableName, DataType.String,
                                    Operator.Equal, Entity.Numerazione));
      }

      // Unlike the delivery-note list, the open-only option here adds only the StatoChiusura
      // condition, with no SegueFattura check.
      if (Entity.SoloDocumentiAperti)
      {
        param.Add(new DataParameter("StatoChiusura", "StatoChiusura", Entity.TableName,
          DataType.Int, Operator.NotEqual, (int)StatoChiusuraDocumento.Chiuso));
      }

      return param;
    }

    protected override List<TextItem> GetHeaderSelection()
    {
      List<TextItem> lTextItemCollection = base.GetHeaderSelection();

      // IsLeads picks the registry: the same IdAnagrafica is looked up either among leads or among
      // standard registry records. The name is shown only when the record found is valid.
      if (Entity.IsLeads)
      {
        AnagraficaLeads anagraficaLeads = AlbeTorCommon.GetAnagraficaLeads(AlbeTor, Entity.IdAnagrafica);
        if (anagraficaLeads.IsValid)
        {
          lTextItemCollection.Add(new TextItem("Leads: {0}", -1, anagraficaLeads.RagioneSociale));
        }
      }
      else
      {
        Anagrafica anagrafica = AlbeTorCommon.GetAnagrafica(AlbeTor, Entity.IdAnagrafica);
        if (anagrafica.IsValid)
        {
          lTextItemCollection.Add(new TextItem("Cliente: {0}", -1, anagrafica.RagioneSociale));
        }
      }

      if (Entity.SoloDocumentiAperti)
      {
        lTextItemCollection.Add(new TextItem("Solo Doc. Aperti", -1));
      }

      if (!string.IsNullOrWhiteSpace(Entity.Numerazione))
      {
        lTextItemCollection.Add(new TextItem("Classe Offerta: {0}", -1, Entity.Numerazione));
      }

      // A non-zero StatoOfferta is shown using its ToString text. This class adds no record
      // condition on it.
      if (Entity.StatoOfferta != 0)
      {
        lTextItemCollection.Add(new TextItem("Stato Offerta: {0}", -1, Entity.StatoOfferta.ToString()));
      }

      return lTextItemCollection;
    }

  }
}
