#region Using directives
using System.Linq;

using Pellarex.EstroAF;

using Pellarex.Acquisti;

using Pellarex.Enum;
#endregion

namespace Pellarex.Terzisti
{
  /// <summary>
  /// Gestisce la lista dei documenti per la navigazione
  /// </summary>
  public class OrdineDiLavorazioneNavigazioneDocManager : DocumentoAcquistoNavigazioneDocManager
  {
    /// <summary>
    /// Entity
    /// </summary>
    public new OrdineDiLavorazioneNavigazioneDocEntity Entity
    {
      get
      {
        // A direct cast, so an entity of any other type throws InvalidCastException here instead
        // of returning null.
        return (OrdineDiLavorazioneNavigazioneDocEntity)this.mEntity;
      }
    }

    /// <summary>
    /// Inizializzazione della manager
    /// </summary>
    public override void OnInit()
    {
      base.OnInit();
    }

    /// <summary>
    /// Eseguita alla fine del caricamento dei dati
    /// </summary>
    protected override void OnDataLoaded()
    {
      base.OnDataLoaded();

      //Aggiungo il filtro per gli ordini di lavorazione
      this.Entity.Filtri.Add(new DocumentNavigatonFilterEntity() { Text = "Ordini Produzione", IsChecked = false, IsEnabled = LicenseHelper.IsEnabled(ModuliGestionali.Produzione) });
    // Both production filters depend on the same licence module and always start unchecked;
    // unlicensed, they are shown but disabled.
    this.Entity.Filtri.Add(new DocumentNavigatonFilterEntity() { Text = "Piani MPS", IsChecked = false, IsEnabled = LicenseHelper.IsEnabled(ModuliGestionali.Produzione) });
    // Packing List is added only when licensed, so the lookups below may find no such filter;
    // hence their null checks.
    if (LicenseHelper.IsEnabled(ModuliGestionali.PackingList))
    {
      this.Entity.Filtri.Add(new DocumentNavigatonFilterEntity() { Text = "Packing List", IsChecked = false, IsEnabled = LicenseHelper.IsEnabled(ModuliGestionali.PackingList) });
    }
  }

    /// <summary>
    /// Eseguita quando viene modificata la riga di un datagrid
    /// </summary>
    /// <param name="e"></param>
    protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
    {
      base.OnDataSlaveChanged(e);

      // Filters are matched by their display Text, so renaming any of these strings breaks the
      // pairing below.
      if (e.DataSlave == "Filtri")
      {
        DocumentNavigatonFilterEntity currentItem = e.CurrentItem as DocumentNavigatonFilterEntity;

        if (e.Property == "IsChecked")
        {
          if (currentItem.Text == "Packing List")
          {
            DocumentNavigatonFilterEntity filtroPackingList = this.Entity.Filtri.FirstOrDefault(p => p.Text == "DDT Eme. Forn. Ciclo Incrociato");
            // Pairing rule: Packing List checked implies the cross-cycle DDT filter checked;
            // unchecking Packing List leaves the DDT filter as it is.
            if (filtroPackingList != null && currentItem.IsChecked)
            {
              //Se ho selezionato packing list allora abilito anche DDT Emesso Forn. Ciclo Incrociato
              filtroPackingList.IsChecked = true;
            }
          }
          if (currentItem.Text == "DDT Eme. Forn. Ciclo Incrociato")
          {
            //Se deseleziono DDT Emesso Forn. Ciclo Incrociato allora deseleziono anche packing list
            DocumentNavigatonFilterEntity filtroPackingList = this.Entity.Filtri.FirstOrDefault(p => p.Text == "Packing List");
            // The reverse half of the same rule: clearing the DDT filter also clears Packing List,
            // so Packing List is never left checked on its own.
            if (filtroPackingList != null && !currentItem.IsChecked)
            {
              filtroPackingList.IsChecked = false;
            }
          }
        }
      }
    }
  }
}
