using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Common
{
  /// <summary>
  /// Classe statica che permette l'accesso alle informazioni
  /// dell'utente corrente.
  /// </summary>
  public static class CurrentUserContext
  {

    #region Methods

    #region Modulo
    /// <summary>
    /// Modulo corrente in utilizzo da parte dell'utente.
    /// </summary>
    /// <param name="instance">Istanza passata dal chiamante.</param>
    /// <returns>Modulo corrente.</returns>
    public static string ModuleInfo(this UserContext instance)
    {
      // Every method here ignores instance and reads UserContext.Current. The parameter only lets
      // the call be written as an extension on a UserContext value.
      return LeggiValore<string>("ModuleInfo");
    }
    #endregion

    #region Divisa
    /// <summary>
    /// Restituisce il codice della divisa corrente.
    /// </summary>
    /// <param name="instance">Istanza passata dal chiamante.</param>
    /// <returns>Codice della divisa corrente.</returns>
    public static string DivisaBase(this UserContext instance)
    {
      // The key read is "CodDivisaBase", not the method name, unlike most readers in this class.
      return LeggiValore<string>("CodDivisaBase");
    }
    #endregion

    #region MaskSelector
    /// <summary>
    /// Leggo il parametro MaskConto.
    /// </summary>
    /// <param name="instance">Istanza passata dal chiamante.</param>
    /// <returns>Mask Conto.</returns>
    public static string MaskConto(this UserContext instance)
    {
      return LeggiValore<string>("MaskConto");
    }
    #endregion

    #region FormatInfo
    /// <summary>
    /// Restituisce il Format Info "Valuta".
    /// </summary>
    /// <param name="instance">Istanza passata dal chiamante.</param>
    /// <returns>Format Info richiesto.</returns>
    public static FormatInfo Valuta(this UserContext instance)
    {
      // Each format reader passes a key equal to its own method name. The key is plain text, so a
      // misspelling compiles and fails only when it is read.
      return LeggiFormatInfo("Valuta");
    }

    /// <summary>
    /// Restituisce il Format Info "ValutaBase".
    /// </summary>
    /// <param name="instance">Istanza passata dal chiamante.</param>
    /// <returns>Format Info richiesto.</returns>
    public static FormatInfo ValutaBase(this UserContext instance)
    {
      // "ValutaBase" is a separate entry from "Valuta"; neither is derived from the other here.
      return LeggiFormatInfo("ValutaBase");
    }

    /// <summary>
    /// Restituisce il Format Info "ValoreUnitario".
    /// </summary>
    /// <param name="instance">Istanza passata dal chiamante.</param>
    /// <returns>Format Info richiesto.</returns>
    public static FormatInfo ValoreUnitario(this UserContext instance)
    {
      return LeggiFormatInfo("ValoreUnitario");
    }

    /// <summary>
    /// Restituisce il Format Info "ValoreMagazzino".
    /// </summary>
    /// <param name="instance">Istanza passata dal chiamante.</param>
    /// <returns>Format Info richiesto.</returns>
    public static FormatInfo ValoreMagazzino(this UserContext instance)
    {
      return LeggiFormatInfo("ValoreMagazzino");
    }

    /// <summary>
    /// Restituisce il Format Info "ValoreUnitarioProduzione".
    /// </summary>
    /// <param name="instance">Istanza passata dal chiamante.</param>
    /// <returns>Format Info richiesto.</returns>
    public static FormatInfo ValoreUnitarioProduzione(this UserContext instance)
    {
      return LeggiFormatInfo("ValoreUnitarioProduzione");
    }

    /// <summary>
    /// Restituisce il Format Info "ValoreProduzione".
    /// </summary>
    /// <param name="instance">Istanza passata dal chiamante.</param>
    /// <returns>Format Info richiesto.</returns>
    public static FormatInfo ValoreProduzione(this UserContext instance)
    {
      return LeggiFormatInfo("ValoreProduzione");
    }

    /// <summary>
    /// Restituisce il Format Info "PercentualeSconto".
    /// </summary>
    /// <param name="instance">Istanza passata dal chiamante.</param>
    /// <returns>Format Info richiesto.</returns>
    public static FormatInfo PercentualeSconto(this UserContext instance)
    {
      return LeggiFormatInfo("PercentualeSconto");
    }

    /// <summary>
    /// Restituisce il Format Info "PercentualeProduzione".
    /// </summary>
    /// <param name="instance">Istanza passata dal chiamante.</param>
    /// <returns>Format Info richiesto.</returns>
    public static FormatInfo PercentualeProduzione(this UserContext instance)
    {
      return LeggiFormatInfo("PercentualeProduzione");
    }

    /// <summary>
    /// Restituisce il Format Info "Quantita".
    /// </summary>
    /// <param name="instance">Istanza passata dal chiamante.</param>
    /// <returns>Format Info richiesto.</returns>
    public static FormatInfo Quantita(this UserContext instance)
    {
      return LeggiFormatInfo("Quantita");
    }

    /// <summary>
    /// Restituisce il Format Info "QuantitaMagazzino".
    /// </summary>
    /// <param name="instance">Istanza passata dal chiamante.</param>
    /// <returns>Format Info richiesto.</returns>
    public static FormatInfo QuantitaMagazzino(this UserContext instance)
    {
      return LeggiFormatInfo("QuantitaMagazzino");
    }

    /// <summary>
    /// Restituisce il Format Info "FattoreConversione".
    /// </summary>
    /// <param name="instance">Istanza passata dal chiamante.</param>
    /// <returns>Format Info richiesto.</returns>
    public static FormatInfo FattoreConversione(this UserContext instance)
    {
      return LeggiFormatInfo("FattoreConversione");
    }

    /// <summary>
    /// Restituisce il Format Info "QuantitaUnitaMisura".
    /// </summary>
    /// <param name="instance">Istanza passata dal chiamante.</param>
    /// <returns>Format Info richiesto.</returns>
    public static FormatInfo QuantitaUnitaMisura(this UserContext instance)
    {
      return LeggiFormatInfo("QuantitaUnitaMisura");
    }

    /// <summary>
    /// Restituisce il Format Info "Peso".
    /// </summary>
    /// <param name="instance">Istanza passata dal chiamante.</param>
    /// <returns>Format Info richiesto.</returns>
    public static FormatInfo Peso(this UserContext instance)
    {
      return LeggiFormatInfo("Peso");
    }


    /// <summary>
    /// Restituisce il Format Info "QuantitaProduzione".
    /// </summary>
    /// <param name="instance">Istanza passata dal chiamante.</param>
    /// <returns>Format Info richiesto.</returns>
    public static FormatInfo QuantitaProduzione(this UserContext instance)
    {
      return LeggiFormatInfo("QuantitaProduzione");
    }
    /// <summary>
    /// Restituisce il Format Info "Fixing".
    /// </summary>
    /// <param name="instance">Istanza passata dal chiamante.</param>
    /// <returns>Format Info richiesto.</returns>
    public static FormatInfo Fixing(this UserContext instance)
    {
      return LeggiFormatInfo("Fixing");
    }

    /// <summary>
    /// Restituisce il Format Info "Data".
    /// </summary>
    /// <param name="instance">Istanza passata dal chiamante.</param>
    /// <returns>Format Info richiesto.</returns>
    public static FormatInfo Data(this UserContext instance)
    {
      return LeggiFormatInfo("Data");
    }

    /// <summary>
    /// Restituisce il Format Info "Numerico".
    /// </summary>
    /// <param name="instance">Istanza passata dal chiamante.</param>
    /// <returns>Format Info richiesto.</returns>
    public static FormatInfo Numerico(this UserContext instance)
    {
      return LeggiFormatInfo("Numerico");
    }
    #endregion

    #region Codici - Conto di Piano dei Conti
    /// <summary>
    /// Tipo ricerca ovvero se ricercare per codice o descrizione dei codici 
    /// con dimensione aggiuntiva o uso aggiuntivo.
    /// </summary>
    /// <param name="instance">Istanza passata dal chiamante.</param>
    /// <returns>Tipo Ricerca.</returns>
    public static TipoRicerca TipoRicerca(this UserContext instance)
    {
      return LeggiValore<TipoRicerca>("TipoRicerca");
    }

    /// <summary>
    /// Tipo decodifica, codice concatenato alla descrizione o viceversa, ecc.
    /// </summary>
    /// <param name="instance">Istanza passata dal chiamante.</param>
    /// <returns>Tipo decodifica.</returns>
    public static TipoDecodifica TipoDecodifica(this UserContext instance)
    {
      return LeggiValore<TipoDecodifica>("TipoDecodifica");
    }

    /// <summary>
    /// Tipo ricerca ovvero se ricercare per codice o descrizione dei codici 
    /// con dimensione aggiuntiva o uso aggiuntivo.
    /// </summary>
    /// <param name="instance">Istanza passata dal chiamante.</param>
    /// <returns>Tipo Ricerca.</returns>
    public static TipoRicerca TipoRicercaPianoDeiConti(this UserContext instance)
    {
      // This is read from its own key, with no fallback to the general "TipoRicerca" value.
      return LeggiValore<TipoRicerca>("TipoRicercaPianoDeiConti");
    }

    /// <summary>
    /// Tipo decodifica, codice concatenato alla descrizione o viceversa, ecc.
    /// </summary>
    /// <param name="instance">Istanza passata dal chiamante.</param>
    /// <returns>Tipo decodifica.</returns>
    public static TipoDecodifica TipoDecodificaPianoDeiConti(this UserContext instance)
    {
      // This is read from its own key, with no fallback to the general "TipoDecodifica" value.
      return LeggiValore<TipoDecodifica>("TipoDecodificaPianoDeiConti");
    }
    #endregion

    #region Maschera codici analitica
    /// <summary>
    /// Mascheramento codici analitica.
    /// </summary>
    /// <param name="instance">Istanza passata dal chiamante.</param>
    /// <returns>Mask Codici Analitica.</returns>
    public static string MaskContoAnalitica(this UserContext instance)
    {
      return LeggiValore<string>("MaskContoAnalitica");
    }
    #endregion

    #region MaskContoConsolidato
    /// <summary>
    /// Leggo il parametro MaskContoConsolidato.
    /// </summary>
    /// <param name="instance">Istanza passata dal chiamante.</param>
    /// <returns>Mask Conto.</returns>
    public static string MaskContoConsolidato(this UserContext instance)
    {
      return LeggiValore<string>("MaskContoConsolidato");
    }
    #endregion

    /// <summary>
    /// valore is the key name, not a value. The result follows whatever context UserContext.Current
    /// returns at call time.
    /// </summary>
    private static T LeggiValore<T>(string valore)
    {
      // This is a direct cast of the stored entry. An entry of another type throws
      // InvalidCastException. A null entry comes back as null for string, but throws when T is an
      // enum such as TipoRicerca or TipoDecodifica.
      return (T)UserContext.Current.GetData(valore);
    }

    /// <summary>
    /// valore is the name of the entry in FormatInfoList, for example "Valuta".
    /// </summary>
    private static FormatInfo LeggiFormatInfo(string valore)
    {
      // There is no default for a name absent from FormatInfoList; whatever the indexer does for a
      // missing key reaches the caller. The FormatInfo returned is the one held in the list, not
      // one built here.
      return UserContext.Current.FormatInfoList[valore];
    }

    #endregion

  }
}
