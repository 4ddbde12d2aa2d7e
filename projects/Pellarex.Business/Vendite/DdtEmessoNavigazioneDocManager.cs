/*
 * Sets up document-navigation filters for the DDT view on top of those added by the sales base
 * class, pre-checking the first filter and adding a license-gated "Scontrini" entry.
 */
namespace Pellarex.Vendite
{
  using Pellarex.EstroAF;

  public class DdtEmessoNavigazioneDocManager : DocumentoVenditaNavigazioneDocManager
  {
    public DdtEmessoNavigazioneDocEntity Entity
    {
      get
      {
        return (DdtEmessoNavigazioneDocEntity)this.mEntity;
      }
    }

    public override void OnInit()
    {
      base.OnInit();
    }

    protected override void OnDataLoaded()
    {
      base.OnDataLoaded();
      // Runs after base.OnDataLoaded so Filtri is already filled. Index 0 is whatever the base
      // chain added first, so reordering there changes which filter starts checked.
      this.Entity.Filtri[0].IsChecked = true;
      // Appended last, after the base filters, so it does not shift the indexes that other
      // managers rely on.
      this.Entity.Filtri.Add(new Pellarex.EstroAF.DocumentNavigatonFilterEntity()
      {
        Text = "Scontrini",
        IsChecked = false,
        IsEnabled = Pellarex.EstroAF.LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.ScontrinoFiscale)
      });
    }

    protected override void OnDataSlaveChanged(Pellarex.EstroAF.DataSlaveChangedEventArgs e)
    {
      base.OnDataSlaveChanged(e);
    }
  }
}
