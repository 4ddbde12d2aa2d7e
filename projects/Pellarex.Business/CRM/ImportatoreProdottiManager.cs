/*
 * Drives a modal importer that adds products to a contract. The caller may pass a ContrattiEntity
 * as ClientParam, and its customer id then pre-filters the import; without one the filter is
 * cleared to 0. Ok runs the server action, reads the serialized product list the server leaves in
 * the entity, and appends one new row per product to the contract's product rows. Choosing a job
 * (Commessa) unlocks the sub-job and fills in its default.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Analitica;

namespace Pellarex.CRM;

public class ImportatoreProdottiManager : UIManagerBase
{
protected ModalCommand mServerCommand;
/// <summary>
/// The contract handed over by the caller; it receives the imported rows on Ok and stays null when
/// no contract was passed.
/// </summary>
private ContrattiEntity mContratto;
/// <summary>
/// Set on every load: true when no ClientParam was given.
/// </summary>
private bool mSvuotaFiltri;

public ImportatoreProdottiManager()
  : base()
{
}


#region Properties

public new ImportatoreProdottiEntity Entity
{
    get { return (ImportatoreProdottiEntity) this.mEntity; }
}

public CodeControlDescriptor Controparte { get; protected set; }
public CodeControlDescriptor Numerazione { get; protected set; }
public CodeControlDescriptor Righe_Matricola { get; protected set; }
public CodeControlDescriptor Righe_MatricolaEsterna { get; protected set; }
public GridControlDescriptor Teste { get; protected set; }
public GridControlDescriptor Righe { get; protected set; }
public CodeControlDescriptor Commessa { get; protected set; }
public CodeControlDescriptor Sottocommessa { get; protected set; }

#endregion

public override void OnInit()
{
    this.mServerCommand = this.CreateCommand<ModalCommand>();

    this.Teste.AllowAddNew = false;
    this.Righe.AllowAddNew = false;

    this.Controparte.ViewName = ViewNames.AnagraficaClienti;
    this.Numerazione.ViewName = ViewNames.CodBollettariVendita;
    this.Numerazione.BrowserFilter = Numerazione_BrowserFilter;
    this.Righe_Matricola.ViewName = ViewNames.AnagraficaMatricole;
    this.Righe_MatricolaEsterna.ViewName = ViewNames.AnagraficaMatricoleEsterne;
    this.Commessa.ViewName = ViewNames.Commesse;
    this.Sottocommessa.ViewName = ViewNames.SottoCommesse;
    this.Sottocommessa.BrowserFilter = Sottocommessa_BrowserFilter;
}

protected override void OnDataLoaded()
{
    base.OnDataLoaded();

    if (this.ClientParam != null)
    {
        mContratto = this.ClientParam as ContrattiEntity;
        mSvuotaFiltri = false;
    }
    else
        mSvuotaFiltri = true;

    if (mSvuotaFiltri == true)
        this.Entity.IdAnagrafica = 0;
    else
        this.Entity.IdAnagrafica = mContratto.IdAnagrafica;

    this.Sottocommessa.IsReadOnly = string.IsNullOrWhiteSpace(this.Entity.Commessa);
}

private void Numerazione_BrowserFilter(BrowserFilterArg arg)
{
    if (this.Entity != null)
    {
        // Bill numbering is limited to the year of the application date, not the system clock.
        arg.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, UserContext.Current.DataApplicazione.Year));
    }
}

private void Sottocommessa_BrowserFilter(BrowserFilterArg arg)
{
    // With no job chosen, no filter is added; the control is read-only in that case anyway.
    if (!string.IsNullOrWhiteSpace(this.Entity.Commessa))
    {
        arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, this.Entity.Commessa));
    }
}

protected override bool OnAllowAction(string action)
{
    return base.OnAllowAction(action);
}

protected override void OnAction(string action)
{
    base.OnAction(action);

    switch (action)
    {
        case ActionCmdNames.Refresh:
            // Refresh is passed straight to the server with the current entity, so the server
            // reloads the data from the current filters.
            this.mServerCommand.ExecuteAction(action, this.Entity);
            break;

        case ActionCmdNames.Ok:
            var res = this.mServerCommand.ExecuteAction(action, this.Entity);

            // When the server reports errors the method returns early, so no rows are added and no
            // Result is set.
            if (res.MessageList.HasErrors == false)
            {
                if (string.IsNullOrWhiteSpace(this.Entity.ProdottiList) == false)
                {
                    List<RigaProdottoContratto> prodotti = SerializeHelper.DataContractDeserialize(this.Entity.ProdottiList) as List<RigaProdottoContratto>;
                    // Rows are only added when the list deserializes and a contract was passed;
                    // otherwise Ok still returns the entity.
                    if (prodotti != null && mContratto != null)
                    {
                        foreach (RigaProdottoContratto p in prodotti)
                        {
                            RigaContrattiProdotti rigaC = mContratto.RigheContrattiProdotti.CreateRow();
                            this.mContratto.RigheContrattiProdotti.Add(rigaC);
                            // Each new row is marked Added so it is treated as a new insert in the
                            // contract's product rows.
                            rigaC.State = EntityState.Added;

                            rigaC.IdProdotto = p.IdProdotto;
                            rigaC.Descrizione = p.Descrizione;
                        }
                    }
                }
            }
            else
                return;

            (this.Entity as AbstractModalEntity).Result = this.Entity;

            break;
    }
}

protected override void OnDataChanged(DataChangedEventArgs e)
{
    base.OnDataChanged(e);

    switch (e.Property)
    {
        case "Commessa":
            this.OnDataChanged_Commessa();
            break;
    }
}

private void OnDataChanged_Commessa()
{
    // The sub-job is editable only when a job is set. This runs both on load and on each job
    // change.
    this.Sottocommessa.IsReadOnly = string.IsNullOrWhiteSpace(this.Entity.Commessa);

    if (!string.IsNullOrWhiteSpace(this.Entity.Commessa))
    {
        var comm = AlbeTorAnalitica.GetCommessa(this.mServerCommand.AlbeTor, this.Entity.Commessa);
        if (comm.IsValid)
        {
            // A valid job replaces the sub-job with its default, or with empty text when it has
            // none. An invalid job leaves the sub-job unchanged.
            if (!string.IsNullOrWhiteSpace(comm.SottoCommessaDefault))
                this.Entity.SottoCommessa = comm.SottoCommessaDefault;
            else
                this.Entity.SottoCommessa = string.Empty;
        }
    }
    else
    {
        this.Entity.SottoCommessa = string.Empty;
    }
}
}
