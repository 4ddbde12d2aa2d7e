/*
 * Drives the warehouse reason card. On init it wires lookup views and browser filters, on load it
 * derives which controls are read-only from the entity, and on each property change it reapplies
 * those rules and clears or resets dependent values. MovimentoDaDepositoADeposito and
 * MovimentoAValore exclude each other, since turning one on clears the other. The receipt-book
 * lookup switches between purchase and sales views with IncrementaBollettario. Before Save the
 * entity is asked to fill its index list.
 */
namespace Pellarex.Magazzino
{
  using System;
  using Pellarex.EstroAF;
  using Pellarex.Enum;

  public class CausaliMagazzinoManager : UIManagerBase
  {
    protected CardCommand mServerCommand;

    public CausaliMagazzinoManager()
      : base()
    {
    }

    public CodeControlDescriptor CodCausale2 { get; protected set; }

    public CodeControlDescriptor CodDep2 { get; protected set; }

    public CodeControlDescriptor CodBollettario { get; protected set; }

    public ComboControlDescriptor TipoValMovimento { get; protected set; }

    public GridControlDescriptor ProgressiviMagazzino { get; protected set; }

    public CodeControlDescriptor SchemaImportazione { get; protected set; }

    public CodeControlDescriptor SchemaImportazioneXls { get; protected set; }

    public ControlDescriptor TipoFornitoreAcquisto { get; protected set; }

    public ControlDescriptor ConsideraPromozioni { get; protected set; }

    public ControlDescriptor CausaleDaDepositoADeposito { get; protected set; }

    public ControlDescriptor Controparte { get; protected set; }

    public ControlDescriptor ValorizzaPF { get; protected set; }

    public NumericControlDescriptor LivelloEsplosione { get; protected set; }

    public ControlDescriptor ReadOnlyMagazzino { get; protected set; }

    public ControlDescriptor MovimentoAValore { get; protected set; }

    public ComboControlDescriptor TipoRipartizioneAnalitica { get; protected set; }

    public ControlDescriptor ResoCliente { get; protected set; }

    public ControlDescriptor IgnoraQualita { get; protected set; }

    public CausaliMagazzinoEntity Entity
    {
      get { return (CausaliMagazzinoEntity)this.mEntity; }
    }

    public override void OnInit()
    {
      this.mServerCommand = this.CreateCommand<CardCommand>();

      // Rows of the progressive grid can be neither added nor deleted from this card.
      this.ProgressiviMagazzino.AllowAddNew = false;
      this.CodCausale2.ViewName = "CausaliMagazzino";
      // The filter lists only reasons that are not themselves depot-to-depot movements.
      this.CodCausale2.BrowserFilter = CodCausale2_BrowserFilter;
      this.CodDep2.ViewName = "Depositi";
      // The lookup starts on the purchase view. OnDataLoaded and OnDataChanged switch it to the
      // sales view when the counterpart to increment is Cliente.
      this.CodBollettario.ViewName = "CodBollettariAcquisto";
      this.CodBollettario.BrowserFilter = CodBollettario_BrowserFilter;
      this.ProgressiviMagazzino.AllowDelete = false;
      // Both schema lookups share one view. Their filters split it into non-Xls and Xls schemas of
      // the CausaliMagazzino family.
      this.SchemaImportazione.ViewName = "SchemiImportazioneFile";
      this.SchemaImportazione.BrowserFilter = SchemaImportazione_BrowserFilter;
      this.SchemaImportazioneXls.ViewName = "SchemiImportazioneFile";
      this.SchemaImportazioneXls.BrowserFilter = SchemaImportazioneXls_BrowserFilter;
    }

