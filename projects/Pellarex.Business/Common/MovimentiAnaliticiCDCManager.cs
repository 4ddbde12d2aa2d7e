/*
 * Drives a modal editor for analytic cost-centre movements linked to a document, with a grid of
 * movement heads and a grid of rows for the current head. There are two parallel sets, document
 * lines and document expenses, which share every handler. OnInit wires the grid callbacks and
 * lookup views, and OnDataLoaded hides columns and accordion containers for the loaded data. Edits
 * come in through OnDataSlaveChanged, which dispatches by set and property, marks the affected
 * head MovimentoManuale and leaves the arithmetic to the entity's methods. The Gestisci helpers
 * recompute read-only flags and hidden columns from the current head, and the Ok action packs the
 * edited movements into Entity.Result.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Pellarex.EstroAF;
using Pellarex.Analitica;
using Pellarex.Enum;

namespace Pellarex.Common
{
    /// <summary>
    /// OnInit dereferences every descriptor property below without a null check, so they must all
    /// be assigned before it runs.
    /// </summary>
    public class MovimentiAnaliticiCDCManager : UIManagerBase
    {
        /// <summary>
        /// Created in OnInit. It supplies the AlbeTor for the server lookups of allocation
        /// models and cost centres.
        /// </summary>
        protected ModalCommand mServerCommand;

        public MovimentiAnaliticiCDCManager()
        {
        }

        /// <summary>
        /// The loaded entity is cast with as, so this returns null for any other entity type, and
        /// every handler in the class dereferences it.
        /// </summary>
        public MovimentiAnaliticiCDCEntity Entity
        {
            get { return this.mEntity as MovimentiAnaliticiCDCEntity; }
        }

        /// <summary>
        /// Grid of movement heads. Its CurrentItem is the head that
        /// GetCurrentTestaMovimentoAnaliticoCdcCollegato returns, and moving to another head
        /// re-runs the Gestisci helpers.
        /// </summary>
        public GridControlDescriptor TesteMovimentiAnaliticiCdcCollegati {get;protected set;}
        public CodeControlDescriptor TestaMovimentoAnaliticoCdcCollegato_CodRiparto {get;protected set;}
        public ComboControlDescriptor TestaMovimentoAnaliticoCdcCollegato_TipoRipartizione {get;protected set;}
        public ControlDescriptor TestaMovimentoAnaliticoCdcCollegato_TotMovimento {get;protected set;}

        /// <summary>
        /// Holds the "RigheDocumento" and "SpeseDocumento" containers, which OnDataLoaded hides
        /// depending on the data.
        /// </summary>
        public AccordionControlDescriptor MovimentiAnaliticiAccordion {get;protected set;}

        /// <summary>
        /// Grid of rows for the current head. GestisciAbilitazioneRigheMovimenti switches its
        /// read-only state and AllowAddNew, and GestisciVisibilitaColonneImporti rebuilds its
        /// hidden columns.
        /// </summary>
        public GridControlDescriptor RigheMovimentiAnaliticiCdcCollegati {get;protected set;}
        public CodeControlDescriptor RigaMovimentoAnaliticoCdcCollegato_ContoAnalitico {get;protected set;}
        public CodeControlDescriptor RigaMovimentoAnaliticoCdcCollegato_CodCDC {get;protected set;}
        public CodeControlDescriptor RigaMovimentoAnaliticoCdcCollegato_CodSottoCdc {get;protected set;}
        public ControlDescriptor RigaMovimentoAnaliticoCdcCollegato_Percentuale {get;protected set;}
        public ControlDescriptor TestaMovimentoAnaliticoCdcCollegato_Date {get;protected set;}

        public override void OnInit()
        {
            // The command is created first because the model and cost-centre lookups later use its
            // AlbeTor.
            mServerCommand = this.CreateCommand<ModalCommand>();

            // Heads come only from the loaded data, and the user can edit them but not add new
            // ones.
            TesteMovimentiAnaliticiCdcCollegati.AllowAddNew = false;
            TesteMovimentiAnaliticiCdcCollegati.CurrentPositionChanged = RigheContiContabili_CurrentPositionChanged;
            
            TestaMovimentoAnaliticoCdcCollegato_CodRiparto.ViewName = "ModelliRiparto";

            RigheMovimentiAnaliticiCdcCollegati.BeforeDataEdit = RigheMovimentiAnaliticiCdcCollegati_BeforeDataEdit;
            RigheMovimentiAnaliticiCdcCollegati.AfterDelete = RigheMovimentiAnaliticiCdcCollegati_AfterDelete;

            RigaMovimentoAnaliticoCdcCollegato_ContoAnalitico.ViewName = "PianoContiAnaliticoSottCDC";
            // The account code mask comes from the current user context.
            RigaMovimentoAnaliticoCdcCollegato_ContoAnalitico.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
            RigaMovimentoAnaliticoCdcCollegato_ContoAnalitico.BrowserStart = UIUtility.BrowserStartPDCA;
            RigaMovimentoAnaliticoCdcCollegato_ContoAnalitico.BrowserFilter = CodContoAnalitico_BrowserFilter;

            RigaMovimentoAnaliticoCdcCollegato_CodCDC.ViewName = "CentriCosto";
            RigaMovimentoAnaliticoCdcCollegato_CodCDC.BrowserFilter = RigaMovimentoAnaliticoCdcCollegato_CodCDC_BrowserFilter;
            
            RigaMovimentoAnaliticoCdcCollegato_CodSottoCdc.ViewName = "SottoCentriDiCosto";
            RigaMovimentoAnaliticoCdcCollegato_CodSottoCdc.BrowserFilter = RigheContiAnalitici_CodSottoCdc_BrowserFilter;
        }

        /// <summary>
        /// Outside prima nota the NrRigaContabile column is hidden. The accordion then shows only
        /// the sets that have heads, for example 0 document-line heads and 3 expense heads hides
        /// RigheDocumento. When both sets have heads, or both are empty, both containers stay
        /// visible.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            if (!Entity.Parametri.ModaleDaPrimaNota)
            {
                this.TesteMovimentiAnaliticiCdcCollegati.HiddenColumns.Add("NrRigaContabile");
            }

            // From prima nota the expenses container is always hidden, whatever the counts are.
            if (Entity.Parametri.ModaleDaPrimaNota){
                MovimentiAnaliticiAccordion.HiddenContainers.Add("SpeseDocumento");
            }else if(Entity.MovimentiAnaliticiCollegati.Master.Count() == 0 && Entity.MovimentiAnaliticiCollegatiSpese.Master.Count() != 0){
                MovimentiAnaliticiAccordion.HiddenContainers.Add("RigheDocumento");
            }else if (Entity.MovimentiAnaliticiCollegati.Master.Count() != 0 && Entity.MovimentiAnaliticiCollegatiSpese.Master.Count() == 0)
            {
                MovimentiAnaliticiAccordion.HiddenContainers.Add("SpeseDocumento");
            }

            // The line-of-product and business-unit columns depend on flags of the loaded entity,
            // so they are set here, after base.OnDataLoaded.
            GestisciVisibilitaColonneLineeProdottoBusiness();
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            // The master and slave names of both sets go to the same handlers. The head involved
            // decides which set a new row is numbered against.
            switch (e.DataSlave)
            {
                case "MovimentiAnaliticiCollegati.Master":
                case "MovimentiAnaliticiCollegatiSpese.Master":
                    OnDataSlaveChanged_Master(e);
                    break;
                case "MovimentiAnaliticiCollegati.Slave":
                case "MovimentiAnaliticiCollegatiSpese.Slave":
                    OnDataSlaveChanged_Slave(e);
                    break;
            }
        }

        protected override void OnAction(string action)
        {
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
            }
        }

        /// <summary>
        /// With validity dates enabled, ForceWherePattern ORs the two parameters, so the browse
        /// lists accounts whose FineValidita is on or after the application date or is null. With
        /// the flag off, no filter is added.
        /// </summary>
        private void CodContoAnalitico_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneDateValidita)
            {
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla)";
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "ANAPianoConti", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "ANAPianoConti", DataType.Date, Operator.Equal, null));
            }
        }

        /// <summary>
        /// When the head has a distribution type, only centres whose TipoRiparto matches it (Costo
        /// maps to Costi, any other type to Ricavi) or is Entrambi are listed. Under Nessuno the
        /// browse is not filtered.
        /// </summary>
        private void RigaMovimentoAnaliticoCdcCollegato_CodCDC_BrowserFilter(BrowserFilterArg arg)
        {
            if (GetCurrentTestaMovimentoAnaliticoCdcCollegato().TipoRipartizione != TipoRipartoAnalitico.Nessuno)
            {
                arg.Filters.ForceWherePattern = "(TipoRiparto OR TipoRipartoTutti)";
                arg.Filters.Add(new DataParameter("TipoRiparto", "TipoRiparto", "ANACentriCosto", DataType.Int
                    , Operator.Equal, GetCurrentTestaMovimentoAnaliticoCdcCollegato().TipoRipartizione == TipoRipartoAnalitico.Costo ?
                    TipoRipartoCdcCom.Costi : TipoRipartoCdcCom.Ricavi));
                arg.Filters.Add(new DataParameter("TipoRipartoTutti", "TipoRiparto", "ANACentriCosto", DataType.Int
                    , Operator.Equal, TipoRipartoCdcCom.Entrambi));
            }
        }

        /// <summary>
        /// Limits the sub-centre browse to the matrix entries of the row's CDC code. With a blank
        /// code all sub-centres are listed. The current row is dereferenced, so it must exist.
        /// </summary>
        private void RigheContiAnalitici_CodSottoCdc_BrowserFilter(BrowserFilterArg arg)
        {
            var currentRiga = RigheMovimentiAnaliticiCdcCollegati.CurrentItem as RigaMovimentoAnaliticoCdcCollegatoEntity;

            if (!string.IsNullOrWhiteSpace(currentRiga.CodiceCDC))
                arg.Filters.Add(new DataParameter("CodCdc", "CodCdc", "ANAMatriceCentriCosto", DataType.String, Operator.Equal, currentRiga.CodiceCDC));
        }

        /// <summary>
        /// Editing an amount or a percentage is refused while the head's MovimentoVB is 0, because
        /// row amounts and percentages are derived from that total.
        /// </summary>
        private void RigheMovimentiAnaliticiCdcCollegati_BeforeDataEdit(BeforeDataEditArg arg)
        {
            var currentRiga = GetCurrentRigaMovimentoAnaliticoCdcCollegato();
            switch (arg.Property)
            {
                case "CostoVB":
                case "RicavoVB":
                case "Percentuale":
                    if (GetCurrentTestaMovimentoAnaliticoCdcCollegato().MovimentoVB == 0)
                    {
                        arg.CancelMessage = new TextItem("Non è possibile modificare questo valore fino a che Movimento è 0");
                    }
                    break;
            }
        }

        /// <summary>
        /// Deleting a row marks the head manual. For a head without a model, the totals and then
        /// the percentages are recomputed from the remaining rows, in the same order the amount
        /// handler uses. With a model, the remaining rows are not recalculated.
        /// </summary>
        private void RigheMovimentiAnaliticiCdcCollegati_AfterDelete(AfterDeleteArg arg)
        {
            var currentTesta = GetCurrentTestaMovimentoAnaliticoCdcCollegato();
            currentTesta.MovimentoManuale = true;

            // The recalculation is wrapped in RunWithoutNotification, as in
            // OnDataSlaveChanged_Slave_ImportoVB.
            RunWithoutNotification(() =>
            {
                if (string.IsNullOrWhiteSpace(currentTesta.CodiceModelloRiparto))
                {
                    Entity.CalcolaTotaliMovimento(currentTesta);
                    Entity.RicalcolaPercentualiRighe(currentTesta);
                }
            });
        }

        /// <summary>
        /// Runs when the current head changes and re-applies every editability and visibility rule
        /// for that head.
        /// </summary>
        private void RigheContiContabili_CurrentPositionChanged(CurrentPositionArg arg)
        {
            var currentTesta = GetCurrentTestaMovimentoAnaliticoCdcCollegato();

            // GestisciAbilitazioneRipartizione at the end also sets this flag, so the value left
            // for TipoRipartizione is the one it computes.
            this.TestaMovimentoAnaliticoCdcCollegato_TipoRipartizione.IsReadOnly = !string.IsNullOrWhiteSpace(currentTesta.CodiceModelloRiparto);

            GestisciEditabilitaCampi(currentTesta);

            GestisciAbilitazioneRigheMovimenti(currentTesta);

            GestisciVisibilitaColonneImporti(currentTesta.TipoRipartizione);

            GestisciAbilitazioneRipartizione(currentTesta);
        }

        /// <summary>
        /// Uses the head carried by the event, not the grid's current item. Whatever property
        /// changed, the head ends up marked manual.
        /// </summary>
        private void OnDataSlaveChanged_Master(DataSlaveChangedEventArgs e)
        {
            var currentTesta = e.CurrentItem as TestaMovimentoAnaliticoCdcCollegatoEntity;

            switch (e.Property)
            {
                case "CodiceModelloRiparto":
                    OnDataSlaveChanged_Master_CodiceModelloRiparto(currentTesta);
                    break;
                case "TipoRipartizione":
                    OnDataSlaveChanged_Master_TipoRipartizione(currentTesta);
                    break;
                case "MovimentoVB":
                    OnDataSlaveChanged_Master_MovimentoVB(currentTesta);
                    break;
                case "DataCompetenza":
                case "DataRegistrazione":
                    OnDataSlaveChanged_Master_Data(currentTesta);
                    break;
            }

            currentTesta.MovimentoManuale = true;
        }

        private void OnDataSlaveChanged_Master_Data(TestaMovimentoAnaliticoCdcCollegatoEntity currentTesta)
        {
            currentTesta.MovimentoManuale = true;
        }

        /// <summary>
        /// A new model code first clears the head's rows. A non-blank code then applies the model
        /// to the head, and a blank code only clears the rows and refreshes the controls.
        /// </summary>
        private void OnDataSlaveChanged_Master_CodiceModelloRiparto(TestaMovimentoAnaliticoCdcCollegatoEntity currentTesta)
        {
            Entity.CancellaRigheMovimento(currentTesta);

            GestisciEditabilitaCampi(currentTesta);

            ModelloDiRiparto modello = null;
            if (!string.IsNullOrWhiteSpace(currentTesta.CodiceModelloRiparto))
            {
                // Each model is fetched from the server once per code and cached in
                // Parametri.ModelliDiRiparto, so later selections of the same code read the cache.
                if (!Entity.Parametri.ModelliDiRiparto.ContainsKey(currentTesta.CodiceModelloRiparto))
                {
                    modello = AlbeTorCommon.GetModelloDiRiparto(mServerCommand.AlbeTor, currentTesta.CodiceModelloRiparto);
                    Entity.Parametri.ModelliDiRiparto.Add(currentTesta.CodiceModelloRiparto, modello);
                }
                if (modello == null)
                {
                    modello = Entity.Parametri.ModelliDiRiparto[currentTesta.CodiceModelloRiparto];
                }
                // The head takes the code and distribution type stored in the model, and
                // AggiornaMovimento then applies the model to the movement.
                currentTesta.CodiceModelloRiparto = modello.CodRiparto;
                currentTesta.TipoRipartizione = modello.TipoRipartizione;
                Entity.AggiornaMovimento(currentTesta, modello);
            }
            currentTesta.MovimentoManuale = true;

            GestisciAbilitazioneRigheMovimenti(currentTesta);
            GestisciVisibilitaColonneImporti(currentTesta.TipoRipartizione);
            GestisciAbilitazioneRipartizione(currentTesta);
        }

        /// <summary>
        /// A new distribution type discards the existing rows and updates the movement with no
        /// model, before the controls are refreshed for the new type.
        /// </summary>
        private void OnDataSlaveChanged_Master_TipoRipartizione(TestaMovimentoAnaliticoCdcCollegatoEntity currentTesta)
        {
            Entity.CancellaRigheMovimento(currentTesta);
            Entity.AggiornaMovimento(currentTesta, null);
            currentTesta.MovimentoManuale = true;

            GestisciEditabilitaCampi(currentTesta);

            GestisciAbilitazioneRigheMovimenti(currentTesta);

            GestisciVisibilitaColonneImporti(currentTesta.TipoRipartizione);

            GestisciAbilitazioneRipartizione(currentTesta);
        }

        private void OnDataSlaveChanged_Master_MovimentoVB(TestaMovimentoAnaliticoCdcCollegatoEntity currentTesta)
        {
            currentTesta.MovimentoManuale = true;
            // The deviation is TotaleImportoVB minus MovimentoVB, for example 1000 − 800 = 200.
            // After it is set, the row amounts are recomputed against the new total.
            currentTesta.ScostamentoVB = currentTesta.TotaleImportoVB - currentTesta.MovimentoVB;
            Entity.RicalcolaImportiRigheMovimento(currentTesta);
        }

        /// <summary>
        /// Any row change marks the current head manual. A row whose IdRiga is still 0 is treated
        /// as new and numbered before the property-specific handler runs.
        /// </summary>
        private void OnDataSlaveChanged_Slave(DataSlaveChangedEventArgs e)
        {
            var currentTesta = GetCurrentTestaMovimentoAnaliticoCdcCollegato();
            currentTesta.MovimentoManuale = true;

            var currentRiga = GetCurrentRigaMovimentoAnaliticoCdcCollegato();
            if (currentRiga.IdRiga == 0)
            {
                List<RigaMovimentoAnaliticoCdcCollegatoEntity> righeContoAnalitico;
                // A head with TipoSpesa Nessuna belongs to the document-line set and any other
                // head to the expense set. New row numbers are counted in the head's own set.
                if (currentTesta.TipoSpesa == TipoSpesa.Nessuna)
                    righeContoAnalitico = Entity.MovimentiAnaliticiCollegati.Slave.ToList();
                else
                    righeContoAnalitico = Entity.MovimentiAnaliticiCollegatiSpese.Slave.ToList();

                // IdRelation and IdMovCDC link the row to its head. OnAction_Ok later joins rows
                // to heads on IdRelation.
                currentRiga.IdRelation = currentTesta.IdRelation;
                currentRiga.IdMovCDC = currentTesta.IdMovCDC;
                // IdRiga and NumeroRiga are each the maximum in the set plus 1, or 1 for an empty
                // set. For example, rows with IdRiga 1, 2 and 5 give the new row 6.
                currentRiga.IdRiga = righeContoAnalitico.Count == 0 ? 1 : righeContoAnalitico.Max(r => r.IdRiga) + 1;
                currentRiga.NumeroRiga = righeContoAnalitico.Count == 0 ? 1 : righeContoAnalitico.Max(r => r.NumeroRiga) + 1;
            }

            switch (e.Property)
            {
                case "CostoVB":
                case "RicavoVB":
                    OnDataSlaveChanged_Slave_ImportoVB(currentTesta, currentRiga);
                    break;

                case "Percentuale":
                    OnDataSlaveChanged_Slave_Percentuale(currentTesta, currentRiga);
                    break;

                case "ContoAnalitico":
                    OnDataSlaveChanged_Slave_ContoAnalitico(currentTesta, currentRiga);
                    break;

                case "CodiceCDC":
                    OnDataSlaveChanged_Slave_CodiceCDC(currentRiga);
                    break;
            }
        }

        /// <summary>
        /// The percentage sets the amount matching the head's type: CostoVB for Costo, RicavoVB
        /// otherwise. For example, 20 % of a MovimentoVB of 1500 gives 300.
        /// </summary>
        private void OnDataSlaveChanged_Slave_Percentuale(TestaMovimentoAnaliticoCdcCollegatoEntity currentTesta,
            RigaMovimentoAnaliticoCdcCollegatoEntity currentRiga)
        {            
            if (currentTesta.TipoRipartizione == TipoRipartoAnalitico.Costo)
            {
                currentRiga.CostoVB = currentTesta.MovimentoVB * currentRiga.Percentuale / 100;
            }else 
            {
                currentRiga.RicavoVB = currentTesta.MovimentoVB * currentRiga.Percentuale / 100;
            }
        }

        /// <summary>
        /// Without a model, the entity recomputes the head totals and then every row percentage.
        /// With a model, only this row's percentage is derived as amount / MovimentoVB × 100, for
        /// example 300 of 1500 gives 20.
        /// </summary>
        private void OnDataSlaveChanged_Slave_ImportoVB(TestaMovimentoAnaliticoCdcCollegatoEntity currentTesta,
            RigaMovimentoAnaliticoCdcCollegatoEntity currentRiga)
        {
            RunWithoutNotification(() =>
            {
                if (string.IsNullOrWhiteSpace(currentTesta.CodiceModelloRiparto))
                {
                    Entity.CalcolaTotaliMovimento(currentTesta);
                    Entity.RicalcolaPercentualiRighe(currentTesta);
                }
                else
                {
                    // A zero total gives a 0 percentage instead of dividing by MovimentoVB.
                    if (currentTesta.MovimentoVB == 0)
                    {
                        currentRiga.Percentuale = 0;
                    }
                    else
                    {
                        if (currentTesta.TipoRipartizione == TipoRipartoAnalitico.Costo)
                        {
                            currentRiga.Percentuale = currentRiga.CostoVB / currentTesta.MovimentoVB * 100;
                        }
                        else
                        {
                            currentRiga.Percentuale = currentRiga.RicavoVB / currentTesta.MovimentoVB * 100;
                        }
                    }
                }
            });
        }

        private void OnDataSlaveChanged_Slave_ContoAnalitico(TestaMovimentoAnaliticoCdcCollegatoEntity currentTesta,
            RigaMovimentoAnaliticoCdcCollegatoEntity currentRiga)
        {
            // The description comes from the last browse result. A code entered while that result
            // is null leaves the existing description unchanged.
            if (string.IsNullOrWhiteSpace(currentRiga.ContoAnalitico))
                currentRiga.DescrizioneContoAnalitico = string.Empty;
            else
            {
                if (RigaMovimentoAnaliticoCdcCollegato_ContoAnalitico.LastBrowserResult != null)
                    currentRiga.DescrizioneContoAnalitico = RigaMovimentoAnaliticoCdcCollegato_ContoAnalitico.LastBrowserResult.Description;
            }
        }

        /// <summary>
        /// Choosing a cost centre loads it from the server and sets the row's sub-centre to the
        /// centre's default, or to empty when there is no default. Clearing the centre code also
        /// clears the sub-centre.
        /// </summary>
        private void OnDataSlaveChanged_Slave_CodiceCDC(RigaMovimentoAnaliticoCdcCollegatoEntity currentRiga)
        {
            if (!string.IsNullOrWhiteSpace(currentRiga.CodiceCDC))
            {
                var centroDiCosto = AlbeTorAnalitica.GetCentroDiCosto(mServerCommand.AlbeTor, currentRiga.CodiceCDC);
                if (!string.IsNullOrWhiteSpace(centroDiCosto.SottoCentroDefault))
                    currentRiga.CodSottoCdc = centroDiCosto.SottoCentroDefault;
                else
                    currentRiga.CodSottoCdc = string.Empty;
            }
            else
            {
                currentRiga.CodSottoCdc = string.Empty;
            }
        }

        /// <summary>
        /// Resets the current head to no distribution, no model and a zero total, updates the
        /// movement with no model, and then deletes its rows.
        /// </summary>
        private void OnAction_Cancella()
        {
            var currentTesta = GetCurrentTestaMovimentoAnaliticoCdcCollegato();

            currentTesta.TipoRipartizione = TipoRipartoAnalitico.Nessuno;
            currentTesta.CodiceModelloRiparto = string.Empty;
            currentTesta.MovimentoVB = 0;
            Entity.AggiornaMovimento(currentTesta, null);

            Entity.CancellaRigheMovimento(currentTesta);

            // The controls are refreshed from the reset head, so the rows become read-only and the
            // model and type fields become editable again.
            GestisciAbilitazioneRigheMovimenti(currentTesta);
            GestisciVisibilitaColonneImporti(currentTesta.TipoRipartizione);
            GestisciAbilitazioneRipartizione(currentTesta);
        }

        /// <summary>
        /// The entity regenerates the movements, then the controls are refreshed for whichever head
        /// is current afterwards.
        /// </summary>
        private void OnAction_CancellaRigenera()
        {
            Entity.CancellaRigeneraMovimenti();

            var currentTesta = GetCurrentTestaMovimentoAnaliticoCdcCollegato();
            GestisciAbilitazioneRigheMovimenti(currentTesta);
            GestisciVisibilitaColonneImporti(currentTesta.TipoRipartizione);
            GestisciAbilitazioneRipartizione(currentTesta);
        }

        /// <summary>
        /// Builds the modal's result. From prima nota it returns the whole document-line set and
        /// the entity's list of IdMovCDC to delete, with no expense set.
        /// </summary>
        private void OnAction_Ok()
        {
            ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity> mov = null;
            ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity> movSpese = null;

            var IdMovCDCDaCancellare = new List<int>();
            if (Entity.Parametri.ModaleDaPrimaNota)
            {
                mov = Entity.MovimentiAnaliticiCollegati;
                IdMovCDCDaCancellare = Entity.IdMovCdcDaCancellare;
            }
            else
            {
                // Outside prima nota each set is narrowed to the heads marked MovimentoManuale.
                // Their rows are taken from UnfilteredSlave, excluding deleted ones, matched by
                // IdRelation and rejoined on IdRelation into a new list.
                var listMovManuali = Entity.MovimentiAnaliticiCollegati.Master.Where(t => t.MovimentoManuale).ToList();
                if (listMovManuali.Count > 0)
                {
                    var listIdRelations = listMovManuali.Select(t => t.IdRelation).ToList();
                    var righeConIdRelationMovModificati = Entity.MovimentiAnaliticiCollegati.UnfilteredSlave.Where(r => r.State != EntityState.Deleted &&
                        listIdRelations.Contains(r.IdRelation)).ToList();

                    mov = new ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity>(listMovManuali,
                        righeConIdRelationMovModificati, new PropertyRelation("IdRelation", "IdRelation", DataType.Int));
                }

                // A set without manual heads is left null in the result, and the delete list stays
                // empty outside prima nota.
                var listMovManualiSpese = Entity.MovimentiAnaliticiCollegatiSpese.Master.Where(t => t.MovimentoManuale).ToList();
                if (listMovManualiSpese.Count > 0)
                {
                    var listIdRelations = listMovManualiSpese.Select(t => t.IdRelation).ToList();
                    var righeConIdRelationMovModificati = Entity.MovimentiAnaliticiCollegatiSpese.UnfilteredSlave.Where(r => r.State != EntityState.Deleted &&
                        listIdRelations.Contains(r.IdRelation)).ToList();

                    movSpese = new ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity>(listMovManualiSpese,
                        righeConIdRelationMovModificati, new PropertyRelation("IdRelation", "IdRelation", DataType.Int));
                }
            }

            Entity.Result = new MovimentiAnaliticiCdcCollegatiResult
            {
                MovimentiAnaliticiCollegati = mov,
                MovimentiAnaliticiCollegatiSpese = movSpese,
                IdMovCdcDaCancellare = IdMovCDCDaCancellare
            };
        }

        /// <summary>
        /// The total and the row percentages can be edited only when the head has a model code.
        /// Without one both are read-only.
        /// </summary>
        private void GestisciEditabilitaCampi(TestaMovimentoAnaliticoCdcCollegatoEntity currentTesta)
        {
            if (string.IsNullOrWhiteSpace(currentTesta.CodiceModelloRiparto))
            {
                this.TestaMovimentoAnaliticoCdcCollegato_TotMovimento.IsReadOnly = true;
                this.RigaMovimentoAnaliticoCdcCollegato_Percentuale.IsReadOnly = true;
            }
            else
            {
                this.TestaMovimentoAnaliticoCdcCollegato_TotMovimento.IsReadOnly = false;
                this.RigaMovimentoAnaliticoCdcCollegato_Percentuale.IsReadOnly = false;
            }
        }

        private TestaMovimentoAnaliticoCdcCollegatoEntity GetCurrentTestaMovimentoAnaliticoCdcCollegato()
        {
            return this.TesteMovimentiAnaliticiCdcCollegati.CurrentItem as TestaMovimentoAnaliticoCdcCollegatoEntity;
        }

        private RigaMovimentoAnaliticoCdcCollegatoEntity GetCurrentRigaMovimentoAnaliticoCdcCollegato()
        {
            return this.RigheMovimentiAnaliticiCdcCollegati.CurrentItem as RigaMovimentoAnaliticoCdcCollegatoEntity;
        }

        /// <summary>
        /// Rows are read-only and cannot be added when the head has neither a model code nor a
        /// distribution type. Either one unlocks both, because AllowAddNew is always the opposite
        /// of IsReadOnly.
        /// </summary>
        private void GestisciAbilitazioneRigheMovimenti(TestaMovimentoAnaliticoCdcCollegatoEntity currentTesta)
        {
            this.RigheMovimentiAnaliticiCdcCollegati.IsReadOnly = string.IsNullOrWhiteSpace(currentTesta.CodiceModelloRiparto) &&
                    currentTesta.TipoRipartizione == TipoRipartoAnalitico.Nessuno;
            this.RigheMovimentiAnaliticiCdcCollegati.AllowAddNew = !string.IsNullOrWhiteSpace(currentTesta.CodiceModelloRiparto) ||
                    currentTesta.TipoRipartizione != TipoRipartoAnalitico.Nessuno;
        }

        /// <summary>
        /// All hidden columns are cleared, so the line-of-product and business-unit columns must be
        /// hidden again before the amount columns. Costo hides RicavoVB, Ricavo hides CostoVB, and
        /// any other type hides both.
        /// </summary>
        private void GestisciVisibilitaColonneImporti(TipoRipartoAnalitico tipoRipartoAnalitico)
        {
            this.RigheMovimentiAnaliticiCdcCollegati.HiddenColumns.Clear();

            GestisciVisibilitaColonneLineeProdottoBusiness();

            switch (tipoRipartoAnalitico)
            {
                case TipoRipartoAnalitico.Costo:
                    this.RigheMovimentiAnaliticiCdcCollegati.HiddenColumns.Add("RicavoVB");
                    break;
                case TipoRipartoAnalitico.Ricavo:
                    this.RigheMovimentiAnaliticiCdcCollegati.HiddenColumns.Add("CostoVB");
                    break;
                default:
                    this.RigheMovimentiAnaliticiCdcCollegati.HiddenColumns.Add("RicavoVB");
                    this.RigheMovimentiAnaliticiCdcCollegati.HiddenColumns.Add("CostoVB");
                    break;
            }
        }

        /// <summary>
        /// Under Nessuno both the model code and the type are editable. With a type set, a model
        /// code locks the type, while a hand-chosen type with no model locks the model code and
        /// leaves the type editable.
        /// </summary>
        private void GestisciAbilitazioneRipartizione(TestaMovimentoAnaliticoCdcCollegatoEntity currentTesta)
        {
            if (currentTesta.TipoRipartizione == TipoRipartoAnalitico.Nessuno)
            {
                this.TestaMovimentoAnaliticoCdcCollegato_CodRiparto.IsReadOnly = false;
            }
            else
            {
                this.TestaMovimentoAnaliticoCdcCollegato_CodRiparto.IsReadOnly = string.IsNullOrWhiteSpace(currentTesta.CodiceModelloRiparto);
            }

            if (currentTesta.TipoRipartizione == TipoRipartoAnalitico.Nessuno)
            {
                this.TestaMovimentoAnaliticoCdcCollegato_TipoRipartizione.IsReadOnly = false;
            }
            else
            {
                this.TestaMovimentoAnaliticoCdcCollegato_TipoRipartizione.IsReadOnly = !string.IsNullOrWhiteSpace(currentTesta.CodiceModelloRiparto);
            }
        }

        /// <summary>
        /// Each column is shown when its feature flag is on and added to the hidden list when it is
        /// off.
        /// </summary>
        private void GestisciVisibilitaColonneLineeProdottoBusiness()
        {
            if (Entity.GestisciLineaProdotto)
            {
                this.RigheMovimentiAnaliticiCdcCollegati.HiddenColumns.Remove("CodLineaProdotto");
            }
            else
            {
                this.RigheMovimentiAnaliticiCdcCollegati.HiddenColumns.Add("CodLineaProdotto");
            }

            if (Entity.GestisciUnitaBusiness)
            {
                this.RigheMovimentiAnaliticiCdcCollegati.HiddenColumns.Remove("CodUnitaBusiness");
            }
            else
            {
                this.RigheMovimentiAnaliticiCdcCollegati.HiddenColumns.Add("CodUnitaBusiness");
            }
        }
    }
}
