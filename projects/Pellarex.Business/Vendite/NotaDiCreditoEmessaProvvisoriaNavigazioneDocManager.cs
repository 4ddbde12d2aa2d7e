/*
 * Sets up navigation for provisional credit notes with the sales filters, pre-checking index 1
 * like the definitive credit notes.
 */
namespace Pellarex.Vendite
{
  using Pellarex.EstroAF;

  public class NotaDiCreditoEmessaProvvisoriaNavigazioneDocManager : DocumentoVenditaNavigazioneDocManager
  {
    public NotaDiCreditoEmessaProvvisoriaNavigazioneDocEntity Entity
    {
      get
      {
        return (NotaDiCreditoEmessaProvvisoriaNavigazioneDocEntity)this.mEntity;
      }
    }

    public override void OnInit()
    {
      base.OnInit();
    }

    protected override void OnDataLoaded()
    {
      base.OnDataLoaded();
      // Runs after base.OnDataLoaded, which must already have built Filtri. Index 1 is purely
      // positional.
      this.Entity.Filtri[1].IsChecked = true;
    }

    protected override void OnDataSlaveChanged(Pellarex.EstroAF.DataSlaveChangedEventArgs e)
    {
      base.OnDataSlaveChanged(e);
    }
  }
}