    protected override void OnDataLoaded()
    {
      base.OnDataLoaded();

      // These two controls follow their flags in the explosion-parameter slave object, and
      // OnDataSlaveChanged repeats the same rules when those flags change.
      this.ValorizzaPF.IsReadOnly = !this.Entity.CodaParametriEsplosioneDB.ValorizzaProdottoFinito;
      this.LivelloEsplosione.IsReadOnly = !this.Entity.CodaParametriEsplosioneDB.ConsideraLivelli;

      // Read-only after every load, whatever the entity holds.
      this.ReadOnlyMagazzino.IsReadOnly = true;

      // The second reason and second depot are editable only for a depot-to-depot movement.
      this.CodCausale2.IsReadOnly = !this.Entity.MovimentoDaDepositoADeposito;
      this.CodDep2.IsReadOnly = !this.Entity.MovimentoDaDepositoADeposito;

      // On load, the receipt book is editable only when a receipt book is incremented.
      if (this.Entity.IncrementaBollettario == TipoControparte.Nessuno)
      {
        this.CodBollettario.IsReadOnly = true;
      }
      else
      {
        this.CodBollettario.IsReadOnly = false;
      }

      // For Nessuno the stored receipt book is cleared and the lookup keeps its current view.
      // Fornitore and Cliente pick the purchase or sales view.
      switch (this.Entity.IncrementaBollettario)
      {
        case TipoControparte.Nessuno:
          this.Entity.Bollettario = string.Empty;
          break;
        case TipoControparte.Fornitore:
          this.CodBollettario.ViewName = "CodBollettariAcquisto";
          break;
        case TipoControparte.Cliente:
          this.CodBollettario.ViewName = "CodBollettariVendita";
          break;
      }

      this.AbilitaTipoFornitore();

      this.AbilitaConsideraPromozioni();

      // The card works on IndiciCausali, an observable list built from Indici. Save later calls
      // RiempiListaIndici on the entity.
      this.Entity.IndiciCausali = new ObservableList<IndiciCausaleMagazzino>(this.Entity.Indici);

      // Once the reason has been used, the depot-to-depot flag and the counterpart type are
      // locked.
      this.CausaleDaDepositoADeposito.IsReadOnly = this.Entity.CausaleUtilizzata;

      this.Controparte.IsReadOnly = this.Entity.CausaleUtilizzata;

      // The analytic split type can be chosen only when no receipt book is incremented.
      this.TipoRipartizioneAnalitica.IsReadOnly =
        this.Entity.IncrementaBollettario != TipoControparte.Nessuno;

      this.ResoCliente.IsReadOnly = this.Entity.MovimentoDaDepositoADeposito;
    }

    protected override void OnDataChanged(DataChangedEventArgs e)
    {
      switch (e.Property)
      {
        // Turning the flag off clears Causale2 and Deposito2, so no second reason or depot is
        // kept. Turning it on locks MovimentoAValore and sets it to false.
        case "MovimentoDaDepositoADeposito":

          this.CodCausale2.IsReadOnly = !this.Entity.MovimentoDaDepositoADeposito;
          this.CodDep2.IsReadOnly = !this.Entity.MovimentoDaDepositoADeposito;
          if (!this.Entity.MovimentoDaDepositoADeposito)
          {
            this.Entity.Causale2 = string.Empty;
            this.Entity.Deposito2 = string.Empty;
          }

          this.ResoCliente.IsReadOnly = this.Entity.MovimentoDaDepositoADeposito;

          this.MovimentoAValore.IsReadOnly = this.Entity.MovimentoDaDepositoADeposito;
          if (this.Entity.MovimentoDaDepositoADeposito)
          {
            this.Entity.MovimentoAValore = false;
          }
          break;

        case "MovimentoAValore":
          // A value movement locks the depot-to-depot control and clears that flag, the mirror of
          // the case above.
          this.CausaleDaDepositoADeposito.IsReadOnly = this.Entity.MovimentoAValore ? true : false;
          if (this.Entity.MovimentoAValore)
          {
            this.Entity.MovimentoDaDepositoADeposito = false;
          }
          break;

        case "IncrementaBollettario":

          // Reapplies the load-time receipt-book rules. Nessuno locks and empties the book, while
          // Fornitore or Cliente unlock it and pick the matching view.
          this.CodBollettario.IsReadOnly = this.Entity.IncrementaBollettario == TipoControparte.Nessuno ? true : false;

          this.TipoRipartizioneAnalitica.IsReadOnly =
            this.Entity.IncrementaBollettario != TipoControparte.Nessuno;

          switch (this.Entity.IncrementaBollettario)
          {
            case TipoControparte.Nessuno:
              this.Entity.Bollettario = string.Empty;
              break;
            case TipoControparte.Fornitore:
              this.CodBollettario.ViewName = "CodBollettariAcquisto";
              break;
            case TipoControparte.Cliente:
              this.CodBollettario.ViewName = "CodBollettariVendita";
              break;
          }

          break;

        // Both the supplier-type and the promotions controls depend on the counterpart, so both
        // are re-evaluated.
        case "TipoControparte":

          this.AbilitaTipoFornitore();

          this.AbilitaConsideraPromozioni();

          break;
      }
    }

    protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
    {
      base.OnDataSlaveChanged(e);

      switch (e.DataSlave)
      {
        // Only changes in the explosion-parameter slave object are handled here.
        case "CodaParametriEsplosioneDB":

          switch (e.Property)
          {
            case "ValorizzaProdottoFinito":

              this.ValorizzaPF.IsReadOnly = !this.Entity.CodaParametriEsplosioneDB.ValorizzaProdottoFinito;

              break;

            case "ConsideraLivelli":

              this.LivelloEsplosione.IsReadOnly = !this.Entity.CodaParametriEsplosioneDB.ConsideraLivelli;

              // Turning ConsideraLivelli off resets Livello to 0. Turning it on sets Livello to 1,
              // whatever level was there before.
              if (!this.Entity.CodaParametriEsplosioneDB.ConsideraLivelli)
              {
                this.Entity.CodaParametriEsplosioneDB.Livello = 0;
              }
              else
              {
                this.Entity.CodaParametriEsplosioneDB.Livello = 1;
              }

              break;
          }

          break;
      }
    }

    /// <summary>
    /// Returns an empty list for every action, so nothing here blocks an action. Save only fills
    /// the entity's index list first.
    /// </summary>
    protected override MessageList OnBeforeAction(string action)
    {
      MessageList list = new MessageList();

      switch (action)
      {
        case "Save":
          this.Entity.RiempiListaIndici();
          return list;
      }

      return list;
    }

    private void CodCausale2_BrowserFilter(BrowserFilterArg arg)
    {
      arg.Filters.Add(new DataParameter("MovDaDepADep", "MovDaDepADep", null, DataType.Boolean, Operator.Equal, false));
    }

    private void CodBollettario_BrowserFilter(BrowserFilterArg arg)
    {
      // Uses the year of the user's application date, cast to short, so only receipt books of that
      // year are listed.
      var currentYear = (short)UserContext.Current.DataApplicazione.Year;
      arg.Filters.Add(new DataParameter(
        "Anno",
        "Anno",
        null,
        DataType.Int,
        Operator.Equal,
        currentYear));
    }

    /// <summary>
    /// Lists warehouse-reason import schemas whose file type is anything but Xls.
    /// </summary>
    private void SchemaImportazione_BrowserFilter(BrowserFilterArg filter)
    {
      filter.Filters.Add(new DataParameter("TipoFamiglia", "TipoFamiglia", null, DataType.Int, Operator.Equal, TipoFamigliaSchemaImportazioneFile.CausaliMagazzino));
      filter.Filters.Add(new DataParameter("TipoFile", "TipoFile", null, DataType.Int, Operator.NotEqual, TipoEstensioneFileImportazione.Xls));
    }

    /// <summary>
    /// Same family as the other schema filter, but only Xls file types.
    /// </summary>
    private void SchemaImportazioneXls_BrowserFilter(BrowserFilterArg filter)
    {
      filter.Filters.Add(new DataParameter("TipoFamiglia", "TipoFamiglia", null, DataType.Int, Operator.Equal, TipoFamigliaSchemaImportazioneFile.CausaliMagazzino));
      filter.Filters.Add(new DataParameter("TipoFile", "TipoFile", null, DataType.Int, Operator.Equal, TipoEstensioneFileImportazione.Xls));
    }

    /// <summary>
    /// Supplier type is editable only when the counterpart is Cliente and the movement is valued at
    /// last cost. Every other combination locks it.
    /// </summary>
    private void AbilitaTipoFornitore()
    {
      if (this.Entity.TipoControparte == TipoControparte.Cliente && this.Entity.TipoValMovimento == TipoPrezzoProdotto.CostoUltimo)
      {
        this.TipoFornitoreAcquisto.IsReadOnly = false;
      }
      else
      {
        this.TipoFornitoreAcquisto.IsReadOnly = true;
      }
    }

    /// <summary>
    /// Promotions can be toggled whenever a counterpart is set. With Nessuno the control is locked.
    /// </summary>
    private void AbilitaConsideraPromozioni()
    {
      if (this.Entity.TipoControparte == TipoControparte.Nessuno)
      {
        this.ConsideraPromozioni.IsReadOnly = true;
      }
      else
      {
        this.ConsideraPromozioni.IsReadOnly = false;
      }
    }
  }
}
