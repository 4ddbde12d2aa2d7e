/*
 * Edits one row of an economic budget. OnInit wires the cost-centre, sub-centre and
 * analytic-account lookups with their views and browse filters. OnDataLoaded locks some of them
 * according to the analytic display type in ParametriBDGEconomico, and OnDataChanged fills the
 * matching description each time a code changes. Those lookups go through the server command's
 * AlbeTor, so OnInit must run first. Ok hands back the entity itself as Result, without a server
 * call.
 */
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita;

public class DettaglioRigaBudgetEconomicoManager : UIManagerBase
{
    /// <summary>
    /// Supplies the AlbeTor used by the description lookups in OnDataChanged.
    /// </summary>
    private ModalCommand mServerCommand;

    public CodeControlDescriptor CentroDiCosto { get; protected set; }
    public CodeControlDescriptor SottocentroDiCosto { get; protected set; }
    public CodeControlDescriptor ContoAnalitico { get; protected set; }
    public DettaglioRigaBudgetEconomicoEntity Entity => (DettaglioRigaBudgetEconomicoEntity)mEntity;

    public DettaglioRigaBudgetEconomicoManager()
    {
    }

    public override void OnInit()
    {
        base.OnInit();
        mServerCommand = CreateCommand<ModalCommand>();

        ContoAnalitico.ViewName = "PianoContiAnaliticoSottCDC";
        ContoAnalitico.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
        ContoAnalitico.BrowserStart = UIUtility.BrowserStartPDCA;
        ContoAnalitico.BrowserFilter = ContoAnalitico_BrowserFilter;

        CentroDiCosto.ViewName = "CentriCosto";
        CentroDiCosto.BrowserFilter = CentroDiCosto_BrowserFilter;

        SottocentroDiCosto.ViewName = "SottoCentriDiCosto";
        SottocentroDiCosto.BrowserFilter = SottocentroDiCosto_BrowserFilter;
    }



    protected override void OnDataLoaded()
    {
        base.OnDataLoaded();
        // Each listed display type makes a fixed set of lookups read-only, and any other value
        // leaves all three editable. SottocentroDiCosto is locked in every listed case except the
        // last, which locks only ContoAnalitico.
        switch (Entity.ParametriBDGEconomico.TipoVisualizzazioneAnalitica)
        {
            case TipoVisualizzazioneAnalitica.Sotto_Sotto_Sotto_Conto:
                CentroDiCosto.IsReadOnly = true;
                ContoAnalitico.IsReadOnly = true;
                SottocentroDiCosto.IsReadOnly = true;
                break;
            case TipoVisualizzazioneAnalitica.Sotto_Sotto_Sotto_Sottoconto_Sotto_CentroDiCosto_Sotto_Sottocentro:
                ContoAnalitico.IsReadOnly = true;
                SottocentroDiCosto.IsReadOnly = true;
                break;
            case TipoVisualizzazioneAnalitica.Sotto_Sotto_Sotto_Sotto_Sottoconto_Sotto_Sottocentro:
                CentroDiCosto.IsReadOnly = true;
                SottocentroDiCosto.IsReadOnly = true;
                break;
            case TipoVisualizzazioneAnalitica.Sotto_Sotto_Sotto_Sotto_Sottocentro:
                SottocentroDiCosto.IsReadOnly = true;
                break;
            case TipoVisualizzazioneAnalitica.Sotto_Sotto_Sotto_Sotto_Sottoconto:
                ContoAnalitico.IsReadOnly = true;
                break;
        }
    }

    protected override void OnAction(string action)
    {
        if (action == "Ok")
        {
            // The dialog result is the edited entity itself, so the caller reads the chosen codes
            // and descriptions from it.
            Entity.Result = Entity;
        }
        base.OnAction(action);
    }

    protected override void OnDataChanged(DataChangedEventArgs e)
    {
        base.OnDataChanged(e);

        switch (e.Property)
        {
            case "CodCdc":
                // A non-empty code is looked up through the server command and its description
                // copied; clearing the code clears the description. The same rule holds for the
                // two cases below.
                if (!string.IsNullOrEmpty(Entity.CodCdc))
                {
                    var obj = AlbeTorAnalitica.GetCentroDiCosto(mServerCommand.AlbeTor, Entity.CodCdc);
                    Entity.DescrizioneCdc = obj.Descrizione;
                }
                else
                {
                    Entity.DescrizioneCdc = string.Empty;
                }
                break;
            case "CodSottoCdc":
                if (!string.IsNullOrEmpty(Entity.CodSottoCdc))
                {
                    var obj = AlbeTorAnalitica.GetSottoCentroDiCosto(mServerCommand.AlbeTor, Entity.CodSottoCdc);
                    Entity.DescrizioneSottoCdc = obj.Descrizione;
                }
                else
                {
                    Entity.DescrizioneSottoCdc = string.Empty;
                }
                break;
            case "CodContoAnalitico":
                if (!string.IsNullOrEmpty(Entity.CodContoAnalitico))
                {
                    var obj = AlbeTorCommon.GetPianoDeiContiAnalitico(mServerCommand.AlbeTor, Entity.CodContoAnalitico);
                    Entity.DescrizioneContoAnalitico = obj.Descrizione;
                }
                else
                {
                    Entity.DescrizioneContoAnalitico = string.Empty;
                }

                break;
        }
    }

    private void ContoAnalitico_BrowserFilter(BrowserFilterArg arg)
    {
        if (Entity.AbilitaGestioneDateValidita)
        {
            // The pattern joins the two named parameters with OR, so the browser lists accounts
            // whose end of validity is on or after the application date or is not set; without the
            // flag no filter is added.
            arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla)";
            arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "ANAPianoConti", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
            arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "ANAPianoConti", DataType.Date, Operator.Equal, null));
        }
    }

    private void CentroDiCosto_BrowserFilter(BrowserFilterArg arg)
    {
        // Only cost centres whose TipoRiparto is Ripartizione or Entrambi can be picked, again
        // joined with OR by the pattern.
        arg.Filters.ForceWherePattern = "(TipoRiparto OR TipoRipartoTutti)";
        arg.Filters.Add(new DataParameter("TipoRiparto", "TipoRiparto", "ANACentriCosto", DataType.Int, Operator.Equal, TipoRipartoCdcCom.Ripartizione));
        arg.Filters.Add(new DataParameter("TipoRipartoTutti", "TipoRiparto", "ANACentriCosto", DataType.Int, Operator.Equal, TipoRipartoCdcCom.Entrambi));
    }

    private void SottocentroDiCosto_BrowserFilter(BrowserFilterArg arg)
    {
        // Sub-centres are limited to those paired with the chosen cost centre in
        // ANAMatriceCentriCosto; with no centre chosen, the list is unfiltered.
        if (!string.IsNullOrWhiteSpace(Entity.CodCdc))
        {
            arg.Filters.Add(new DataParameter("CodCdc", "CodCdc", "ANAMatriceCentriCosto", DataType.String, Operator.Equal, Entity.CodCdc));
        }
    }
}
