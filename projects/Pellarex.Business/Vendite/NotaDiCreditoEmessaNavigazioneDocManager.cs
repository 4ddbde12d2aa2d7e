/*
 * Sets up navigation for issued credit notes with the sales filter list, pre-checking the filter
 * at index 1.
 */
namespace Pellarex.Vendite
{
  using Pellarex.EstroAF;

  public class NotaDiCreditoEmessaNavigazioneDocManager : DocumentoVenditaNavigazioneDocManager
  {
    public NotaDiCreditoEmessaNavigazioneDocEntity Entity
    {
      get
      {
        return (NotaDiCreditoEmessaNavigazioneDocEntity)this.mEntity;
      }
    }

    public override void OnInit()
    {
      base.OnInit();
    }

    protected override void OnDataLoaded()
    {
      base.OnDataLoaded();
      // Depends on the base chain having added at least two filters first. The chosen entry shifts
      // if the base order changes.
      this.Entity.Filtri[1].IsChecked = true;
    }

    protected override void OnDataSlaveChanged(Pellarex.EstroAF.DataSlaveChangedEventArgs e)
    {
      base.OnDataSlaveChanged(e);
    }
  }
}
