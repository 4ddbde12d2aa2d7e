/*
 * Works out document numbering for many document types. It picks a numbering table and filter from
 * the document type, registry and family, reads the first matching row, and fills a
 * NumerazioneDocumento with prefix, suffix, progressive number, full number, reference and
 * partita. The GetNumerazioneDocumento overloads only read, on a DataDB they create themselves:
 * they either rebuild an already assigned number or preview the next one as the stored last value
 * plus one. The SetProssimoNumero overloads work on the caller's DataDB and have the
 * CalcolaProssimoNumero stored procedure advance the counter and return the new number. GetQuery
 * and GetParametri must agree on parameter names, because the text built by one is run with the
 * parameters built by the other.
 */
using System;
using System.Data;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;

namespace Pellarex.Common
{
  /// <summary>
  /// The constructor is protected, so only derived data layers create instances; the query,
  /// parameter, manual-numbering and calculation steps are virtual and can be overridden, while the
  /// formatting helpers are private.
  /// </summary>
  public class NumerazioneDocumentoDataLayer : DataLayerBase
  {
    #region Construction

    /// <summary>
    /// Inizializza un'istanza della classe NumerazioneDocumentoDataLayer, specificando il nome dell'items
    /// </summary>
    protected NumerazioneDocumentoDataLayer(string itemName)
      : base(itemName)
    { }

    #endregion

    /// <summary>
    /// Takes both the exercise date and the family from the document, using its registration date
    /// to choose the exercise.
    /// </summary>
    public virtual void CreaNumerazione(DataDB db, DocumentoEntityBase documentoEntityBase)
    {
      CreaNumerazione(db, documentoEntityBase.DataRegistrazione, documentoEntityBase.TipoFamiglia);
    }
    public virtual void CreaNumerazione(DataDB db, DateTime dataEsercizio)
    {
      // TipoFamigliaDocumento.Nessuno is passed when no family applies.
      CreaNumerazione(db, dataEsercizio, TipoFamigliaDocumento.Nessuno);
    }
    /// <summary>
    /// Runs STDEsercizi_CreazioneNumerazioni on the caller's connection for the exercise that
    /// contains dataEsercizio; nothing is returned or read back.
    /// </summary>
    public virtual void CreaNumerazione(DataDB db, DateTime dataEsercizio, TipoFamigliaDocumento tipoFamiglia)
    {
      DataParameters par = new DataParameters();
      // The exercise code is resolved from the date through AlbeTorCommon and passed as text under
      // an Int parameter type, while DataInizio keeps the date itself.
      par.Add(new DataParameter("CodEsercizio", DataType.Int, AlbeTorCommon.GetEsercizio(AlbeTor, dataEsercizio).CodiceEsercizio.ToString()));
      par.Add(new DataParameter("DataInizio", DataType.Date, dataEsercizio));
      // The family is sent as its integer enum value, so the Nessuno passed by the two-argument
      // overload reaches the procedure as that enum's number.
      par.Add(new DataParameter("TipoFamigliaDocumento", DataType.Int, (int)tipoFamiglia));
      db.ExecuteStoredProc("STDEsercizi_CreazioneNumerazioni", par);
    }    

    /// <summary>
    /// Read-only lookup: the data is copied into a StrutturaDocumento and either the existing
    /// number is rebuilt or the next one is previewed, with the counter left unchanged.
    /// </summary>
    public NumerazioneDocumento GetNumerazioneDocumento(DocumentoEntityBase documentoEntityBase, TipoRegistro tipoRegistro)
    {
      StrutturaDocumento sd = new StrutturaDocumento();
      sd.TipoDocumento = documentoEntityBase.TipoDocumento;
      sd.TipoFamiglia = documentoEntityBase.TipoFamiglia;
      // For accounting documents the registry given by the caller replaces the one stored on the
      // entity; other documents always use their own registry and ignore the argument.
      if (documentoEntityBase.DocumentoContabile)
        sd.TipoRegistro = tipoRegistro;
      else
        sd.TipoRegistro = documentoEntityBase.TipoRegistro;
      sd.DataRegistrazione = documentoEntityBase.DataRegistrazione;
      sd.CodiceNumerazione = documentoEntityBase.CodiceNumerazione;
      sd.NumeroDocumento = documentoEntityBase.NumeroDocumento;
      sd.ProtocolloDaNumeroDocumento = false;
      // ProtocolloDaNumeroDocumento tells CalcolaNumerazione to take the progressive from the
      // document number instead of from Protocollo. Accounting documents set it only when the
      // number is already assigned, is not due to be reassigned and Protocollo is zero; other
      // documents set it whenever Protocollo is zero.
      if (documentoEntityBase.DocumentoContabile)
      {
        if (documentoEntityBase.NumerazioneGiaAssegnata && !documentoEntityBase.NumerazioneDaAssegnare &&
          documentoEntityBase.Protocollo == 0)
          sd.ProtocolloDaNumeroDocumento = true;
      }
      else
      {
        sd.ProtocolloDaNumeroDocumento =
          documentoEntityBase.Protocollo == 0;
      }
      sd.Protocollo = documentoEntityBase.Protocollo;
      // A new DataDB from the factory is used here, so this read does not run on any connection or
      // transaction the caller may hold.
      DataDB db = DataDBFactory.DBCreate();
      NumerazioneDocumento nd;
      // && binds tighter than ||: an assigned number that is not flagged for reassignment, or any
      // document whose number was edited, is rebuilt with CalcolaNumerazione; every other case
      // gets a preview of the next number.
      if (documentoEntityBase.NumerazioneGiaAssegnata && !documentoEntityBase.NumerazioneDaAssegnare
        || documentoEntityBase.NumeroDocumentoModificato)
        nd = CalcolaNumerazione(db, sd);
      else
        nd = CalcolaProssimoNumero(db, sd, false);
      return nd;
    }

    public NumerazioneDocumento GetNumerazioneDocumento(DocumentoEntityBase documentoEntityBase)
    {
      return GetNumerazioneDocumento(documentoEntityBase, documentoEntityBase.TipoRegistro);
    }

