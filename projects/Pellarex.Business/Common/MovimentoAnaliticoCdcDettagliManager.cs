/*
 * Drives the editing grid for the cost-center rows of an analytic movement linked to a document.
 * OnInit wires the grid and the lookup fields: view names, browser filters and grid events.
 * OnDataLoaded and the regenerate action rebuild which amount and detail columns are hidden.
 * OnDataSlaveChanged reacts to edits of the header date or of row fields, and recomputes amounts,
 * unit cost, signs and movement totals. OnAllowAction and OnAction enable and dispatch the split,
 * delete, regenerate and confirm commands. All handlers share Entity and mServerCommand, and the
 * server lookups depend on mServerCommand, which OnInit creates.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Magazzino;
using Pellarex.Analitica;
using Pellarex.EstroAF.Factories;
using Pellarex.Operativi;

namespace Pellarex.Common
{
    /// <summary>
    /// OnInit dereferences every descriptor property except Date and
    /// RigaMovimentoAnaliticoCdcCollegato_CostoRicavoSegueCOGE, so those descriptors must already
    /// be set when it runs.
    /// </summary>
    public class MovimentoAnaliticoCdcDettagliManager : UIManagerBase
    {
        /// <summary>
        /// Created in OnInit. Its AlbeTor is passed to the article, cost-center, causal and
        /// default-account lookups, and it also supplies the SelezioneModelloRiparto entity for the
        /// modal split, so any handler that runs before OnInit would find it null.
        /// </summary>
        protected ModalCommand mServerCommand;

        public MovimentoAnaliticoCdcDettagliManager()
        {
        }

        /// <summary>
        /// Uses an `as` cast, so it yields null when mEntity is of another type; the handlers below
        /// dereference it without checking.
        /// </summary>
        public MovimentoAnaliticoCdcDettagliEntity Entity
        {
            get { return mEntity as MovimentoAnaliticoCdcDettagliEntity; }
        }

        public GridControlDescriptor RigheMovimentoAnaliticoCdc { get; protected set; }
        
        public CodeControlDescriptor RigaMovimentoAnaliticoCdcCollegato_ContoAnalitico { get; protected set; }

        public CodeControlDescriptor RigaMovimentoAnaliticoCdcCollegato_CodCdc { get; protected set; }
      
        public CodeControlDescriptor RigaMovimentoAnaliticoCdcCollegato_CodSottoCdc { get; protected set; }
       
        public CodeControlDescriptor RigheMovimentoAnalitico_Operaio { get; protected set; }

        public CodeControlDescriptor RigaMovimentoAnaliticoCdcCollegato_CausaleAnalitica { get; protected set; }

        public CodeControlDescriptor RigaMovimentoAnaliticoCdcCollegato_CostoRicavoSegueCOGE { get; protected set; }

        public ControlDescriptor Date { get; protected set; }

        public override void OnInit()
        {
            this.mServerCommand = CreateCommand<ModalCommand>();

            // Rows cannot be added from the grid itself; the split actions create rows through the
            // entity methods instead.
            RigheMovimentoAnaliticoCdc.AllowAddNew = false;

            // After a delete the remaining rows are renumbered and the movement is flagged as
            // manual.
            RigheMovimentoAnaliticoCdc.AfterDelete = RigheMovimentoAnaliticoCdc_AfterDelete;

            RigaMovimentoAnaliticoCdcCollegato_ContoAnalitico.ViewName = "PianoContiAnaliticoSottCDC";
            // The account code is masked according to the current user context, and its lookup is
            // restricted by validity dates when the entity enables them.
            RigaMovimentoAnaliticoCdcCollegato_ContoAnalitico.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
            RigaMovimentoAnaliticoCdcCollegato_ContoAnalitico.BrowserStart = UIUtility.BrowserStartPDCA;
            RigaMovimentoAnaliticoCdcCollegato_ContoAnalitico.BrowserFilter = RigaMovimentoAnaliticoCdcCollegato_ContoAnalitico_BrowserFilter;
            
            RigaMovimentoAnaliticoCdcCollegato_CodCdc.ViewName = "CentriCosto";
            RigaMovimentoAnaliticoCdcCollegato_CodCdc.BrowserFilter = RigaMovimentoAnaliticoCdcCollegato_CodCdc_BrowserFilter;

            RigaMovimentoAnaliticoCdcCollegato_CodSottoCdc.ViewName = "SottoCentriDiCosto";
            RigaMovimentoAnaliticoCdcCollegato_CodSottoCdc.BrowserFilter = RigaMovimentoAnaliticoCdcCollegato_CodSottoCdc_BrowserFilter;

            RigheMovimentoAnalitico_Operaio.ViewName = "Operai";
            RigheMovimentoAnalitico_Operaio.BrowserFilter = RigheMovimentoAnalitico_Operaio_BrowserFilter;

            RigaMovimentoAnaliticoCdcCollegato_CausaleAnalitica.ViewName = "CausaliAnaMovCommesse";
            RigaMovimentoAnaliticoCdcCollegato_CausaleAnalitica.BrowserFilter = RigaMovimentoAnaliticoCdcCollegato_CausaleAnalitica_BrowserFilter;

            // Guards edits so a row does not receive a cost while it has a revenue, or the
            // reverse.
            RigheMovimentoAnaliticoCdc.BeforeDataEdit = RigheMovimentoAnaliticoCdc_BeforeDataEdit;

        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Order matters here: the first call clears and rebuilds HiddenColumns. The second
            // only un-hides the two amount columns, so swapping the calls would let the rebuild
            // hide them again.
            GestisciVisibilitaColonneImporti();

            GestisciVisibilitaANASegueCOGE();

        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            // Every handled change first flags the linked header as a manual movement, whether it
            // comes from the header or from a row.
            base.OnDataSlaveChanged(e);

            Entity.MovimentoAnaliticoCollegato.Testa.MovimentoManuale = true;
            // Null when the changed item is not a row, for example when the header date is edited.
            var currentRiga = e.CurrentItem as RigaMovimentoAnaliticoCdcCollegatoEntity;

            switch (e.Property)
            {
                case nameof(TestaMovimentoAnaliticoCdcCollegatoEntity.DataCompetenza):
                    //modifica data competenza da movimento analitico collegato  
                    if (e.DataSlave == "MovimentoAnaliticoCollegato.Testa")
                    {
                        // Copies the header's competence date onto every row of the linked
                        // movement, so the header and its rows share one date.
                        Entity.MovimentoAnaliticoCollegato.Righe.ToList().ForEach(r => r.DataCompetenza = Entity.MovimentoAnaliticoCollegato.Testa.DataCompetenza);
                    }
                    break;

                // Editing either amount recomputes the unit cost from it and then the movement
                // totals.
                case nameof(RigaMovimentoAnaliticoCdcCollegatoEntity.CostoVB):
                case nameof(RigaMovimentoAnaliticoCdcCollegatoEntity.RicavoVB):
                    OnDataSlaveChanged_Importo(currentRiga);

                    break;

                case nameof(RigaMovimentoAnaliticoCdcCollegatoEntity.Articolo):
                    OnDataSlaveChanged_Articolo(currentRiga);


                    break;

                case nameof(RigaMovimentoAnaliticoCdcCollegatoEntity.CodiceCDC):
                    OnDataChanged_CentroDiCosto(currentRiga);

                    break;

                case nameof(RigaMovimentoAnaliticoCdcCollegatoEntity.ContoAnalitico):
                    OnDataSlaveChanged_Slave_ContoAnalitico(currentRiga);

                    break;

                case nameof(RigaMovimentoAnaliticoCdcCollegatoEntity.Quantita):
                case nameof(RigaMovimentoAnaliticoCdcCollegatoEntity.CostoUnitario):

                    // Quantity or unit cost drive the amount, written into CostoVB for a cost
                    // header and RicavoVB otherwise; for example, quantity 3 at 12.50 gives 37.50.
                    AggiornaImporto(Entity.MovimentoAnaliticoCollegato.Testa.TipoRipartizione, currentRiga, (currentRiga.CostoUnitario * currentRiga.Quantita));

                    break;

                case nameof(RigaMovimentoAnaliticoCdcCollegatoEntity.CausaleAnalitica):
                    OnDataSlaveChanged_CausaleAnalitica(currentRiga, Entity.MovimentoAnaliticoCollegato.Testa);
                    break;
            }
        }

        protected override bool OnAllowAction(string action)
        {
            // Null when no row is selected; each split case below checks for that before using it.
            var currentRiga = RigheMovimentoAnaliticoCdc.CurrentItem as RigaMovimentoAnaliticoCdcCollegatoEntity;

            switch (action)
            {
                // With a row selected, RecuperaAnaCdcAperture on and an invoice or received credit
                // note, the split is allowed only when the linked journal default row does not
                // generate maturities. In every other case it is allowed as long as the movement
                // has at least one row.
                case "CMSplitRiga":
                    {
                        //per movimenti automatici inibisco la possibilità di eliminare righe se non quando sono in modalità modifica e se l'azienda prevede l'accantonamento delle aperture
                        if (currentRiga != null && Entity.ParametriAziendaAnaliticaEDI.RecuperaAnaCdcAperture)
                            switch (Entity.Parametri.TipoDocumento)
                            {
                                case TipologiaDocumento.FatturaRicevuta:
                                case TipologiaDocumento.FatturaEmessa:
                                case TipologiaDocumento.NotaDiCreditoRicevuta:
                                    // The default row is found by matching its IdRiga to the grid
                                    // row's LinkIdRigaPrimaNota, and the first match decides.
                                    return !Entity.Parametri.DefaultRighe.Where(r => r.IdRiga == currentRiga.LinkIdRigaPrimaNota).FirstOrDefault().GeneraScadenze;
                                default:
                                    return Entity.MovimentoAnaliticoCollegato.Righe.Count() > 0;
                            }

                        else
                            return Entity.MovimentoAnaliticoCollegato.Righe.Count() > 0;
                    }
                // With a row selected, only invoices and received credit notes can enable this
                // split, and all other document types return false. Without a selection it falls
                // back to whether the movement has any rows.
                case "CMSplitRigaDaModelloRiparto":
                    {
                        //per movimenti automatici inibisco la possibilità di eliminare righe se non quando sono in modalità modifica e se l'azienda prevede l'accantonamento delle aperture
                        if (currentRiga != null)
                            switch (Entity.Parametri.TipoDocumento)
                            {
                                case TipologiaDocumento.FatturaRicevuta:
                                case TipologiaDocumento.FatturaEmessa:
                                case TipologiaDocumento.NotaDiCreditoRicevuta:
                                    if (Entity.ParametriAziendaAnaliticaEDI.RecuperaAnaCdcAperture)
                                        return !Entity.Parametri.DefaultRighe.Where(r => r.IdRiga == currentRiga.LinkIdRigaPrimaNota).FirstOrDefault().GeneraScadenze;

                                    else
                                        return Entity.MovimentoAnaliticoCollegato.Righe.Count() > 0;
                                default:
                                    return false;
                            }

                        else
                            return Entity.MovimentoAnaliticoCollegato.Righe.Count() > 0;
                    }
            }

            // Any other action is decided by the base manager.
            return base.OnAllowAction(action);
        }

        protected override void OnAction(string action)
        {
            // Base handling runs first; then the local commands are dispatched by name.
            base.OnAction(action);

            switch (action) 
            {
                case "Cancella":

                    OnAction_Cancella();

                    break;

                case "CancellaRigenera":

                    OnAction_CancellaRigenera();

    
                    break;

                case "Ok":

                    OnAction_Ok();
 
                    break;

                case "CMSplitRiga":


                    OnAction_CMSplitRiga();

                    break;

                case "CMSplitRigaDaModelloRiparto":

                    OnAction_CMSplitRigaDaModelloRiparto();

                    break;
            }
        }

        #region Browser Filter

        private void RigaMovimentoAnaliticoCdcCollegato_CausaleAnalitica_BrowserFilter(BrowserFilterArg obj)
        {
            var tipoRiparto = Entity.MovimentoAnaliticoCollegato.Testa.TipoRipartizione;

            // Offers only analytic causals whose TipoRipartizione equals the header's, so a cost
            // movement lists cost causals.
            obj.Filters.Add(new DataParameter(nameof(CausaleMovimentoAnalitico.TipoRipartizione), nameof(CausaleMovimentoAnalitico.TipoRipartizione), "ANACausaliMovimenti",
                DataType.Int, Operator.Equal, Entity.MovimentoAnaliticoCollegato.Testa.TipoRipartizione));

        }

        private void RigheMovimentoAnalitico_Operaio_BrowserFilter(BrowserFilterArg arg)
        {
            // Hides deactivated workers by requiring Disattivo to be false.
            arg.Filters.Add(new DataParameter("NotDisattivo", "Disattivo", "PRDOperai", DataType.Boolean, Operator.Equal, false));
            
        }

        private void RigaMovimentoAnaliticoCdcCollegato_CodSottoCdc_BrowserFilter(BrowserFilterArg arg)
        {
            var currentRiga = RigheMovimentoAnaliticoCdc.CurrentItem as RigaMovimentoAnaliticoCdcCollegatoEntity;

            // With no cost center on the row, no filter is added and every sub-center is listed;
            // otherwise only matrix entries for that center are listed.
            if (!string.IsNullOrWhiteSpace(currentRiga.CodiceCDC))
            {
                arg.Filters.Add(new DataParameter("CodCdc",
                "CodCdc", "ANAMatriceCentriCosto",
                       DataType.String, Operator.Equal, currentRiga.CodiceCDC));
            }




        }

        private void RigaMovimentoAnaliticoCdcCollegato_ContoAnalitico_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneDateValidita)
            {
                // The forced pattern joins the two named parameters with OR, so an account
                // qualifies when its end of validity is after the application date or is empty.
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla)";

                arg.Filters.Add(new DataParameter("DataFineValidita", PdcaNames.FineValidita, "ANAPianoConti", DataType.Date, Operator.Greater, UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", PdcaNames.FineValidita, "ANAPianoConti", DataType.Date, Operator.Equal, null));
            }


        }

        private void RigaMovimentoAnaliticoCdcCollegato_CodCdc_BrowserFilter(BrowserFilterArg arg)
        {
            //se la testa non è definita filtro su tutti
            if (Entity.MovimentoAnaliticoCollegato.Testa.TipoRipartizione == TipoRipartoAnalitico.Nessuno)
                return;

            // Lists centers whose riparto type matches the header, or that accept both kinds. For
            // example, a revenue header lists centers typed Ricavi or Entrambi.
            arg.Filters.ForceWherePattern = "(TipoRiparto OR TipoRipartoTutti)";

            arg.Filters.Add(new DataParameter("TipoRiparto", nameof(CentroDiCosto.TipoRiparto), "ANACentriCosto",
                DataType.Int, Operator.Equal,
                    Entity.MovimentoAnaliticoCollegato.Testa.TipoRipartizione == TipoRipartoAnalitico.Costo ? TipoRipartoCdcCom.Costi : TipoRipartoCdcCom.Ricavi));

            arg.Filters.Add(new DataParameter("TipoRipartoTutti", nameof(CentroDiCosto.TipoRiparto), "ANACentriCosto",
                DataType.Int, Operator.Equal, TipoRipartoCdcCom.Entrambi));
        }

        #endregion

        #region Event

        private void RigheMovimentoAnaliticoCdc_AfterDelete(AfterDeleteArg obj)
        {
            Entity.MovimentoAnaliticoCollegato.Testa.MovimentoManuale = true;

            // Numbering restarts at 1 in collection order; deleting the second of three rows
            // leaves the others numbered 1 and 2.
            var index = 1;

            foreach (var item in Entity.MovimentoAnaliticoCollegato.Righe)
            {
                item.NumeroRiga = index++;
            }

        }

        private void RigheMovimentoAnaliticoCdc_BeforeDataEdit(BeforeDataEditArg args)
        {

            var currentRiga = args.CurrentItem as RigaMovimentoAnaliticoCdcCollegatoEntity;

            switch (args.Property)
            {
                // A non-zero revenue blocks typing a cost on the same row; the revenue branch
                // below mirrors this, so each row keeps a single kind of amount through grid
                // edits.
                case nameof(RigaMovimentoAnaliticoCdcCollegatoEntity.CostoVB):
                    //Blocco inserimento costo se presente ricavo

                    if (currentRiga.RicavoVB != 0)
                        args.CancelMessage = new TextItem("Impossibile inserire importo come Costo/Attività", -1);

                    break;

                case nameof(RigaMovimentoAnaliticoCdcCollegatoEntity.RicavoVB):

                    //Blocco inserimento ricavo se presente costo
                    if (currentRiga.CostoVB != 0)
                        args.CancelMessage = new TextItem("Impossibile inserire importo come Ricavo/Passività", -1);
                    break;

            }

        }

        #endregion

        #region DataSlaveChanged

        private void OnDataSlaveChanged_Articolo(RigaMovimentoAnaliticoCdcCollegatoEntity currentRiga)
        {
            //Valorizziamo linea prodotto e categoria merceologica dell'articolo
            if (!string.IsNullOrWhiteSpace(currentRiga.Articolo))
            {
                var prodotto = AlbeTorCommon.GetProdottiArticoli(mServerCommand.AlbeTor, currentRiga.Articolo);

                if (prodotto.IsValid)
                {
                    currentRiga.CodLineaProdotto = prodotto.LineaProdotto;
                    currentRiga.CategoriaMerceologica = prodotto.CategoriaMerceologica;

                    // The default analytic account is derived from the article's category and
                    // product type, which are set just above.
                    GetDefaultContoAnalitico(currentRiga, prodotto.TipoProdotto);
                }
            }
        }

        private void OnDataSlaveChanged_CausaleAnalitica(RigaMovimentoAnaliticoCdcCollegatoEntity currentRiga, TestaMovimentoAnaliticoCdcCollegatoEntity testa)
        {
            //se il cambio causale è manuale ricalcolo sempre il segno cdc
            if (!Entity.ParametriAziendaAnaliticaEDI.ANASegueCOGE)
            {
                RicalcolaSegniCDCDaCambioCausale(currentRiga, testa);
                // Totals are recomputed with false here, unlike the amount edits, which pass the
                // ANASegueCOGE setting.
                Entity.MovimentoAnaliticoCollegato.CalcoloTotaleMovimento(false); 
            }
        }

        private void RicalcolaSegniCDCDaCambioCausale(RigaMovimentoAnaliticoCdcCollegatoEntity currentRiga, TestaMovimentoAnaliticoCdcCollegatoEntity testa)
        {
            //aggiornamento dei segni degli importi costo/ricavo correlato al cambio causale
            var segnoCausale = Pellarex.Analitica.AlbeTorAnalitica.GetCausaleMovimentoAnalitico(mServerCommand.AlbeTor, currentRiga.CausaleAnalitica).Segno;

            switch (testa.TipoRipartizione)
            {
                case TipoRipartoAnalitico.Costo:

                    //differenze di segno --> Inversione segno Importo
                    if (segnoCausale == currentRiga.SegnoCausaleAnaliticaRigaOriginale)
                        currentRiga.CostoVB = Math.Abs(currentRiga.CostoVB) * (int)currentRiga.SegnoImportoRigaOriginale;
                    else
                        currentRiga.CostoVB = Math.Abs(currentRiga.CostoVB) * (int)currentRiga.SegnoImportoRigaOriginale * (-1);

                    break;

                case TipoRipartoAnalitico.Ricavo:
                    //differenze di segno --> Inversione segno Importo
                    if (segnoCausale == currentRiga.SegnoCausaleAnaliticaRigaOriginale)
                        currentRiga.RicavoVB = Math.Abs(currentRiga.RicavoVB) * (int)currentRiga.SegnoImportoRigaOriginale;
                    else
                        currentRiga.RicavoVB = Math.Abs(currentRiga.RicavoVB) * (int)currentRiga.SegnoImportoRigaOriginale * (-1);

                    break;
            }
        }

        private void OnDataChanged_CentroDiCosto(RigaMovimentoAnaliticoCdcCollegatoEntity currentRiga)
        {
            //default da centro di costo corrente
            if (!string.IsNullOrWhiteSpace(currentRiga.CodiceCDC))
            {
                var resultsCDC = AlbeTorAnalitica.GetCentroDiCosto(mServerCommand.AlbeTor, currentRiga.CodiceCDC);

                // A center with a default sub-center fills it in; otherwise the sub-center is
                // cleared, and it is also cleared when the center is blank, so a stale sub-center
                // from another center never survives.
                if (!string.IsNullOrWhiteSpace(resultsCDC.SottoCentroDefault))
                {
                    currentRiga.CodSottoCdc = resultsCDC.SottoCentroDefault;
                }
                else
                {
                    currentRiga.CodSottoCdc = string.Empty;

                }
            }
            else
            {
                currentRiga.CodSottoCdc = string.Empty;
            }


        }

        private void OnDataSlaveChanged_Slave_ContoAnalitico(RigaMovimentoAnaliticoCdcCollegatoEntity currentRiga)
        {
            if (string.IsNullOrWhiteSpace(currentRiga.ContoAnalitico))
            {
                currentRiga.DescrizioneContoAnalitico = string.Empty;
            }
            else
            {
                //valorizziamo specificatamente anche la descrizione (non inizializzata nella UIResult)
                if (RigaMovimentoAnaliticoCdcCollegato_ContoAnalitico.LastBrowserResult != null)
                    currentRiga.DescrizioneContoAnalitico = RigaMovimentoAnaliticoCdcCollegato_ContoAnalitico.LastBrowserResult.Description;
            }
        }

        private void OnDataSlaveChanged_Importo(RigaMovimentoAnaliticoCdcCollegatoEntity currentRiga)
        {
            // The unit cost and quantity written inside are fields that OnDataSlaveChanged answers
            // by rewriting the amount, so this runs without notification, recomputing unit cost
            // from amount and not the reverse.
            RunWithoutNotification(() =>
            {
                AggiornaValoreUnitario(currentRiga);

                Entity.MovimentoAnaliticoCollegato.CalcoloTotaleMovimento(Entity.ParametriAziendaAnaliticaEDI.ANASegueCOGE);
            });


        }

        #endregion

        #region Action

        private void OnAction_CMSplitRiga()
        {
            // The entity performs the split on the selected row, which may be null if nothing is
            // selected.
            Entity.SplitRigaMovimento(RigheMovimentoAnaliticoCdc.CurrentItem as RigaMovimentoAnaliticoCdcCollegatoEntity);
        }

        private void OnAction_CMSplitRigaDaModelloRiparto()
        {
            var rigaMovimento = RigheMovimentoAnaliticoCdc.CurrentItem as RigaMovimentoAnaliticoCdcCollegatoEntity;
            if (rigaMovimento == null)
                return;

            // The modal's parameter entity is prefilled before it is shown: the preferred riparto
            // model comes from the linked default row, and is preloaded when Parametri already
            // knows it.
            var parRiga = mServerCommand.GetEntity<SelezioneModelloRipartoEntity>("SelezioneModelloRiparto");

            //eventuale valorizzazione codice riparto preferenziale da ricondurre anche in fase di creazione movimento con questo tipo di teste
            parRiga.CodRiparto = Entity.Parametri.DefaultRighe.Where(r => r.IdRiga == rigaMovimento.LinkIdRigaPrimaNota).FirstOrDefault().ModelloRiparto;


            if (parRiga.CodRiparto != null && Entity.Parametri.ModelliDiRiparto.ContainsKey(parRiga.CodRiparto))
                parRiga.ModelloRipartoEDI = Entity.Parametri.ModelliDiRiparto[parRiga.CodRiparto];

            parRiga.TipoRipartoCausale = Entity.Parametri.TipoRipartizione;


            // The modal's return value replaces parRiga; the split happens only when a model was
            // chosen.
            parRiga = ClientCommand.ShowModal<SelezioneModelloRipartoEntity>("SelezioneModelloRiparto",
       parRiga, null, null, false);

            if (parRiga is not null && parRiga.ModelloRipartoEDI is not null)
            {
                Entity.SplittaRigheDaModelloRiparto(parRiga.ModelloRipartoEDI, rigaMovimento);
            }
        }

        private void OnAction_Cancella()
        {
            Entity.CancellaRigheMovimento();
        }

        private void OnAction_CancellaRigenera()
        {
            // Regeneration can change the rows and header, so column visibility is rebuilt in the
            // same order as OnDataLoaded.
            Entity.CancellaRigeneraMovimento();

            GestisciVisibilitaColonneImporti();

            GestisciVisibilitaANASegueCOGE();
        }

        private void OnAction_Ok()
        {
            //A prescindere che l'entity sia dirty o meno, risetto il risultato
            Entity.Result = Entity.MovimentoAnaliticoCollegato;
        }

        #endregion

        #region Metodi di supporto


        private void GestisciVisibilitaANASegueCOGE()
        {
            //gestione visibilità importi se è attivo il parametro ANASegueCOGE
            //gestisco eventualmente la visibilità invertita con segni opposti
            if (Entity.ParametriAziendaAnaliticaEDI.ANASegueCOGE) 
            {
                RigheMovimentoAnaliticoCdc.HiddenColumns.Remove(nameof(RigaMovimentoAnaliticoCdcCollegatoEntity.RicavoVB));
                RigheMovimentoAnaliticoCdc.HiddenColumns.Remove(nameof(RigaMovimentoAnaliticoCdcCollegatoEntity.CostoVB));
            }
        }

        /// <summary>
        /// Rebuilds the hidden-column list from scratch and does nothing when the grid descriptor
        /// is null. Labor and machine columns are always hidden, and the link columns hidden depend
        /// on the document type. Revenue is hidden for cost headers, cost for revenue headers, and
        /// both for any other riparto type.
        /// </summary>
        private void GestisciVisibilitaColonneImporti()
        {
            //Gestione visibilità colonne
            if (RigheMovimentoAnaliticoCdc != null)
                RigheMovimentoAnaliticoCdc.HiddenColumns.Clear();
            else
                return;

          

            // Product line and business unit columns appear only when the company parameters
            // enable them.
            GestisciVisibilitaColonneLineeProdottoBusiness();



            RigheMovimentoAnaliticoCdc.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoCdcCollegatoEntity.Operaio));
            RigheMovimentoAnaliticoCdc.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoCdcCollegatoEntity.Ruolo));
            RigheMovimentoAnaliticoCdc.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoCdcCollegatoEntity.Ore));


            RigheMovimentoAnaliticoCdc.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoCdcCollegatoEntity.LavorazioneInterna));
            RigheMovimentoAnaliticoCdc.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoCdcCollegatoEntity.LavorazioneEsterna));
            RigheMovimentoAnaliticoCdc.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoCdcCollegatoEntity.Macchina));
           
            switch (Entity.Parametri.TipoDocumento)
            {
                case TipologiaDocumento.FatturaRicevuta:
                case TipologiaDocumento.FatturaEmessa:
                case TipologiaDocumento.NotaDiCreditoRicevuta:

                    RigheMovimentoAnaliticoCdc.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoCdcCollegatoEntity.LinkNrRiga));
                    RigheMovimentoAnaliticoCdc.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoCdcCollegatoEntity.DescrizioneLinkIdRiga));

                    break;

                default:
                    RigheMovimentoAnaliticoCdc.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoCdcCollegatoEntity.LinkNrRigaPrimaNota));
                    RigheMovimentoAnaliticoCdc.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoCdcCollegatoEntity.LinkNrRiga));

                    break;
            }

            switch (Entity.MovimentoAnaliticoCollegato.Testa.TipoRipartizione)
            {
                case TipoRipartoAnalitico.Costo:
                    RigheMovimentoAnaliticoCdc.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoCdcCollegatoEntity.RicavoVB));
                    break;

                case TipoRipartoAnalitico.Ricavo:
                    RigheMovimentoAnaliticoCdc.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoCdcCollegatoEntity.CostoVB));
                    break;

                default:

                    RigheMovimentoAnaliticoCdc.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoCdcCollegatoEntity.RicavoVB));
                    RigheMovimentoAnaliticoCdc.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoCdcCollegatoEntity.CostoVB));
                    break;
            }

        }

        private void GestisciVisibilitaColonneLineeProdottoBusiness()
        {
            if (Entity.ParametriAziendaAnaliticaEDI.GestisciLineaProdotto)
                RigheMovimentoAnaliticoCdc.HiddenColumns.Remove(nameof(RigaMovimentoAnaliticoCdcCollegatoEntity.CodLineaProdotto));
            else
                RigheMovimentoAnaliticoCdc.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoCdcCollegatoEntity.CodLineaProdotto));


            if (Entity.ParametriAziendaAnaliticaEDI.GestisciUnitaBusiness)
                RigheMovimentoAnaliticoCdc.HiddenColumns.Remove(nameof(RigaMovimentoAnaliticoCdcCollegatoEntity.CodUnitaBusiness));
            else
                RigheMovimentoAnaliticoCdc.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoCdcCollegatoEntity.CodUnitaBusiness));
        }

        /// <summary>
        /// The register is Acquisti for a cost header and Vendite for any other riparto type. A
        /// null article type becomes the enum default, and the row's account and description are
        /// overwritten only when the lookup is valid.
        /// </summary>
        private void GetDefaultContoAnalitico(RigaMovimentoAnaliticoCdcCollegatoEntity currentRiga, TipoArticolo? tipoArticolo = null)
        {
            DefaultContoAnalitico defConto = AlbeTorCommon.GetDefaultContoAnaliticoCDC(mServerCommand.AlbeTor, string.Empty, 
                TipoAnagraficaOperativa.Nessuna,
                Entity.MovimentoAnaliticoCollegato.Testa.TipoRipartizione == TipoRipartoAnalitico.Costo ? TipoRegistro.Acquisti : TipoRegistro.Vendite,
                string.Empty, 0, currentRiga.CategoriaMerceologica, tipoArticolo.GetValueOrDefault(), currentRiga.Articolo);

            if (defConto.IsValid)
            {
                currentRiga.ContoAnalitico = defConto.Conto;
                currentRiga.DescrizioneContoAnalitico = defConto.Descrizione;
            }
        }

        private void AggiornaImporto(TipoRipartoAnalitico tipoRipartizione, RigaMovimentoAnaliticoCdcCollegatoEntity currentRiga, decimal importo)
        {
            // Only a cost header writes CostoVB; revenue and unset headers both write RicavoVB,
            // and the totals are then recomputed.
            if (tipoRipartizione == TipoRipartoAnalitico.Costo)
                currentRiga.CostoVB = importo;

            else
                currentRiga.RicavoVB = importo;

            Entity.MovimentoAnaliticoCollegato.CalcoloTotaleMovimento(Entity.ParametriAziendaAnaliticaEDI.ANASegueCOGE);
        }

        private void AggiornaValoreUnitario(RigaMovimentoAnaliticoCdcCollegatoEntity currentRiga)
        {

            //aggiorno il valore unitario
            if (currentRiga.Quantita != 0)
            {
                // Adding both amounts gives whichever one the row carries, since the edit guard
                // keeps at most one non-zero; for example, 90 over quantity 4 gives a unit cost of
                // 22.5.
                var importo = currentRiga.CostoVB + currentRiga.RicavoVB;

                currentRiga.CostoUnitario = importo / currentRiga.Quantita;
            }
            else
            {
                // With zero quantity the division is skipped: the amount becomes the unit cost and
                // the quantity becomes 1, so 90 at quantity 0 ends as 90 at quantity 1.
                currentRiga.CostoUnitario = currentRiga.CostoVB + currentRiga.RicavoVB;
                currentRiga.Quantita = 1;
            }
        }


        #endregion

    }

}
