/*
 * Sets up navigation for provisional sales invoices, reusing the sales filters unchanged except
 * that the filter at index 1 starts checked.
 */
namespace Pellarex.Vendite
{
  using Pellarex.EstroAF;

  public class FatturaEmessaProvvisoriaNavigazioneDocManager : DocumentoVenditaNavigazioneDocManager
  {
    public FatturaEmessaProvvisoriaNavigazioneDocEntity Entity
    {
      get
      {
        return (FatturaEmessaProvvisoriaNavigazioneDocEntity)this.mEntity;
      }
    }

    public override void OnInit()
    {
      base.OnInit();
    }

    protected override void OnDataLoaded()
    {
      base.OnDataLoaded();
      // Must follow base.OnDataLoaded, which fills Filtri. An earlier index access would fail on a
      // shorter list.
      this.Entity.Filtri[1].IsChecked = true;
    }

    protected override void OnDataSlaveChanged(Pellarex.EstroAF.DataSlaveChangedEventArgs e)
    {
      base.OnDataSlaveChanged(e);
    }
  }
}