    /// <summary>
    /// Same flow as the entity overload, but the caller gives every value and mantieniProtocollo
    /// chooses between rebuilding and previewing. ProtocolloDaNumeroDocumento stays at its default,
    /// so CalcolaNumerazione uses the protocollo passed in.
    /// </summary>
    public NumerazioneDocumento GetNumerazioneDocumento(TipologiaDocumento tipoDocumento,
      TipoFamigliaDocumento tipoFamiglia, DateTime dataRegistrazione, TipoRegistro tipoRegistro,
      string codiceNumerazione, string numeroDocumento, int protocollo, bool mantieniProtocollo)
    {
      StrutturaDocumento sd = new StrutturaDocumento();
      sd.TipoDocumento = tipoDocumento;
      sd.TipoFamiglia = tipoFamiglia;
      sd.TipoRegistro = tipoRegistro;
      sd.DataRegistrazione = dataRegistrazione;
      sd.CodiceNumerazione = codiceNumerazione;
      sd.NumeroDocumento = numeroDocumento;
      sd.Protocollo = protocollo;
      DataDB db = DataDBFactory.DBCreate();
      NumerazioneDocumento nd;
      if (mantieniProtocollo)
        nd = CalcolaNumerazione(db, sd);
      else
        nd = CalcolaProssimoNumero(db, sd, false);
      return nd;
    }

