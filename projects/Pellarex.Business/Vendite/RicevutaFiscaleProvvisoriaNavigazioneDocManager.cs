/*
 * Sets up navigation for provisional fiscal receipts, identical to the definitive receipts in
 * pre-checking index 1.
 */
namespace Pellarex.Vendite
{
  using Pellarex.EstroAF;

  public class RicevutaFiscaleProvvisoriaNavigazioneDocManager : DocumentoVenditaNavigazioneDocManager
  {
    public RicevutaFiscaleProvvisoriaNavigazioneDocEntity Entity
    {
      get
      {
        return (RicevutaFiscaleProvvisoriaNavigazioneDocEntity)this.mEntity;
      }
    }

    public override void OnInit()
    {
      base.OnInit();
    }

    protected override void OnDataLoaded()
    {
      base.OnDataLoaded();
      // Base.OnDataLoaded must fill Filtri first. The checked entry is chosen by position, not by
      // text.
      this.Entity.Filtri[1].IsChecked = true;
    }

    protected override void OnDataSlaveChanged(Pellarex.EstroAF.DataSlaveChangedEventArgs e)
    {
      base.OnDataSlaveChanged(e);
    }
  }
}
