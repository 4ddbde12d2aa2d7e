/*
 * Manages a dialog that offsets instalments against one opening instalment. On load it copies the
 * opening data from Entity.Current into the header and computes the open amount. Each selection or
 * deselection in the Scadenze grid then adjusts TotaleChiusure, and Scostamento is recomputed from
 * it. Row edits are blocked for automatic instalments and for some credit-note cases, and Ok sends
 * the entity to the server's Confirm action.
 */
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Scadenziario;
using System;

namespace Pellarex.Contabilita;

public class CompensaPartiteManager : UIManagerBase
{
    protected ModalCommand mServerCommand;

    public CompensaPartiteEntity Entity => mEntity as CompensaPartiteEntity;
    public GridControlDescriptor Scadenze { get; protected set; }

    public CompensaPartiteManager()
    {

    }
    public override void OnInit()
    {
        mServerCommand = CreateCommand<ModalCommand>();
        Scadenze.AllowAddNew = false;
        Scadenze.BeforeDataEdit = Scadenze_BeforeDataEdit;
    }

    protected override void OnDataLoaded()
    {
        base.OnDataLoaded();
        Entity.TipoAnagrafica = Entity.Current.TipoAnagrafica;
        Entity.RagioneSociale = Entity.Current.RagioneSociale;
        Entity.DataScadenza = Entity.Current.DataScadenza;
        Entity.DataDoc = Entity.Current.DataDoc;
        Entity.DivisaApertura =  Entity.Current.DivisaApertura;
        Entity.Dare = Entity.Current.Dare;
        Entity.Avere = Entity.Current.Avere;
        Entity.AvereVB = Entity.Current.AvereVB;
        Entity.DareVB = Entity.Current.DareVB;
        // The open amount is Dare minus Avere, e.g. Dare 1000 and Avere 200 give 800; Scostamento
        // is what remains after the closings already totalled, so 800 with TotaleChiusure 300
        // gives 500.
        Entity.TotaleScadenza = Entity.Current.Dare - Entity.Current.Avere;
        Entity.Scostamento = Entity.TotaleScadenza - Entity.TotaleChiusure;
        Entity.IdScadenzaApertura = Entity.Current.IdScadenza;
        Entity.NrRataApertura = (int)Entity.Current.NumeroRata;

        // The base-currency columns are hidden when the opening currency already is the base
        // currency; the IRPEF and VAT-sign columns are always hidden.
        if (Entity.DivisaApertura == CurrentUserContext.DivisaBase(UserContext.Current))
        {
            Scadenze.HiddenColumns.Add("DareVB");
            Scadenze.HiddenColumns.Add("AvereVB");
        }

        Scadenze.HiddenColumns.Add("ImportoIrpefVB");
        Scadenze.HiddenColumns.Add("SegnoIVA");

    }

    private void Scadenze_BeforeDataEdit(BeforeDataEditArg arg)
    {
        var current = arg.CurrentItem as RigaTemporaneoScadenzeManutenzione;
        // A row with instalment number 0 is refused for editing with the automatic-instalment
        // message.
        if (current.NumeroRata == 0)
        {
            arg.CancelMessage = new TextItem("Rata automatica non editabile", -1);
        }

        // An unselected row with IRPEF data, a negative VAT sign and a Contabile registry type is
        // refused; when both checks match, this message replaces the previous one.
        if (current.IsSelected == TempTableColumnIsSelected.Unselected && current.ImportoIrpefVB != decimal.Zero && current.SegnoIva == Enum.Segno.Negativo && current.TipoAnagrafica == Enum.TipoAnagrafica.Contabile)
        {
            arg.CancelMessage = new TextItem("Non è possibile chiudere una scadenza con una Nota di Credito quando sono presenti Dati Parcella.", -1);
        }
    }

    protected override void OnAction(string action)
    {
        if (action == "Ok")
        {
            Confirm();
        }

        base.OnAction(action);
    }

    protected override void OnDataChanged(DataChangedEventArgs e)
    {
        // Keeps Scostamento in step whenever a change to TotaleChiusure is reported.
        if (e.Property == "TotaleChiusure")
        {
            Entity.Scostamento = Entity.TotaleScadenza - Entity.TotaleChiusure;
        }
    }

    protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
    {
        base.OnDataSlaveChanged(e);
        var current = e.CurrentItem as RigaTemporaneoScadenzeManutenzione;
        if (e.Property == "IsSelected")
        {
            AggiornaTotali(current);
        }
    }

    private void AggiornaTotali(RigaTemporaneoScadenzeManutenzione current)
    {
        // Selecting subtracts a Dare amount or adds an Avere amount, and deselecting does the
        // opposite, so toggling a row twice leaves the total unchanged. For example, selecting a
        // row with Dare 0 and Avere 150 raises TotaleChiusure by 150. Only selection marks the row
        // as modified.
        if (current.IsSelected == TempTableColumnIsSelected.Selected)
        {
            if (current.Dare != decimal.Zero)
            {
                Entity.TotaleChiusure -= current.Dare;
            }
            else
            {
                Entity.TotaleChiusure += current.Avere;
            }

            current.RigaModificata = true;
        }
        else
        {
            if (current.Dare != decimal.Zero)
            {
                Entity.TotaleChiusure += current.Dare;
            }
            else
            {
                Entity.TotaleChiusure -= current.Avere;
            }
        }
    }

    private void Confirm()
    {
        var res = mServerCommand.ExecuteAction("Confirm", Entity);
        Entity.Result = res;
    }
}
