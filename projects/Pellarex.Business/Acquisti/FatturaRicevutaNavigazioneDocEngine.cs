using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Acquisti;

///<summary>
///	Engine di FatturaRicevutaNavigazioneDocEngine de progetti:
///NavigazioneDocumenti
///</summary>
public class FatturaRicevutaNavigazioneDocEngine : DocumentoAcquistoNavigazioneDocEngine
{

    #region Constructors
    /// <summary>
    /// Adds nothing to the base navigation. Entity narrows mEntity to this engine's entity type and
    /// is null for any other type.
    /// </summary>
    protected FatturaRicevutaNavigazioneDocEngine(string itemName)
        : base(itemName)
    {
    }
    #endregion

    //Inizio Area di Personalizzazione - Provider=EDIProviderDataAccess
    #region Data Providing

    #endregion

    #region Properties
    protected FatturaRicevutaNavigazioneDocEntity Entity
    {
        get { return this.mEntity as FatturaRicevutaNavigazioneDocEntity; }
    }
    #endregion

    #region Methods

    #endregion

    //Inizio Area di Personalizzazione - Provider=EDIProviderDataAccess
}
