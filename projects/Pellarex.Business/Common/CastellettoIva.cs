/*
 * Builds a VAT summary of at most five rows, one per VAT code and reverse-charge pair, from
 * amounts added line by line and from per-type expenses. Callers add rows with AggiungiRiga and
 * AggiungiSpesa, may spread an extra amount over the rows with Ripartisci or RipartisciSpese, then
 * call Calcola to fill tax and VB values. The flags CalcoliSuImponibile, QuadraImpostaInValuta and
 * CastellettoManuale choose which amount drives the calculation, the currency in which tax is
 * computed, and whether rows are changed at all. Every VAT-code lookup goes through the
 * mAliquoteIva list, and the totals skip rows with a blank Iva code.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Common
{
  /// <summary>
  /// Serializable VAT summary. The row list, the expense amounts and the flags travel with the
  /// contract; the exchange rate is serialized through the CambioDocumento property.
  /// </summary>
  [DataContract(Namespace = "http://www.vendor.example/entity")]
  public class CastellettoIva : EntityDataInfoBase
  {
    /// <summary>
    /// Only CicloPassivo enables the Indetraibile and ImpostaACosto calculations in the two Calcola
    /// steps.
    /// </summary>
    [DataMember]
    private TipoFamigliaDocumento mTipoFamiglia;
    /// <summary>
    /// Lookup table for every method that takes a VAT code string; IsValid follows whether it is
    /// empty.
    /// </summary>
    [DataMember]
    private List<AliquotaIva> mAliquoteIva;
    /// <summary>
    /// The six expense amounts, one per TipoSpesa, set by AggiungiSpesa and reset to zero by
    /// SvuotaCastelletto.
    /// </summary>
    [DataMember]
    private decimal mImponibileSpeseBolli;
    [DataMember]
    private decimal mImponibileSpeseIncasso;
    [DataMember]
    private decimal mImponibileSpeseSpedizione;
    [DataMember]
    private decimal mImponibileSpeseImballo;
    [DataMember]
    private decimal mImponibileSpeseAccessorie;
    [DataMember]
    private decimal mImponibileSpeseVarie;
    private Cambio mCambioDocumento;
    /// <summary>
    /// Rows of the summary; AggiungiRiga never grows it past five entries.
    /// </summary>
    [DataMember]
    private List<RigaCastelletto> mCastelletto;

    /// <summary>
    /// A null aliquoteIva throws on Count; an empty list leaves IsValid as the base class set it.
    /// </summary>
    public CastellettoIva(TipoFamigliaDocumento tipoFamiglia, Cambio cambioDocumento, List<AliquotaIva> aliquoteIva) 
    {
      mCastelletto = new List<RigaCastelletto>();
      mTipoFamiglia = tipoFamiglia;
      mCambioDocumento = cambioDocumento;
      mAliquoteIva = aliquoteIva;
      this.AliquoteSuperate = false;

      if (aliquoteIva.Count != 0)
      {
        this.IsValid = true;
      }
    }

    /// <summary>
    /// When true, AggiungiRiga and Ripartisci do nothing and Calcola keeps the row amounts, though
    /// ImpostaACosto is still recomputed for CicloPassivo.
    /// </summary>
    [DataMember]
    public bool CastellettoManuale { get; set; }
    /// <summary>
    /// True computes tax in the document currency and converts it to VB; false computes it on the
    /// VB amount and converts it back.
    /// </summary>
    [DataMember]
    public bool QuadraImpostaInValuta { get; set; }
    /// <summary>
    /// True makes Imponibile the input and derives tax and Totale; false makes Totale the input and
    /// separates the tax from it.
    /// </summary>
    [DataMember]
    public bool CalcoliSuImponibile { get; set; }
    /// <summary>
    /// Makes AggiungiSpesa post every expense except Bolli under the exempt VAT code.
    /// </summary>
    [DataMember]
    public bool EsenzioneSpeseDiCoda { get; set; }

    [DataMember]
    public Cambio CambioDocumento 
    {
      get { return mCambioDocumento; }
      set { mCambioDocumento = value; }
    }

    /// <summary>
    /// Reset at the start of every AggiungiRiga call that reaches the main overload, so it reports
    /// only the latest addition.
    /// </summary>
    public bool AliquoteSuperate { get; set; }
    public List<AliquotaIva> GetAliquoteIva { get { return mAliquoteIva; } }
    /// <summary>
    /// Existing rows are kept; only the lookup list and IsValid change.
    /// </summary>
    public void SetAliquoteIva(List<AliquotaIva> aliquoteIva) { mAliquoteIva = aliquoteIva; IsValid = aliquoteIva.Count != 0; }
    public List<RigaCastelletto> Castelletto { get { return mCastelletto; } }

    /// <summary>
    /// Taxable totals exclude non-taxable rows, which TotaleNonImponibile sums on their own.
    /// </summary>
    public decimal TotaleImponibile { get { return mCastelletto.Where(a => !string.IsNullOrWhiteSpace(a.Iva) && !a.TipoNonImponibile).Sum(a => a.Imponibile); } }
    public decimal TotaleImponibileVB { get { return mCastelletto.Where(a => !string.IsNullOrWhiteSpace(a.Iva) && !a.TipoNonImponibile).Sum(a => a.ImponibileVB); } }
    public decimal TotaleNonImponibile { get { return mCastelletto.Where(a => !string.IsNullOrWhiteSpace(a.Iva) && a.TipoNonImponibile).Sum(a => a.Imponibile); } }
    public decimal TotaleNonImponibileVB { get { return mCastelletto.Where(a => !string.IsNullOrWhiteSpace(a.Iva) && a.TipoNonImponibile).Sum(a => a.ImponibileVB); } }
    /// <summary>
    /// Totale and TotaleImposta include taxable and non-taxable rows alike.
    /// </summary>
    public decimal Totale { get { return mCastelletto.Where(a => !string.IsNullOrWhiteSpace(a.Iva)).Sum(a => a.Totale); } }
    public decimal TotaleVB { get { return mCastelletto.Where(a => !string.IsNullOrWhiteSpace(a.Iva)).Sum(a => a.TotaleVB); } }
    public decimal TotaleImposta { get { return mCastelletto.Where(a => !string.IsNullOrWhiteSpace(a.Iva)).Sum(a => a.Imposta); } }
    public decimal TotaleImpostaVB { get { return mCastelletto.Where(a => !string.IsNullOrWhiteSpace(a.Iva)).Sum(a => a.ImpostaVB); } }
    /// <summary>
    /// Non-deductible and cost-charged tax are summed over taxable rows only.
    /// </summary>
    public decimal TotaleIndetraibile { get { return mCastelletto.Where(a => !string.IsNullOrWhiteSpace(a.Iva) && !a.TipoNonImponibile).Sum(a => a.Indetraibile); } }
    public decimal TotaleIndetraibileVB { get { return mCastelletto.Where(a => !string.IsNullOrWhiteSpace(a.Iva) && !a.TipoNonImponibile).Sum(a => a.IndetraibileVB); } }
    public decimal TotaleACosto { get { return mCastelletto.Where(a => !string.IsNullOrWhiteSpace(a.Iva) && !a.TipoNonImponibile).Sum(a => a.ImpostaACosto); } }
    public decimal TotaleACostoVB { get { return mCastelletto.Where(a => !string.IsNullOrWhiteSpace(a.Iva) && !a.TipoNonImponibile).Sum(a => a.ImpostaACostoVB); } }
    public decimal TotaleSpeseCodaImponibili { get { return mImponibileSpeseBolli + mImponibileSpeseIncasso + mImponibileSpeseSpedizione + mImponibileSpeseImballo + mImponibileSpeseAccessorie + mImponibileSpeseVarie; } }
    /// <summary>
    /// Each expense is converted on its own before adding, so if conversion rounds, the result can
    /// differ from converting TotaleSpeseCodaImponibili.
    /// </summary>
    public decimal TotaleSpeseCodaImponibiliVB { get { return mCambioDocumento.ControvaloreVB( mImponibileSpeseBolli) + mCambioDocumento.ControvaloreVB(mImponibileSpeseIncasso) + mCambioDocumento.ControvaloreVB(mImponibileSpeseSpedizione) + mCambioDocumento.ControvaloreVB(mImponibileSpeseImballo) + mCambioDocumento.ControvaloreVB(mImponibileSpeseAccessorie) + mCambioDocumento.ControvaloreVB(mImponibileSpeseVarie); } }
    public decimal TotaleImpostaReverseCharge { get { return mCastelletto.Where(a => !string.IsNullOrWhiteSpace(a.Iva) && a.ReverseCharge == true).Sum(a => a.Imposta); } }
    public decimal TotaleImpostaReverseChargeVB { get { return mCastelletto.Where(a => !string.IsNullOrWhiteSpace(a.Iva) && a.ReverseCharge == true).Sum(a => a.ImpostaVB); } }
    public decimal ImponibileSpeseBolli { get { return mImponibileSpeseBolli; } }
    public decimal ImponibileSpeseBolliVB { get { return mCambioDocumento.ControvaloreVB(mImponibileSpeseBolli); } }
    public decimal ImponibileSpeseIncasso { get { return mImponibileSpeseIncasso; } }
    public decimal ImponibileSpeseIncassoVB { get { return mCambioDocumento.ControvaloreVB(mImponibileSpeseIncasso); } }
    public decimal ImponibileSpeseSpedizione { get { return mImponibileSpeseSpedizione; } }
    public decimal ImponibileSpeseSpedizioneVB { get { return mCambioDocumento.ControvaloreVB(mImponibileSpeseSpedizione); } }
    public decimal ImponibileSpeseImballo { get { return mImponibileSpeseImballo; } }
    public decimal ImponibileSpeseImballoVB { get { return mCambioDocumento.ControvaloreVB(mImponibileSpeseImballo); } }
    public decimal ImponibileSpeseAccessorie { get { return mImponibileSpeseAccessorie; } }
    public decimal ImponibileSpeseAccessorieVB { get { return mCambioDocumento.ControvaloreVB(mImponibileSpeseAccessorie); } }
    public decimal ImponibileSpeseVarie { get { return mImponibileSpeseVarie; } }
    public decimal ImponibileSpeseVarieVB { get { return mCambioDocumento.ControvaloreVB(mImponibileSpeseVarie); } }

    /// <summary>
    /// Unlike TotaleACosto, this does not filter out non-taxable rows.
    /// </summary>
    public decimal ImpostaACosto { get { return mCastelletto.Where(a => !string.IsNullOrWhiteSpace(a.Iva)).Sum(a => a.ImpostaACosto); } }
    public decimal ImpostaACostoVB
    {
      get
      {
        return mCastelletto.Where(a => !string.IsNullOrWhiteSpace(a.Iva)).Sum(a => a.ImpostaACostoVB);
      }
    }

    /// <summary>
    /// Same as the four-argument overload with reverseCharge false.
    /// </summary>
    public void AggiungiRiga(AliquotaIva rigaIva, decimal imponibile, decimal totale)
    {
      this.AggiungiRiga(rigaIva, imponibile, totale, false);
    }

    /// <summary>
    /// A null rigaIva returns after clearing AliquoteSuperate. A sixth distinct row is dropped and
    /// its amounts are lost, with only AliquoteSuperate set.
    /// </summary>
    public void AggiungiRiga(AliquotaIva rigaIva, decimal imponibile, decimal totale, bool reverseCharge)
    {
      this.AliquoteSuperate = false;

      if (rigaIva == null)
        return;

      if (!CastellettoManuale)
      {
        // Rows are keyed by code and reverse-charge flag. Adding code A with 100 and then again
        // with 50 leaves one row with Imponibile 150.
        RigaCastelletto riga = mCastelletto.Find(a => a.Iva == rigaIva.Iva && a.ReverseCharge == reverseCharge);

        if (riga != null)
        {
          riga.Imponibile += imponibile;
          riga.Totale += totale;
        }
        else
        {
          if (mCastelletto.Count() == 5)
          {
            this.AliquoteSuperate = true;
          }
          else
          {
            // Rates, description and type are copied from the AliquotaIva once, when the row is
            // created; later merges add amounts only.
            riga = new RigaCastelletto();
            riga.Aliquota = rigaIva.Aliquota;
            riga.AliquotaIndetraibile = rigaIva.AliquotaIndetraibile;
            riga.AliquotaIvaACosto = rigaIva.AliquotaACosto;
            riga.Iva = rigaIva.Iva;
            riga.Descrizione = rigaIva.Descrizione;
            riga.Imponibile = imponibile;
            riga.Totale = totale;
            riga.TipoNonImponibile = (rigaIva.TipologiaIva == TipoIva.NonImponibile);
            riga.ReverseCharge = reverseCharge;
            mCastelletto.Add(riga);
          }
        }
      }
    }

    /// <summary>
    /// An unknown code is ignored without touching AliquoteSuperate, which keeps its previous
    /// value.
    /// </summary>
    public void AggiungiRiga(string iva, decimal imponibile, decimal totale)
    {
      AliquotaIva rigaIva = mAliquoteIva.FirstOrDefault(a => a.Iva == iva);
      if (rigaIva != null)
      {
        this.AggiungiRiga(rigaIva, imponibile, totale, false);
      }
    }

    public void AggiungiRiga(string iva, decimal imponibile, decimal totale, bool reverseCharge)
    {
      AliquotaIva rigaIva = mAliquoteIva.FirstOrDefault(a => a.Iva == iva);
      if (rigaIva != null)
      {
        this.AggiungiRiga(rigaIva, imponibile, totale, reverseCharge);
      }
    }

    /// <summary>
    /// A zero importoSpesa returns without changing the stored expense. A code that is not in
    /// mAliquoteIva adds no row and stores zero.
    /// </summary>
    public void AggiungiSpesa(decimal importoSpesa, TipoSpesa tipoSpesa, string ivaSpesa, string ivaEsente, string codiceIvaAnagrafica)
    {
      AliquotaIva rigaIva = null;
      decimal importoSpesaIvata = 0;
      string codIva = ivaSpesa;
      decimal importo = 0;

      if (importoSpesa != 0)
      {
        // Bolli always uses ivaSpesa. Other types under exemption use ivaEsente, falling back to
        // codiceIvaAnagrafica when it is blank.
        if (tipoSpesa != TipoSpesa.Bolli && EsenzioneSpeseDiCoda)
        {
          codIva = ivaEsente;
          if (string.IsNullOrWhiteSpace(codIva))
            codIva = codiceIvaAnagrafica;
        }

        if (!string.IsNullOrWhiteSpace(codIva))
        {
          rigaIva = mAliquoteIva.FirstOrDefault(a => a.Iva == codIva);
          if (rigaIva != null)
          {
            if (CalcoliSuImponibile)
            {
              importo = importoSpesa;
            }
            else
            {
              // Importo is the taxable part: from 122 at rate 22, if ScorporaImposta yields 22,
              // importo is 100. The full 122 goes in as the row Totale.
              importo = importoSpesa - mCambioDocumento.ValutaDocumento.ScorporaImposta(importoSpesa, rigaIva.Aliquota);
            }
          }
          this.AggiungiRiga(codIva, importo, importoSpesa);
          importoSpesaIvata = importo;
        }
        else
        {
          // With no VAT code the whole amount is stored as the expense and no row is added.
          importoSpesaIvata = importoSpesa;
        }

        // Assigns rather than adds, so a later call for the same type replaces the stored amount.
        switch (tipoSpesa)
        {
          case TipoSpesa.Bolli:
            mImponibileSpeseBolli = importoSpesaIvata;
            break;
          case TipoSpesa.Incasso:
            mImponibileSpeseIncasso = importoSpesaIvata;
            break;
          case TipoSpesa.Spedizione:
            mImponibileSpeseSpedizione = importoSpesaIvata;
            break;
          case TipoSpesa.Imballo:
            mImponibileSpeseImballo = importoSpesaIvata;
            break;
          case TipoSpesa.Accessorie:
            mImponibileSpeseAccessorie = importoSpesaIvata;
            break;
          case TipoSpesa.Varie:
            mImponibileSpeseVarie = importoSpesaIvata;
            break;
        }
      }
    }

    /// <summary>
    /// False both when the code is unknown and when ApplicaBolli is off.
    /// </summary>
    public virtual bool LeggiIsIvaBolli(string iva)
    {
      AliquotaIva rigaIva = mAliquoteIva.FirstOrDefault(a => a.Iva == iva);

      if (rigaIva != null)
      {
        if (rigaIva.ApplicaBolli)
          return true;
        else
          return false;
      }
      else
        return false;
    }

    /// <summary>
    /// Spreads importoDaRipartire over the rows in proportion to each row's share of importo, with
    /// each share rounded. The last row, or the fifth, takes what remains so the shares add up
    /// exactly. Segno sets the sign of what is added.
    /// </summary>
    public virtual void Ripartisci(decimal importo, decimal importoDaRipartire, short segno)
    {
      if (!CastellettoManuale)
      {
        decimal importoDaRipartireRiga = importoDaRipartire;
        decimal importoRiga = 0;
        bool forza = false;
        int t = 0;

        foreach (RigaCastelletto riga in mCastelletto)
        {
          t += 1;

          // A row with a blank code ends the loop, so later rows get nothing.
          if (string.IsNullOrWhiteSpace(riga.Iva))
            break;

          if (t == 5 || t == mCastelletto.Count)
            forza = true;

          if (CalcoliSuImponibile)
          {
            if (forza)
              riga.Imponibile += importoDaRipartireRiga * segno;
            else
            {
              if (importo == 0)
                importoRiga = importoDaRipartire;
              else
                importoRiga = mCambioDocumento.ValutaDocumento.Arrotonda(importoDaRipartire / importo * riga.Imponibile);

              importoDaRipartireRiga -= importoRiga;
              riga.Imponibile += importoRiga * segno;
            }
          }
          else
          {
            if (forza)
              riga.Totale += importoDaRipartireRiga * segno;
            else
            {
              if (importo == 0)
                importoRiga = importoDaRipartire;
              else
                importoRiga = mCambioDocumento.ValutaDocumento.Arrotonda((importoDaRipartire * riga.Totale) / importo);

              importoDaRipartireRiga -= importoRiga;
              riga.Totale += importoRiga * segno;
            }
          }
        }
      }
    }

    /// <summary>
    /// Document-currency values must come first, because the VB step reads Imposta and, under
    /// QuadraImpostaInValuta, converts it.
    /// </summary>
    public void Calcola()
    {
      this.CalcolaCastellettoInValuta();
      this.CalcolaCastellettoInValutaBase();
    }

    /// <summary>
    /// Flags and AliquoteSuperate are left as they are.
    /// </summary>
    virtual public void SvuotaCastelletto()
    {
      this.mCastelletto.Clear();
      mImponibileSpeseBolli = 0;
      mImponibileSpeseIncasso = 0;
      mImponibileSpeseSpedizione = 0;
      mImponibileSpeseImballo = 0;
      mImponibileSpeseAccessorie = 0;
      mImponibileSpeseVarie = 0;
    }

    /// <summary>
    /// Brings Imponibile and Totale up to date so TotaleImporto is consistent. Ripartisci then
    /// changes only the driving amount, so tax and VB values are stale until Calcola runs.
    /// </summary>
    virtual public void RipartisciSpese(decimal speseDaRipartire)
    {
      this.CalcolaCastellettoInValuta();

      if (speseDaRipartire != 0)
      {
        this.Ripartisci(this.TotaleImporto(), speseDaRipartire, 1);
      }
    }

    /// <summary>
    /// Returns an empty AliquotaIva rather than null for an unknown code.
    /// </summary>
    public AliquotaIva LeggiAliquotaIva(string iva)
    {
      AliquotaIva riga = mAliquoteIva.FirstOrDefault(a => a.Iva == iva);
      if (riga != null) 
      {
        return riga; 
      }
      else 
        return new AliquotaIva();
    }

    /// <summary>
    /// These three getters return 0 for an unknown code.
    /// </summary>
    public decimal LeggiAliquota(string iva)
    {
      AliquotaIva riga = mAliquoteIva.FirstOrDefault(a => a.Iva == iva);
      if (riga != null) 
      { 
        return riga.Aliquota; 
      }
      else 
        return 0;
    }

    public decimal LeggiAliquotaIndetraibile(string iva)
    {
      AliquotaIva riga = mAliquoteIva.FirstOrDefault(a => a.Iva == iva);
      if (riga != null) 
      { 
        return riga.AliquotaIndetraibile; 
      }
      else 
        return 0;
    }

    public decimal LeggiAliquotaACosto(string iva)
    {
      AliquotaIva riga = mAliquoteIva.FirstOrDefault(a => a.Iva == iva);
      if (riga != null) 
      { 
        return riga.AliquotaACosto; 
      }
      else 
        return 0;
    }

    /// <summary>
    /// An unknown code is treated as TipoIva.Imponibile.
    /// </summary>
    public TipoIva LeggiTipoIva(string iva)
    {
      AliquotaIva riga = mAliquoteIva.FirstOrDefault(a => a.Iva == iva);
      if (riga != null)
      {
        return riga.TipologiaIva;
      }
      else 
        return TipoIva.Imponibile;
    }

    /// <summary>
    /// The copy shares the same aliquote list and exchange object but starts with no rows, no
    /// expenses and the flags at their defaults.
    /// </summary>
    public CastellettoIva Clone()
    {
      CastellettoIva castelletto = new CastellettoIva(this.mTipoFamiglia, this.mCambioDocumento, this.mAliquoteIva);
      castelletto.SvuotaCastelletto();

      return castelletto;
    }

    /// <summary>
    /// Sums the same field that Ripartisci changes, so the proportions match the amounts being
    /// changed.
    /// </summary>
    private decimal TotaleImporto()
    {
      if (this.CalcoliSuImponibile)
        { return TotaleImponibile + TotaleNonImponibile; }
      else
        { return this.Totale; }
    }  

    /// <summary>
    /// Non-taxable rows get equal VB taxable and total amounts with no tax. For taxable rows the
    /// driving amount is converted, and the other amount is derived so ImponibileVB plus ImpostaVB
    /// equals TotaleVB.
    /// </summary>
    private void CalcolaCastellettoInValutaBase()
    {
      foreach (RigaCastelletto riga in mCastelletto)
      {
        if (riga.TipoNonImponibile)
        {
          if (!CastellettoManuale)
          {
            if (CalcoliSuImponibile)
            {
              riga.ImponibileVB = mCambioDocumento.ControvaloreVB(riga.Imponibile);
              riga.TotaleVB = riga.ImponibileVB;
            }
            else
            {
              riga.TotaleVB = mCambioDocumento.ControvaloreVB(riga.Totale);
              riga.ImponibileVB = riga.TotaleVB;
            }
          }
        }
        else
        {
          if (!CastellettoManuale)
          {
            if (CalcoliSuImponibile)
            {
              riga.ImponibileVB = mCambioDocumento.ControvaloreVB(riga.Imponibile);

              if (QuadraImpostaInValuta)
                riga.ImpostaVB = mCambioDocumento.ControvaloreVB(riga.Imposta);
              else
                riga.ImpostaVB = mCambioDocumento.ValutaBase.CalcolaImposta(riga.ImponibileVB, riga.Aliquota);

              riga.TotaleVB = riga.ImponibileVB + riga.ImpostaVB;
            }
            else
            {
              riga.TotaleVB = mCambioDocumento.ControvaloreVB(riga.Totale);

              if (QuadraImpostaInValuta)
                riga.ImpostaVB = mCambioDocumento.ControvaloreVB(riga.Imposta);
              else
                riga.ImpostaVB = mCambioDocumento.ValutaBase.ScorporaImposta(riga.TotaleVB, riga.Aliquota);

              riga.ImponibileVB = riga.TotaleVB - riga.ImpostaVB;
            }

            // Without QuadraImpostaInValuta, non-deductible tax is computed in base currency and
            // converted back; CalcolaCastellettoInValuta covers the opposite case.
            if (mTipoFamiglia == TipoFamigliaDocumento.CicloPassivo && !QuadraImpostaInValuta)
            {
              riga.IndetraibileVB = mCambioDocumento.ValutaBase.CalcolaImposta(riga.ImpostaVB, riga.AliquotaIndetraibile);
              riga.Indetraibile = mCambioDocumento.Controvalore(riga.IndetraibileVB);
            }
          }

          // Sits outside the manual check, so it also runs on manual summaries.
          if (mTipoFamiglia == TipoFamigliaDocumento.CicloPassivo && !QuadraImpostaInValuta)
          {
            riga.ImpostaACostoVB = mCambioDocumento.ValutaBase.CalcolaImposta(riga.ImpostaVB, riga.AliquotaIvaACosto);
            riga.ImpostaACosto = mCambioDocumento.Controvalore(riga.ImpostaACostoVB);          
          }
        }
      }
    }

    /// <summary>
    /// Fills the non-driving amount and the tax of each row in document currency. Without
    /// QuadraImpostaInValuta the tax is computed on the VB value and converted back, so it matches
    /// what the VB step will compute.
    /// </summary>
    private void CalcolaCastellettoInValuta()
    {
      decimal importoInValutaBase = 0;
      decimal impostaInValutaBase = 0;
      decimal totaleInValutaBase = 0;

      foreach (RigaCastelletto riga in mCastelletto)
      {
        if (riga.TipoNonImponibile)
        {
          if (!CastellettoManuale)
          {
            if (CalcoliSuImponibile)
            {
              riga.Totale = riga.Imponibile;
            }
            else
            {
              riga.Imponibile = riga.Totale;
            }
          }
        }
        else
        {
          if (!CastellettoManuale)
          {
            if (CalcoliSuImponibile)
            {
              if (QuadraImpostaInValuta)
              {
                // Imponibile 100 at 22, if CalcolaImposta yields 22, gives Imposta 22 and Totale
                // 122.
                riga.Imposta = mCambioDocumento.ValutaDocumento.CalcolaImposta(riga.Imponibile, riga.Aliquota);
                riga.Totale = riga.Imponibile + riga.Imposta;
              }
              else
              {
                importoInValutaBase = mCambioDocumento.ControvaloreVB(riga.Imponibile);
                impostaInValutaBase = mCambioDocumento.ValutaBase.CalcolaImposta(importoInValutaBase, riga.Aliquota);
                riga.Imposta = mCambioDocumento.Controvalore(impostaInValutaBase);
                riga.Totale = riga.Imponibile + riga.Imposta;
              }
            }
            else
            {
              if (QuadraImpostaInValuta)
              {
                riga.Imposta = mCambioDocumento.ValutaDocumento.ScorporaImposta(riga.Totale, riga.Aliquota);
                riga.Imponibile = riga.Totale - riga.Imposta;
              }
              else
              {
                totaleInValutaBase = mCambioDocumento.ControvaloreVB(riga.Totale);
                impostaInValutaBase = mCambioDocumento.ValutaBase.ScorporaImposta(totaleInValutaBase, riga.Aliquota);
                riga.Imposta = mCambioDocumento.Controvalore(impostaInValutaBase);
                riga.Imponibile = riga.Totale - riga.Imposta;
              }
            }

            // With QuadraImpostaInValuta, non-deductible tax is computed here in document currency
            // and converted to VB.
            if (mTipoFamiglia == TipoFamigliaDocumento.CicloPassivo && QuadraImpostaInValuta)
            {
              riga.Indetraibile = mCambioDocumento.ValutaDocumento.CalcolaImposta(riga.Imposta, riga.AliquotaIndetraibile);
              riga.IndetraibileVB = mCambioDocumento.ControvaloreVB(riga.Indetraibile);
            }
          }

          // Like its VB counterpart, this runs even when CastellettoManuale is set.
          if (mTipoFamiglia == TipoFamigliaDocumento.CicloPassivo && QuadraImpostaInValuta)
          {
            riga.ImpostaACosto = mCambioDocumento.ValutaDocumento.CalcolaImposta(riga.Imposta, riga.AliquotaIvaACosto);
            riga.ImpostaACostoVB = mCambioDocumento.ControvaloreVB(riga.ImpostaACosto);
          }
        }
      }
    }
  }
}
