/*
 * Runs a wizard that sets supplier qualification classes, either by supplier questionnaires or by
 * article qualification. It sets up the article, supplier, supplier-category and
 * qualification-criterion lookups, and filters each one on the values already chosen. When the
 * supplier or the criterion changes, OnDataChanged loads that record through the server command
 * and copies its supplier category into the entity, and the browser filters then read that
 * category. The analysis type and the loaded criterion decide which columns are hidden in the
 * selection, simulation, control and result lists. Supplier and criterion lookups use the command
 * created in OnInit, so OnInit must run before any data change.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using System;

namespace Pellarex.Qualita
{
    public class ImpostaQualificazioneFornitoriManager : CategorieArticoliWizardManager
    {
        #region Variabili
        /// <summary>
        /// Created in OnInit. Its AlbeTor member is cast to EDIAbstractFactoryBase to load the
        /// supplier record and the qualification criterion in OnDataChanged.
        /// </summary>
        protected WizardCommand mServerCommand;
        #endregion

        #region UI Properties
        public CodeControlDescriptor ArticoloDa { get; protected set; }
        public CodeControlDescriptor ArticoloA { get; protected set; }
        public CodeControlDescriptor IdFornitore { get; protected set; }
        public CodeControlDescriptor CategoriaFornitore { get; protected set; }
        public CodeControlDescriptor CriterioQualificazione { get; protected set; }
        public ComboControlDescriptor TipoAnalisi { get; protected set; }
        public ListViewControlDescriptor SelezioneFornitoriMaster { get; protected set; }
        public ListViewControlDescriptor SelezioneFornitoriSlave { get; protected set; }
        public CodeControlDescriptor SelezioneFornitoriMaster_Fornitore { get; protected set; }
        public CodeControlDescriptor SelezioneFornitori_ClasseQualificazioneAttuale { get; protected set; }
        public CodeControlDescriptor SelezioneFornitori_ClasseQualificazione { get; protected set; }
        public CodeControlDescriptor SelezioneFornitoriMaster_Articolo { get; protected set; }
        public GridControlDescriptor SimulazioneFornitoriMaster { get; protected set; }
        public GridControlDescriptor SimulazioneFornitoriSlave { get; protected set; }
        public ListViewControlDescriptor ListaControlloFornitoriMaster { get; protected set; }
        public ListViewControlDescriptor ListaControlloFornitoriSlave { get; protected set; }
        public ListViewControlDescriptor ListaControlloFornitoriNegativi { get; protected set; }
        public ListViewControlDescriptor ListaControlloFornitoriArticoliNegativi { get; protected set; }
        public OperationResultControlDescriptor Esito { get; protected set; }
        #endregion

        #region Entity
        /// <summary>
        /// Property <c>Entity</c> Impostazione Qualificazione Fornitori.
        /// </summary>
        public ImpostaQualificazioneFornitoriEntity Entity
        {
            // A direct cast, so a base entity of any other type throws InvalidCastException
            // instead of yielding null.
            get { return (ImpostaQualificazioneFornitoriEntity)mEntity; }
        }
        #endregion

        #region UI Events
        public override void OnInit()
        {
            base.OnInit();

            // Must be created before OnDataChanged handles IdFornitore or CriterioQualificazione,
            // because both cases read mServerCommand.AlbeTor.
            mServerCommand = CreateCommand<WizardCommand>();

            ArticoloDa.ViewName = "AnagraficaArticoli";
            // Both article bounds share one filter, so the "from" and "to" lookups offer the same
            // set of articles.
            ArticoloDa.BrowserFilter = new Action<BrowserFilterArg>(Articoli_BrowserFilter);

            ArticoloA.ViewName = "AnagraficaArticoli";
            ArticoloA.BrowserFilter = new Action<BrowserFilterArg>(Articoli_BrowserFilter);

            IdFornitore.ViewName = "AnagraficaFornitori";
            // Supplier lookup narrowed by validity date, by the chosen supplier category and by
            // the category of the loaded criterion.
            IdFornitore.BrowserFilter = new Action<BrowserFilterArg>(IdFornitore_BrowserFilter);

            CategoriaFornitore.ViewName = "CategorieFornitori";
            CategoriaFornitore.BrowserFilter = new Action<BrowserFilterArg>(CategoriaFornitore_BrowserFilter);

            CriterioQualificazione.ViewName = "CriteriQualificazioneFornitori";
            CriterioQualificazione.BrowserFilter = new Action<BrowserFilterArg>(CriterioQualificazione_BrowserFilter);

            // Historical-data analysis is removed from the analysis-type combo, so it cannot be
            // picked in this wizard.
            TipoAnalisi.HiddenValues.Add((int)TipoAnalisiQualita.AnalisiDatiStorici);

            // Simulation rows come from the wizard itself: the user can edit them but cannot add
            // or delete rows.
            SimulazioneFornitoriMaster.AllowAddNew = false;
            SimulazioneFornitoriMaster.AllowDelete = false;

            SimulazioneFornitoriSlave.AllowAddNew = false;
            SimulazioneFornitoriSlave.AllowDelete = false;

            SelezioneFornitoriMaster_Fornitore.ViewName = "AnagraficaFornitori";
            // Supplier, current class and article in the selection list are read-only. Only the
            // new qualification class stays editable.
            SelezioneFornitoriMaster_Fornitore.IsReadOnly = true;

            SelezioneFornitori_ClasseQualificazioneAttuale.ViewName = "QualificazioneFornitori";
            SelezioneFornitori_ClasseQualificazioneAttuale.IsReadOnly = true;

            SelezioneFornitori_ClasseQualificazione.ViewName = "QualificazioneFornitori";

            SelezioneFornitoriMaster_Articolo.ViewName = "AnagraficaArticoli";
            SelezioneFornitoriMaster_Articolo.IsReadOnly = true;

            // Picking a row in the master selection list opens that supplier's card.
            SelezioneFornitoriMaster.UserSelect = new Action<UserSelectArg>(SelezioneFornitoriMaster_UserSelect);

            // Picking a row in the positive result list opens a card that depends on the analysis
            // type.
            Esito.PositiveControlDescriptor.UserSelect = new Action<UserSelectArg>(PositiveControlDescriptor_UserSelect);
        }

        protected override bool OnAllowAction(string action)
        {
            // LastPhase is refused only while the wizard is in the "Filtri" state and is allowed
            // in every other state. All other actions follow the base rule.
            if (action == "LastPhase")
            {
                if (Entity.CurrentState == "Filtri")
                {
                    return false;
                }

                return true;
            }

            return base.OnAllowAction(action);
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case "TipoAnalisi":
                    {
                        // The analysis type decides which class and article columns are shown, so
                        // the hidden columns are rebuilt.
                        SetVisibilitaColonne();

                        break;
                    }

                case "IdFornitore":
                    {
                        // A zero IdFornitore means no supplier. That case clears only the
                        // supplier's category and leaves CategoriaFornitore as the user set it.
                        if (Entity.IdFornitore != 0)
                        {
                            AnagraficaFornitore anagFornitore = AlbeTorCommon.GetAnagraficaFornitore((EDIAbstractFactoryBase)mServerCommand.AlbeTor, Entity.IdFornitore);

                            if (anagFornitore.IsValid)
                            {
                                Entity.Fornitore_CategoriaFornitore = anagFornitore.Categoria;
                            }
                            else
                            {
                                Entity.Fornitore_CategoriaFornitore = string.Empty;
                            }

                            // The chosen category is always replaced by the supplier's category,
                            // even when it is empty. Example: a supplier in category "C" sets
                            // CategoriaFornitore to "C". An invalid supplier record clears it.
                            Entity.CategoriaFornitore = Entity.Fornitore_CategoriaFornitore;
                        }
                        else
                        {
                            Entity.Fornitore_CategoriaFornitore = string.Empty;
                        }

                        break;
                    }

                case "CriterioQualificazione":
                    {
                        // An empty criterion code clears the stored criterion. A code whose record
                        // is not valid also stores null.
                        if (!string.IsNullOrEmpty(Entity.CriterioQualificazione))
                        {
                            CriterioQualificazioneFornitore criterioQualificazioneFornitore = AlbeTorGestioneQualita.GetCriterioQualificazioneFornitore((EDIAbstractFactoryBase)mServerCommand.AlbeTor, Entity.CriterioQualificazione);

                            if (criterioQualificazioneFornitore.IsValid)
                            {
                                Entity.SetCriterioQualificazioneEDI(criterioQualificazioneFornitore);
                            }
                            else
                            {
                                Entity.SetCriterioQualificazioneEDI(null);
                            }

                            // Only a criterion that was found overwrites CategoriaFornitore.
                            // Clearing the criterion leaves the category unchanged.
                            if (Entity.CriterioQualificazioneEDI != null)
                            {
                                Entity.CategoriaFornitore = Entity.CriterioQualificazioneEDI.CategoriaFornitore;
                            }
                        }
                        else
                        {
                            Entity.SetCriterioQualificazioneEDI(null);
                        }

                        // The questionnaire-score columns depend on the criterion, so they are
                        // recomputed even when the criterion is cleared.
                        SetVisibilitaColonne();

                        break;
                    }
            }
        }
        #endregion

        #region Gestione eventi
        private void Articoli_BrowserFilter(BrowserFilterArg arg)
        {
            // With validity dates enabled, only articles whose end date is on or after the
            // application date, or that have no end date, are offered. The pattern ORs the two
            // parameters by their names.
            if (Entity.AbilitaGestioneDateValidita)
            {
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla)";
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "MAGAnagraficaArticoli", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "MAGAnagraficaArticoli", DataType.Date, Operator.Equal, null));
            }
        }

        private void IdFornitore_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneDateValidita)
            {
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla)";
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "STDAnagraficaFornitori", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDAnagraficaFornitori", DataType.Date, Operator.Equal, null));
            }

            // " AND " is added only when the pattern already has text. Example: dates disabled and
            // category "C" give the pattern " CategoriaFornitore_CodCatFornitore " on its own.
            if (!string.IsNullOrEmpty(Entity.CategoriaFornitore))
            {
                if (!string.IsNullOrEmpty(arg.Filters.ForceWherePattern))
                {
                    arg.Filters.ForceWherePattern += " AND ";
                }

                arg.Filters.ForceWherePattern += " CategoriaFornitore_CodCatFornitore ";
                arg.Filters.Add(new DataParameter("CategoriaFornitore_CodCatFornitore", "CodCatFornitore", "STDAnagraficaFornitori", DataType.String, Operator.Equal, Entity.CategoriaFornitore));
            }

            // Stacks with the category condition under AND, so a supplier must match both the
            // chosen category and the criterion's category.
            if (!string.IsNullOrEmpty(Entity.CriterioQualificazione) && Entity.CriterioQualificazioneEDI != null)
            {
                if (!string.IsNullOrEmpty(arg.Filters.ForceWherePattern))
                {
                    arg.Filters.ForceWherePattern += " AND ";
                }

                arg.Filters.ForceWherePattern += " CriterioQualificazione_CodCatFornitore ";
                arg.Filters.Add(new DataParameter("CriterioQualificazione_CodCatFornitore", "CodCatFornitore", "STDAnagraficaFornitori", DataType.String, Operator.Equal, Entity.CriterioQualificazioneEDI.CategoriaFornitore));
            }
        }

        private void CategoriaFornitore_BrowserFilter(BrowserFilterArg arg)
        {
            // A chosen supplier restricts the categories to that supplier's own category. A loaded
            // criterion restricts them to the criterion's category.
            if (Entity.IdFornitore != 0)
            {
                arg.Filters.Add(new DataParameter("Fornitore_CodCatFornitore", "CodCatFornitore", "STDCategorieFornitori", DataType.String, Operator.Equal, Entity.Fornitore_CategoriaFornitore));
            }

            if (!string.IsNullOrEmpty(Entity.CriterioQualificazione) && Entity.CriterioQualificazioneEDI != null)
            {
                arg.Filters.Add(new DataParameter("CriterioQualificazione_CodCatFornitore", "CodCatFornitore", "STDCategorieFornitori", DataType.String, Operator.Equal, Entity.CriterioQualificazioneEDI.CategoriaFornitore));
            }
        }

        private void CriterioQualificazione_BrowserFilter(BrowserFilterArg arg)
        {
            // Criteria are narrowed to the category of the chosen supplier and to the selected
            // supplier category, so criteria from other categories cannot be picked.
            if (Entity.IdFornitore != 0)
            {
                arg.Filters.Add(new DataParameter("Fornitore_CodCatFornitore", "CodCatFornitore", "QLTCriteriQualFornitori", DataType.String, Operator.Equal, Entity.Fornitore_CategoriaFornitore));
            }

            if (!string.IsNullOrEmpty(Entity.CategoriaFornitore))
            {
                arg.Filters.Add(new DataParameter("CategoriaFornitore_CodCatFornitore", "CodCatFornitore", "QLTCriteriQualFornitori", DataType.String, Operator.Equal, Entity.CategoriaFornitore));
            }
        }

        private void SelezioneFornitoriMaster_UserSelect(UserSelectArg arg)
        {
            // Keeps the list open while the supplier card is shown.
            arg.CloseWindow = false;

            RigaSelezioneQualificazioneFornitori riga = arg.CurrentItem as RigaSelezioneQualificazioneFornitori;

            ClientCommand.ShowCard("AnagraficaFornitori", riga.IdAnagrafica);
        }

        private void PositiveControlDescriptor_UserSelect(UserSelectArg arg)
        {
            // Keeps the result list open while the card is shown.
            arg.CloseWindow = false;

            RigaEsitoPositivoImpostaQualificazioneFornitori riga = arg.CurrentItem as RigaEsitoPositivoImpostaQualificazioneFornitori;

            // Questionnaire analysis opens the supplier card by IdAnagrafica. Article
            // qualification opens the active supplier-product card by article. Any other type does
            // nothing.
            switch (Entity.TipoAnalisi)
            {
                case TipoAnalisiQualita.QuestionariFornitori:
                {
                    ClientCommand.ShowCard("AnagraficaFornitori", riga.IdAnagrafica);

                    break;
                }

                case TipoAnalisiQualita.QualificaArticoli:
                {
                    ClientCommand.ShowActiveCard("ProdottiFornitori", riga.Articolo);

                    break;
                }
            }
        }
        #endregion

        #region Metodi di utility
        /// <summary>
        /// Recomputes the hidden columns from the analysis type and the loaded criterion. It is
        /// called when either of them changes. ListaControlloFornitoriArticoliNegativi is neither
        /// cleared nor changed here.
        /// </summary>
        private void SetVisibilitaColonne()
        {
            // All seven lists are emptied first, so columns hidden for a previous analysis type or
            // criterion do not stay hidden.
            SelezioneFornitoriMaster.HiddenColumns.Clear();
            SimulazioneFornitoriMaster.HiddenColumns.Clear();
            SimulazioneFornitoriSlave.HiddenColumns.Clear();
            ListaControlloFornitoriMaster.HiddenColumns.Clear();
            ListaControlloFornitoriSlave.HiddenColumns.Clear();
            ListaControlloFornitoriNegativi.HiddenColumns.Clear();
            Esito.PositiveControlDescriptor.HiddenColumns.Clear();

            switch (Entity.TipoAnalisi)
            {
                case TipoAnalisiQualita.QuestionariFornitori:
                {
                    // Questionnaire analysis works per supplier, so the article columns of the
                    // positive result are hidden.
                    Esito.PositiveControlDescriptor.HiddenColumns.Add("Articolo");
                    Esito.PositiveControlDescriptor.HiddenColumns.Add("Descrizione");

                    break;
                }

                case TipoAnalisiQualita.QualificaArticoli:
                {
                    // Article qualification hides the current and proposed class columns in the
                    // supplier lists. The positive result keeps all of its columns.
                    SelezioneFornitoriMaster.HiddenColumns.Add("ClasseQualificazioneAttuale");

                    SimulazioneFornitoriMaster.HiddenColumns.Add("ClasseQualificazioneAttuale");
                    SimulazioneFornitoriMaster.HiddenColumns.Add("ClasseQualificazioneProposta");

                    ListaControlloFornitoriMaster.HiddenColumns.Add("ClasseQualificazioneAttuale");
                    ListaControlloFornitoriMaster.HiddenColumns.Add("ClasseQualificazioneProposta");

                    ListaControlloFornitoriNegativi.HiddenColumns.Add("ClasseQualificazioneAttuale");
                    ListaControlloFornitoriNegativi.HiddenColumns.Add("ClasseQualificazioneProposta");

                    break;
                }
            }

            // A criterion without registry questionnaires hides the questionnaire score in both
            // simulation grids and in the master, slave and negative control lists. With no
            // criterion loaded, the score stays visible.
            if (Entity.CriterioQualificazioneEDI != null)
            {
                if (!Entity.CriterioQualificazioneEDI.QuestionariAnagrafici)
                {
                    SimulazioneFornitoriMaster.HiddenColumns.Add("PunteggioQuestionari");
                    SimulazioneFornitoriSlave.HiddenColumns.Add("PunteggioQuestionari");
                    ListaControlloFornitoriMaster.HiddenColumns.Add("PunteggioQuestionari");
                    ListaControlloFornitoriSlave.HiddenColumns.Add("PunteggioQuestionari");
                    ListaControlloFornitoriNegativi.HiddenColumns.Add("PunteggioQuestionari");
                }
            }
        }
        #endregion
    }
}
