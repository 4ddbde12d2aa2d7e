/*
 * Keeps a document's analytic cost-centre and job movements in step with its rows and expense
 * amounts, and builds the default parameters those movements are generated from. The unlink
 * methods clear a row's or expense's link and drop the manual master movement that referenced it,
 * nulling the whole collection once no master is left. The two AggiornaRigaSpesa methods touch
 * only computed movements: they rewrite an expense row's amount or remove the row. When such a
 * movement loses its last live row, they record its stored id for deletion. The Create methods
 * turn document rows or configured expense totals into ParametriDefaultRigaPerCDC items, using
 * GetDataCompetenza for the accrual date.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Pellarex.Enum;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Entity;
using Pellarex.Tabelle;

namespace Pellarex.Operativi
{
  /// <summary>
  /// Base class for every document entity objects
  /// </summary>
  public abstract partial class DocumentoOperativoEntity : DocumentoCommonEntity
  {
    /// <summary>
    /// Settaggio di tutte le quantità della righe del raggruppamento
    /// </summary>
    public void SetQuantitaRaee(int idRigaCollegata, decimal quantita)
    {
      // Every row whose RigaCollegata equals idRigaCollegata gets the same quantity; if no row
      // matches, nothing changes.
      foreach (var rigaDocumento in GetRigheDocumento<RigaDocumentoOperativo>().Cast<RigaDocumentoOperativo>().Where(rd => rd.RigaCollegata == idRigaCollegata))
        rigaDocumento.Quantita = quantita;
    }

    public void AggiornaMovimentiAnaliticiCdcCollegati(RigaDocumentoOperativo riga, MessageList messageList)
    {
      // The row's link is reset to 0 before any lookup, so the row ends up unlinked even when no
      // manual movement refers to it.
      riga.LinkMovimentoAnaliticoCdc = 0;
      if (mMovimentiAnaliticiCDC != null)
      {
        // Only manual masters are searched, and only the first one whose IdRigheDoc holds this row
        // is touched; IdRigheDoc is the list that the grouped branch of CreateDefaultRighePerCdc
        // fills.
        var test = mMovimentiAnaliticiCDC.Master.Where(t => t.MovimentoManuale && t.IdRigheDoc.Contains(riga.IdRiga)).FirstOrDefault();
        if (test != null)
        {
          test.IdRigheDoc.Remove(riga.IdRiga);
          // A master that still covers other rows is kept; it is dropped only when this was its
          // last row.
          if (test.IdRigheDoc.Count == 0)
          {
            mMovimentiAnaliticiCDC.Master.Remove(test);
            if (messageList != null)
              messageList.Add(new MessageItem("Il movimento analitico per Centri di Costo collegato è stato eliminato", -1, MessageType.Warning));
            // With no master left, the whole collection is cleared through the setter instead of
            // pruning its slave rows one by one.
            if (mMovimentiAnaliticiCDC.Master.Count() == 0)
            {
              SetMovimentiAnaliticiCDC(null);
            }
            else
            {
              // ToList snapshots UnfilteredSlave before filtering, so removing rows inside the
              // loop doesn't change the sequence being enumerated; rows are matched to the removed
              // master by IdRelation.
              foreach (var rigaAnaliticaCdcDaRimuovere in mMovimentiAnaliticiCDC.UnfilteredSlave.ToList().Where(r => r.IdRelation == test.IdRelation))
              {
                mMovimentiAnaliticiCDC.UnfilteredSlave.Remove(rigaAnaliticaCdcDaRimuovere);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Gestione movimenti analitici per spese accessori
    /// </summary>
    /// <param name="tipoSpesa"></param>
    /// <param name="importo"></param>
    /// <param name="messageList"></param>
    public void AggiornaMovimentiAnaliticiCdcCollegatiSpese(TipoSpesa tipoSpesa, decimal importo, MessageList messageList)
    {
      // Only a zeroed expense goes on: a non-zero amount returns at once, leaving links and
      // movements as they are.
      if (importo != decimal.Zero)
        return;

      // The link for this expense type is set to -1, the same value CreateDefaultRigheSpesePerCdc
      // uses as its default IdMovCDC, so a later rebuild starts that expense with no linked
      // movement.
      switch (tipoSpesa)
      {
        case TipoSpesa.Accessorie:
          RiferimentoLinkMovSpeseCdcEntity.LinkMovimentoANASpeseAccCdc = -1;
          break;

        case TipoSpesa.Bolli:
          RiferimentoLinkMovSpeseCdcEntity.LinkMovimentoANASpeseBolliCdc = -1;
          break;

        case TipoSpesa.Imballo:
          RiferimentoLinkMovSpeseCdcEntity.LinkMovimentoANASpeseImballoCdc = -1;
          break;

        case TipoSpesa.Incasso:
          RiferimentoLinkMovSpeseCdcEntity.LinkMovimentoANASpeseIncassoCdc = -1;
          break;

        case TipoSpesa.Spedizione:
          RiferimentoLinkMovSpeseCdcEntity.LinkMovimentoANASpeseSpedCdc = -1;
          break;

        case TipoSpesa.Varie:
          RiferimentoLinkMovSpeseCdcEntity.LinkMovimentoANASpeseVarieCdc = -1;
          break;
      }

      if (mMovimentiAnaliticiCDCSpese != null)
      {
        // At most one manual master is removed: the first whose TipoSpesa equals the zeroed
        // expense type.
        var test = mMovimentiAnaliticiCDCSpese.Master.Where(t => t.MovimentoManuale && t.TipoSpesa == tipoSpesa).FirstOrDefault();
        if (test != null)
        {
          mMovimentiAnaliticiCDCSpese.Master.Remove(test);
          if (messageList != null)
            messageList.Add(new MessageItem("Il movimento analitico per Centri di Costo collegato alla spesa è stato eliminato", -1, MessageType.Warning));
          if (mMovimentiAnaliticiCDCSpese.Master.Count() == 0)
          {
            SetMovimentiAnaliticiCDCSpese(null);
          }
          else
          {
            // As with row movements, slave rows are removed over a ToList snapshot, matched to the
            // removed master by IdRelation.
            foreach (var rigaAnaliticaCdcDaRimuovere in mMovimentiAnaliticiCDCSpese.UnfilteredSlave.ToList().Where(r => r.IdRelation == test.IdRelation))
            {
              mMovimentiAnaliticiCDCSpese.UnfilteredSlave.Remove(rigaAnaliticaCdcDaRimuovere);
            }
          }
        }
      }
    }

    /// <summary>
    /// Aggiorna la riga con Id LinkIdRiga speficato
    /// </summary>
    public void AggiornaRigaSpesaMovimentoAnaliticoCdcDettagli(TipoSpesaAnalitica tipoSpesa, decimal importo)
    {
      // Without the Analitica module licensed the method does nothing.
      if (!LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
        return;
      // Manual movements are left untouched; only a computed movement has its expense rows
      // rewritten here.
      if (GetMovimentoAnaliticoCdc() == null || GetMovimentoAnaliticoCdc().Testa.MovimentoManuale)
        return;
      // Aggiorniamo la riga identificata da idLinkRiga, se importo 0 quella riga deve scomparire dalle righe del movimento.
      var riga = GetMovimentoAnaliticoCdc().Righe.Where(r => r.LinkIdRiga == (int)tipoSpesa).FirstOrDefault();
      // The expense row is found by LinkIdRiga equal to the numeric value of the
      // TipoSpesaAnalitica, which is how CreateDefaultRigheSpesePerCdc sets IdRiga in detail mode.
      if (riga != null)
      {
        if (importo == decimal.Zero)
        {
          mMovimentoAnaliticoCdcDettagli.Righe.Remove(riga);
          // Rows in the Deleted state don't count as remaining, so the movement is treated as
          // empty once only deleted rows are left.
          if (mMovimentoAnaliticoCdcDettagli.Righe.Where(r => r.State != EstroAF.EntityState.Deleted).Count() == 0)
          {
            // Se ci sono delle righe già presenti nel DB vanno cancellate con IdMovimento che le identifica.
            if (mMovimentoAnaliticoCdcDettagli.Testa.IdMovCDC > 0 && IdMovCdcDettagliDaCancellare == 0)
              IdMovCdcDettagliDaCancellare = mMovimentoAnaliticoCdcDettagli.Testa.IdMovCDC;
            // The stored id is recorded just before the movement is set to null, since its Testa
            // can't be read afterwards; an id already waiting for deletion is not overwritten.
            SetMovimentoAnaliticoCdcDettagli(null);
          }
        }
        else
        {
          // A row with zero cost is treated as a revenue row: with CostoVB 0 and importo 25,
          // RicavoVB becomes 25; with CostoVB 10, CostoVB becomes 25.
          if (riga.CostoVB == decimal.Zero)
            riga.RicavoVB = importo;
          else
            riga.CostoVB = importo;
        }
      }
    }

    /// <summary>
    /// Aggiorna la riga con Id LinkIdRiga speficato
    /// </summary>
    public void AggiornaRigaSpesaMovimentoAnaliticoCommessa(TipoSpesaAnalitica tipoSpesa, decimal importo)
    {
      // Mirrors the cost-centre method for the job movement, using IdMovCommessa and
      // IdMovCommessaDaCancellare.
      if (!LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
        return;
      if (GetMovimentoAnaliticoCom() == null || GetMovimentoAnaliticoCom().Testa.MovimentoManuale)
        return;
      // Aggiorniamo la riga identificata da idLinkRiga, se importo 0 quella riga deve scomparire dalle righe del movimento.
      var riga = GetMovimentoAnaliticoCom().Righe.Where(r => r.LinkIdRiga == (int)tipoSpesa).FirstOrDefault();
      if (riga != null)
      {
        if (importo == decimal.Zero)
        {
          mMovimentoAnaliticoCom.Righe.Remove(riga);
          // Se non ci sono righe rimuoviamo il movimento
          if (mMovimentoAnaliticoCom.Righe.Where(r => r.State != EstroAF.EntityState.Deleted).Count() == 0)
          {
            // Se ci sono delle righe già presenti nel DB vanno cancellate con IdMovimento che le identifica.
            if (mMovimentoAnaliticoCom.Testa.IdMovCommessa > 0 && IdMovCommessaDaCancellare == 0)
              IdMovCommessaDaCancellare = mMovimentoAnaliticoCom.Testa.IdMovCommessa;
            // As with the cost-centre movement, the id is recorded before the movement is nulled,
            // and only if none is already pending.
            SetMovimentoAnaliticoCom(null);
          }
        }
        else
        {
          if (riga.CostoVB == decimal.Zero)
            riga.RicavoVB = importo;
          else
            riga.CostoVB = importo;
        }
      }
    }

    /// <summary>
    /// Crea le righe per analitica spese in base alle impostazioni da Impostazioni Analitica
    /// </summary>
    private List<ParametriDefaultRigaPerCDC> CreateDefaultRigheSpesePerCdc()
    {
      var ris = new List<ParametriDefaultRigaPerCDC>();
      // Every value of TipoSpesa is visited; a value not handled by the switch keeps genMov false
      // and yields no item.
      foreach (var tipoSpesa in System.Enum.GetValues(typeof(TipoSpesa)))
      {
        bool genMov = false;
        string contoAnaliticoCdc = null;
        decimal imponibile = 0;
        int linkMovCdc = -1;
        int linkIdRiga = 0;

        switch ((TipoSpesa)tipoSpesa)
        {
          case TipoSpesa.Accessorie:
            genMov = Impostazioni.SpeseAccessorieGeneraMovAnaCdc;
            contoAnaliticoCdc = Impostazioni.ContoSpeseAccessorie;
            imponibile = CastellettoIvaEDI.ImponibileSpeseAccessorieVB;
            // In detail mode an expense is identified by its TipoSpesaAnalitica value as a row
            // link; otherwise the stored movement link for that expense is used as IdMovCDC.
            if (DettagliCdc)
              linkIdRiga = (int)TipoSpesaAnalitica.SpeseAccessorie;
            else
              linkMovCdc = RiferimentoLinkMovSpeseCdcEntity.LinkMovimentoANASpeseAccCdc;
            break;

          case TipoSpesa.Bolli:
            genMov = Impostazioni.SpeseBolliGeneraMovAnaCdc;
            contoAnaliticoCdc = Impostazioni.ContoSpeseBolli;
            imponibile = CastellettoIvaEDI.ImponibileSpeseBolliVB;
            if (DettagliCdc)
              linkIdRiga = (int)TipoSpesaAnalitica.SpeseBolli;
            else
              linkMovCdc = RiferimentoLinkMovSpeseCdcEntity.LinkMovimentoANASpeseBolliCdc;
            break;

          case TipoSpesa.Imballo:
            genMov = Impostazioni.SpeseImballoGeneraMovAnaCdc;
            contoAnaliticoCdc = Impostazioni.ContoSpeseImballo;
            imponibile = CastellettoIvaEDI.ImponibileSpeseImballoVB;
            if (DettagliCdc)
              linkIdRiga = (int)TipoSpesaAnalitica.SpeseImballo;
            else
              linkMovCdc = RiferimentoLinkMovSpeseCdcEntity.LinkMovimentoANASpeseImballoCdc;
            break;

          case TipoSpesa.Incasso:
            genMov = Impostazioni.SpeseIncassoGeneraMovAnaCdc;
            contoAnaliticoCdc = Impostazioni.ContoSpeseIncasso;
            imponibile = CastellettoIvaEDI.ImponibileSpeseIncassoVB;
            if (DettagliCdc)
              linkIdRiga = (int)TipoSpesaAnalitica.SpeseIncasso;
            else
              linkMovCdc = RiferimentoLinkMovSpeseCdcEntity.LinkMovimentoANASpeseIncassoCdc;
            break;

          case TipoSpesa.Spedizione:
            genMov = Impostazioni.SpeseSpedizioneGeneraMovAnaCdc;
            contoAnaliticoCdc = Impostazioni.ContoSpeseSpedizione;
            imponibile = CastellettoIvaEDI.ImponibileSpeseSpedizioneVB;
            if (DettagliCdc)
              linkIdRiga = (int)TipoSpesaAnalitica.SpeseSpedizione;
            else
              linkMovCdc = RiferimentoLinkMovSpeseCdcEntity.LinkMovimentoANASpeseSpedCdc;
            break;

          case TipoSpesa.Varie:
            genMov = Impostazioni.SpeseVarieGeneraMovAnaCdc;
            contoAnaliticoCdc = Impostazioni.ContoSpeseVarie;
            imponibile = CastellettoIvaEDI.ImponibileSpeseVarieVB;
            if (DettagliCdc)
              linkIdRiga = (int)TipoSpesaAnalitica.SpeseVarie;
            else
              linkMovCdc = RiferimentoLinkMovSpeseCdcEntity.LinkMovimentoANASpeseVarieCdc;
            break;
        }

        // An item is added only when the settings ask for a movement and the expense has a
        // non-zero taxable amount. For example, Bolli with generation on, taxable 2 and
        // DettagliCdc false gives IdMovCDC equal to LinkMovimentoANASpeseBolliCdc and IdRiga -1.
        if (genMov && imponibile != decimal.Zero)
        {
          ris.Add(new ParametriDefaultRigaPerCDC()
          {
            TipoSpesa = (TipoSpesa)tipoSpesa,
            IdMovCDC = linkMovCdc,
            IdRiga = DettagliCdc ? linkIdRiga : -1,
            SezioneBilancio = GetSezioneBilancio(),
            CodConto = contoAnaliticoCdc,
            Importo = imponibile,
            CentroDiCosto = CentroDiCosto,
            SottoCentroDiCosto = SottocentroDiCosto,
            DataCompetenza = GetDataCompetenza(DataPresConsConfermata, DataPresConsRichiesta),
            CodCausaleAnalitica = CodCausaleCommessa
          });
        }
      }
      // The list may be empty when no expense qualifies.
      return ris;
    }

    /// <summary>
    /// Crea le righe dell'analitica per Commessa o Dettagli Cdc
    /// </summary>
    /// <param name="righeDocumentoOperativo"></param>
    private List<ParametriDefaultRigaPerCDC> CreateDefaultRighePerCdc(IEnumerable<RigaDocumentoOperativo> righeDocumentoOperativo)
    {
      List<ParametriDefaultRigaPerCDC> ris = null;
      // Detail mode yields one item per document row; otherwise rows are grouped and each group
      // becomes one item with summed amounts.
      if (DettagliCdc)
        ris = righeDocumentoOperativo.Select(r =>
        {
          string unitaBusiness = null;
          string lineaProdotto = null;
          if (Impostazioni.ParametriAziendaAnaliticaEDI.GestisciUnitaBusiness)
          {
            // When business units are managed and the document has no counterpart type, the unit
            // comes from LineaBusinessDaCliente rather than from the row.
            if (TipologiaControparte == TipoAnagraficaOperativa.Nessuna)
              unitaBusiness = LineaBusinessDaCliente;
            else
              unitaBusiness = r.UnitaBusiness;
          }
          if (Impostazioni.ParametriAziendaAnaliticaEDI.GestisciLineaProdotto)
            lineaProdotto = r.LineaProdotto;
          var tipoArticolo = TipoArticolo.Articolo;
          // Cost rows map to SpeseAccessorie, Diversa rows to Descrittivo, and every other row
          // type to Articolo.
          if (r.TipoRiga == TipoRigaDocumento.Costo)
            tipoArticolo = TipoArticolo.SpeseAccessorie;
          else if (r.TipoRiga == TipoRigaDocumento.Diversa)
            tipoArticolo = TipoArticolo.Descrittivo;
          // Importo is net amount plus both non-deductible parts minus the CONAI amount: 100 + 10
          // + 5 - 2 gives 113.
          return new ParametriDefaultRigaPerCDC()
          {
            IdMovCDC = -1,
            IdRiga = r.IdRiga,
            NrRiga = r.NumeroRiga,
            CodConto = r.ContoContabile,
            Importo = r.ImportoNettoRigaVB + r.IndetraibileVB + r.IndetraibileCostoVB - r.ImportoConaiVB,
            Indetraibile = r.IndetraibileVB,
            LineaProdotto = lineaProdotto,
            UnitaBusiness = unitaBusiness,
            Articolo = r.Articolo,
            TipoArticolo = tipoArticolo,
            UnitaMisura = r.UnitaMisura,
            ValoreUnitario = r.ValoreUnitario,
            Quantita = r.Quantita,
            CategoriaMerceologica = r.CategoriaMerceologica,
            CentroDiCosto = r.CentroDiCosto,
            SottoCentroDiCosto = r.Sottocentro,
            SezioneBilancio = GetSezioneBilancio(),
            DataCompetenza = GetDataCompetenza(r.DataPresConsegnaConfermata, r.DataPresConsegnaRichiesta),
            ContoAnaliticoCdc = r.ContoAnaliticoCDC,
            CodCausaleAnalitica = r.CausaleAnalitica
          };
        }).ToList();
      else
        ris = righeDocumentoOperativo.
            GroupJoin(DettaglioEvasione, de => de.IdRiga, rdo => rdo.IdRiga, (rdo, de) => new { RigaDocumentoOperativo = rdo, IdDocumentoCollegato = de.Count() == 0 ? 0 : de.First().IdDocumentoCollegato }).
            GroupBy(r =>
            {
              // Each document row is paired with its first DettaglioEvasione entry by IdRiga,
              // taking that entry's IdDocumentoCollegato or 0 when there is none. Rows are then
              // grouped by linked document, ledger account, product line and business unit.
              var contoContabile = r.RigaDocumentoOperativo.ContoContabile;
              var lineaProdotto = r.RigaDocumentoOperativo.LineaProdotto;
              // A blank or whitespace business unit becomes null, so such rows fall into the same
              // group as rows with no unit.
              string unitaBusiness = string.IsNullOrWhiteSpace(r.RigaDocumentoOperativo.UnitaBusiness) ? null : r.RigaDocumentoOperativo.UnitaBusiness;
              return new { r.IdDocumentoCollegato, contoContabile, lineaProdotto, unitaBusiness };
            }).
            Select(r =>
            {
              // Fields that are not part of the key, such as ModelloRiparto, are taken from the
              // group's first row only.
              var riga = r.First().RigaDocumentoOperativo;
              string un = null;
              string lp = null;
              if (Impostazioni.ParametriAziendaAnaliticaEDI.GestisciUnitaBusiness)
              {
                if (TipologiaControparte == TipoAnagraficaOperativa.Nessuna)
                  un = LineaBusinessDaCliente;
                else
                  un = riga.UnitaBusiness;
              }
              if (Impostazioni.ParametriAziendaAnaliticaEDI.GestisciLineaProdotto)
                lp = riga.LineaProdotto;
              // IdMovCDC is the highest link among the group's rows, so one linked row carries its
              // movement id for the group. IdRigheDoc lists every grouped row id, which
              // AggiornaMovimentiAnaliticiCdcCollegati later searches. Amounts use the same
              // formula as detail mode, summed over the group.
              return new ParametriDefaultRigaPerCDC()
              {
                IdMovCDC = r.Max(k => k.RigaDocumentoOperativo.LinkMovimentoAnaliticoCdc),
                IdRiga = -1,
                NrRiga = -1,
                CodConto = riga.ContoContabile,
                ModelloRiparto = riga.ModelloRiparto,
                SezioneBilancio = GetSezioneBilancio(),
                Importo = r.Sum(k => k.RigaDocumentoOperativo.ImportoNettoRigaVB) + r.Sum(k => k.RigaDocumentoOperativo.IndetraibileVB) + r.Sum(k => k.RigaDocumentoOperativo.IndetraibileCostoVB) - r.Sum(k => k.RigaDocumentoOperativo.ImportoConaiVB),
                Indetraibile = r.Sum(k => k.RigaDocumentoOperativo.IndetraibileVB),
                LineaProdotto = lp,
                UnitaBusiness = un,
                IdRigheDoc = r.Select(k => k.RigaDocumentoOperativo.IdRiga).ToList()
              };
            }).
            ToList();

      // Both branches assign the list, so the result is never null.
      return ris;
    }

    /// <summary>
    /// Ritorna la data competenza in base al tipo di documento
    /// </summary>
    private DateTime GetDataCompetenza(DateTime dataPresConsegnaConfermata, DateTime dataPresConsegnaRichiesta)
    {
      // For orders the confirmed delivery date comes first, then the requested one, then the
      // document's accrual date, and finally the registration date; a null date is detected by
      // DBHelper.IsNullDate.
      if (this.TipoDocumento == TipologiaDocumento.OrdineDaCliente || this.TipoDocumento == TipologiaDocumento.OrdineAFornitore)
      {
        if (!DBHelper.IsNullDate(dataPresConsegnaConfermata))
          return dataPresConsegnaConfermata;
        if (!DBHelper.IsNullDate(dataPresConsegnaRichiesta))
          return dataPresConsegnaRichiesta;
        if (!DBHelper.IsNullDate(DataCompetenza))
          return DataCompetenza;
        return DataRegistrazione;
      }
      else
      {
        // Other document types ignore delivery dates and fall back from the accrual date to the
        // registration date.
        if (!DBHelper.IsNullDate(DataCompetenza))
          return DataCompetenza;
        return DataRegistrazione;
      }
    }
  }
}
