/*
 * Manages the inventory numbering card, whose fiscal-year lookup uses the Esercizi view. After
 * Insert it presets the fiscal year from the application date. After Insert, Duplicate or Modify
 * it decides whether that year can still be changed.
 */
namespace Pellarex.Magazzino
{
  using Pellarex.EstroAF;

  public class NumerazioniInventariManager : UIManagerBase
  {
    protected CardCommand mServerCommand;

    public NumerazioniInventariManager()
      : base()
    {
    }

    public NumerazioniInventariEntity Entity 
    {
      get { return this.mEntity as NumerazioniInventariEntity; }
    }

    public CodeControlDescriptor CodEsercizio { get; protected set; }

    public override void OnInit()
    {
      this.mServerCommand = this.CreateCommand<CardCommand>();

      this.CodEsercizio.ViewName = "Esercizi";
    }

    /// <summary>
    /// Actions not listed here leave the fiscal-year control as it was.
    /// </summary>
    protected override void OnAfterAction(string action)
    {
      switch (action)
      {
        case "Insert":

          // The year of the user's application date, cast to short, becomes the default fiscal
          // year of a new record.
          this.Entity.Esercizio = (short)UserContext.Current.DataApplicazione.Year;

          this.AbilitaControlli(action);

          break;

        case "Duplicate":
        case "Modify":

          this.AbilitaControlli(action);

          break;
      }
    }

    /// <summary>
    /// The fiscal year can be edited only while inserting or duplicating. Once the record is being
    /// modified, it is locked.
    /// </summary>
    private void AbilitaControlli(string action)
    {
      if (action == "Insert" || action == "Duplicate")
      {
        this.CodEsercizio.IsReadOnly = false;
      }
      else
      {
        this.CodEsercizio.IsReadOnly = true;
      }
    }
  }
}
