/*
 * Sets up navigation for sales offers by adding a license-gated "Scontrini" filter after the sales
 * filters, leaving every filter unchecked.
 */
namespace Pellarex.Vendite
{
  using Pellarex.EstroAF;

  public class OffertaDiVenditaNavigazioneDocManager : DocumentoVenditaNavigazioneDocManager
  {
    public OffertaDiVenditaNavigazioneDocEntity Entity
    {
      get
      {
        return (OffertaDiVenditaNavigazioneDocEntity)this.mEntity;
      }
    }

    public override void OnInit()
    {
      base.OnInit();
    }

    protected override void OnDataLoaded()
    {
      base.OnDataLoaded();
      // Appended after all base filters, unchecked, and enabled only if the ScontrinoFiscale
      // module is licensed.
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