    /// <summary>
    /// Calcola la numerazione e avanza il progressivo nella tabella di numerazione
    /// </summary>
    public NumerazioneDocumento SetProssimoNumero(DataDB db, DocumentoEntityBase documentoEntityBase, TipoRegistro tipoRegistro)
    {
      // Unlike GetNumerazioneDocumento, this path advances the stored counter (aggiornaDB true) on
      // the db supplied by the caller. Protocollo is not copied because CalcolaProssimoNumero does
      // not read it.
      StrutturaDocumento sd = new StrutturaDocumento();
      sd.TipoDocumento = documentoEntityBase.TipoDocumento;
      sd.TipoFamiglia = documentoEntityBase.TipoFamiglia;
      if (documentoEntityBase.DocumentoContabile)
        sd.TipoRegistro = tipoRegistro;
      else
        sd.TipoRegistro = documentoEntityBase.TipoRegistro;
      sd.DataRegistrazione = documentoEntityBase.DataRegistrazione;
      sd.CodiceNumerazione = documentoEntityBase.CodiceNumerazione;
      sd.NumeroDocumento = documentoEntityBase.NumeroDocumento;
      return CalcolaProssimoNumero(db, sd, true);
    }
    /// <summary>
    /// Calcola la numerazione e avanza il progressivo nella tabella di numerazione
    /// </summary>
    public NumerazioneDocumento SetProssimoNumero(DataDB db, DocumentoEntityBase documentoEntityBase)
    {
      // Uses the document's own registry, which the three-argument overload keeps anyway for
      // non-accounting documents.
      return SetProssimoNumero(db, documentoEntityBase, documentoEntityBase.TipoRegistro);
    }
    /// <summary>
    /// Calcola la numerazione e avanza il progressivo nella tabella di numerazione
    /// </summary>
    public NumerazioneDocumento SetProssimoNumero(DataDB db, TipologiaDocumento tipoDocumento,
      TipoFamigliaDocumento tipoFamiglia, DateTime dataNumerazione, TipoRegistro tipoRegistro,
      string codiceNumerazione, string numeroDocumento)
    {
      // Caller-supplied values; dataNumerazione fills DataRegistrazione, so it chooses both the
      // year or exercise used in the lookup and the year substituted into prefix and suffix tags.
      StrutturaDocumento sd = new StrutturaDocumento();
      sd.TipoDocumento = tipoDocumento;
      sd.TipoFamiglia = tipoFamiglia;
      sd.TipoRegistro = tipoRegistro;
      sd.DataRegistrazione = dataNumerazione;
      sd.CodiceNumerazione = codiceNumerazione;
      sd.NumeroDocumento = numeroDocumento;
      return CalcolaProssimoNumero(db, sd, true);
    }
    /// <summary>
    /// Rebuilds the numbering of a document that already has a number: it reads the numbering row
    /// for prefix, suffix and manual flag but takes the number from the document instead of the
    /// counter.
    /// </summary>
    protected virtual NumerazioneDocumento CalcolaNumerazione(DataDB db, StrutturaDocumento strutturaDocumento)
    {
      string query = GetQuery(strutturaDocumento);
      DataParameters par = GetParametri(db, strutturaDocumento);
      DataTable dt = GetDt(db, par, query);
      // The result is valid only when the lookup returned at least one row; every later read uses
      // row 0.
      NumerazioneDocumento nd = new NumerazioneDocumento(dt.Rows.Count > 0);
      if (nd.IsValid)
      {
        nd.CodiceNumerazione = strutturaDocumento.CodiceNumerazione;
        nd.Prefisso = GetPrefisso(dt, strutturaDocumento);
        nd.Suffisso = GetSuffisso(dt, strutturaDocumento);
        nd.NumerazioneManuale = GetNumerazioneManuale(
          dt, strutturaDocumento.TipoDocumento, strutturaDocumento.TipoRegistro);
        // The full number is always the document's own number, even for automatic numbering.
        nd.NumeroCompleto = strutturaDocumento.NumeroDocumento;
        // With automatic numbering and no explicit protocollo, GetUltimoNumero on the result gives
        // the progressive, working from the NumeroCompleto, Prefisso and Suffisso just set; in
        // every other case the stored Protocollo is kept as it is.
        if (strutturaDocumento.ProtocolloDaNumeroDocumento && !nd.NumerazioneManuale)
          nd.UltimoNumero = nd.GetUltimoNumero();
        else
          nd.UltimoNumero = strutturaDocumento.Protocollo;
        // Riferimento and Partita are built after UltimoNumero and NumeroCompleto because both
        // read them from nd.
        nd.Riferimento = GetRiferimento(strutturaDocumento, nd);
        nd.Partita = GetPartita(strutturaDocumento, nd);
        // The self-invoice section fields are read for accounting documents on the
        // ACQUISTISIMPLEAVVISO registry other than FatturaProforma, and for passive-cycle
        // Autofattura or ReverseAutofattura on that registry. & does not short-circuit, so every
        // comparison is evaluated.
        if (((strutturaDocumento.TipoFamiglia == TipoFamigliaDocumento.Contabile) &
          (strutturaDocumento.TipoRegistro == TipoRegistro.ACQUISTISIMPLEAVVISO) &
          (strutturaDocumento.TipoDocumento != TipologiaDocumento.FatturaProforma)) ||
          ((strutturaDocumento.TipoFamiglia == TipoFamigliaDocumento.CicloPassivo) &
          (strutturaDocumento.TipoRegistro == TipoRegistro.ACQUISTISIMPLEAVVISO) &
          ((strutturaDocumento.TipoDocumento == TipologiaDocumento.Autofattura) ||
          (strutturaDocumento.TipoDocumento == TipologiaDocumento.ReverseAutofattura))))
        {
          // The direct bool cast expects UsaSezAutoftSpecifico to hold a non-null boolean in the
          // row.
          nd.UsaSezionaleAutofatturaSpecifico = (bool)dt.Rows[0]["UsaSezAutoftSpecifico"];
          if (nd.UsaSezionaleAutofatturaSpecifico)
            nd.SezionaleAutofattura = dt.Rows[0]["SezAutofatture"].ToString();
          else
            nd.SezionaleAutofattura = string.Empty;
        }
      }
      else
      {
        // With no numbering row every text field is blanked and the number is zero, so callers can
        // test IsValid and still read empty values.
        nd.Prefisso = string.Empty;
        nd.Suffisso = string.Empty;
        nd.NumerazioneManuale = false;
        nd.UltimoNumero = 0;
        nd.NumeroCompleto = string.Empty;
        nd.Riferimento = string.Empty;
        nd.Partita = string.Empty;
      }
      return nd;
    }
    /// <summary>
    /// Gives the next number in the sequence. With aggiornaDB false it only reads the last stored
    /// value and adds one; with true it has the stored procedure advance the counter and return the
    /// number it assigned.
    /// </summary>
    protected virtual NumerazioneDocumento CalcolaProssimoNumero(DataDB db, StrutturaDocumento strutturaDocumento, bool aggiornaDB)
    {
      string query = GetQuery(strutturaDocumento);
      DataParameters par = GetParametri(db, strutturaDocumento);
      // The row is read before any update, so prefix, suffix and manual flag below come from the
      // state before the counter moves.
      DataTable dt = GetDt(db, par, query);
      NumerazioneDocumento nd = new NumerazioneDocumento(dt.Rows.Count > 0);
      if (nd.IsValid)
      {
        int ultimoNumero = 0;
        // The same parameter collection used for the read is extended here, so the procedure
        // receives @annoEsercizio and, when present, @codiceNumerazione and @tipoRegistroIva from
        // GetParametri alongside the new values.
        if (aggiornaDB)
        {
          par.Add(new DataParameter("@TipoDocumento", DataType.Int, strutturaDocumento.TipoDocumento));
          par.Add(new DataParameter("@TipoFamiglia", DataType.Int, strutturaDocumento.TipoFamiglia));
          par.Add(new DataParameter("@DataRegistrazione", DataType.Date, strutturaDocumento.DataRegistrazione));
          par.Add(new DataParameter("@RetValue", DataType.Int, 0,
            StoredProcedureDirection.Output));
          // GetParametri adds codiceNumerazione for every type except StampaMovimentiMagazzino and
          // tipoRegistroIva only for some types, so each is added here only when it is missing.
          if (!par.Contains("codiceNumerazione"))
            par.Add(new DataParameter("@codiceNumerazione", DataType.String, strutturaDocumento.CodiceNumerazione));
          if(!par.Contains("tipoRegistroIva"))
            par.Add(new DataParameter("@tipoRegistroIva", DataType.Int, strutturaDocumento.TipoRegistro));
          db.ExecuteStoredProc("CalcolaProssimoNumero", par);
          // The new progressive comes back in the RetValue output parameter, which is read as a
          // boxed int.
          ultimoNumero = (int)par["RetValue"].Value;
        }
        else
          ultimoNumero = GetNextNumero(dt, strutturaDocumento);

        string prefisso = GetPrefisso(dt, strutturaDocumento);
        string suffisso = GetSuffisso(dt, strutturaDocumento);
        nd.CodiceNumerazione = strutturaDocumento.CodiceNumerazione;
        nd.Prefisso = prefisso;
        nd.Suffisso = suffisso;
        bool numerazioneManuale = GetNumerazioneManuale(
          dt, strutturaDocumento.TipoDocumento, strutturaDocumento.TipoRegistro);
        nd.NumerazioneManuale = numerazioneManuale;
        nd.UltimoNumero = ultimoNumero;
        // Manual numbering keeps the number the document already has; automatic numbering builds
        // prefix, padded progressive and suffix, for example FT, 42 and /B give FT0000042/B.
        if (numerazioneManuale)
          nd.NumeroCompleto = strutturaDocumento.NumeroDocumento;
        else
          nd.NumeroCompleto = GetNumeroCompleto(prefisso, suffisso, ultimoNumero);
        nd.Riferimento = GetRiferimento(strutturaDocumento, nd);
        nd.Partita = GetPartita(strutturaDocumento, nd);
        // The self-invoice condition here covers accounting PrimaNotaDefinitiva on
        // ACQUISTISIMPLEAVVISO, which differs from the check in CalcolaNumerazione, plus
        // passive-cycle Autofattura and ReverseAutofattura on the same registry.
        if (((strutturaDocumento.TipoFamiglia == TipoFamigliaDocumento.Contabile) &
          (strutturaDocumento.TipoRegistro == TipoRegistro.ACQUISTISIMPLEAVVISO) &&
          (strutturaDocumento.TipoDocumento == TipologiaDocumento.PrimaNotaDefinitiva)) ||
          ((strutturaDocumento.TipoFamiglia == TipoFamigliaDocumento.CicloPassivo) &
          (strutturaDocumento.TipoRegistro == TipoRegistro.ACQUISTISIMPLEAVVISO) &
          ((strutturaDocumento.TipoDocumento == TipologiaDocumento.Autofattura) ||
          (strutturaDocumento.TipoDocumento == TipologiaDocumento.ReverseAutofattura))))
        {
          nd.UsaSezionaleAutofatturaSpecifico = (bool)dt.Rows[0]["UsaSezAutoftSpecifico"];
          // Convert.ToString turns a DBNull value into an empty string, so a null section column
          // becomes empty text.
          if (dt.Rows[0]["SezAutofatture"] != null)
            nd.SezionaleAutofattura = Convert.ToString(dt.Rows[0]["SezAutofatture"]);
        }
      }                  
      else
      {
        // Without a numbering row the number and all text fields are reset, including the
        // self-invoice ones.
        nd.UltimoNumero = 0;
        nd.NumeroCompleto = string.Empty;
        nd.Partita = string.Empty;
        nd.Prefisso = string.Empty;
        nd.Riferimento = string.Empty;
        nd.Suffisso = string.Empty;
        nd.UsaSezionaleAutofatturaSpecifico = false;
        nd.SezionaleAutofattura = string.Empty;
      }
      return nd;
    }
    /// <summary>
    /// Takes the text between prefix and suffix by their lengths and converts it: FT0000042/B with
    /// prefix FT and suffix /B gives 42. If the middle is not numeric, or prefix and suffix are
    /// longer than the number, Convert or Substring throws.
    /// </summary>
    private int EstraiNumero(string numeroDocumento, string prefisso, string suffisso)
    {      
      int retval = Convert.ToInt32(numeroDocumento.Substring(prefisso.Length,
        numeroDocumento.Length - prefisso.Length - suffisso.Length));
      return retval;
    }
    /// <summary>
    /// Runs the query into a new table; callers only check its row count and read row 0.
    /// </summary>
    private DataTable GetDt(DataDB db, DataParameters par, string query)
    {
      DataTable dt = new DataTable();
      db.ExecuteRead(dt, query, par);
      return dt;
    }
    /// <summary>
    /// Takes the prefix from row 0 and resolves its year tags. Warehouse and costed movement
    /// prints, receipts and the two labour movement types never get a prefix, and an empty result
    /// gives an empty prefix.
    /// </summary>
    private string GetPrefisso(DataTable dt, StrutturaDocumento strutturaDocumento)
    {
      string retval = string.Empty;
      if (dt.Rows.Count > 0)
        if ((strutturaDocumento.TipoDocumento != TipologiaDocumento.StampaMovimentiMagazzino) &
          (strutturaDocumento.TipoDocumento != TipologiaDocumento.Scontrini) &
          (strutturaDocumento.TipoDocumento != TipologiaDocumento.StampaMovimentiCosteggiati) &
          (strutturaDocumento.TipoDocumento != TipologiaDocumento.MovimentiPeriodoDiManodopera) &
          (strutturaDocumento.TipoDocumento != TipologiaDocumento.MovimentiGiornalieriManodopera))
          retval = CheckTagAnno(
            DataTableHelper.GetField<string>(dt.Rows[0], "Prefisso"), strutturaDocumento.DataRegistrazione);
      return retval;
    }
    /// <summary>
    /// Works like GetPrefisso but also excludes the payment list types (Incassi, Pagamenti,
    /// Effetti, Anticipi), so those can have a prefix but never a suffix.
    /// </summary>
    private string GetSuffisso(DataTable dt, StrutturaDocumento strutturaDocumento)
    {
      string retval = string.Empty;
      if (dt.Rows.Count > 0)
        if ((strutturaDocumento.TipoDocumento != TipologiaDocumento.StampaMovimentiMagazzino) &
          (strutturaDocumento.TipoDocumento != TipologiaDocumento.Scontrini) &
          (strutturaDocumento.TipoDocumento != TipologiaDocumento.Incassi) &
          (strutturaDocumento.TipoDocumento != TipologiaDocumento.Pagamenti) &
          (strutturaDocumento.TipoDocumento != TipologiaDocumento.Effetti) &
          (strutturaDocumento.TipoDocumento != TipologiaDocumento.Anticipi) &
          (strutturaDocumento.TipoDocumento != TipologiaDocumento.StampaMovimentiCosteggiati) &
          (strutturaDocumento.TipoDocumento != TipologiaDocumento.MovimentiPeriodoDiManodopera) &
          (strutturaDocumento.TipoDocumento != TipologiaDocumento.MovimentiGiornalieriManodopera))
          retval = CheckTagAnno(
            DataTableHelper.GetField<string>(dt.Rows[0], "Suffisso"), strutturaDocumento.DataRegistrazione);
      return retval;
    }
    /// <summary>
    /// Resolves year tags, ignoring case and surrounding spaces for the checks. A value that is
    /// exactly {AAAA} or {AA} becomes the four-digit year or its last two digits.
    /// </summary>
    private string CheckTagAnno(string stringa, DateTime dataRegistrazione)
    {      
      if (stringa.ToUpper().Trim() == "{AAAA}")
        return dataRegistrazione.Year.ToString();
      if (stringa.ToUpper().Trim() == "{AA}")
        return dataRegistrazione.Year.ToString().Substring(2);
      // A tag inside longer text goes through RemoveBraces first, then its letters are replaced
      // with the year. Replace is case-sensitive on the text, so only uppercase letters are
      // substituted.
      if (stringa.ToUpper().Trim().Contains("{AAAA}"))
      {
        stringa = UtilityGestionale.RemoveBraces(stringa);
        // {AAAA} is handled before {AA}, and only one tag kind is replaced per value; replacing AA
        // inside AAAA would write the two-digit year twice.
        stringa = stringa.Replace("AAAA", dataRegistrazione.Year.ToString());
        return stringa;
      }
      if (stringa.ToUpper().Trim().Contains("{AA}"))
      {
        stringa = UtilityGestionale.RemoveBraces(stringa);
        stringa = stringa.Replace("AA", dataRegistrazione.Year.ToString().Substring(2));
        return stringa;
      }
      return stringa;
    }
    /// <summary>
    /// Decides whether the number is typed by the user (true) or generated (false), by registry
    /// first and then by document type. Some branches read the NumerazioneManuale column of the
    /// numbering row.
    /// </summary>
    protected virtual bool GetNumerazioneManuale(DataTable dt,
      TipologiaDocumento tipoDocumento, TipoRegistro tipoRegistro)
    {
      bool retval;
      switch (tipoRegistro)
      {
        case TipoRegistro.Nessuno:
          if ((tipoDocumento == TipologiaDocumento.Incassi) ||
            (tipoDocumento == TipologiaDocumento.Pagamenti) ||
            (tipoDocumento == TipologiaDocumento.Effetti) ||
            (tipoDocumento == TipologiaDocumento.Anticipi))
          {
            // The four payment list types are manual exactly when the company accounting parameter
            // for their own list numbering is not automatic.
            ParametriAziendaContabili parAziendaContabili = AlbeTorCommon.GetParametriAziendaContabili(AlbeTor);
            bool numAutomatic = false;
            switch (tipoDocumento)
            {
              case TipologiaDocumento.Incassi:
                numAutomatic = parAziendaContabili.NumerazioneDistinteIncassiAutomatico;
                break;
              case TipologiaDocumento.Pagamenti:
                numAutomatic = parAziendaContabili.NumerazioneDistintePagamentiAutomatico;
                break;
              case TipologiaDocumento.Effetti:
                numAutomatic = parAziendaContabili.NumerazioneDistinteEffettiAutomatico;
                break;
              case TipologiaDocumento.Anticipi:
                numAutomatic =
                  parAziendaContabili.NumerazioneDistinteAnticipiAutomatica;
                break;
            }
            retval = !numAutomatic; 
          }
          else
            if ((tipoDocumento == TipologiaDocumento.OrdineProduzione) ||
              (tipoDocumento == TipologiaDocumento.Mps) ||
              (tipoDocumento == TipologiaDocumento.Fattura) ||
              (tipoDocumento == TipologiaDocumento.Easybox) ||
              (tipoDocumento == TipologiaDocumento.Nota) ||
              (tipoDocumento == TipologiaDocumento.IntrastatAcquisti) ||
              (tipoDocumento == TipologiaDocumento.ReverseFattura) ||
              (tipoDocumento == TipologiaDocumento.ReverseFatturaEasyBox) ||
              (tipoDocumento == TipologiaDocumento.Autofattura) ||
              (tipoDocumento == TipologiaDocumento.IntrastatVendite) ||
              (tipoDocumento == TipologiaDocumento.ReverseAutofattura) ||
              (tipoDocumento == TipologiaDocumento.BilancioDiVerifica) ||
              (tipoDocumento == TipologiaDocumento.MovimentiManodopera))
            retval = false;
          else
            if (tipoDocumento == TipologiaDocumento.GestioneStanziamento)
            retval = DataTableHelper.GetField<bool>(dt.Rows[0], "NumerazioneManuale");
          else
            retval = true;
          break;
        // On ACQUISTISIMPLEAVVISO, RichiestaDiSconto follows the row flag and falls back to manual
        // without a row; OffertaWeb and the two proposal types are automatic; every other type is
        // manual.
        case TipoRegistro.ACQUISTISIMPLEAVVISO:
          if (tipoDocumento == TipologiaDocumento.RichiestaDiSconto)
          {
            if (dt.Rows.Count > 0)
              retval = DataTableHelper.GetField<bool>(dt.Rows[0], "NumerazioneManuale");
            else
              retval = true;
          }
          else
            if ((tipoDocumento == TipologiaDocumento.OffertaWeb) ||
              (tipoDocumento == TipologiaDocumento.PropostaOrdineProduzione) ||
              (tipoDocumento == TipologiaDocumento.PropostaDiAcquisto))
            retval = false;
          else
            retval = true;
          break;
        // On VENDITESIMPLEAVVISO only Ordine reads the row flag; without a row, and for all other
        // types, numbering is automatic.
        case TipoRegistro.VENDITESIMPLEAVVISO:
          if (tipoDocumento == TipologiaDocumento.Ordine)
          {
            if (dt.Rows.Count > 0)
              retval = DataTableHelper.GetField<bool>(dt.Rows[0], "NumerazioneManuale");
            else
              retval = false;
          }
          else
            retval = false;
          break;
        case TipoRegistro.ACQUISTICORRISPETTIVI:
          retval = false;
          break;
        // Registries not listed above default to manual numbering.
        default:
          retval = true;
          break;
      }
      return retval;
    }
    /// <summary>
    /// Previews the next progressive as the last stored value plus one, e.g. UltimoProtocollo 41
    /// gives 42. The column depends on the document type, and zero is returned when there is no
    /// row.
    /// </summary>
    private int GetNextNumero(DataTable dt, StrutturaDocumento strutturaDocumento)
    {
      int retval;
      if (dt.Rows.Count > 0)
        switch (strutturaDocumento.TipoDocumento)
        {
          case TipologiaDocumento.Fattura:
          case TipologiaDocumento.Nota:
          case TipologiaDocumento.ReverseFattura:
          case TipologiaDocumento.Autofattura:
          case TipologiaDocumento.ReverseAutofattura:
          case TipologiaDocumento.PrimaNotaDefinitiva:
          case TipologiaDocumento.FatturaProforma:
          case TipologiaDocumento.ReverseProforma:
          case TipologiaDocumento.Easybox:
          case TipologiaDocumento.IntrastatAcquisti:
          case TipologiaDocumento.ReverseFatturaEasyBox:
          case TipologiaDocumento.IntrastatVendite:
          case TipologiaDocumento.BilancioDiVerifica:
            retval = DataTableHelper.GetField<int>(dt.Rows[0], "UltimoProtocollo") + 1;
            break;
          case TipologiaDocumento.StampaMovimentiMagazzino:
          case TipologiaDocumento.MovimentiPeriodoDiManodopera:
          case TipologiaDocumento.MovimentiGiornalieriManodopera:
          case TipologiaDocumento.StampaMovimentiCosteggiati:
            retval = DataTableHelper.GetField<int>(dt.Rows[0], "UltimoNrReg") + 1;
            break;
          case TipologiaDocumento.Incassi:
          case TipologiaDocumento.Pagamenti:
          case TipologiaDocumento.Effetti:
          case TipologiaDocumento.Anticipi:
            retval = DataTableHelper.GetField<int>(dt.Rows[0], "UltimoNr") + 1;
            break;
          default:
            retval = DataTableHelper.GetField<int>(dt.Rows[0], "UltimoNumero") + 1;
            break;
        }
        else
          retval = 0;
      return retval;
    }
    /// <summary>
    /// Joins prefix, the progressive padded to seven digits and suffix, then cuts the result to 20
    /// characters from the end, so a long suffix is shortened first.
    /// </summary>
    private string GetNumeroCompleto(string prefisso, string suffisso, int ultimoNro)
    {
      string ultimoNrStr = FormattaNrDoc(ultimoNro.ToString());
      string retval = prefisso + ultimoNrStr + suffisso;
      if (retval.Length > 20)
        retval = retval.Substring(0, 20);
      return retval;
    }
    /// <summary>
    /// Keeps the leading digits of the text and left-pads them with zeros to seven characters; a
    /// non-negative int is all digits, so 42 becomes 0000042 and numbers with seven or more digits
    /// stay as they are.
    /// </summary>
    private string FormattaNrDoc(string NrDoc)
    {
      int i = NrDoc.Length;
      for (int j = 0; j < NrDoc.Length; j++)
      {
        int c;
        if (int.TryParse(NrDoc.Substring(j, 1), out c) == false)
        {
          i = j - 1;
          break;
        }
      }
      string retVal = NrDoc.Substring(0, i).PadLeft(7, '0');

      return retVal;
    }
    /// <summary>
    /// Builds the parameters for the query from GetQuery. The year is the exercise code for the
    /// types whose tables filter on CodEsercizio, and the calendar year of the registration date
    /// for the rest.
    /// </summary>
    protected virtual DataParameters GetParametri(DataDB db, StrutturaDocumento strutturaDocumento)
    {
      DataParameters par = new DataParameters();
      // & binds tighter than |, so the exercise code is used for PrimaNotaDefinitiva with no
      // registry or for any of the listed types, whatever their registry. These operators do not
      // short-circuit, so every comparison is evaluated.
      if ((strutturaDocumento.TipoDocumento == TipologiaDocumento.PrimaNotaDefinitiva) &
        (strutturaDocumento.TipoRegistro == TipoRegistro.Nessuno) |
        ((strutturaDocumento.TipoDocumento == TipologiaDocumento.FatturaProforma) |
        (strutturaDocumento.TipoDocumento == TipologiaDocumento.ReverseProforma) |
        (strutturaDocumento.TipoDocumento == TipologiaDocumento.StampaMovimentiMagazzino) |
        (strutturaDocumento.TipoDocumento == TipologiaDocumento.StampaMovimentiCosteggiati) |
        (strutturaDocumento.TipoDocumento == TipologiaDocumento.MovimentiPeriodoDiManodopera) |
        (strutturaDocumento.TipoDocumento == TipologiaDocumento.MovimentiGiornalieriManodopera) |
        (strutturaDocumento.TipoDocumento == TipologiaDocumento.Incassi) |
        (strutturaDocumento.TipoDocumento == TipologiaDocumento.Pagamenti) |
        (strutturaDocumento.TipoDocumento == TipologiaDocumento.Effetti) |
        (strutturaDocumento.TipoDocumento == TipologiaDocumento.Anticipi)))
      {
        Esercizio esercizio = AlbeTorCommon.GetEsercizio(AlbeTor, strutturaDocumento.DataRegistrazione);
        par.Add(new DataParameter("@annoEsercizio", DataType.Int, esercizio.CodiceEsercizio));
      }
      else
        par.Add(new DataParameter("@annoEsercizio", DataType.Int, strutturaDocumento.DataRegistrazione.Year));
      // The warehouse movements query filters only on the exercise, so it gets no numbering code.
      if (strutturaDocumento.TipoDocumento != TipologiaDocumento.StampaMovimentiMagazzino)
        par.Add(new DataParameter("@codiceNumerazione", DataType.String, strutturaDocumento.CodiceNumerazione));
      switch (strutturaDocumento.TipoDocumento)
      {
        case TipologiaDocumento.Fattura:
        case TipologiaDocumento.Nota:
        case TipologiaDocumento.ReverseFattura:
        case TipologiaDocumento.Autofattura:
        case TipologiaDocumento.ReverseAutofattura:
        case TipologiaDocumento.PrimaNotaDefinitiva:
        case TipologiaDocumento.Easybox:
        case TipologiaDocumento.IntrastatAcquisti:
        case TipologiaDocumento.ReverseFatturaEasyBox:
        case TipologiaDocumento.IntrastatVendite:
        case TipologiaDocumento.BilancioDiVerifica:
          // The registry is added only when set; with Nessuno, GetQuery uses the accounting table,
          // which has no registry filter.
          if (strutturaDocumento.TipoRegistro != TipoRegistro.Nessuno)
            par.Add(new DataParameter("@tipoRegistroIva", DataType.Int, strutturaDocumento.TipoRegistro));
          break;
      }
      return par;
    }
    /// <summary>
    /// Picks one numbering table per document type, filtered by year or exercise and numbering
    /// code, and for some types by family; the parameter names must match those from GetParametri.
    /// Types without a case get an empty query.
    /// </summary>
    protected virtual string GetQuery(StrutturaDocumento strutturaDocumento)
    {
      StringBuilder q = new StringBuilder();
      switch (strutturaDocumento.TipoDocumento)
      {
        case TipologiaDocumento.Fattura:
        case TipologiaDocumento.Nota:
        case TipologiaDocumento.ReverseFattura:
        case TipologiaDocumento.Autofattura:
        case TipologiaDocumento.ReverseAutofattura:
        case TipologiaDocumento.PrimaNotaDefinitiva:
          if (strutturaDocumento.TipoRegistro == TipoRegistro.Nessuno)
            q.Append("SELECT * FROM COGNumerazioniContabili " +
              "WHERE CodEsercizio = @annoEsercizio AND Sezionale = @codiceNumerazione");
          else
            q.Append("SELECT * FROM COGNumerazioniIva " +
              "WHERE Anno = @annoEsercizio AND TipoRegIva = @tipoRegistroIva AND SezionaleIVA = @codiceNumerazione");
          break;
        case TipologiaDocumento.FatturaProforma:
        case TipologiaDocumento.ReverseProforma:
        case TipologiaDocumento.Easybox:
        case TipologiaDocumento.IntrastatAcquisti:
        case TipologiaDocumento.ReverseFatturaEasyBox:
        case TipologiaDocumento.IntrastatVendite:
        case TipologiaDocumento.BilancioDiVerifica:
          q.Append("SELECT * FROM COGNumerazioniExtra " +
            "WHERE CodEsercizio = @annoEsercizio AND Sezionale = @codiceNumerazione");
          break;
        case TipologiaDocumento.DDT:
        case TipologiaDocumento.Ricevuta:
        case TipologiaDocumento.ReverseDDT:
        case TipologiaDocumento.BollaAcquistoDiretta:
          q.Append("SELECT * FROM STDBollettari " +
            "WHERE Anno = @annoEsercizio AND CodBollettario = @codiceNumerazione " +
            "AND ");
          // The active cycle selects the sales book rows (Vendite = 1); every other family falls
          // back to Vendite = 0.
          if (strutturaDocumento.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
            q.Append("Vendite = 1");
          else
            q.Append("Vendite = 0");
          break;
        case TipologiaDocumento.Ordine:
        case TipologiaDocumento.RichiestaDiSconto:
          q.Append("SELECT * FROM STDClassiOrdini " +
            "WHERE Anno = @annoEsercizio AND CodClasse = @codiceNumerazione " +
            "AND ");
          // Classes are split by order type: 1 for the active cycle, 2 for any other family,
          // including Nessuno.
          if (strutturaDocumento.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
            q.Append("TipoOrdine = 1");
          else
            q.Append("TipoOrdine = 2");
          break;
        case TipologiaDocumento.RapportoIntervento:
          q.Append("SELECT * FROM CRMClassiInterventi " +
            "WHERE Anno = @annoEsercizio AND CodClasse = @codiceNumerazione ");
          break;        
        case TipologiaDocumento.Contratto:
          q.Append("SELECT * FROM CRMClassiContratti " +
            "WHERE Anno = @annoEsercizio AND CodClasse = @codiceNumerazione ");
          break;        
        case TipologiaDocumento.PropostaOrdineProduzione:
          q.Append("SELECT * FROM STDClassiOrdiniLavorazione " +
            "WHERE Anno = @annoEsercizio AND CodClasse = @codiceNumerazione");
          break;
        case TipologiaDocumento.Mps:
          q.Append("SELECT * FROM STDClassiPianiMPS " +
            "WHERE Anno = @annoEsercizio AND CodClasse = @codiceNumerazione");
          break;
        case TipologiaDocumento.PropostaDiAcquisto:
          q.Append("SELECT * FROM STDClassiRichiesteAcquisto " +
            "WHERE Anno = @annoEsercizio AND CodClasse = @codiceNumerazione");
          break;
        case TipologiaDocumento.OrdineProduzione:
          q.Append("SELECT * FROM STDClassiOrdiniProduzione " +
            "WHERE Anno = @annoEsercizio AND CodClasse = @codiceNumerazione");
          break;
        case TipologiaDocumento.Offerta:
        case TipologiaDocumento.OffertaWeb:
          q.Append("SELECT * FROM STDClassiofferte " +
            "WHERE Anno = @annoEsercizio AND CodClasse = @codiceNumerazione " +
            "AND ");
          // Offer classes use the same split as orders: 1 for the active cycle, 2 otherwise.
          if (strutturaDocumento.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
            q.Append("TipoOfferta = 1");
          else
            q.Append("TipoOfferta = 2");
          break;
        case TipologiaDocumento.StampaMovimentiMagazzino:
          q.Append("SELECT * FROM MAGNumerazioniMov " +
            "WHERE CodEsercizio = @annoEsercizio ");
          break;
        case TipologiaDocumento.Scontrini:
          q.Append("SELECT * FROM MAGScontriniNumerazioni " +
            "WHERE Anno = @annoEsercizio AND CodClasse = @codiceNumerazione ");
          break;
        case TipologiaDocumento.StampaMovimentiCosteggiati:
          q.Append("SELECT * FROM CSPNumerazioniMov " +
            "WHERE CodEsercizio = @annoEsercizio AND CodClasse = @codiceNumerazione "); //CSP
          break;
        case TipologiaDocumento.Incassi:
        case TipologiaDocumento.Pagamenti:
        case TipologiaDocumento.Effetti:
        case TipologiaDocumento.Anticipi:
          // The four payment list types share one table; the document-type filter is added as a
          // literal number chosen by the inner switch.
          q.Append("SELECT * FROM COGNumerazioniDistinte " +
            "WHERE CodEsercizio = @annoEsercizio AND ClasseNumerazione = @codiceNumerazione " +
            "AND TipoDocumento = ");          
          switch (strutturaDocumento.TipoDocumento)
          {
            case TipologiaDocumento.Incassi:
              q.Append("23");
              break;
            case TipologiaDocumento.Pagamenti:
              q.Append("24");
              break;
            case TipologiaDocumento.Effetti:
              q.Append("25");
              break;
            case TipologiaDocumento.Anticipi:
              q.Append("27");
              break;
          }
          break;
        case TipologiaDocumento.MovimentiPeriodoDiManodopera:
          q.Append("SELECT * FROM ANANumerazioniCdc " +
            "WHERE CodEsercizio = @annoEsercizio AND CodClasse = @codiceNumerazione ");
          break;
        case TipologiaDocumento.MovimentiGiornalieriManodopera:
          q.Append("SELECT * FROM ANANumerazioniCommessa " +
            "WHERE CodEsercizio = @annoEsercizio AND CodClasse = @codiceNumerazione ");
          break;
        case TipologiaDocumento.MovimentiManodopera:
          q.Append("SELECT * FROM ANAClassiPreventiviPerCommessa " +
            "WHERE Anno = @annoEsercizio AND CodClasse = @codiceNumerazione ");
          break;
        case TipologiaDocumento.TimeSheet:
          q.Append("SELECT * FROM TSHClassiTimeSheet " +
            "WHERE Anno = @annoEsercizio AND CodClasse = @codiceNumerazione ");
          break;
        case TipologiaDocumento.NotaSpese:
          q.Append("SELECT * FROM TSHClassiNoteSpese " +
            "WHERE Anno = @annoEsercizio AND CodClasse = @codiceNumerazione ");
          break;
        case TipologiaDocumento.Trasferta:
          q.Append("SELECT * FROM TSHClassiTrasferte " +
            "WHERE Anno = @annoEsercizio AND CodClasse = @codiceNumerazione ");
          break;
        case TipologiaDocumento.PackingList:
          q.Append("SELECT * FROM STDClassiPackingList " +
            "WHERE Anno = @annoEsercizio AND CodClasse = @codiceNumerazione ");
          break;
        case TipologiaDocumento.GestioneStanziamento:
          q.Append("SELECT * FROM BDGClassiGestioneStanziamento " +
            "WHERE Anno = @annoEsercizio AND CodClasse = @codiceNumerazione ");
          break;
        default:
          q.Append("");
          break;
      }
      return q.ToString();
    }
    /// <summary>
    /// Builds year/ followed by the full document number when the company parameter asks for it and
    /// that number is not blank; otherwise prefix, the unpadded progressive and suffix, e.g. FT, 42
    /// and /B give FT42/B after the year.
    /// </summary>
    private string GetPartita(StrutturaDocumento strutturaDocumento, NumerazioneDocumento numerazione)
    {
      StringBuilder sb = new StringBuilder();
      sb.Append(Convert.ToString(strutturaDocumento.DataRegistrazione.Year));
      sb.Append("/");
      if (AlbeTorCommon.GetParametriAziendaContabili(base.AlbeTor).PartitaDaNumeroDocumento &&
        !string.IsNullOrWhiteSpace(numerazione.NumeroCompleto))
        sb.Append(numerazione.NumeroCompleto);
      else
      {
        sb.Append(numerazione.Prefisso);
        sb.Append(numerazione.UltimoNumero);
        sb.Append(numerazione.Suffisso);
      }
      return sb.ToString();
    }
    /// <summary>
    /// Builds year/, a registry letter (E for the two proforma types, otherwise P, A, C or V from
    /// the registry), the numbering code and /, then the number. A registry missing from the inner
    /// switch adds no letter.
    /// </summary>
    private string GetRiferimento(StrutturaDocumento strutturaDocumento, NumerazioneDocumento numerazione)
    {
      StringBuilder sb = new StringBuilder();
      sb.Append(Convert.ToString(strutturaDocumento.DataRegistrazione.Year));
      sb.Append("/");
      if ((strutturaDocumento.TipoDocumento == TipologiaDocumento.FatturaProforma) ||
         (strutturaDocumento.TipoDocumento == TipologiaDocumento.ReverseProforma))
        sb.Append("E");
      else
      {
        switch (strutturaDocumento.TipoRegistro)
        {
          case TipoRegistro.Nessuno:
            sb.Append("P");
            break;
          case TipoRegistro.ACQUISTISIMPLEAVVISO:
            sb.Append("A");
            break;
          case TipoRegistro.ACQUISTICORRISPETTIVI:
            sb.Append("C");
            break;
          case TipoRegistro.VENDITESIMPLEAVVISO:
            sb.Append("V");
            break;
        }
      }
      sb.Append(strutturaDocumento.CodiceNumerazione);
      sb.Append("/");

      // Proforma types and every registry except sales and receipts get prefix, the progressive
      // padded to seven digits and suffix, e.g. registry Nessuno, code 01 and number 15 give
      // P01/0000015 after the year; sales and receipts use the full document number.
      if ((strutturaDocumento.TipoDocumento == TipologiaDocumento.FatturaProforma) ||
        (strutturaDocumento.TipoDocumento == TipologiaDocumento.ReverseProforma) ||
        ((strutturaDocumento.TipoRegistro != TipoRegistro.VENDITESIMPLEAVVISO) &&
        (strutturaDocumento.TipoRegistro != TipoRegistro.ACQUISTICORRISPETTIVI)))
      {
        sb.Append(numerazione.Prefisso);
        sb.Append(Convert.ToString(numerazione.UltimoNumero).PadLeft(7, '0'));
        sb.Append(numerazione.Suffisso);
      }
      else
        sb.Append(numerazione.NumeroCompleto); 
      // The reference is cut to its first 50 characters.
      if (sb.Length > 50)
        return sb.ToString(0, 50);
      return sb.ToString();
    }
  }
}
