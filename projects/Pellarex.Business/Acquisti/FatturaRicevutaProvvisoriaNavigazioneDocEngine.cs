using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Acquisti;

///<summary>
///	Engine di FatturaRicevutaProvvisoriaNavigazioneDocEngine de progetti:
///NavigazioneDocumenti
///</summary>
public class FatturaRicevutaProvvisoriaNavigazioneDocEngine : DocumentoAcquistoNavigazioneDocEngine
{

    #region Constructors
    /// <summary>
    /// Adds nothing to the base navigation. Entity narrows mEntity to this engine's entity type
    /// through "as", giving null for any other type.
    /// </summary>
    protected FatturaRicevutaProvvisoriaNavigazioneDocEngine(string itemName)
        : base(itemName)
    {
    }
    #endregion

    //Inizio Area di Personalizzazione - Provider=EDIProviderDataAccess
    #region Data Providing

    #endregion

    #region Properties
    protected FatturaRicevutaProvvisoriaNavigazioneDocEntity Entity
    {
        get { return this.mEntity as FatturaRicevutaProvvisoriaNavigazioneDocEntity; }
    }
    #endregion

    #region Methods

    #endregion

    //Inizio Area di Personalizzazione - Provider=EDIProviderDataAccess
}
