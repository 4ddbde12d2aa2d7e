/*
 * Sets up navigation for fiscal receipts with the sales filter list, pre-checking the filter at
 * index 1.
 */
namespace Pellarex.Vendite
{
  using Pellarex.EstroAF;

  public class RicevutaFiscaleNavigazioneDocManager : DocumentoVenditaNavigazioneDocManager
  {
    public RicevutaFiscaleNavigazioneDocEntity Entity
    {
      get
      {
        return (RicevutaFiscaleNavigazioneDocEntity)this.mEntity;
      }
    }

    public override void OnInit()
    {
      base.OnInit();
    }

    protected override void OnDataLoaded()
    {
      base.OnDataLoaded();
      // Index 1 refers to the list built by the base classes, so reordering their additions
      // changes this selection.
      this.Entity.Filtri[1].IsChecked = true;
    }

    protected override void OnDataSlaveChanged(Pellarex.EstroAF.DataSlaveChangedEventArgs e)
    {
      base.OnDataSlaveChanged(e);
    }
  }
}
