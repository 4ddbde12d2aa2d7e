/*
 * Keeps the CONAI detail dialog's quantity and amounts consistent while the user edits them.
 * OnDataLoaded locks QuantitaConai and unlocks the percentage and amount fields only where the
 * entity allows it. OnDataChanged recalculates the quantity from net weight and the exemption
 * percentage, then the amount in base currency and its converted value. "Ok" hands the edited
 * entity back as the result.
 */
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Vendite
{
  public class DettaglioConaiManager : UIManagerBase
  {
    protected ModalCommand mServerCommand;

    public DettaglioConaiEntity Entity
    {
      get
      {
        return (DettaglioConaiEntity) mEntity;
      }
    }

    public DettaglioConaiManager()
    {
    }

    public ControlDescriptor QuantitaConai { get; protected set; }
    public ControlDescriptor ImportoContributoConaiTONEURO { get; protected set; }
    public ControlDescriptor PercentualeEsenzioneConai { get; protected set; }
    public ControlDescriptor ImportoConai { get; protected set; }

    public override void OnInit()
    {
      mServerCommand = CreateCommand<ModalCommand>();
    }

    protected override void OnDataLoaded()
    {
      base.OnDataLoaded();

      // QuantitaConai is always derived in OnDataChanged and never typed by the user.
      QuantitaConai.IsReadOnly = true;
      PercentualeEsenzioneConai.IsReadOnly = !Entity.PercentualeEsenzioneConaiModificabile;
      ImportoConai.IsReadOnly = !Entity.ImportoConaiModificabile;
      // The per-tonne rate follows the same flag as the amount, since changing it rewrites
      // ImportoConai.
      ImportoContributoConaiTONEURO.IsReadOnly = !Entity.ImportoConaiModificabile;
    }

      protected override void OnDataChanged(DataChangedEventArgs e)
      {
          base.OnDataChanged(e);

          switch (e.Property)
          {
              case "ImportoConai":
              case "ImportoConaiVB":
              case "PercentualeEsenzioneConai":
              case "ImportoContributoConaiTONEURO":
                  // Example: PesoNetto 500, RapportoPesoKG 1, exemption 20, rate 100 gives
                  // 500/1/100*80 = 400 before ArrotondaPeso. A zero rate or a percentage over 100
                  // skips the exemption and uses 500 as is.
                  if (Entity.ImportoContributoConaiTONEURO > 0M && Entity.PercentualeEsenzioneConai <= 100M)
                      Entity.QuantitaConai = ProdottiBase.ArrotondaPeso((Entity.PesoNetto / Entity.RapportoPesoKG) / 100M * (100M - Entity.PercentualeEsenzioneConai));
                  else
                      Entity.QuantitaConai = ProdottiBase.ArrotondaPeso(Entity.PesoNetto / Entity.RapportoPesoKG);
                  
                  // The rate applies per 1000 units of quantity, so 400/1000*100 = 40, rounded in
                  // the base currency.
                  Entity.ImportoConaiVB = Entity.CambioDocumentoEDI.ValutaBase.Arrotonda((Entity.QuantitaConai / 1000M) * Entity.ImportoContributoConaiTONEURO);
                  Entity.ImportoConai = Entity.CambioDocumentoEDI.Controvalore(Entity.ImportoConaiVB);
                  break;
          }
      }
    protected override void OnAction( string action )
    {
      switch ( action )
      {
        case "Ok":
          // The entity itself is returned. Cancel leaves Result unchanged.
          Entity.Result = Entity;
          break;
        case "Cancel":
          break;
      }
    }
  }
}
