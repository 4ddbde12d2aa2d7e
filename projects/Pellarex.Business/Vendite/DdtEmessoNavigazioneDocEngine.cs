/*
 * Adds only a typed Entity accessor to the behaviour inherited from
 * DocumentoVenditaNavigazioneDocEngine, and its cast throws when mEntity is of another type.
 */
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Vendite
{
  public class DdtEmessoNavigazioneDocEngine : DocumentoVenditaNavigazioneDocEngine
  {
    #region Constructor

    protected DdtEmessoNavigazioneDocEngine(string itemName) : base(itemName)
    {
    }

    #endregion

    #region Protected Property

    protected DdtEmessoNavigazioneDocEntity Entity
    {
      get { return (DdtEmessoNavigazioneDocEntity) mEntity; }
    }

    #endregion
  }
}
