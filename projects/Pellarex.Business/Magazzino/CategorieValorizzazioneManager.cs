/*
 * Sets up the valuation category card with a card command. After each load it hides one value from
 * the valuation-type combo.
 */
namespace Pellarex.Magazzino
{
  using Pellarex.EstroAF;

  public class CategorieValorizzazioneManager : UIManagerBase
  {
    protected CardCommand mCommand;

    public ComboControlDescriptor TipoValorizzazione { get; protected set; }

    public CategorieValorizzazioneManager()
      : base()
    {
    }

    public override void OnInit()
    {
      this.mCommand = this.CreateCommand<CardCommand>();
    }

    protected override void OnDataLoaded()
    {
      base.OnDataLoaded();

      // This runs after the base load on every load, so value 5 is never offered as a choice in
      // the combo.
      this.TipoValorizzazione.HiddenValues.Add(5);
    }

    public CategorieValorizzazioneEntity Entity
    {
      get { return this.mEntity as CategorieValorizzazioneEntity; }
    }
  }
}
