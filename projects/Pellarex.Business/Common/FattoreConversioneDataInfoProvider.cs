using Pellarex.Magazzino;
using System;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;



namespace Pellarex.Common
{
  #region FattoreConversioneDataInfoProvider

  /// <summary>
  /// Rappresenta l'oggetto <see cref="FattoreConversioneDataInfo"/>
  /// </summary>
  public class FattoreConversioneDataInfoProvider : EntityDataInfoProviderBase
  {

    /// <summary>
    /// There is one result instance per provider. Each CreateEDI call overwrites FattoreConversione
    /// and returns the same object, so an earlier result changes with a later call.
    /// </summary>
    private FattoreConversioneResult mFattoreConversioneResult = new FattoreConversioneResult();

    private string mArticolo;
    private string mUnitaMisura;

    #region Overrides

    /// <summary>
    /// Funzione virtuale che restituisce il tipo di EDIName che stiamo creando
    /// </summary>
    protected override System.Type GetEDIType(string EDIName)
    {
      return typeof(FattoreConversioneResult);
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
      // Both parameters are required and must hold strings; the cast fails on any other type.
      mArticolo = (string)Parameters["articolo"].Value;
      mUnitaMisura = (string)Parameters["unitaMisura"].Value;

      //estraggo il fattore di conversione
      ArticoloMagazzinoDataLayer dataLayer = CreateDataLayer<ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer");
      mFattoreConversioneResult.FattoreConversione = dataLayer.FattConvUnMis(mArticolo, mUnitaMisura);
      return mFattoreConversioneResult;
    }
    #endregion
  }
  #endregion
}
