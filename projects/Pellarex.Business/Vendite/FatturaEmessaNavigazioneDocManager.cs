/*
 * Adds sales-invoice navigation filters: it pre-checks the filter at index 1 and appends a
 * license-gated "Scontrini" entry after all base filters.
 */
namespace Pellarex.Vendite
{
  using Pellarex.EstroAF;

  public class FatturaEmessaNavigazioneDocManager : DocumentoVenditaNavigazioneDocManager
  {
    public FatturaEmessaNavigazioneDocEntity Entity
    {
      get
      {
        return (FatturaEmessaNavigazioneDocEntity)this.mEntity;
      }
    }

    public override void OnInit()
    {
      base.OnInit();
    }

    protected override void OnDataLoaded()
    {
      base.OnDataLoaded();
      // Index 1 is positional in the list built by the base chain. Inserting a filter earlier
      // would move the pre-checked selection.
      this.Entity.Filtri[1].IsChecked = true;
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
