/*
 * Sets up navigation for the Intervento view with the sales filter list, pre-checking the entry at
 * index 4.
 */
namespace Pellarex.Vendite
{
  using Pellarex.EstroAF;

  public class InterventoNavigazioneDocManager : DocumentoVenditaNavigazioneDocManager
  {
    public InterventoNavigazioneDocEntity Entity
    {
      get
      {
        return (InterventoNavigazioneDocEntity)this.mEntity;
      }
    }

    public override void OnInit()
    {
      base.OnInit();
    }

    protected override void OnDataLoaded()
    {
      base.OnDataLoaded();
      // Index 4 counts from the start of Filtri as filled by both base classes, so changing their
      // order changes this choice.
      this.Entity.Filtri[4].IsChecked = true;
    }

    protected override void OnDataSlaveChanged(Pellarex.EstroAF.DataSlaveChangedEventArgs e)
    {
      base.OnDataSlaveChanged(e);
    }
  }
}
