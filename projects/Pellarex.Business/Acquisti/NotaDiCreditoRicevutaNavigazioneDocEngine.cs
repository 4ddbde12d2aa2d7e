using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Acquisti;

///<summary>
///	Engine di NotaDiCreditoRicevutaNavigazioneDocEngine de progetti:
///NavigazioneDocumenti
///</summary>
public class NotaDiCreditoRicevutaNavigazioneDocEngine : DocumentoAcquistoNavigazioneDocEngine
{

    #region Constructors
    /// <summary>
    /// Adds nothing to the base navigation. Entity narrows mEntity to this engine's entity type
    /// through "as", giving null for any other type.
    /// </summary>
    protected NotaDiCreditoRicevutaNavigazioneDocEngine(string itemName)
        : base(itemName)
    {
    }
    #endregion

    //Inizio Area di Personalizzazione - Provider=EDIProviderDataAccess
    #region Data Providing

    #endregion

    #region Properties
    protected NotaDiCreditoRicevutaNavigazioneDocEntity Entity
    {
        get { return this.mEntity as NotaDiCreditoRicevutaNavigazioneDocEntity; }
    }
    #endregion

    #region Methods

    #endregion

    //Inizio Area di Personalizzazione - Provider=EDIProviderDataAccess
}
