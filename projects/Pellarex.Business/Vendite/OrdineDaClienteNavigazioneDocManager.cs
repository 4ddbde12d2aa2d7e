/*
 * Sets up navigation for customer orders by appending two unchecked, license-gated filters, one
 * for production orders and one for receipts, after the sales filters.
 */
namespace Pellarex.Vendite
{
  using Pellarex.EstroAF;

  public class OrdineDaClienteNavigazioneDocManager : DocumentoVenditaNavigazioneDocManager
  {
    public OrdineDaClienteNavigazioneDocEntity Entity
    {
      get
      {
        return (OrdineDaClienteNavigazioneDocEntity)this.mEntity;
      }
    }

    public override void OnInit()
    {
      base.OnInit();
    }

    protected override void OnDataLoaded()
    {
      base.OnDataLoaded();
      // Production orders come before "Scontrini", so any index-based access would see them in
      // that order.
      this.Entity.Filtri.Add(new Pellarex.EstroAF.DocumentNavigatonFilterEntity()
      {
        Text = "Ordini Produzione",
        IsChecked = false,
        IsEnabled = Pellarex.EstroAF.LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.Produzione)
      });
      // Enabled only when the ScontrinoFiscale module is licensed, the same check the other sales
      // views use.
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
