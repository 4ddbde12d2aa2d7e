/*
 * Maintains a serial-number record form, deciding when its code field and its external-serial
 * field can be edited and when placeholder text is written. After a load, read-only states come
 * from the supplier id and the entity's external-serial flag. Changing the article recomputes the
 * automatic-numbering flags from product and numbering-class data, then reapplies the
 * external-serial rule. Changing the supplier or starting a Modify reapplies the same rule, which
 * also blanks the external serial when editing is not allowed.
 */
using Pellarex.EstroAF;

namespace Pellarex.Anagrafiche
{
  public class AnagraficaMatricoleManager : AnagraficaLottiMatricoleManagerBase
  {
    public ControlDescriptor MatricolaEsterna { get; protected set; }

    public AnagraficaMatricoleManager()
    {
    }

    public AnagraficaMatricoleEntity Entity
    {
      get { return (AnagraficaMatricoleEntity)this.mEntity; }
    }

    public override void OnInit()
    {
      base.OnInit();
      this.Articolo.ViewName = "AnagraficaArticoliMatricole";                      
    }

    protected override void OnDataLoaded()
    {
      base.OnDataLoaded();
      
      this.Codice.IsReadOnly = false;
      // Unlike AbilitaMatricolaEsterna, this path only locks the field and leaves any stored
      // external serial as it is.
      if (Entity.IdFornitore == 0)
      {//se l'articolo non ha un fornitore, la matricola esterna non è modificabile
        this.MatricolaEsterna.IsReadOnly = true;
      }
      else
      {
        if (Entity.GestisceMatricolaEsterna)
        {
          this.MatricolaEsterna.IsReadOnly = false;
        }
        else
        {
          this.MatricolaEsterna.IsReadOnly = true;
        }
      }      
    }

    protected override void OnDataChanged(DataChangedEventArgs e)
    {
      base.OnDataChanged(e);

      switch (e.Property)
      {
        case "Articolo":
          this.ImpostaMatricoleAutomatiche();
          break;

        case "IdFornitore":
          this.AbilitaMatricolaEsterna();
          break;
      }
    }

    protected override MessageList OnBeforeAction(string action)
    {
      if (action == "Modify")
      {
        this.AbilitaMatricolaEsterna();
      }

      return base.OnBeforeAction(action);
    }

    protected override void OnAfterAction(string action)
    {
      base.OnAfterAction(action);

      //po il salvataggio di una copia ho solo abilitato matricola è in caso numerazione automatica devo under il codice readonly
      if (action == "Duplicate")
      {
        if (Entity.CaricoAutomatico)
        {
          this.Entity.Matricola = "<Da Assegnare>";
          this.Entity.Descrizione = "<Da Assegnare>";
          this.Codice.IsReadOnly = true;
        }
        else
        {
          this.Codice.IsReadOnly = false;
        }
      }
    }

    private void ImpostaMatricoleAutomatiche()
    {
      // Drop any earlier placeholder first, so an article without automatic loading does not keep
      // the placeholder as its serial.
      if (this.Entity.Matricola == "<Da Assegnare>")
      {
        this.Entity.Matricola = string.Empty;
      }

      var prodottoArticolo = Common.AlbeTorCommon.GetProdottiArticoli(this.mServerCommand.AlbeTor, this.Entity.Articolo);

      this.Entity.ClasseNumerazioneEDI = Common.AlbeTorDettagliMovimentazione.GetClasseNumerazioneMatricole(
        this.mServerCommand.AlbeTor, prodottoArticolo.ClasseNumerazioneMatricole);
      // Both the product flag and the numbering-class flag must be true. For example, a product
      // with automatic serials and a class without automatic loading gives false.
      this.Entity.CaricoAutomatico = prodottoArticolo.MatricoleAutomatiche && this.Entity.ClasseNumerazioneEDI.CaricoAutomatico;
      this.Entity.ScaricoAutomatico = prodottoArticolo.MatricoleAutomatiche && this.Entity.ClasseNumerazioneEDI.ScaricoAutomatico;

      // The placeholder stays until a serial is assigned, and the code stays locked meanwhile.
      if (Entity.CaricoAutomatico)
      {
        this.Entity.Matricola = "<Da Assegnare>";
        this.Codice.IsReadOnly = true;
      }
      else
      {
        this.Codice.IsReadOnly = false;
      }

      this.Entity.GestisceMatricolaEsterna = prodottoArticolo.MatricolaEsterna;
      this.Entity.MatricolaEsternaObbligatoria = prodottoArticolo.MatricolaEsternaObbligatoria;
      this.AbilitaMatricolaEsterna();
    }

    private void AbilitaMatricolaEsterna()
    {
      // The field is editable only when there is a supplier and the article handles external
      // serials; otherwise any value is blanked.
      if (Entity.IdFornitore != 0 && this.Entity.GestisceMatricolaEsterna)
        this.MatricolaEsterna.IsReadOnly = false;
      else
      {
        this.MatricolaEsterna.IsReadOnly = true;
        this.Entity.MatricolaEsterna = "";
      }
    }
  }
}
