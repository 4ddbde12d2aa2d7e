/*
 * Managers for accounting journal entries in provisional, rectifying and definitive form, each
 * exposing the shared mEntity under its own entity type. Only the definitive manager adds
 * behaviour. Its ImportaDaDocFinance action opens the FlussiDocFinance view, Modify warns when the
 * entry is reconciled, and Delete on a reconciled entry asks for confirmation first.
 */
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Entity;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
public class PrimeNoteContabiliProvvManager : PrimeNoteContabiliManager
{

    protected CardCommand mServerCommand;

    public PrimeNoteContabiliProvvManager()
        : base()
    {
    }

    /// <summary>
    /// The cast throws InvalidCastException if mEntity holds another entity type.
    /// </summary>
    public PrimaNotaContabileProvvEntity Entity
    {
        get { return (PrimaNotaContabileProvvEntity)this.mEntity; }
    }
}

public class PrimeNoteContabiliRettManager : PrimeNoteContabiliManager
{

    protected CardCommand mServerCommand;

    public PrimeNoteContabiliRettManager()
        : base()
    {
    }

    public PrimaNotaContabileRettEntity Entity
    {
        get { return (PrimaNotaContabileRettEntity)this.mEntity; }
    }
}

/// <summary>
/// Manager del dettaglio di una prima nota definitiva contabile
/// </summary>
public class PrimeNoteContabiliDefManager : PrimeNoteContabiliManager
{

    /// <summary>
    /// Command verso il server
    /// </summary>
    protected CardCommand mServerCommand;

    /// <summary>
    /// Costruttore
    /// </summary>
    public PrimeNoteContabiliDefManager()
        : base()
    {
    }

    /// <summary>
    /// Entity della gestione
    /// </summary>
    public PrimaNotaContabileDefEntity Entity
    {
        get { return (PrimaNotaContabileDefEntity)this.mEntity; }
    }

    protected override void OnAction(string action)
    {
        // The base handling runs first for every action; the DocFinance view is opened afterwards,
        // and only for ImportaDaDocFinance.
        base.OnAction(action);
        if (action == "ImportaDaDocFinance")
        {
            FlussiDocFinanceParamEntity param = new FlussiDocFinanceParamEntity();
            param.TipoOperazione = TipoOperazioneDocFinance.ServizioDocumentiFinanziari;
            this.ClientCommand.ShowActionView("FlussiDocFinance", null, param, null);
        }
    }
    protected override void OnAfterAction(string action)
    {
        base.OnAfterAction(action);
        if (action == "Modify")
        {
            if (Entity.Riconciliata)
            {
                this.ClientCommand.ShowUserMessage(new MessageItem("ATTENZIONE: Questa Prima Nota è una Prima Nota Riconciliata."));
            }
        }
    }
    protected override MessageList OnBeforeAction(string action)
    {
        // Messages from the base check are kept, and the cancellation item is appended to them.
        MessageList Result = base.OnBeforeAction(action);
        if (action == "Delete")
        {
            if (Entity.Riconciliata)
            {
                UserMessageResult Res = this.ClientCommand.ShowUserMessage(new MessageItem("ATTENZIONE: Questa Prima Nota è una Prima Nota Riconciliata. Si vuole procedere?"), UserMessageButton.YesNo);
                // Only an explicit No adds the error item (code -1); Yes leaves the returned list
                // as the base produced it.
                if (Res == UserMessageResult.No)
                    Result.Add(new MessageItem("Operazione Annullata.", -1, MessageType.Error));
            }
        }
        return Result;
    }
}
}
