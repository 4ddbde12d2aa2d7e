/*
 * Configures the bundle variant of the bill-of-materials editor on top of
 * GestioneDistintaBaseManagerBase by narrowing which valuation types, link-row types and article
 * lookups the form offers. OnDataLoaded hides valuation options once data arrives.
 * ImpostaRigaLegame resets the link-row descriptors, and RigheLegami_BeforeDataEdit calls it again
 * on every edit attempt, so the descriptor state follows the current row. The two browser filters
 * build parameter lists and, when date validity is enabled, a where-pattern whose tokens must
 * match the names of the parameters they add. The actions gate the article dashboard and let a
 * shortcut turn the current row into an external service.
 */
using CommonEntity;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;
using Pellarex.Enum;

namespace Pellarex.DistintaBase
{
    public class GestioneDistintaBaseBundleManager : GestioneDistintaBaseManagerBase
    { 
        /// <summary>
        /// Re-exposes the base entity as the bundle entity; the as-cast yields null if mEntity
        /// holds another entity type.
        /// </summary>
        public new GestioneDistintaBaseBundleEntity Entity { get { return mEntity as GestioneDistintaBaseBundleEntity; } }
        #region Events

        protected override void OnDataLoaded()
        {
            // The base runs first so that the descriptors it prepares exist before they are
            // adjusted here.
            base.OnDataLoaded();
            
            CodiceDistinta.ViewName = "AnagraficaArticoliServizi";

            // Adds eleven valuation types to the hidden list; the list is appended to, not
            // cleared, so anything the base already hid stays hidden.
            TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.UsoNoneDistinta);
            TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.UsoAnagrafica);
            TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.UsoFIFO);
            TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.UsoUltimoCarico);
            TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.UsaMediaUltimiCarichi);
            TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.UsaMediaMensile);
            TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.UsaDistintaBase);
            TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.ValorizzazioneSpecifica);
            TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.UsaCostoStandard);
            TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.UsaPrezzoAcquisto);
            TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.UsaDistintaBaseNeutra);
        }

        protected override void ImpostaRigaLegame(RigaLegameDistintaBase rigaLegame)
        {
            // The base setup runs first, and the Clear below discards any link types it hid on
            // this descriptor, leaving RisorsaProduzioneEsterna as the only hidden type.
            base.ImpostaRigaLegame(rigaLegame);
            RigheLegami_TipoRigaLegame.HiddenValues.Clear();
            RigheLegami_TipoRigaLegame.HiddenValues.Add((int)TipoRigaLegameDistintaBase.RisorsaProduzioneEsterna);
            // Only children of type DistintaBase get an editable code that browses the
            // articles/services view; for other types the read-only state and view stay as the
            // base call left them.
            if (rigaLegame.TipoFiglio == TipoRigaLegameDistintaBase.DistintaBase)
            {
                RigheLegami_CodiceElemento.IsReadOnly = false;
                RigheLegami_CodiceElemento.ViewName = "AnagraficaArticoliServizi";
            }

        }
        /// <summary>
        /// Lists only articles with TipoServizioPrepagato 0 and BaseVariante false; with date
        /// validity on, each article must also have a FineValidita that is on or after the
        /// application date, or null.
        /// </summary>
        protected override void Codice_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneDateValidita)
            {
                // Each token names a parameter added below, so the pattern reads as (date ok OR no
                // end date) AND not prepaid AND not variant; without date validity no pattern is
                // set and only the two trailing filters are added.
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla) AND TipoServizioPrepagato AND BaseVariante ";

                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "MAGAnagraficaArticoli", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "MAGAnagraficaArticoli", DataType.Date, Operator.Equal, null));
            }
            arg.Filters.Add(new DataParameter("TipoServizioPrepagato", "TipoServizioPrepagato", "MAGAnagraficaArticoli", DataType.Int, Operator.Equal, 0));
            arg.Filters.Add(new DataParameter("BaseVariante", "BaseVariante", "MAGAnagraficaArticoli", DataType.Boolean, Operator.Equal, false));
        }

        protected override void RigheLegami_CodiceElemento_BrowserFilter(BrowserFilterArg arg)
        {
            // Expects a current link row; its child type chooses both the source table and the
            // filters.
            var row = RigheLegami.CurrentItem as RigaLegameDistintaBase;

            switch (row.TipoFiglio)
            {
                // Prepaid bill-of-materials children are looked up in PRDSemilavoratiDistinta and
                // restricted to the edited code, the plain DistintaBase type and prepaid service.
                case TipoRigaLegameDistintaBase.DistintaPrepagata:
                    if (Entity.AbilitaGestioneDateValidita)
                    {
                        // The += appends to whatever the pattern already holds; starting from an
                        // empty pattern the result is "(FineValidita OR FineValiditaNulla) AND
                        // CodArt AND TipoDistinta AND TipoServizioPrepagato".
                        arg.Filters.ForceWherePattern += "(FineValidita OR FineValiditaNulla)";
                        arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "PRDSemilavoratiDistinta", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
                        arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "PRDSemilavoratiDistinta", DataType.Date, Operator.Equal, null));
                    }
                    // The AND tail is joined only when a pattern exists; otherwise the three
                    // filters are added with no pattern, and how they combine is left to the
                    // filter list's default.
                    if (!string.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
                    {
                        arg.Filters.ForceWherePattern += " AND CodArt AND TipoDistinta AND TipoServizioPrepagato";
                    }
                    arg.Filters.Add(new DataParameter("CodArt", "CodArt", "PRDSemilavoratiDistinta", DataType.String, Operator.Equal, this.Entity.CodiceDistinta));
                    arg.Filters.Add(new DataParameter("TipoDistinta", "TipoDistinta", "PRDSemilavoratiDistinta", DataType.Int, Operator.Equal, (int)TipoDistintaBase.DistintaBase));
                    arg.Filters.Add(new DataParameter("TipoServizioPrepagato", "TipoServizioPrepagato", "PRDSemilavoratiDistinta", DataType.Int, Operator.Equal, TipoServizioPrepagato.Prepagato));
                    break;
                // Bill-of-materials, raw-material and external-service children are looked up in
                // the article master with the same code restriction and non-prepaid service, but
                // with no bill-of-materials type filter.
                case TipoRigaLegameDistintaBase.DistintaBase:
                case TipoRigaLegameDistintaBase.MateriaPrima:
                case TipoRigaLegameDistintaBase.ServizioEsterno:
                    if (Entity.AbilitaGestioneDateValidita)
                    {
                        arg.Filters.ForceWherePattern += "(FineValidita OR FineValiditaNulla)";
                        arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "MAGAnagraficaArticoli", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
                        arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "MAGAnagraficaArticoli", DataType.Date, Operator.Equal, null));
                    }
                    if (!string.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
                    {
                        arg.Filters.ForceWherePattern += " AND CodArt AND TipoServizioPrepagato";
                    }
                    arg.Filters.Add(new DataParameter("CodArt", "CodArt", "MAGAnagraficaArticoli", DataType.String, Operator.Equal, this.Entity.CodiceDistinta));
                    arg.Filters.Add(new DataParameter("TipoServizioPrepagato", "TipoServizioPrepagato", "MAGAnagraficaArticoli", DataType.Int, Operator.Equal, 0));
                    break;
            }
        }

        protected override void RigheLegami_BeforeDataEdit(BeforeDataEditArg arg)
        {
            // The base handler runs first; the row taken from arg.CurrentItem is assumed non-null
            // by the checks below.
            base.RigheLegami_BeforeDataEdit(arg);
            var row = arg.CurrentItem as RigaLegameDistintaBase;
            // The outer if governs the inner one, so a change of TipoFiglio away from DistintaBase
            // is refused only when the row already has a child code or a description.
            if (arg.Property == "TipoFiglio" && row.TipoFiglio != TipoRigaLegameDistintaBase.DistintaBase)
            //Dal momento che il campo TipoFiglio è filtrato di base per DistBase il Codice figlio risulta readonly. Si permette 
            //il cambio di TipoFiglio se non è stato ancora valorizzato una volta
            if (!string.IsNullOrWhiteSpace(row.CodiceFiglio) || !string.IsNullOrWhiteSpace(row.Descrizione))
            {
                arg.CancelMessage = new TextItem("Campo non editabile", -1);
            }
            // Blocks editing the semi-finished revision on raw-material rows while that value is
            // still 0.
            if (arg.Property == "IdRevisioneSemilavorato" && row.TipoFiglio == TipoRigaLegameDistintaBase.MateriaPrima && row.IdRevisioneSemilavorato == 0)
            {
                arg.CancelMessage = new TextItem("Campo non editabile per le materie prime", -1);
            }
            // Runs even when the edit was cancelled, so the descriptor settings for this row are
            // applied again before any edit.
            ImpostaRigaLegame(row);
        }

        protected override bool OnAllowAction(string action)
        {
            if (action == "CMCruscottoArticoliPF")
            {
                // Requires a non-blank code, and then either a bill-of-materials type that is
                // neither Artificiale nor Setup or an article type of Articolo; for example, a
                // Setup bill with article type Articolo is allowed, while a Setup bill of another
                // article type is not.
                return (!string.IsNullOrWhiteSpace(Entity.CodiceDistinta) && ((Entity.TipoDistintaBase != TipoDistintaBase.Artificiale && Entity.TipoDistintaBase != TipoDistintaBase.Setup) || Entity.TipoArticolo == TipoArticolo.Articolo));
            }
            else
                return base.OnAllowAction(action);
        }

        protected override void OnAction(string action)
        {
            // The base action runs first for every action.
            base.OnAction(action);
            // The current row is read up front but used only by SKTipoLegameSE, which switches it
            // to an external-service child.
            var row = RigheLegami.CurrentItem as RigaLegameDistintaBase;
            switch(action)
            {
                case "SKTipoLegameSE":
                    row.TipoFiglio = TipoRigaLegameDistintaBase.ServizioEsterno;
                    break;
            }
        }
        #endregion
    }
}
