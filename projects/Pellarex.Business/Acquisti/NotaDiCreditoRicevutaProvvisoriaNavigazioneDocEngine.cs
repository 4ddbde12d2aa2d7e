using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Acquisti;

///<summary>
///	Engine di NotaDiCreditoRicevutaProvvisoriaNavigazioneDocEngine de progetti:
///NavigazioneDocumenti
///</summary>
public class NotaDiCreditoRicevutaProvvisoriaNavigazioneDocEngine : DocumentoAcquistoNavigazioneDocEngine
{

    #region Constructors
    /// <summary>
    /// Adds nothing to the base navigation. The Entity below narrows mEntity to this engine's
    /// entity type and is null for any other type.
    /// </summary>
    protected NotaDiCreditoRicevutaProvvisoriaNavigazioneDocEngine(string itemName)
        : base(itemName)
    {
    }
    #endregion

    //Inizio Area di Personalizzazione - Provider=EDIProviderDataAccess
    #region Data Providing

    #endregion

    #region Properties
    protected NotaDiCreditoRicevutaProvvisoriaNavigazioneDocEntity Entity
    {
        get { return this.mEntity as NotaDiCreditoRicevutaProvvisoriaNavigazioneDocEntity; }
    }
    #endregion

    #region Methods

    #endregion

    //Inizio Area di Personalizzazione - Provider=EDIProviderDataAccess
}
