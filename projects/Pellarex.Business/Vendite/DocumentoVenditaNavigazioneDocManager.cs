/*
 * Extends the operational document-navigation filters with six sales-related entries. Each is
 * unchecked and is enabled only when its management module is licensed. Derived managers call this
 * first and then address Filtri by position, so the order of these additions fixes which index
 * each derived class pre-checks.
 */
namespace Pellarex.Vendite
{
  using Pellarex.EstroAF;

  public class DocumentoVenditaNavigazioneDocManager : Pellarex.Operativi.DocumentoOperativoNavigazioneDocManager
  {
    public DocumentoVenditaNavigazioneDocEntity Entity
    {
      get
      {
        return (DocumentoVenditaNavigazioneDocEntity)this.mEntity;
      }
    }

    public override void OnInit()
    {
      base.OnInit();
    }

    protected override void OnDataLoaded()
    {
      base.OnDataLoaded();
      // Added after base.OnDataLoaded, so these follow every filter the operational base created.
      this.Entity.Filtri.Add(new Pellarex.EstroAF.DocumentNavigatonFilterEntity()
      {
        Text = "Contratti",
        IsChecked = false,
        IsEnabled = Pellarex.EstroAF.LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.Contratti)
      });
      this.Entity.Filtri.Add(new Pellarex.EstroAF.DocumentNavigatonFilterEntity()
      {
        Text = "Opportunità",
        IsChecked = false,
        IsEnabled = Pellarex.EstroAF.LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.Opportunita)
      });
      // Gated by the Vendite module rather than a dedicated one.
      this.Entity.Filtri.Add(new Pellarex.EstroAF.DocumentNavigatonFilterEntity()
      {
        Text = "DDT Ric. Cliente Ciclo Incrociato",
        IsChecked = false,
        IsEnabled = Pellarex.EstroAF.LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.Vendite)
      });
      this.Entity.Filtri.Add(new Pellarex.EstroAF.DocumentNavigatonFilterEntity()
      {
        Text = "Preventivi per Commessa",
        IsChecked = false,
        IsEnabled = Pellarex.EstroAF.LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.CostiPrevisionali)
      });
      // This entry and the next share the Acquisti license check, so they are enabled or disabled
      // together.
      this.Entity.Filtri.Add(new Pellarex.EstroAF.DocumentNavigatonFilterEntity()
      {
        Text = "Ordini Fornitore",
        IsChecked = false,
        IsEnabled = Pellarex.EstroAF.LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.Acquisti)
      });
      this.Entity.Filtri.Add(new Pellarex.EstroAF.DocumentNavigatonFilterEntity()
      {
        Text = "Richiesta di Offerta a Fornitore",
        IsChecked = false,
        IsEnabled = Pellarex.EstroAF.LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.Acquisti)
      });
    }

    protected override void OnDataSlaveChanged(Pellarex.EstroAF.DataSlaveChangedEventArgs e)
    {
      base.OnDataSlaveChanged(e);
    }
  }
}
