/*
 * Configures a multi-phase wizard screen: it sets up lookup controls, decides which filter fields
 * are editable, and decides which result columns are hidden, all according to the origin and
 * destination types of the selected PianoRibaltamento. OnInit must run first, because it creates
 * mServerCommand; every later handler uses that command's AlbeTor for server lookups.
 * OnDataChanged sends field changes to private handlers, which fetch the plan, Esercizio,
 * CentroDiCosto or Commessa and write defaults back into the entity. Phase navigation is gated by
 * OnAllowAction, using the entity's CurrentState and whether the negative-result paged data is
 * empty. OnAfterAction mirrors that same emptiness check on the Esito control.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Core;
using Pellarex.Enum;

namespace Pellarex.Analitica
{
    public class RibaltamentoAutomaticoManager : UIManagerBase
    {
        #region Fields

        /// <summary>
        /// Assigned only in OnInit; any handler that reaches AlbeTor before then would dereference
        /// null.
        /// </summary>
        protected WizardCommand mServerCommand;
        #endregion


        #region Properties

        /// <summary>
        /// Casts the base mEntity on every access, so an entity of any other type throws
        /// InvalidCastException here rather than returning null.
        /// </summary>
        public RibaltamentoAutomaticoEntity Entity
        {
            get
            {
                return (RibaltamentoAutomaticoEntity)mEntity;
            }
        }
        #endregion


        #region Constructors

        public RibaltamentoAutomaticoManager() { }

        #endregion

        #region Properties

        /// <summary>
        /// OnInit dereferences these descriptors directly, so they must already be populated when
        /// OnInit runs.
        /// </summary>
        public CodeControlDescriptor CentroDiCosto { get; protected set; }

        public CodeControlDescriptor Sottocentro { get; protected set; }

        public CodeControlDescriptor Commessa { get; protected set; }

        public CodeControlDescriptor Sottocommessa { get; protected set; }

        public CodeControlDescriptor CodConto { get; protected set; }

        public ControlDescriptor Infrannuale { get; protected set; }

        public ControlDescriptor DataInizio { get; protected set; }

        public CodeControlDescriptor CodClasse { get; protected set; }

        public OperationResultControlDescriptor Esito { get; protected set; }

        public ListViewControlDescriptor RigheRisultati { get; protected set; }

        public OperationResultControlDescriptor EsitoRibaltamento { get; protected set; }
        #endregion

        #region UIManagerBase members

        public override void OnInit()
        {
            // This command must exist before anything else, because every lookup in this manager
            // goes through its AlbeTor.
            mServerCommand = CreateCommand<WizardCommand>();

            //Inzializzo i codici controlli
            CodConto.Mask = CurrentUserContext.MaskConto(UserContext.Current);
            // The account lookup starts browsing from the shared chart-of-accounts start point and
            // lists only the entries of the PianoDeiContiSoloSottoconti view.
            CodConto.BrowserStart = UIUtility.BrowserStartPDC;
            CodConto.ViewName = "PianoDeiContiSoloSottoconti";

            CentroDiCosto.ViewName = "CentriCosto";
            Sottocentro.ViewName = "SottoCentriDiCosto";
            // The sub-lookup is filtered by the currently chosen Entity.CentriDiCosto, so it only
            // offers rows belonging to that parent.
            Sottocentro.BrowserFilter = Sottocentro_BrowserFilter;

            Commessa.ViewName = "Commesse";
            Sottocommessa.ViewName = "SottoCommesse";
            Sottocommessa.BrowserFilter = Sottocommessa_BrowserFilter;

            CodClasse.ViewName = "NumMovCentriCosto";
            // NumMovCentriCosto is only the starting view; GestisciAbilitazioneControlli switches
            // it to NumMovCommesse when the plan's destination is MovimentoCom.
            CodClasse.BrowserFilter = CodClasse_BrowserFilter;

            //Imposto azione su controllo
            EsitoRibaltamento.PositiveControlDescriptor.UserSelect = EsitoRibaltamento_UserSelect;
        }
        /// <summary>
        /// Navigation rules: going back is blocked only in Esito; jumping to the last phase is
        /// blocked in Filtri and Esito. In ListaControllo, both forward moves require that no
        /// negative results exist, and a null EsitoNegativo counts as none. Example: ListaControllo
        /// with rows in EsitoNegativo.Master gives IsEmpty false, so NextPhase and LastPhase are
        /// both refused.
        /// </summary>
        protected override bool OnAllowAction(String action)
        {
            switch (action)
            {
                case "PreviousPhase":
                    return Entity.CurrentState != "Esito";
                case "LastPhase":
                    switch (Entity.CurrentState)
                    {
                        case "Filtri":
                            return false;
                        case "Esito":
                            return false;
                        case "ListaControllo":
                            // Master is cast to AbstractPagedData; a Master of another type would
                            // throw instead of disabling the action.
                            return Entity.EsitoNegativo != null ? ((AbstractPagedData)Entity.EsitoNegativo.Master).IsEmpty : true;
                        default:
                            return true;
                    };
                case "NextPhase":
                    if (Entity.CurrentState == "ListaControllo")
                    {
                        if (Entity.EsitoNegativo != null)
                        {
                            return ((AbstractPagedData)Entity.EsitoNegativo.Master).IsEmpty;
                        }
                        else
                        {
                            return true;
                        }
                    }
                    return true;
                default:
                    return true;
            };
        }
        protected override void OnAfterAction(String action)
        {
            if (Entity.CurrentState == "Esito")
            {
                // The negative section is shown only when EsitoNegativo exists and its paged data
                // has at least one row.
                Esito.ShowNegativeResult = Entity.EsitoNegativo != null && !((AbstractPagedData)Entity.EsitoNegativo.Master).IsEmpty;
            }
        }
        protected override void OnDataLoaded()
        {
            // After a load, each sub-field is locked whenever its parent code is blank, so it
            // cannot be edited without a parent.
            Sottocentro.IsReadOnly = string.IsNullOrWhiteSpace(Entity.CentriDiCosto);
            Sottocommessa.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Commesse);
        }
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            // The base handler runs before the field-specific reactions below.
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case "PianoRibaltamento":
                    OnDataChanged_CodPiano();
                    break;

                case "Infrannuale":
                    OnDataChanged_Infrannuale();
                    break;

                case "CentroDiCosto":
                    OnDataSlaveChanged_CodiceCDC();
                    break;

                case "Commessa":
                    OnDataSlaveChanged_CodCommessa();
                    break;

                case "DataCompetenzaAl":
                    if (Entity.Infrannuale)
                    {
                        // While Infrannuale is on, changing the end date moves DataCompetenzaDal
                        // to the start of the Esercizio containing that end date.
                        Entity.DataCompetenzaDal = mServerCommand.AlbeTor.GetEsercizio(Entity.DataCompetenzaAl).DataInizio;
                    }
                    break;
            }
        }
        #endregion

        #region Other Functions
        private void EsitoRibaltamento_UserSelect(UserSelectArg arg)
        {
            // The result window stays open so the user can open several movements in turn.
            arg.CloseWindow = false;
            var itemSelected = arg.CurrentItem as RigaMovimentiCreati;
            if (itemSelected == null)
            {
                return;
            }

            // A zero id means no movement of that kind; the two ids are checked independently, so
            // a row with both set opens two cards.
            if (itemSelected.IdMovCdc != 0)
            {
                ClientCommand.ShowCard("MovCdc", itemSelected.IdMovCdc);
            }

            if (itemSelected.IdMovCommessa != 0)
            {
                ClientCommand.ShowCard("MovCommesse", itemSelected.IdMovCommessa);
            }
        }

        private void CodClasse_BrowserFilter(BrowserFilterArg arg)
        {
            // Numbering classes are limited to the year of the destination registration date: a
            // date in year Y filters on CodEsercizio equal to Y.
            arg.Filters.Add(new DataParameter("CodEsercizio", "CodEsercizio", null, DataType.Int, Operator.Equal, Entity.DataRegistrazioneDestinazione.Year));
        }

        private void Sottocentro_BrowserFilter(BrowserFilterArg arg)
        {
            // The filter targets the CodCdc column of ANAMatriceCentriCosto.
            arg.Filters.Add(new DataParameter("CodCdc", "CodCdc", "ANAMatriceCentriCosto", DataType.String, Operator.Equal, Entity.CentriDiCosto));
        }

        private void Sottocommessa_BrowserFilter(BrowserFilterArg arg)
        {
            // The filter targets the CodCommessa column of ANAMatriceCommesse.
            arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, Entity.Commesse));
        }

        private void OnDataChanged_CodPiano()
        {
            // The plan must be loaded first, because the numbering-class default below reads its
            // destination type.
            Entity.SetPianiRibaltamento(mServerCommand.AlbeTor.GetPianoRibaltamento(Entity.PianoRibaltamento));

            if (Entity.PianiRibaltamentoEDI.TipoDestinazione == TipologiaRibaltamento.MovimentoCDC)
            {
                // Only a MovimentoCDC destination takes the CDC default class; every other
                // destination type, ContoAnalitico included, falls into the else branch and gets
                // the Com default.
                Entity.ClasseNumerazione = mServerCommand.AlbeTor.GetParametriAziendaAnalitica().ClasseDefaultMovimentiCDC;
            }
            else
            {
                Entity.ClasseNumerazione = mServerCommand.AlbeTor.GetParametriAziendaAnalitica().ClasseDefaultMovimentiCom;
            }
            // Editability and column visibility are recomputed only after the new plan and class
            // are in place.
            GestisciAbilitazioneControlli();
        }

        private void GestisciAbilitazioneControlli()
        {
            // With no plan, the main inputs are locked; Sottocentro and Sottocommessa are not
            // changed here and keep whatever state they had.
            if (string.IsNullOrWhiteSpace(Entity.PianoRibaltamento))
            {
                CentroDiCosto.IsReadOnly = true;
                Commessa.IsReadOnly = true;
                CodConto.IsReadOnly = true;
                Infrannuale.IsReadOnly = true;
                DataInizio.IsReadOnly = true;
            }
            else
            {
                if (Entity.PianiRibaltamentoEDI != null)
                {
                    // The origin type decides which filter family is editable; an unlisted type
                    // leaves every control as it was.
                    switch (Entity.PianiRibaltamentoEDI.TipoOrigine)
                    {
                        case TipologiaRibaltamento.MovimentoCDC:
                            CentroDiCosto.IsReadOnly = false;
                            Sottocentro.IsReadOnly = false;
                            Commessa.IsReadOnly = true;
                            Sottocommessa.IsReadOnly = true;
                            CodConto.IsReadOnly = true;
                            Infrannuale.IsReadOnly = true;
                            DataInizio.IsReadOnly = false;
                            break;
                        case TipologiaRibaltamento.MovimentoCom:
                            Commessa.IsReadOnly = false;
                            Sottocommessa.IsReadOnly = false;
                            CentroDiCosto.IsReadOnly = true;
                            Sottocentro.IsReadOnly = true;
                            CodConto.IsReadOnly = true;
                            Infrannuale.IsReadOnly = true;
                            DataInizio.IsReadOnly = false;
                            break;
                        case TipologiaRibaltamento.ContoAnalitico:
                            Commessa.IsReadOnly = true;
                            Sottocommessa.IsReadOnly = true;
                            CentroDiCosto.IsReadOnly = true;
                            Sottocentro.IsReadOnly = true;
                            CodConto.IsReadOnly = false;
                            Infrannuale.IsReadOnly = false;
                            DataInizio.IsReadOnly = false;
                            break;
                        default:
                            break;
                    }

                    // Only the two movement destinations change the numbering view; any other type
                    // keeps the previous ViewName.
                    switch (Entity.PianiRibaltamentoEDI.TipoDestinazione)
                    {
                        case TipologiaRibaltamento.MovimentoCDC:
                            CodClasse.ViewName = "NumMovCentriCosto";
                            break;
                        case TipologiaRibaltamento.MovimentoCom:
                            CodClasse.ViewName = "NumMovCommesse";
                            break;
                        default:
                            break;
                    }

                    // Column visibility is refreshed only when plan data is present, since the
                    // method below reads PianiRibaltamentoEDI without a null check.
                    GestisciVisibilitaRigheRisultati();
                }
            }
        }

        private void GestisciVisibilitaRigheRisultati()
        {
            // The list is cleared first, so switching plans never leaves hidden columns from the
            // previous plan.
            RigheRisultati.HiddenColumns.Clear();

            switch (Entity.PianiRibaltamentoEDI.TipoOrigine)
            {
                case TipologiaRibaltamento.MovimentoCDC:
                    RigheRisultati.HiddenColumns.Add("Commessa");
                    RigheRisultati.HiddenColumns.Add("Sottocommessa");
                    break;
                case TipologiaRibaltamento.MovimentoCom:
                    RigheRisultati.HiddenColumns.Add("CentroDiCosto");
                    RigheRisultati.HiddenColumns.Add("Sottocentro");
                    RigheRisultati.HiddenColumns.Add("ContoContabile");
                    break;
                case TipologiaRibaltamento.ContoAnalitico:
                    RigheRisultati.HiddenColumns.Add("CentroDiCosto");
                    RigheRisultati.HiddenColumns.Add("Sottocentro");
                    RigheRisultati.HiddenColumns.Add("Commessa");
                    RigheRisultati.HiddenColumns.Add("Sottocommessa");
                    RigheRisultati.HiddenColumns.Add("ContoAnalitico");
                    break;
                default:
                    break;
            }

            // Destination-based hiding adds to the origin-based list.
            switch (Entity.PianiRibaltamentoEDI.TipoDestinazione)
            {
                case TipologiaRibaltamento.MovimentoCDC:
                    RigheRisultati.HiddenColumns.Add("CommessaDiRibaltamento");
                    RigheRisultati.HiddenColumns.Add("SottocommessaDiRibaltmento");
                    break;
                case TipologiaRibaltamento.MovimentoCom:
                    RigheRisultati.HiddenColumns.Add("CDCDiRibaltamento");
                    RigheRisultati.HiddenColumns.Add("SottoCDCDiRibaltamento");
                    RigheRisultati.HiddenColumns.Add("ContoContabile");
                    break;
                default:
                    break;
            }
            // The product-line and business-line column pairs are hidden when the entity does not
            // manage those dimensions, whatever the plan types are.
            if (!Entity.GestisciLineaProdotto)
            {
                RigheRisultati.HiddenColumns.Add("LineaProdotto");
                RigheRisultati.HiddenColumns.Add("LineaProdottoDiRibaltamento");
            }

            if (!Entity.GestisciLineaBusiness)
            {
                RigheRisultati.HiddenColumns.Add("LineaBusiness");
                RigheRisultati.HiddenColumns.Add("LineaBusinessDiRibaltamento");
            }
        }

        private void OnDataChanged_Infrannuale()
        {
            // Only switching Infrannuale on is handled: it locks DataInizio and aligns the start
            // date. Switching it off leaves DataInizio locked and the date unchanged.
            if (Entity.Infrannuale)
            {
                DataInizio.IsReadOnly = true;

                Esercizio esercizioDiCompetenza;
                esercizioDiCompetenza = mServerCommand.AlbeTor.GetEsercizio(Entity.DataCompetenzaAl);
                Entity.DataCompetenzaDal = esercizioDiCompetenza.DataInizio;
            }
        }

        private void OnDataSlaveChanged_CodiceCDC()
        {
            // The sub-centre lookup is unlocked only when a parent code is present.
            Sottocentro.IsReadOnly = string.IsNullOrWhiteSpace(Entity.CentriDiCosto);

            if (!string.IsNullOrWhiteSpace(Entity.CentriDiCosto))
            {
                CentroDiCosto cdc;
                cdc = mServerCommand.AlbeTor.GetCentroDiCosto(Entity.CentriDiCosto);

                // The parent's default sub-centre is copied when it has one; otherwise the field
                // is cleared, so a sub-centre chosen for the previous parent does not remain.
                if (!string.IsNullOrWhiteSpace(cdc.SottoCentroDefault))
                {
                    Entity.Sottocentro = cdc.SottoCentroDefault;
                }
                else
                {
                    Entity.Sottocentro = string.Empty;
                }
            }
            else
            {
                Entity.Sottocentro = string.Empty;
            }
        }

        private void OnDataSlaveChanged_CodCommessa()
        {
            // This mirrors the CentroDiCosto handler for jobs: lock when blank, then copy the
            // default or clear Sottocommessa.
            Sottocommessa.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Commesse);

            if (!string.IsNullOrWhiteSpace(Entity.Commesse))
            {
                Commessa com;
                com = mServerCommand.AlbeTor.GetCommessa(Entity.Commesse);

                if (!string.IsNullOrWhiteSpace(com.SottoCommessaDefault))
                {
                    Entity.Sottocommessa = com.SottoCommessaDefault;
                }
                else
                {
                    Entity.Sottocommessa = string.Empty;
                }
            }
            else
            {
                Entity.Sottocommessa = string.Empty;
            }
        }
        #endregion
    }
}
