/*
 * Drives a modal that lists movement detail rows and lets the user pick one. The picked row's
 * NrDettaglioMovimentazione is written to Entity.Result, either when the user selects a row in the
 * list or on the "Ok" action. OnInit creates the modal command, wires the list's select handler
 * and binds each lookup column to its view. After data loads, the entity's ParametriDettagli
 * decide which columns are hidden, whether the lookup columns are locked, and the quantity range
 * when serial numbers are managed.
 */
using System.Collections.Generic;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
  public class DettagliMovimentazioneSelezioneSostituzioneManager : UIManagerBase
	{
    /// <summary>
    /// Created once in OnInit through CreateCommand.
    /// </summary>
    protected ModalCommand mServerCommand;

    #region Entity
    /// <summary>
    /// Hides the base Entity with a typed view; the direct cast throws InvalidCastException if
    /// mEntity holds any other type.
    /// </summary>
    public new DettagliMovimentazioneSelezioneSostituzioneModalEntity Entity
		{
			get { return (DettagliMovimentazioneSelezioneSostituzioneModalEntity)this.mEntity; }
		}
		#endregion

		#region Controls Declaration
		public ListViewControlDescriptor RigheDettagliMaster { get; protected set; }
    public CodeControlDescriptor RigheDettagliMaster_Lotto { get; protected set; }
    public CodeControlDescriptor RigheDettagliMaster_Matricola { get; protected set; }
    public CodeControlDescriptor RigheDettagliMaster_MatricolaEsterna { get; protected set; }
    public CodeControlDescriptor RigheDettagliMaster_Variante1 { get; protected set; }
    public CodeControlDescriptor RigheDettagliMaster_Variante2 { get; protected set; }
    public CodeControlDescriptor RigheDettagliMaster_Variante3 { get; protected set; }
    public CodeControlDescriptor RigheDettagliMaster_Variante4 { get; protected set; }
    public CodeControlDescriptor RigheDettagliMaster_Variante5 { get; protected set; }
    public CodeControlDescriptor RigheDettagliMaster_CoordinataX { get; protected set; }
    public CodeControlDescriptor RigheDettagliMaster_CoordinataY { get; protected set; }
    public CodeControlDescriptor RigheDettagliMaster_CoordinataZ { get; protected set; }
    public CodeControlDescriptor RigheDettagliMaster_CoordinataW { get; protected set; }
    public NumericControlDescriptor RigheDettagliMaster_QuantitaDettaglio { get; protected set; }
    #endregion

    #region Methods
    public override void OnInit()
		{
			base.OnInit();
      this.mServerCommand = this.CreateCommand<ModalCommand>();

      //Assegnazione Eventi
      this.RigheDettagliMaster.UserSelect = RigheDettagliMaster_UserSelect;

      //Assegnazione nomi delle viste
      this.RigheDettagliMaster_Lotto.ViewName = "AnagraficaLotti";
      this.RigheDettagliMaster_Matricola.ViewName = "AnagraficaMatricole";
      this.RigheDettagliMaster_MatricolaEsterna.ViewName = "AnagraficaMatricoleEsterne";
      // All five variant columns share the AnagraficaVarianti view, and all four coordinate
      // columns share the Coordinate view.
      this.RigheDettagliMaster_Variante1.ViewName = "AnagraficaVarianti";
      this.RigheDettagliMaster_Variante2.ViewName = "AnagraficaVarianti";
      this.RigheDettagliMaster_Variante3.ViewName = "AnagraficaVarianti";
      this.RigheDettagliMaster_Variante4.ViewName = "AnagraficaVarianti";
      this.RigheDettagliMaster_Variante5.ViewName = "AnagraficaVarianti";
      this.RigheDettagliMaster_CoordinataX.ViewName = "Coordinate";
      this.RigheDettagliMaster_CoordinataY.ViewName = "Coordinate";
      this.RigheDettagliMaster_CoordinataZ.ViewName = "Coordinate";
      this.RigheDettagliMaster_CoordinataW.ViewName = "Coordinate";
    }

    protected override void OnDataLoaded()
    {
      // Column visibility is rebuilt on every data load, because ImpostaVisibilitaColonne clears
      // HiddenColumns before adding to it.
      base.OnDataLoaded();

      //Impostazione visibilità colonne
      this.ImpostaVisibilitaColonne();

      //Controlli di sola lettura
      if (!this.Entity.ParametriDettagli.Causale1_MovimentoDaDepositoADeposito &&
          (int)this.Entity.ParametriDettagli.Causale1_FlagQtaDisponibile == -1)
      {
        // The lookup fields are locked only when the reason is not a depot-to-depot move and its
        // available-quantity flag, cast to int, is -1. Nothing here sets them back to false, so
        // otherwise they keep whatever read-only state they already had.
        this.RigheDettagliMaster_Lotto.IsReadOnly = true;
        this.RigheDettagliMaster_Matricola.IsReadOnly = true;
        this.RigheDettagliMaster_MatricolaEsterna.IsReadOnly = true;
        this.RigheDettagliMaster_Variante1.IsReadOnly = true;
        this.RigheDettagliMaster_Variante2.IsReadOnly = true;
        this.RigheDettagliMaster_Variante3.IsReadOnly = true;
        this.RigheDettagliMaster_Variante4.IsReadOnly = true;
        this.RigheDettagliMaster_Variante5.IsReadOnly = true;
        this.RigheDettagliMaster_CoordinataX.IsReadOnly = true;
        this.RigheDettagliMaster_CoordinataY.IsReadOnly = true;
        this.RigheDettagliMaster_CoordinataZ.IsReadOnly = true;
        this.RigheDettagliMaster_CoordinataW.IsReadOnly = true;
      }

      if (this.Entity.ParametriDettagli.GestitoMatricole)
      {
        // When serial numbers are managed, the detail quantity is limited to the range 0 to 1.
        this.RigheDettagliMaster_QuantitaDettaglio.MaxValue = 1m;
        this.RigheDettagliMaster_QuantitaDettaglio.MinValue = 0m;
      }
    }
    protected override void OnAction(string action)
    {
      base.OnAction(action);

      // The comparison is case-sensitive. Only "Ok" sets Result; every other action just reaches
      // the base handler.
      if (action == "Ok")
      {
        RigaDettaglioMovimentazioneBase record = this.RigheDettagliMaster.CurrentItem as RigaDettaglioMovimentazioneBase;

        // If no row is current, or the row is not a RigaDettaglioMovimentazioneBase, Result is
        // left unchanged.
        if (record != null)
        {
          Entity.Result = record.NrDettaglioMovimentazione;
        }
      }
    }

    /// <summary>
    /// Virtual, so derived managers can override the column rules. It starts from an empty list and
    /// hides Lotto, Matricola, MatricolaEsterna and Anno, then unhides each column whose feature is
    /// enabled. MatricolaEsterna can only show when serial numbers are also managed.
    /// </summary>
    protected virtual void ImpostaVisibilitaColonne()
    {
      //Visibile
      this.RigheDettagliMaster.HiddenColumns.Clear();
      this.RigheDettagliMaster.HiddenColumns.Add("Lotto");
      this.RigheDettagliMaster.HiddenColumns.Add("Matricola");
      this.RigheDettagliMaster.HiddenColumns.Add("MatricolaEsterna");
      this.RigheDettagliMaster.HiddenColumns.Add("Anno");

      if (this.Entity.ParametriDettagli.GestitoLotti)
      {
        this.RigheDettagliMaster.HiddenColumns.Remove("Lotto");
      }
      if (this.Entity.ParametriDettagli.GestitoMatricole)
      {
        this.RigheDettagliMaster.HiddenColumns.Remove("Matricola");

        if (this.Entity.ParametriDettagli.MatricolaEsterna)
        {
          this.RigheDettagliMaster.HiddenColumns.Remove("MatricolaEsterna");
        }
      }

      if (this.Entity.NumerazionePerAnno)
      {
        this.RigheDettagliMaster.HiddenColumns.Remove("Anno");
      }

      //Nascosto le varianti
      string strVariante = "";

      // Hides the variants beyond NumeroVarianti. For example, with 2 the loop runs i from 3 to 5
      // and hides Variante3 to Variante5. With 5 or more, the loop body never runs.
      for (int i = this.Entity.ParametriDettagli.NumeroVarianti + 1; i <= 5; i++)
      {
        strVariante = "Variante" + i.ToString();
        this.RigheDettagliMaster.HiddenColumns.Add(strVariante);
      }

      // Number of coordinate columns to show. It stays 0, which hides all four, when locations are
      // not managed.
      short intIndice = 0;
      if (this.Entity.ParametriDettagli.GestisceUbicazioni)
      {
        // For depot-to-depot moves, the flag picks the depot: -1 uses depot 1's coordinate count,
        // and any other value uses depot 2's.
        if (this.Entity.ParametriDettagli.Causale1_MovimentoDaDepositoADeposito)
        {
          if ((int)this.Entity.ParametriDettagli.Causale1_FlagQtaDisponibile == -1)
            intIndice = this.Entity.ParametriDettagli.Deposito1_NumeroCoordinate;
          else
            intIndice = this.Entity.ParametriDettagli.Deposito2_NumeroCoordinate;
        }
        else
        {
          intIndice = this.Entity.ParametriDettagli.Deposito1_NumeroCoordinate;
        }
      }

      // Hides coordinates from W downward. For example, 2 hides W and Z and leaves X and Y
      // visible. Values outside 0 to 3, such as 4, hide none.
      switch (intIndice)
      {
        case 3:
          this.RigheDettagliMaster.HiddenColumns.Add("CoordinataW");
          break;
        case 2:
          this.RigheDettagliMaster.HiddenColumns.Add("CoordinataW");
          this.RigheDettagliMaster.HiddenColumns.Add("CoordinataZ");
          break;
        case 1:
          this.RigheDettagliMaster.HiddenColumns.Add("CoordinataW");
          this.RigheDettagliMaster.HiddenColumns.Add("CoordinataZ");
          this.RigheDettagliMaster.HiddenColumns.Add("CoordinataY");
          break;
        case 0:
          this.RigheDettagliMaster.HiddenColumns.Add("CoordinataW");
          this.RigheDettagliMaster.HiddenColumns.Add("CoordinataZ");
          this.RigheDettagliMaster.HiddenColumns.Add("CoordinataY");
          this.RigheDettagliMaster.HiddenColumns.Add("CoordinataX");
          break;
      }
    }
    #endregion

    #region Eventi
    /// <summary>
    /// Runs when the user selects a row in the list. Like the Ok action, it stores the row's detail
    /// number in Result and ignores items of any other type.
    /// </summary>
    private void RigheDettagliMaster_UserSelect(UserSelectArg arg)
    {
      RigaDettaglioMovimentazioneBase record = arg.CurrentItem as RigaDettaglioMovimentazioneBase;

      if (record != null)
      {
        Entity.Result = record.NrDettaglioMovimentazione;
      }
    }
    #endregion
  }
}
