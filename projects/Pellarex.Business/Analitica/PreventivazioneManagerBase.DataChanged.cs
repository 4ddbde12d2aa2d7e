/*
 * Reacts to edits on a preventive analytic entity and on the rows of its detail grids, for a UI
 * manager built on UIManagerBase. OnDataChanged handles the GeneraAnalitica header flag: it fills
 * in or clears the two commessa causale codes, then refreshes which fields and columns are
 * enabled. OnDataLoaded and OnDataSlaveChanged both set the read-only state of
 * GestioneDettagliataRicavi from the virtual CheckModificaGestioneDettagliataRicavo, so derived
 * managers can change it. For each recognised detail grid, OnDataSlaveChanged first tells the
 * entity which row is current. It then runs a common handler, looks up any data the edited
 * property needs and hands it to that property's OnDataSlaveChanged_* handler.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using Pellarex.Common;
using Pellarex.Anagrafiche;
using Pellarex.Enum;
using Pellarex.Tabelle;

namespace Pellarex.Analitica
{
    public partial class PreventivazioneManagerBase : UIManagerBase
    {
        #region Metodi

        /// <summary>
        /// Only changes to GeneraAnalitica get extra handling here. Any other header property goes
        /// through the base class alone.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            // The base handler runs before the causali are filled in or cleared, so anything it
            // does with this change happens before the flag's effects below.
            base.OnDataChanged(e);
            if (e.Property == nameof(Entity.GeneraAnalitica))
            {
                if (Entity.GeneraAnalitica)
                {
                    // The analytic company parameters are read again each time the flag is
                    // switched on. They are not read when it is switched off.
                    ParametriAziendaAnalitica parametriAziendaAnalitica = AlbeTorCommon.GetParametriAziendaAnalitica(mServerCommand.AlbeTor);
                    // Only a code that is null, empty or whitespace is replaced with the default.
                    // A code the user already entered, such as "X", is kept, and a blank "  "
                    // becomes CodCausaleComCostoDefault.
                    if (string.IsNullOrWhiteSpace(Entity.CodCausaleCommessaCosto))
                    {
                        Entity.CodCausaleCommessaCosto = parametriAziendaAnalitica.CodCausaleComCostoDefault;
                    }
                    // This uses the same blank-only rule as the cost code, with the ricavo
                    // default.
                    if (string.IsNullOrWhiteSpace(Entity.CodCausaleCommessaRicavo))
                    {
                        Entity.CodCausaleCommessaRicavo = parametriAziendaAnalitica.CodCausaleComRicavoDefault;
                    }
                }
                else
                {
                    // Switching the flag off clears both codes whatever they held. Because they
                    // are then empty, switching it back on will refill both from the company
                    // defaults.
                    Entity.CodCausaleCommessaCosto = string.Empty;
                    Entity.CodCausaleCommessaRicavo = string.Empty;
                }
                // This runs in both branches, after the codes are set, so the enabled state of
                // fields and columns matches the new flag value.
                AbilitazioneCampiColonneGeneraAnalitica();
            }
        }

        /// <summary>
        /// Once data is loaded, the read-only state of GestioneDettagliataRicavi is set after the
        /// base load logic has run.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // The check's result goes straight to IsReadOnly. With the base check returning false,
            // the control stays editable.
            GestioneDettagliataRicavi.IsReadOnly = CheckModificaGestioneDettagliataRicavo();
        }

        /// <summary>
        /// Handles a property edit on a row of one of the detail grids. e.DataSlave names the grid
        /// and e.Property names the edited property.
        /// </summary>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            // The "as" cast yields null for any other row type, or for no row. The method then
            // returns early, and even the read-only refresh below is skipped.
            RigaMovimentoAnaliticoPreventivo rigaMovimentoAnaliticoCorrente = e.CurrentItem as RigaMovimentoAnaliticoPreventivo;
            
            if (rigaMovimentoAnaliticoCorrente == null)
                return;

            // The read-only state is recomputed on every row edit, not just on load. An overridden
            // check that depends on row contents is therefore evaluated again as rows change.
            GestioneDettagliataRicavi.IsReadOnly = CheckModificaGestioneDettagliataRicavo();
            // This variable is shared by the LavorazioneInterna and LavorazioneEsterna cases,
            // which each assign it before use.
            LavorazioniAnalitiche lavorazione = null;

            // Only the sixteen grid names below are handled. An edit in any other grid gets only
            // the base handling and the read-only refresh above.
            switch (e.DataSlave)
            {
                case "RighePreventivoGenericoCosto":
                case "RighePreventivoManodoperaRic":
                case "RighePreventivoMatRilevCosto":
                case "RighePreventivoServiziRicavo":
                case "RighePreventivoGenericoRicavo":
                case "RighePreventivoMaterialiCosto":
                case "RighePreventivoMatRilevRicavo":
                case "RighePreventivoManodopera":
                case "RighePreventivoManodEsterna":
                case "RighePreventivoServiziCosto":
                case "RighePreventivoLavIntRicavo":
                case "RighePreventivoLavEstRicavo":
                case "RighePreventivoManodEsternaRic":
                case "RighePreventivoMaterialiRicavo":
                case "RighePreventivoLavIntCosto":
                case "RighePreventivoLavEstCosto":

                    // Before any property handling, the entity is told which row is current for
                    // the grid that was edited. Each grid name maps to one setter. The names are
                    // short forms, for example "ManodoperaRic" calls
                    // SetRighePreventivoManodoperaRicavo, so adding or renaming a grid means
                    // updating both this chain and the case labels above.
                    if (e.DataSlave == "RighePreventivoGenericoCosto")
                    {
                        Entity.SetRighePreventivoGenericoCosto(rigaMovimentoAnaliticoCorrente);
                    }
                    else if (e.DataSlave == "RighePreventivoGenericoRicavo")
                    {
                        Entity.SetRighePreventivoGenericoRicavo(rigaMovimentoAnaliticoCorrente);
                    }
                    else if (e.DataSlave == "RighePreventivoManodopera")
                    {
                        Entity.SetRighePreventivoManodopera(rigaMovimentoAnaliticoCorrente);
                    }
                    else if (e.DataSlave == "RighePreventivoManodoperaRic")
                    {
                        Entity.SetRighePreventivoManodoperaRicavo(rigaMovimentoAnaliticoCorrente);
                    }
                    else if (e.DataSlave == "RighePreventivoManodEsterna")
                    {
                        Entity.SetRighePreventivoManodoperaEsterna(rigaMovimentoAnaliticoCorrente);
                    }
                    else if (e.DataSlave == "RighePreventivoManodEsternaRic")
                    {
                        Entity.SetRighePreventivoManodoperaEsternaRicavo(rigaMovimentoAnaliticoCorrente);
                    }
                    else if (e.DataSlave == "RighePreventivoMaterialiCosto")
                    {
                        Entity.SetRighePreventivoMaterialiCosto(rigaMovimentoAnaliticoCorrente);
                    }
                    else if (e.DataSlave == "RighePreventivoMaterialiRicavo")
                    {
                        Entity.SetRighePreventivoMaterialiRicavo(rigaMovimentoAnaliticoCorrente);
                    }
                    else if (e.DataSlave == "RighePreventivoMatRilevCosto")
                    {
                        Entity.SetRighePreventivoMaterialiRilevatiCosto(rigaMovimentoAnaliticoCorrente);
                    }
                    else if (e.DataSlave == "RighePreventivoMatRilevRicavo")
                    {
                        Entity.SetRighePreventivoMaterialiRilevatiRicavo(rigaMovimentoAnaliticoCorrente);
                    }
                    else if (e.DataSlave == "RighePreventivoLavIntCosto")
                    {
                        // The four Lav grids call setters spelled SetRigheRighePreventivo...,
                        // unlike the others. Those names must be kept as they stand.
                        Entity.SetRigheRighePreventivoLavIntCosto(rigaMovimentoAnaliticoCorrente);
                    }
                    else if (e.DataSlave == "RighePreventivoLavIntRicavo")
                    {
                        Entity.SetRigheRighePreventivoLavIntRicavo(rigaMovimentoAnaliticoCorrente);
                    }
                    else if (e.DataSlave == "RighePreventivoLavEstCosto")
                    {
                        Entity.SetRigheRighePreventivoLavEstCosto(rigaMovimentoAnaliticoCorrente);
                    }
                    else if (e.DataSlave == "RighePreventivoLavEstRicavo")
                    {
                        Entity.SetRigheRighePreventivoLavEstRicavo(rigaMovimentoAnaliticoCorrente);
                    }
                    else if (e.DataSlave == "RighePreventivoServiziCosto")
                    {
                        Entity.SetRighePreventivoServiziCosto(rigaMovimentoAnaliticoCorrente);
                    }
                    else if (e.DataSlave == "RighePreventivoServiziRicavo")
                    {
                        Entity.SetRighePreventivoServiziRicavo(rigaMovimentoAnaliticoCorrente);
                    }

                    // The common handler runs for every property of every handled grid. It runs
                    // after the current row is set and before the property-specific handler below.
                    OnDataSlaveChanged_Default(rigaMovimentoAnaliticoCorrente, e.Property);

                    // Properties with no case here get only the base handling, the current-row
                    // setter and the common handler.
                    switch (e.Property)
                    {
                        // For an account change, every grid calls the same handler. Each grid
                        // passes its own RigheMovimentoAnalitico..._CodContoAnalitico member as
                        // the second argument. The checks are separate ifs, but the grid names
                        // differ, so at most one matches.
                        case nameof(rigaMovimentoAnaliticoCorrente.CodContoAnalitico):
                            if (e.DataSlave == "RighePreventivoGenericoCosto")
                            {
                                OnDataSlaveChanged_CodContoAnalitico(rigaMovimentoAnaliticoCorrente, RigheMovimentoAnaliticoGenericoCosto_CodContoAnalitico);
                            }

                            if (e.DataSlave == "RighePreventivoGenericoRicavo")
                            {
                                OnDataSlaveChanged_CodContoAnalitico(rigaMovimentoAnaliticoCorrente, RigheMovimentoAnaliticoGenericoRicavo_CodContoAnalitico);
                            }

                            if (e.DataSlave == "RighePreventivoManodopera")
                            {
                                OnDataSlaveChanged_CodContoAnalitico(rigaMovimentoAnaliticoCorrente, RigheMovimentoAnaliticoManodopera_CodContoAnalitico);
                            }

                            if (e.DataSlave == "RighePreventivoManodoperaRic")
                            {
                                OnDataSlaveChanged_CodContoAnalitico(rigaMovimentoAnaliticoCorrente, RigheMovimentoAnaliticoManodoperaRicavo_CodContoAnalitico);
                            }

                            if (e.DataSlave == "RighePreventivoManodEsterna")
                            {
                                OnDataSlaveChanged_CodContoAnalitico(rigaMovimentoAnaliticoCorrente, RigheMovimentoAnaliticoManodoperaEsterna_CodContoAnalitico);
                            }

                            if (e.DataSlave == "RighePreventivoManodEsternaRic")
                            {
                                OnDataSlaveChanged_CodContoAnalitico(rigaMovimentoAnaliticoCorrente, RigheMovimentoAnaliticoManodoperaEsternaRicavo_CodContoAnalitico);
                            }

                            if (e.DataSlave == "RighePreventivoMaterialiCosto")
                            {
                                OnDataSlaveChanged_CodContoAnalitico(rigaMovimentoAnaliticoCorrente, RigheMovimentoAnaliticoMaterialiCosto_CodContoAnalitico);
                            }

                            if (e.DataSlave == "RighePreventivoMaterialiRicavo")
                            {
                                OnDataSlaveChanged_CodContoAnalitico(rigaMovimentoAnaliticoCorrente, RigheMovimentoAnaliticoMaterialiRicavo_CodContoAnalitico);
                            }

                            if (e.DataSlave == "RighePreventivoMatRilevCosto")
                            {
                                OnDataSlaveChanged_CodContoAnalitico(rigaMovimentoAnaliticoCorrente, RigheMovimentoAnaliticoMaterialiRilevatiCosto_CodContoAnalitico);
                            }

                            if (e.DataSlave == "RighePreventivoMatRilevRicavo")
                            {
                                OnDataSlaveChanged_CodContoAnalitico(rigaMovimentoAnaliticoCorrente, RigheMovimentoAnaliticoMaterialiRilevatiRicavo_CodContoAnalitico);
                            }

                            if (e.DataSlave == "RighePreventivoServiziCosto")
                            {
                                OnDataSlaveChanged_CodContoAnalitico(rigaMovimentoAnaliticoCorrente, RigheMovimentoAnaliticoServiziCosto_CodContoAnalitico);
                            }

                            if (e.DataSlave == "RighePreventivoServiziRicavo")
                            {
                                OnDataSlaveChanged_CodContoAnalitico(rigaMovimentoAnaliticoCorrente, RigheMovimentoAnaliticoServiziRicavo_CodContoAnalitico);
                            }

                            if (e.DataSlave == "RighePreventivoLavIntCosto")
                            {
                                OnDataSlaveChanged_CodContoAnalitico(rigaMovimentoAnaliticoCorrente, RigheMovimentoAnaliticoLavIntCosto_CodContoAnalitico);
                            }

                            if (e.DataSlave == "RighePreventivoLavIntRicavo")
                            {
                                OnDataSlaveChanged_CodContoAnalitico(rigaMovimentoAnaliticoCorrente, RigheMovimentoAnaliticoLavIntRicavo_CodContoAnalitico);
                            }

                            if (e.DataSlave == "RighePreventivoLavEstCosto")
                            {
                                OnDataSlaveChanged_CodContoAnalitico(rigaMovimentoAnaliticoCorrente, RigheMovimentoAnaliticoLavEstCosto_CodContoAnalitico);
                            }

                            if (e.DataSlave == "RighePreventivoLavEstRicavo")
                            {
                                OnDataSlaveChanged_CodContoAnalitico(rigaMovimentoAnaliticoCorrente, RigheMovimentoAnaliticoLavEstRicavo_CodContoAnalitico);
                            }

                            break;

                        // The product lookup depends on the row's TipologiaMovimento. A Servizio
                        // row is looked up with GetProdottiServizi, and every other type with
                        // GetProdottiArticoli. Both results are handled as ProdottiOperativi by
                        // the same handler.
                        case nameof(rigaMovimentoAnaliticoCorrente.Articolo):
                            ProdottiOperativi prodottiOperativiLavEst = null;
                            if (rigaMovimentoAnaliticoCorrente.TipologiaMovimento == TipoMovimentoAnalitico.Servizio)
                            {
                                prodottiOperativiLavEst = AlbeTorCommon.GetProdottiServizi(mServerCommand.AlbeTor,
                                    rigaMovimentoAnaliticoCorrente.Articolo);
                            }
                            else
                            {
                                prodottiOperativiLavEst = AlbeTorCommon.GetProdottiArticoli(mServerCommand.AlbeTor,
                                    rigaMovimentoAnaliticoCorrente.Articolo);
                            }
                            OnDataSlaveChanged_Articolo(rigaMovimentoAnaliticoCorrente, prodottiOperativiLavEst);
                            break;

                        // A valuation-criterion change is handled for eight grids only: material
                        // cost and revenue (including the rilevati variants), service cost and
                        // revenue, and external work cost and revenue. Other grids ignore it here.
                        case nameof(rigaMovimentoAnaliticoCorrente.CriterioValorizzazione):
                            {
                                ProdottiOperativi articoli = null;
                                // Both material cost grids, plain and rilevati, share one handler.
                                // The result of GetProdottiArticoli is cast explicitly to
                                // ProdottiArticoli, so it must be of that type or null, or the
                                // cast throws.
                                if (e.DataSlave == "RighePreventivoMaterialiCosto" || e.DataSlave == "RighePreventivoMatRilevCosto")
                                {
                                    articoli = AlbeTorCommon.GetProdottiArticoli(mServerCommand.AlbeTor,
                                        rigaMovimentoAnaliticoCorrente.Articolo);
                                    
                                    OnDataSlaveChanged_CriterioValorizzazioneMateriale(rigaMovimentoAnaliticoCorrente, (ProdottiArticoli)articoli);
                                }
                                else
                                if (e.DataSlave == "RighePreventivoMaterialiRicavo" || e.DataSlave == "RighePreventivoMatRilevRicavo")
                                    {
                                        articoli = AlbeTorCommon.GetProdottiArticoli(mServerCommand.AlbeTor,
                                            rigaMovimentoAnaliticoCorrente.Articolo);
                                        OnDataSlaveChanged_CriterioValorizzazioneMaterialeRicavo(rigaMovimentoAnaliticoCorrente, (ProdottiArticoli)articoli);
                                    }
                                else
                                if (e.DataSlave == "RighePreventivoServiziCosto")
                                {
                                    articoli = AlbeTorCommon.GetProdottiArticoli(mServerCommand.AlbeTor,
                                        rigaMovimentoAnaliticoCorrente.Articolo);
                                    
                                    OnDataSlaveChanged_CriterioValorizzazioneServizio(rigaMovimentoAnaliticoCorrente, (ProdottiArticoli)articoli);
                                }
                                else
                                if (e.DataSlave == "RighePreventivoServiziRicavo")
                                {
                                    articoli = AlbeTorCommon.GetProdottiArticoli(mServerCommand.AlbeTor,
                                        rigaMovimentoAnaliticoCorrente.Articolo);

                                    OnDataSlaveChanged_CriterioValorizzazioneServizioRicavo(rigaMovimentoAnaliticoCorrente, (ProdottiArticoli)articoli);
                                }
                                else
                                if(e.DataSlave == "RighePreventivoLavEstCosto")
                                {
                                    articoli = AlbeTorCommon.GetProdottiLavorazioni(mServerCommand.AlbeTor, rigaMovimentoAnaliticoCorrente.AnagraficaLavorazioni);
                                    OnDataSlaveChanged_CriterioValorizzazioneLavorazioneEsterna(rigaMovimentoAnaliticoCorrente, (ProdottiLavorazioni)articoli);
                                }
                                else
                                if (e.DataSlave == "RighePreventivoLavEstRicavo")
                                {
                                    articoli = AlbeTorCommon.GetProdottiLavorazioni(mServerCommand.AlbeTor, rigaMovimentoAnaliticoCorrente.AnagraficaLavorazioni);
                                    OnDataSlaveChanged_CriterioValorizzazioneLavorazioneEsternaRicavo(rigaMovimentoAnaliticoCorrente, (ProdottiLavorazioni)articoli);
                                }
                            }
                            break;

                        // A quantity change needs no lookup. The row alone is passed to the
                        // handler.
                        case nameof(rigaMovimentoAnaliticoCorrente.Quantita):
                            OnDataSlaveChanged_Quantita(rigaMovimentoAnaliticoCorrente);
                            break;

                        // SetRigaRicavoGenerico is called with a null second argument before the
                        // hours handler, so its effect on the row is already in place when
                        // OnDataSlaveChanged_Ore runs.
                        case nameof(rigaMovimentoAnaliticoCorrente.Ore):
                            SetRigaRicavoGenerico(rigaMovimentoAnaliticoCorrente, null);
                            OnDataSlaveChanged_Ore(rigaMovimentoAnaliticoCorrente);
                            break;

                        // A unit-cost change is passed straight to its handler with the row only.
                        case nameof(rigaMovimentoAnaliticoCorrente.CostoUnitario):
                            OnDataSlaveChanged_CostoUnitario(rigaMovimentoAnaliticoCorrente);
                            break;

                        // The worker is fetched through AlbeTorAnagrafica from the row's Operaio
                        // value. The result goes to the handler without a null check here.
                        case nameof(rigaMovimentoAnaliticoCorrente.Operaio):
                            Personale operaio = AlbeTorAnagrafica.GetPersonale(mServerCommand.AlbeTor,
                                rigaMovimentoAnaliticoCorrente.Operaio);
                            OnDataSlaveChanged_Operaio(rigaMovimentoAnaliticoCorrente, operaio);
                            break;

                        // A change of hourly regime needs no lookup.
                        case nameof(rigaMovimentoAnaliticoCorrente.RegimeOrario):
                            OnDataSlaveChanged_RegimeOrario(rigaMovimentoAnaliticoCorrente);
                            break;

                        // The role's details come from AlbeTorTabelle and are passed to the role
                        // handler together with the row.
                        case nameof(rigaMovimentoAnaliticoCorrente.Ruolo):
                            RuoloPersonaleResult personalePrev = AlbeTorTabelle.GetRuoloPersonaleResult(mServerCommand.AlbeTor,
                                rigaMovimentoAnaliticoCorrente.Ruolo);
                            OnDataSlaveChanged_Ruolo(rigaMovimentoAnaliticoCorrente, personalePrev);
                            break;

                        // The internal work is looked up with TipoArticolo.LavorazioneInterna.
                        // Which grid the edit came from decides the kind of work passed on.
                        case nameof(rigaMovimentoAnaliticoCorrente.LavorazioneInterna):
                            lavorazione = AlbeTorAnalitica.GetLavorazioniAnalitiche(mServerCommand.AlbeTor,
                                rigaMovimentoAnaliticoCorrente.LavorazioneInterna, TipoArticolo.LavorazioneInterna);

                            TipoLavorazionePreventivo tipoLavorazione;
                            // The four manodopera grids, internal and external, cost and revenue,
                            // pass Manodopera. Any other grid passes LavorazioneInterna: for
                            // example, an edit in RighePreventivoLavIntCosto takes the else
                            // branch.
                            if (e.DataSlave == "RighePreventivoManodopera" || e.DataSlave == "RighePreventivoManodoperaRic"
                                || e.DataSlave == "RighePreventivoManodEsterna" || e.DataSlave == "RighePreventivoManodEsternaRic")
                            {
                                tipoLavorazione = TipoLavorazionePreventivo.Manodopera;
                            }
                            else
                            {
                                tipoLavorazione = TipoLavorazionePreventivo.LavorazioneInterna;
                            }

                            OnDataSlaveChanged_LavorazioneInterna(rigaMovimentoAnaliticoCorrente, lavorazione, tipoLavorazione);
                            break;

                        // This uses the same lookup as internal work, but with
                        // TipoArticolo.LavorazioneEsterna, and no work kind is passed to the
                        // handler.
                        case nameof(rigaMovimentoAnaliticoCorrente.LavorazioneEsterna):
                            lavorazione = AlbeTorAnalitica.GetLavorazioniAnalitiche(mServerCommand.AlbeTor,
                                rigaMovimentoAnaliticoCorrente.LavorazioneEsterna, TipoArticolo.LavorazioneEsterna);

                            OnDataSlaveChanged_LavorazioneEsterna(rigaMovimentoAnaliticoCorrente, lavorazione);
                            break;

                        // A change to the work registry value needs no lookup here. It is used as
                        // a lookup key only by the valuation-criterion case above.
                        case nameof(rigaMovimentoAnaliticoCorrente.AnagraficaLavorazioni):
                            OnDataSlaveChanged_AnagraficaLavorazioni(rigaMovimentoAnaliticoCorrente);
                            break;

                        // A supplier change passes only the row, so any supplier data is resolved
                        // inside the handler.
                        case nameof(rigaMovimentoAnaliticoCorrente.IdFornitore):
                            OnDataSlaveChanged_IdFornitore(rigaMovimentoAnaliticoCorrente);
                            break;

                        // The merchandise category is fetched through the fully qualified
                        // Pellarex.Common.AlbeTorCommon into a Magazzino.CategoriaMerceologica
                        // before the handler is called.
                        case nameof(rigaMovimentoAnaliticoCorrente.CategoriaMerceologica):
                            Magazzino.CategoriaMerceologica cm = Pellarex.Common.AlbeTorCommon.GetCategoriaMerceologica(mServerCommand.AlbeTor,
                                rigaMovimentoAnaliticoCorrente.CategoriaMerceologica);
                            OnDataSlaveChanged_CategoriaMerceologica(rigaMovimentoAnaliticoCorrente, cm);
                            break;

                        // The machine is fetched from AlbeTorTabelle by the row's Macchina value
                        // and passed along with the row.
                        case nameof(rigaMovimentoAnaliticoCorrente.Macchina):
                            Macchinario macchina = AlbeTorTabelle.GetMacchinario(mServerCommand.AlbeTor,
                                rigaMovimentoAnaliticoCorrente.Macchina);
                            OnDataSlaveChanged_Macchina(rigaMovimentoAnaliticoCorrente, macchina);
                            break;

                        // A work centre change needs no lookup.
                        case nameof(rigaMovimentoAnaliticoCorrente.CentroLavoro):
                            OnDataSlaveChanged_CentroLavoro(rigaMovimentoAnaliticoCorrente);
                            break;

                        // Revenue and cost amount edits share one handler, which receives only the
                        // row. It cannot tell which of the two amounts changed.
                        case nameof(rigaMovimentoAnaliticoCorrente.RicavoVB):
                        case nameof(rigaMovimentoAnaliticoCorrente.CostoVB):
                            OnDataSlaveChanged_Importo(rigaMovimentoAnaliticoCorrente);
                            break;

                        // This is the only case that forwards e.OldValue, so the SAL handler can
                        // act on both the previous and the new IdSAL.
                        case nameof(rigaMovimentoAnaliticoCorrente.IdSAL):
                            OnDataSlaveChanged_IdSAL(rigaMovimentoAnaliticoCorrente, e.OldValue);
                            break;
                    }

                    // This break ends the grid case, and no further processing follows the
                    // property switch.
                    break;
            }
        }

        /// <summary>
        /// This is the hook that decides whether GestioneDettagliataRicavi is read-only. Returning
        /// true locks it. The base version always returns false, and it is consulted both after
        /// loading and on every handled row edit.
        /// </summary>
        protected virtual bool CheckModificaGestioneDettagliataRicavo()
        {
            return false;
        }
        #endregion
    }
}
