/*
 * Configures a modal dialog where the user assigns a ledger account to each electronic-invoice
 * line and a VAT code to each VAT nature line, optionally chooses a supplier and an accounting
 * reason, and returns the choices. OnInit sets up the grids and the lookup controls, and attaches
 * the browser filters, which read Entity values whenever a lookup opens. Editing a line's account
 * fills in its description from the last lookup result. Before Ok or SostituisciContropartita
 * runs, the matching OnBeforeAction_ check can add messages. Ok copies the edited rows into an
 * AssegnaContropartiteResult stored in Entity.Result. SostituisciContropartita moves every
 * matching row to a new account.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Operativi;

namespace Pellarex.Operativi;

public class AssegnaContropartiteFattElManager : UIManagerBase
{
    private ModalCommand mServerCommand;
    public GridControlDescriptor Righe { get; protected set; }
    public GridControlDescriptor RigheNatura { get; protected set; }
    public CodeControlDescriptor RigheNatura_CodIva { get; protected set; }
    public CodeControlDescriptor Righe_CodConto { get; protected set; }
    /// <summary>
    /// Header fields for the bulk replace: lines carrying the CodContoDaSostituire account, or
    /// lines with no account when it is blank, are moved to CodContoNuovo.
    /// </summary>
    public CodeControlDescriptor CodContoDaSostituire { get; protected set; }
    public CodeControlDescriptor CodContoNuovo { get; protected set; }
    public ControlDescriptor Righe_Bloccate { get; protected set; }
    public ControlDescriptor ScontiMagg { get; protected set; }
    public CodeControlDescriptor SelezionaAnagrafica { get; protected set; }
    public CodeControlDescriptor SelezionaCausale { get; protected set; }
    public AssegnaContropartiteFattElEntity Entity { get { return mEntity as AssegnaContropartiteFattElEntity; } }
    public AssegnaContropartiteFattElManager() : base() { }

    #region ModuleAPI Methods

    /// <summary>
    /// base.OnInit runs before anything else, then the descriptors are set up. Lines can be edited
    /// but not added or deleted, and the blocked flag and extra discounts are shown read-only.
    /// </summary>
    public override void OnInit()
    {
        base.OnInit();
        mServerCommand = CreateCommand<ModalCommand>();
        ControlDescriptor_RigheNatura();
        Righe.AllowAddNew = false;
        ControlDescriptor_Righe_CodConto();
        ControlDescriptor_CodContoDaSostituire();
        ControlDescriptor_CodContoNuovo();
        Righe_Bloccate.IsReadOnly = true;
        Righe.AllowDelete = false;
        ScontiMagg.IsReadOnly = true;
        SelezionaAnagrafica.ViewName = "AnagraficaFornitori";
        // Only suppliers whose PartitaIva equals the invoice's Entity.PartitaIva are offered.
        SelezionaAnagrafica.BrowserFilter = SelezionaAnagrafica_BrowserFilter;
        SelezionaCausale.ViewName = "CausaliContabili";
        SelezionaCausale.BrowserFilter = SelezionaCausale_BrowserFilter;
    }
    
    protected override void OnDataLoaded()
    {
        base.OnDataLoaded();
    }

    protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
    {
        base.OnDataSlaveChanged(e);
        // Only a change to CodConto on a line is handled; edits to any other property pass through
        // to the base class only.
        var riga = e.CurrentItem as AssegnaContropartiteFattElRiga;
        if (e.Property == "CodConto")
        {
            OnDataSlaveChange_CodConto(riga);
        }
    }

    /// <summary>
    /// Unknown actions produce an empty list. Each case may add messages to the list that is
    /// returned.
    /// </summary>
    protected override MessageList OnBeforeAction(string action)
    {
        MessageList messageList = new MessageList();
        switch (action)
        {
            case "Ok":
                OnBeforeAction_Ok(messageList);
                break;
                
            case "SostituisciContropartita":
                OnBeforeAction_SostituisciControparita(messageList);    
                break;
        }
        return messageList;
    }
    
    /// <summary>
    /// Cancel sets no Entity.Result here, so the caller gets whatever value Entity.Result already
    /// had.
    /// </summary>
    protected override void OnAction(string action)
    {
        switch (action)
        {
            case "Ok":
                OnAction_Ok();
                break;
                
            case "SostituisciContropartita":
                OnAction_SostituisciContropartita();
                break;
            
            case "Cancel":
                break;
        }
    }
    #endregion
    #region Private Methods
    
    private void SelezionaAnagrafica_BrowserFilter(BrowserFilterArg obj) {
        obj.Filters.Add(new DataParameter("PartitaIva", "PartitaIva", "STDAnagrafiche", DataType.String, Operator.Equal, Entity.PartitaIva));
        obj.Filters.Add(new DataParameter("Fornitore", "Fornitore", "STDAnagrafiche", DataType.Boolean, Operator.Equal, true));
    }
    
    private void SelezionaCausale_BrowserFilter(BrowserFilterArg obj)
    {
        // Reasons are filtered by TipoRegistro.Vendite and by the sign held in
        // Entity.SegnoCausale. That value is read each time the lookup opens.
        obj.Filters.Add(new DataParameter("TipoRegIVA", "TipoRegIVA", "COGViewCausaliContabili", DataType.String, Operator.Equal, TipoRegistro.Vendite));
        obj.Filters.Add(new DataParameter("SegnoIva", "SegnoIva", "COGViewCausaliContabili", DataType.String, Operator.Equal, Entity.SegnoCausale));
    }
    
    /// <summary>
    /// The three account lookups share the same view, mask, start point and CodConto_BrowserFilter.
    /// A change to one should usually be copied to the other two.
    /// </summary>
    private void ControlDescriptor_CodContoNuovo()
    {
        CodContoNuovo.ViewName = "PianoDeiContiSoloSottoconti";
        CodContoNuovo.Mask = CurrentUserContext.MaskConto(UserContext.Current);
        CodContoNuovo.BrowserStart = UIUtility.BrowserStartPDC;
        CodContoNuovo.BrowserFilter = CodConto_BrowserFilter;
    }
    private void ControlDescriptor_CodContoDaSostituire()
    {
        CodContoDaSostituire.ViewName = "PianoDeiContiSoloSottoconti";
        CodContoDaSostituire.Mask = CurrentUserContext.MaskConto(UserContext.Current);
        CodContoDaSostituire.BrowserStart = UIUtility.BrowserStartPDC;
        CodContoDaSostituire.BrowserFilter = CodConto_BrowserFilter;
    }
    
    private void ControlDescriptor_Righe_CodConto()
    {
        Righe_CodConto.ViewName = "PianoDeiContiSoloSottoconti";
        Righe_CodConto.Mask = CurrentUserContext.MaskConto(UserContext.Current);
        Righe_CodConto.BrowserStart = UIUtility.BrowserStartPDC;
        Righe_CodConto.BrowserFilter = CodConto_BrowserFilter;
    }

    private void ControlDescriptor_RigheNatura()
    {
        RigheNatura.AllowAddNew = false;
        RigheNatura.AllowDelete = false;
        
        RigheNatura_CodIva.ViewName = "AliquoteIva";
        RigheNatura_CodIva.BrowserFilter = RigheNatura_CodIva_BrowserFilter;
    }

    /// <summary>
    /// Filters the chart of accounts on TipoCliFor equal to TipoAnagrafica.Cliente. When validity
    /// dates are enabled it also keeps accounts whose end date is on or after
    /// Entity.DataRegistrazione, or that have no end date.
    /// </summary>
    private void CodConto_BrowserFilter(BrowserFilterArg arg)
    {
        arg.Filters.Add(new DataParameter("TipoCliFor", "TipoCliFor", null, DataType.Int, Operator.Equal, TipoAnagrafica.Cliente));
        if (Entity.AbilitaGestioneDateValidita)
        {
            // The words in the pattern are the first argument (the parameter name) of the
            // DataParameters below, so renaming a parameter means changing this pattern too.
            arg.Filters.ForceWherePattern = "TipoCliFor AND (DataFineValidita OR DataFineValiditaVuota)";
            arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "STDPianoDeiConti", DataType.Date, Operator.GreatEqual, Entity.DataRegistrazione));
            arg.Filters.Add(new DataParameter("DataFineValiditaVuota", "FineValidita", "STDPianoDeiConti", DataType.Date, Operator.Equal, null));
        }
    }
    
    /// <summary>
    /// Limits the VAT codes offered for the current nature line by their percentage, based on the
    /// Natura text. Examples: "N2.1" gives PercIva = 0, "22" gives PercIva = 22, "4" gives PercIva
    /// = 4. Any nature starting with "N6" adds no percentage filter, so every rate is offered.
    /// </summary>
    private void RigheNatura_CodIva_BrowserFilter(BrowserFilterArg arg)
    {
        var riga = RigheNatura.CurrentItem as AssegnaNaturaFattElRiga;
        var natura = riga.Natura;
        // Natura values of two or more characters go here. Those starting with "N6" skip the
        // filter and leave ForceWherePattern unset.
        if(natura.Length > 1)
        {
            if(natura.Substring(0,2).ToUpper()!= "N6")
            {
                arg.Filters.ForceWherePattern = "CodIva ";
                if(natura.Substring(0,1).ToUpper()== "N")
                {
                    arg.Filters.Add(new DataParameter("CodIva", "PercIva", null, DataType.Int, Operator.Equal, 0));
                }
                else
                {
                    // A nature that does not start with N is treated as a numeric percentage, so
                    // int.Parse throws on text such as "10.5" or "A1".
                    arg.Filters.Add(new DataParameter("CodIva", "PercIva", null, DataType.Int, Operator.Equal, int.Parse(natura)));
                }
            }
        }
        else
        {
            arg.Filters.ForceWherePattern = "CodIva ";
            if(natura.Substring(0,1).ToUpper()== "N")
            {
                arg.Filters.Add(new DataParameter("CodIva", "PercIva", null, DataType.Int, Operator.Equal, 0));
            }
            else
            {
                arg.Filters.Add(new DataParameter("CodIva", "PercIva", null, DataType.Int, Operator.Equal, int.Parse(natura)));
            }
        }
        // For "22" the final pattern is "CodIva AND (DataFineValidita OR FineValiditaNulla) ". For
        // "N6" the pattern was never set, so only the date clause applies.
        if (Entity.AbilitaGestioneDateValidita)
        {
            if (!string.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
            {
                arg.Filters.ForceWherePattern += "AND (DataFineValidita OR FineValiditaNulla) ";
            }
            else
            {
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla)";
            }
            arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "STDIva", DataType.Date, Operator.GreatEqual, Entity.DataRegistrazione));
            arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDIva", DataType.Date, Operator.Equal, null));
        }
    }

    /// <summary>
    /// An empty account clears the description. Otherwise the description is taken from the row the
    /// user last picked in the Righe_CodConto lookup. If that result has no Descrizione, the old
    /// description is kept.
    /// </summary>
    private void OnDataSlaveChange_CodConto(AssegnaContropartiteFattElRiga riga)
    {
        if (string.IsNullOrEmpty(riga.CodConto))
        {
            riga.DescrizioneContropartita = string.Empty;
            return;
        }

        if (Righe_CodConto != null && Righe_CodConto.LastBrowserResult["Descrizione"] != null)
            riga.DescrizioneContropartita = Righe_CodConto.LastBrowserResult["Descrizione"] as string;
    }

    /// <summary>
    /// Blocks the replace only when no line has the chosen account and no line is blank. With
    /// CodContoDaSostituire = "A", lines {"B", ""} pass this check, but the action then finds no
    /// "A" line and changes nothing.
    /// </summary>
    private void OnBeforeAction_SostituisciControparita(MessageList messageList)
    {
        if(Entity.Righe.Where(a=>a.CodConto ==  Entity.CodContoDaSostituire || string.IsNullOrWhiteSpace(a.CodConto) ).Count() == 0)
        {
            messageList.Add(new MessageItem("Non esistono righe con la contropartita selezionata."));
        }
    }
    /// <summary>
    /// Each check asks its own Yes/No question. Any answer other than Yes adds a cancel message, so
    /// both questions can be asked and both messages can be added in one run.
    /// </summary>
    private void OnBeforeAction_Ok(MessageList messageList)
    {
        if(Entity.RigheNatura.Where(a=> a.CodIva== "" || a.CodIva == null).Count()> 0)
        {
            if(ClientCommand.ShowUserMessage(new TextItem("Esistono righe per le quali non è stato indicato un codice iva. Si vuole continuare?"), Pellarex.EstroAF.UserMessageButton.YesNo)!=Pellarex.EstroAF.UserMessageResult.Yes)
            {
                messageList.Add(new MessageItem("Operazione annullata dall'utente"));
            }
        }
        if(Entity.Righe.Where(a=> string.IsNullOrEmpty(a.CodConto )).Count()!= 0)
        {
            if(ClientCommand.ShowUserMessage(new TextItem("Esistono righe per le quali non è stata indicata una contropartita. Si vuole continuare?"), Pellarex.EstroAF.UserMessageButton.YesNo)!=Pellarex.EstroAF.UserMessageResult.Yes)
            {
                messageList.Add(new MessageItem("Operazione annullata dall'utente"));
            }
        }
    }
    /// <summary>
    /// Builds new objects rather than passing on the grid rows. A null Righe or RigheNatura gives
    /// an empty list instead of a null one.
    /// </summary>
    private void OnAction_Ok()
    {
        List<TELContropartitaEntity> listContropartite = new List<TELContropartitaEntity>();
        if(Entity.Righe != null)
        {
            foreach(var riga in Entity.Righe)
            {
                listContropartite.Add(new TELContropartitaEntity
                {
                    Articolo = riga.Articolo,
                    CodConto = riga.CodConto,
                    NumeroLinea = riga.NumeroLinea,
                    Importo = riga.ImportoRiga
                });
            }
        }
        List<AssegnaNaturaFattElRiga> listNature = new List<AssegnaNaturaFattElRiga>();
        if(Entity.RigheNatura != null)
        {
            foreach(var natura in Entity.RigheNatura)
            {
                listNature.Add(new AssegnaNaturaFattElRiga
                {
                    Natura = natura.Natura,
                    CodIva = natura.CodIva,
                    Descrizione = natura.Descrizione,
                    ImponibileImporto = natura.ImponibileImporto,
                    Imposta = natura.Imposta,
                    EsigibilitaIva = natura.EsigibilitaIva
                });
            }
        }

        var result = new AssegnaContropartiteResult();
        result.listContropartite = listContropartite;
        result.listNature = listNature;
        result.IdAnagrafica = Entity.IdAnagrafica;
        result.CausaleContabile = Entity.CausaleContabile;
        // Entity.Result is set only by this action, and the caller reads the outcome from it.
        Entity.Result = result;
    }
    
    /// <summary>
    /// Without a CodContoDaSostituire the blank lines are the target. If CodContoNuovo is blank,
    /// the loop changes nothing.
    /// </summary>
    private void OnAction_SostituisciContropartita()
    {
        List<AssegnaContropartiteFattElRiga> righe = new List<AssegnaContropartiteFattElRiga>();
        
        if(!string.IsNullOrWhiteSpace(Entity.CodContoDaSostituire) && Entity.Righe != null)
        {
            righe = Entity.Righe.Where(a => a.CodConto == Entity.CodContoDaSostituire).ToList();
        }
        else
        {
            // This branch also runs when CodContoDaSostituire is set but Righe is null, and in
            // that case the Where call on null throws.
            righe = Entity.Righe.Where(a => string.IsNullOrWhiteSpace(a.CodConto)).ToList();
        }

        if(righe.Count() > 0)
        {
            foreach(var riga in righe)
            {
                if(!string.IsNullOrWhiteSpace(Entity.CodContoNuovo))
                {
                    riga.CodConto = Entity.CodContoNuovo;
                    // The description comes from the last result of the CodContoNuovo lookup, so
                    // it matches the new account only if that account was picked through the
                    // browser.
                    riga.DescrizioneContropartita = CodContoNuovo.LastBrowserResult["Descrizione"] as string;
                }

            }
        }
    }
	
    #endregion
}
