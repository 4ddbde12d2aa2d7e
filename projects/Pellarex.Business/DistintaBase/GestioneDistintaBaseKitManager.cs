/*
 * Configures the editing mask for kit bills of materials on top of the shared bill-of-materials
 * manager. After data load it narrows the selectable valuation types, and for each link row it
 * limits the row types and the lookup view. Two browser-filter handlers build the search criteria
 * for the kit code and for row elements: they keep only kit articles, exclude the kit's own code
 * and, when date validity is on, keep only items not expired at the application date. Edit and
 * action hooks block changes to the child type or revision on some rows, reapply the row settings,
 * enable a dashboard command and switch a row to subcontracting. Most overrides call the base
 * implementation first and then adjust its result.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.DistintaBase
{
    /// <summary>
    ///  Classe di tipo manager per la gestione delle distinte base prodotti
    /// </summary>
    public class GestioneDistintaBaseKitManager : GestioneDistintaBaseManagerBase
    {
        #region Proprietà pubbliche

        /// <summary>
        ///  Entità della maschera
        /// </summary>
        public GestioneDistintaBaseKitEntity Entity
        {
            // Uses an as-cast, so it yields null when the mask's entity is not a kit entity.
            get { return base.mEntity as GestioneDistintaBaseKitEntity; }
        }

        #endregion

        #region Metodi

        /// <summary>
        ///  Metodo personalizzabile per la gestione degli eventi di 
        ///  fine caricamento dei dati nel controllo manager
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            CodiceDistinta.ViewName = "AnagraficaArticoliServizi";
            // Hides eleven valuation types from the selector after the base load, so they apply on
            // top of what the base configured. Only the types not listed here stay selectable for
            // a kit.
            TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.Calcolato);
            TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.ListinoAcquisti);
            TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.Nessuno);
            TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.UltimoCosto);
            TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.DaGruppo);
            TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.DocumentoOrdineCliente);
            TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.DocumentoOrdineFornitore);
            TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.MultiVarianti);
            TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.Costo);
            TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.CostoStandard);
            TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.DelPadre);
        }

        /// <summary>
        ///  Metodo personalizzabile per l'impostazione delle proprietà delle righe di legami tra distinte base
        /// </summary>
        /// <param name="rigaLegame">Riga del legame</param>
        protected override void ImpostaRigaLegame(RigaLegameDistintaBase rigaLegame)
        {
            base.ImpostaRigaLegame(rigaLegame);

            // Clearing first discards any values hidden by the base call above or by an earlier
            // row. After each call, exactly Montaggio is hidden for the current row.
            RigheLegami_TipoRigaLegame.HiddenValues.Clear();
            RigheLegami_TipoRigaLegame.HiddenValues.Add(TipoRigaLegameDistintaBase.Montaggio);

            // Only single-code rows get the element code made editable with the article/service
            // view; other child types keep what the base method set.
            if (rigaLegame.TipoFiglio == TipoRigaLegameDistintaBase.SingoloCodice)
            {
                RigheLegami_CodiceElemento.IsReadOnly = false;
                RigheLegami_CodiceElemento.ViewName = "AnagraficaArticoliServizi";
            }
        }

        /// <summary>
        /// Metodo personalizzabile per la gestione degli eventi di BrowserFilter
        /// </summary>
        /// <param name="arg">Parametri del browser</param>
        protected override void Codice_BrowserFilter(BrowserFilterArg arg)
        {
            if (this.Entity.AbilitaGestioneDateValidita)
            {
                // The forced pattern ties the named parameters together. An article qualifies if
                // its end date is on or after the application date or is empty, and it must also
                // match the kit-article type and not be a variant base. For example, with
                // application day 10 and end days 9, 12 and empty, only the last two pass.
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla) AND TipoServizioPrepagato AND BaseVariante ";
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "MAGAnagraficaArticoli", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "MAGAnagraficaArticoli", DataType.Date, Operator.Equal, null));

            }
            // These two parameters are added whether or not date validity is enabled; when it is
            // off, no pattern is forced.
            arg.Filters.Add(new DataParameter("TipoServizioPrepagato", "TipoServizioPrepagato", "MAGAnagraficaArticoli", DataType.Int, Operator.Equal, (int)TipoServizioPrepagato.ArticoloDelKit));
            arg.Filters.Add(new DataParameter("BaseVariante", "BaseVariante", "MAGAnagraficaArticoli", DataType.Boolean, Operator.Equal, false));

        }

        /// <summary>
        /// Metodo personalizzabile per la gestione dell'evento relativo al filtro 
        /// di ricerca per il controllo utilizzato per le righe del legami a livello di codice elemento
        /// </summary>
        /// <param name="arg">Parametri del browser</param>
        protected override void RigheLegami_CodiceElemento_BrowserFilter(BrowserFilterArg arg)
        {
            // The filter depends on the child type of the row currently selected in the link grid.
            RigaLegameDistintaBase riga = RigheLegami.CurrentItem as RigaLegameDistintaBase;

            System.Text.StringBuilder forceWherePattern = new System.Text.StringBuilder();
            // Raw materials, single codes and subcontracting search the article registry.
            // Semi-finished rows search the semi-finished table restricted to kit bills. Other
            // child types add no filter.
            switch (riga.TipoFiglio)
            {
                case TipoRigaLegameDistintaBase.MateriaPrima:
                case TipoRigaLegameDistintaBase.SingoloCodice:
                case TipoRigaLegameDistintaBase.SubFornitura:

                    if (this.Entity.AbilitaGestioneDateValidita)
                    {
                        // Appends rather than assigns, so any pattern already on the filter is
                        // extended.
                        arg.Filters.ForceWherePattern += "(FineValidita OR FineValiditaNulla)";
                        arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "MAGAnagraficaArticoli", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
                        arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "MAGAnagraficaArticoli", DataType.Date, Operator.Equal, null));

                    }
                    // The AND clause is appended only when a pattern already exists. With date
                    // validity off and no prior pattern, the parameters are added with no forced
                    // pattern.
                    if (!string.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
                        arg.Filters.ForceWherePattern += " AND CodArt AND TipoServizioPrepagato";

                    // Excludes the kit's own code, so a kit cannot be offered as one of its own
                    // components.
                    arg.Filters.Add(new DataParameter("CodArt", "CodArt", "MAGAnagraficaArticoli", DataType.String, Operator.NotEqual, this.Entity.CodiceDistinta));
                    arg.Filters.Add(new DataParameter("TipoServizioPrepagato", "TipoServizioPrepagato", "MAGAnagraficaArticoli", DataType.Int, Operator.Equal, (int)TipoServizioPrepagato.ArticoloDelKit));


                    break;
                case TipoRigaLegameDistintaBase.Semilavorato:

                    forceWherePattern.Clear();
                    if (this.Entity.AbilitaGestioneDateValidita)
                    {
                        forceWherePattern.Append("(FineValidita OR FineValiditaNulla)");
                        arg.Filters.ForceWherePattern += forceWherePattern.ToString();
                        arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "PRDSemilavoratiDistinta", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
                        arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "PRDSemilavoratiDistinta", DataType.Date, Operator.Equal, null));

                    }
                    // Same rule as for articles: the clause is appended only to an existing
                    // pattern, here also naming TipoDistinta.
                    if (!string.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
                        arg.Filters.ForceWherePattern += " AND CodArt AND TipoDistinta AND TipoServizioPrepagato";

                    arg.Filters.Add(new DataParameter("CodArt", "CodArt", "PRDSemilavoratiDistinta", DataType.String, Operator.NotEqual, this.Entity.CodiceDistinta));
                    // Only semi-finished items whose bill is a kit bill and that are marked as kit
                    // articles are offered.
                    arg.Filters.Add(new DataParameter("TipoDistinta", "TipoDistinta", "PRDSemilavoratiDistinta", DataType.Int, Operator.Equal, TipoDistintaBase.DistintaBaseKit));
                    arg.Filters.Add(new DataParameter("TipoServizioPrepagato", "TipoServizioPrepagato", "PRDSemilavoratiDistinta", DataType.Int, Operator.Equal, TipoServizioPrepagato.ArticoloDelKit));

                    break;
            }
        }
        /// <summary>
        ///  Metodo personalizzabile per la gestione degli eventi di 
        ///  prima della modifica di una riga di un legame
        /// </summary>
        /// <param name="arg">Parametri dell'evento</param>
        protected override void RigheLegami_BeforeDataEdit(BeforeDataEditArg arg)
        {
            base.RigheLegami_BeforeDataEdit(arg);

            RigaLegameDistintaBase riga = arg.CurrentItem as RigaLegameDistintaBase;

            // Once a row that is not single-code has a child code or a description, its child type
            // can no longer be changed; the edit is refused through CancelMessage.
            if (arg.Property == "TipoFiglio" && riga.TipoFiglio != TipoRigaLegameDistintaBase.SingoloCodice)
            {
                if (!string.IsNullOrWhiteSpace(riga.CodiceFiglio) || !string.IsNullOrWhiteSpace(riga.Descrizione))
                {
                    arg.CancelMessage = new TextItem("Campo non editabile", -1);
                }
            }

            // A raw-material row with revision 0 cannot have its semi-finished revision edited.
            // Rows of other types, or with a nonzero revision, pass this check.
            if (arg.Property == "IdRevisioneSemilavorato" && riga.TipoFiglio == TipoRigaLegameDistintaBase.MateriaPrima && riga.IdRevisioneSemilavorato == 0)
            {
                arg.CancelMessage = new TextItem("Campo non editabile per le materie prime", -1);
            }

            // Reapplies the column settings for the row being edited, whether or not the edit was
            // cancelled above, so the element lookup and the hidden types match its current child
            // type.
            ImpostaRigaLegame(riga);
        }
        /// <summary>
        /// Metodo personalizzabile per la gestione dell'evento AllowAction
        /// </summary>
        /// <param name="action">Azione</param>
        protected override bool OnAllowAction(string action)
        {
            AbstractUpdatableEntity row = this.RigheLegami.CurrentItem as AbstractUpdatableEntity;

            if (action == "CMCruscottoArticoliPF")
            {
                // && binds tighter than ||, so the command is enabled when the kit code is set and
                // either the bill type is neither DistintaBase nor Semilavorato, or the article is
                // a finished product. For example, code set, type Semilavorato and article
                // ProdottoFinito gives true; the same with another article type gives false.
                return !string.IsNullOrWhiteSpace(this.Entity.CodiceDistinta) && (this.Entity.TipoDistintaBase != TipoDistintaBase.DistintaBase && this.Entity.TipoDistintaBase != TipoDistintaBase.Semilavorato || this.Entity.TipoArticolo == TipoArticolo.ProdottoFinito);
            }

            // All other actions keep the base decision.
            return base.OnAllowAction(action);
        }
        /// <summary>
        /// Metodo personalizzabile per la gestione dell'evento 'Action'
        /// </summary>
        /// <param name="action">Azione</param>
        protected override void OnAction(string action)
        {
            base.OnAction(action);

            RigaLegameDistintaBase riga = RigheLegami.CurrentItem as RigaLegameDistintaBase;

            // This action turns the selected row into a subcontracting link, after the base action
            // has run.
            if (action == "SKTipoLegameSE")
            {
                riga.TipoFiglio = TipoRigaLegameDistintaBase.SubFornitura;
            }
        }

        #endregion
    }
}
