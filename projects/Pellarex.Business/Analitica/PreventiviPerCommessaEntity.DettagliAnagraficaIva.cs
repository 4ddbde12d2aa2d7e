/*
 * Keeps the quote's billing plan, its cost and revenue detail lines, and its VAT fields in step
 * with what the user edits. A quote row can have its billing-plan details removed and then
 * replaced by one detail that bills its whole revenue. Deleting a row also clears its lines from
 * every cost and revenue collection. The Set methods copy a VAT code from a customer, exemption
 * declaration or product, and copy the matching rate only when a rate object is given.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Pellarex.Analitica
{
  public partial class PreventiviPerCommessaEntity : PreventivazioneEntityBase
  {
    #region Public Method

    /// <summary>
    /// Removes every billing-plan detail whose IdRiga matches the row's. If no detail matches,
    /// nothing changes.
    /// </summary>
    public void CancellaDettagloPianoFatturazione(RigaPreventivoSAL riga)
    {
      // ToList takes a snapshot first, because removing items from a collection while enumerating
      // it directly would throw.
      foreach (var dettFatt in this.DettaglioPianoFatturazione.Where(p => p.IdRiga == riga.IdRiga).ToList())
      {
        this.DettaglioPianoFatturazione.Remove(dettFatt);
      }
    }

    /// <summary>
    /// Adds one detail that bills the row's full revenue in one go: the Id and Nr are both 1 and
    /// Percentuale is 100. For example, RicavoVB 1000 gives Importo 1000 at 100 percent, due on the
    /// row's planned delivery date.
    /// </summary>
    public void AggiungiRigaDettaglio(RigaPreventivoSAL riga)
    {
      RigaPreventivoPianoFatturazione rigaDettaglio = new RigaPreventivoPianoFatturazione();
      rigaDettaglio.IdPreventivo = riga.IdPreventivo;
      rigaDettaglio.IdRiga = riga.IdRiga;
      rigaDettaglio.IdRigaPianoFatturazione = 1;
      rigaDettaglio.NrRigaPianoFatturazione = 1;
      rigaDettaglio.Descrizione = riga.Descrizione;
      rigaDettaglio.Importo = riga.RicavoVB;
      rigaDettaglio.Percentuale = 100;
      rigaDettaglio.DataPrevistaFatturazione = riga.DataPrevistaConsegna;
      rigaDettaglio.State = Pellarex.EstroAF.EntityState.Added;
      this.DettaglioPianoFatturazione.Add(rigaDettaglio);
    }


    /// <summary>
    /// Bundles this quote's billing-plan collection with the row's data into a parameter object.
    /// The quote supplies IdPreventivo, DataRegistrazione and the validity-date flag, and the row
    /// supplies the rest.
    /// </summary>
    public DettaglioPianoFatturazioneParamEntity GeneraParametriDettagli(RigaPreventivoSAL riga)
    {
      return new DettaglioPianoFatturazioneParamEntity
      {
        DettaglioPianoFatturazione = DettaglioPianoFatturazione,
        IdPreventivo = IdPreventivo,
        IdRiga = riga.IdRiga,
        Descrizione = riga.Descrizione,
        Ricavo = riga.RicavoVB,
        DataPrevistaConsegna = riga.DataPrevistaConsegna,
        DataRegistrazione = DataRegistrazione,
        AbilitaGestioneDateValidita = AbilitaGestioneDateValidita,
        IsReadOnly = (this.EntityState == CardEntityState.Detail)
      };
    }

    /// <summary>
    /// Removes the lines with the given IdRiga from all sixteen cost and revenue collections, one
    /// loop per collection, each over a ToList snapshot. Cast throws InvalidCastException if a
    /// collection holds an element of another type.
    /// </summary>
    public void EliminaRigheCollegate(int idRiga)
    {
      //Gli oggetti necessitano di quasto ciclo in quanto nel caso si debba eliminare l'intera riga, ma il dataset sottostante non è ancora stato scaricato.
      foreach (var item in RighePreventivoGenericoCosto.Cast<RigaMovimentoAnaliticoPreventivoGenericoCosto>().Where(p => p.IdRiga == idRiga).ToList())
        RighePreventivoGenericoCosto.Remove(item);
      foreach (var item in RighePreventivoGenericoRicavo.Cast<RigaMovimentoAnaliticoPreventivoGenericoRicavo>().Where(p => p.IdRiga == idRiga).ToList())
        RighePreventivoGenericoRicavo.Remove(item);
      foreach (var item in RighePreventivoManodopera.Cast<RigaMovimentoAnaliticoPreventivoManodopera>().Where(p => p.IdRiga == idRiga).ToList())
        RighePreventivoManodopera.Remove(item);
      foreach (var item in RighePreventivoManodoperaRic.Cast<RigaMovimentoAnaliticoPreventivoManodoperaRicavo>().Where(p => p.IdRiga == idRiga).ToList())
        RighePreventivoManodoperaRic.Remove(item);
      foreach (var item in RighePreventivoManodEsterna.Cast<RigaMovimentoAnaliticoPreventivoManodoperaEsterna>().Where(p => p.IdRiga == idRiga).ToList())
        RighePreventivoManodEsterna.Remove(item);
      foreach (var item in RighePreventivoManodEsternaRic.Cast<RigaMovimentoAnaliticoPreventivoManodoperaEsternaRicavo>().Where(p => p.IdRiga == idRiga).ToList())
        RighePreventivoManodEsternaRic.Remove(item);
      foreach (var item in RighePreventivoMaterialiCosto.Cast<RigaMovimentoAnaliticoPreventivoMaterialiCosto>().Where(p => p.IdRiga == idRiga).ToList())
        RighePreventivoMaterialiCosto.Remove(item);
      foreach (var item in RighePreventivoMaterialiRicavo.Cast<RigaMovimentoAnaliticoPreventivoMaterialiRicavo>().Where(p => p.IdRiga == idRiga).ToList())
        RighePreventivoMaterialiRicavo.Remove(item);
      foreach (var item in RighePreventivoMatRilevCosto.Cast<RigaMovimentoAnaliticoPreventivoMaterialiRilevatiCosto>().Where(p => p.IdRiga == idRiga).ToList())
        RighePreventivoMatRilevCosto.Remove(item);
      foreach (var item in RighePreventivoMatRilevRicavo.Cast<RigaMovimentoAnaliticoPreventivoMaterialiRilevatiRicavo>().Where(p => p.IdRiga == idRiga).ToList())
        RighePreventivoMatRilevRicavo.Remove(item);
      foreach (var item in RighePreventivoServiziCosto.Cast<RigaMovimentoAnaliticoPreventivoServiziCosto>().Where(p => p.IdRiga == idRiga).ToList())
        RighePreventivoServiziCosto.Remove(item);
      foreach (var item in RighePreventivoServiziRicavo.Cast<RigaMovimentoAnaliticoPreventivoServiziRicavo>().Where(p => p.IdRiga == idRiga).ToList())
        RighePreventivoServiziRicavo.Remove(item);
      foreach (var item in RighePreventivoLavIntCosto.Cast<RigaMovimentoAnaliticoPreventivoLavInterneCosto>().Where(p => p.IdRiga == idRiga).ToList())
        RighePreventivoLavIntCosto.Remove(item);
      foreach (var item in RighePreventivoLavIntRicavo.Cast<RigaMovimentoAnaliticoPreventivoLavInterneRicavo>().Where(p => p.IdRiga == idRiga).ToList())
        RighePreventivoLavIntRicavo.Remove(item);
      foreach (var item in RighePreventivoLavEstCosto.Cast<RigaMovimentoAnaliticoPreventivoLavEsterneCosto>().Where(p => p.IdRiga == idRiga).ToList())
        RighePreventivoLavEstCosto.Remove(item);
      foreach (var item in RighePreventivoLavEstRicavo.Cast<RigaMovimentoAnaliticoPreventivoLavEsterneRicavo>().Where(p => p.IdRiga == idRiga).ToList())
        RighePreventivoLavEstRicavo.Remove(item);
    }


    /// <summary>
    /// Does nothing unless the operational record is valid. With a valid record the customer VAT
    /// code is always replaced. If aliquotaIva is null, AliquotaIvaCliente keeps its old value, so
    /// the code and the rate can then disagree.
    /// </summary>
    public void SetAnagrafica(AnagraficaOperativa anagraficaOperativa, AliquotaIva aliquotaIva, bool applicaDefault)
    {
      if (anagraficaOperativa.IsValid)
      {
        // The payment condition is overwritten only when defaults are to be applied, so a
        // condition chosen earlier survives otherwise.
        if (applicaDefault)
        {
          CondizionePagamento = anagraficaOperativa.CondizionePagamento;
        }
        CodiceIvaCliente = anagraficaOperativa.AliquotaIva;
        if (aliquotaIva != null)
        {
          AliquotaIvaCliente = aliquotaIva.Aliquota;
        }
      }
    }

    /// <summary>
    /// Handles a valid intent declaration the same way as SetAnagrafica, setting the exempt VAT
    /// code and, when given, the exempt rate. An invalid declaration leaves both fields unchanged.
    /// </summary>
    public void SetDichiarazioneIntento(DichiarazioneIntento intento, AliquotaIva aliquotaIva)
    {
      if (intento.IsValid)
      {
        CodiceIvaEsente = intento.Iva;
        if (aliquotaIva != null)
        {
          AliquotaIvaEsente = aliquotaIva.Aliquota;
        }
      }
    }

    /// <summary>
    /// Choosing a valid product resets the current row's quantity to 1 and sets the product VAT
    /// code. The product rate is set only when aliquotaIva is not null.
    /// </summary>
    public void SetProdotto(RigaPreventivoSAL currentRow, ProdottiArticoli prodotto, AliquotaIva aliquotaIva)
    {
      if (prodotto.IsValid)
      {
        currentRow.Quantita = 1;
        CodiceIvaProdotto = prodotto.AliquotaIva;
        if (aliquotaIva != null)
        {
          AliquotaIvaProdotto = aliquotaIva.Aliquota;
        }
      }
    }
    #endregion Public Method
  }
}
