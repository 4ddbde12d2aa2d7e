/*
 * Turns a customer sales offer into a customer order, copying the offer's header, rows, movement
 * and evasion details, agent details and tail onto a new order, then storing both in one database
 * transaction. Read works out whether the target order class is numbered by hand,
 * CreaEngineDocumento builds the order and offer engines, and GetEntityDestinazione uses them to
 * load a new order and the chosen offer into mEntityDestinazione and mOffertaEntity.
 * EffettuaTrasformazione reads and fills these shared fields throughout, so both engines and both
 * entities must be in place before it runs. When the offer belongs to a lead, the lead is turned
 * into a customer in the same transaction, and its documents, CRM records and attachments are
 * moved to the new customer.
 */
using Pellarex.Agenti;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Operativi;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;


namespace Pellarex.Vendite
{
    public class TrasformaOffertaClienteEngine : TrasformaOffertaEngine
    {
        #region Attributi

        /// <summary>
        /// Source offer, loaded by GetEntityDestinazione from Entity.IdOfferta and later marked
        /// modified and saved with the order.
        /// </summary>
        protected OffertaDiVenditaEntity mOffertaEntity;
        /// <summary>
        /// Engine for the offer, used to read it, check it in ImpostaDatiOfferta and save it in the
        /// shared transaction.
        /// </summary>
        DocumentoVenditaEngine mOffertaEngine;

        #endregion

        #region Inizializzazione


        protected TrasformaOffertaClienteEngine(string itemName)
            : base(itemName)
        {

        }

        /// <summary>
        /// Typed view of the base entity; it is null when mEntity is not a
        /// TrasformaOffertaClienteEntity.
        /// </summary>
        protected TrasformaOffertaClienteEntity Entity
        {
            get { return mEntity as TrasformaOffertaClienteEntity; }
        }
        #endregion

        /// <summary>
        /// Sets NumerazioneClasseOrdineManuale from the order class for the year of the current
        /// application date. With no class given, the class comes from the destination property of
        /// the transformation criterion, and the flag is left unchanged if that property is not
        /// valid.
        /// </summary>
        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            if (string.IsNullOrEmpty(Entity.ClasseOrdine))
            {
                ProprietaDocumentoOperativo pro = AlbeTorCommon.GetProprietaDocumentoOperativo(base.AlbeTor, TipoFamigliaDocumento.CicloAttivo, Entity.CriterioTrasfomazioneEDI.ProprietaDestinazione);
                if (pro.IsValid)
                {
                    ClasseOrdine classeValida = AlbeTorCommon.GetClasseOrdine(base.AlbeTor, TipoControparte.Cliente, (short)UserContext.Current.DataApplicazione.Year, pro.ClasseOrdine);
                    Entity.NumerazioneClasseOrdineManuale = classeValida.NumerazioneManuale;
                } 
            }
            else
            {
                ClasseOrdine classeValida = AlbeTorCommon.GetClasseOrdine(base.AlbeTor, TipoControparte.Cliente, (short)UserContext.Current.DataApplicazione.Year, Entity.ClasseOrdine);
                Entity.NumerazioneClasseOrdineManuale = classeValida.NumerazioneManuale;
            }

            return Entity;
        }

        /// <summary>
        /// Both engines must exist before GetEntityDestinazione, which reads through them.
        /// </summary>
        protected override void CreaEngineDocumento()
        {
            mEngineDestinazione = this.CreateEngine<DocumentoVenditaEngine>("OrdiniCliente");
            mOffertaEngine = this.CreateEngine<DocumentoVenditaEngine>("OfferteVendita");
        }
        
        protected override void GetEntityDestinazione()
        {
            // Called without an id, so this reads a new order that the transformation then fills.
            // The offer itself is read by Entity.IdOfferta.
            mEntityDestinazione = mEngineDestinazione.ExecuteRead<OrdineDaClienteEntity>();
            mOffertaEntity = mOffertaEngine.ExecuteRead<OffertaDiVenditaEntity>(Entity.IdOfferta, false);            
        }
        protected override void EffettuaTrasformazione(ResultEntity result)
        {
            // One connection carries the lead conversion, the checks, both saves and the SQL
            // updates, so any failure can roll all of them back together.
            DataDB db = DataDBFactory.DBCreate();

            try
            {
                db.Open();
                
                // Header fields are copied first. Everything set below overrides the copied
                // values.
                EntityMapper.Copy(mOffertaEntity, mEntityDestinazione, CampiEsclusiTesta());

                mEntityDestinazione.State = EntityState.Added;
                // The counterpart is worked out again from the copied header rather than kept from
                // the offer.
                ControparteResult cont = AlbeTorVendite.GetControparteResult(AlbeTor, (DocumentoVenditaEntity)mEntityDestinazione, true);
                mEntityDestinazione.SetControparte(cont, false);
                // With deferred VAT eligibility, the VAT date is reset to the null date value.
                if (mEntityDestinazione.IvaEsigibilitaDifferita)
                    mEntityDestinazione.DataIva = DBHelper.NullDateValue;
                mEntityDestinazione.CodiceProprieta = Entity.CriterioTrasfomazioneEDI.ProprietaDestinazione;
                ProprietaDocumentoVendita pro = AlbeTorCommon.GetProprietaDocumentoVendita(AlbeTor, mEntityDestinazione.CodiceProprieta);
                mEntityDestinazione.SetProprieta(pro, true);
                // These are assigned after SetProprieta, so if the property also sets them, the
                // offer's values are the ones kept.
                mEntityDestinazione.Deposito = mOffertaEntity.Deposito;
                mEntityDestinazione.CausaleMagazzino = mOffertaEntity.CausaleMagazzino;
                mEntityDestinazione.SezionaleIva = mOffertaEntity.SezionaleIva;
                // Cost centre and job fields are carried over only when the Commesse module is
                // licensed.
                if (LicenseHelper.IsEnabled(ModuliGestionali.Commesse))
                {
                    mEntityDestinazione.CentroDiCosto = mOffertaEntity.CentroDiCosto;
                    mEntityDestinazione.GeneraMovimentoCentroDiCosto = mOffertaEntity.GeneraMovimentoCentroDiCosto;
                    mEntityDestinazione.SottocentroDiCosto = mOffertaEntity.SottocentroDiCosto;
                    mEntityDestinazione.DettagliCdc = mOffertaEntity.DettagliCdc;
                    mEntityDestinazione.CodCausaleCommessa = mOffertaEntity.CodCausaleCommessa;
                    mEntityDestinazione.GeneraMovimentoCommessa = mOffertaEntity.GeneraMovimentoCommessa;
                    mEntityDestinazione.Commessa = mOffertaEntity.Commessa;
                    mEntityDestinazione.Sottocommessa = mOffertaEntity.Sottocommessa;
                }

                mEntityDestinazione.OpzioniDocumento.NumeraDocumento = Entity.CriterioTrasfomazioneEDI.NumeraDocumento;
                mEntityDestinazione.OpzioniDocumento.RegistraDocumento = Entity.CriterioTrasfomazioneEDI.RegistraDocumento;
                // A number typed by the user replaces the header number only when numbering is on.
                // With numbering off, the number is cleared, and otherwise NumeroDocumento is left
                // unchanged here.
                if (mEntityDestinazione.OpzioniDocumento.NumeraDocumento && !string.IsNullOrWhiteSpace(Entity.NumeroDocumento))
                {
                    mEntityDestinazione.NumeroDocumento = Entity.NumeroDocumento;
                }

                if (!mEntityDestinazione.OpzioniDocumento.NumeraDocumento)
                    mEntityDestinazione.NumeroDocumento = string.Empty;
                    
                // When the offer has an order class, the order takes it and the numbering series
                // is fetched again for the updated header.
                if (!string.IsNullOrWhiteSpace(mOffertaEntity.ClasseOrdine))
                {
                    ((OrdineDaClienteEntity)mEntityDestinazione).ClasseOrdine = mOffertaEntity.ClasseOrdine;
                    var gen = CreateDataLayer<NumerazioneDocumentoDataLayer>("NumerazioneDocumentoDataLayer");
                    mEntityDestinazione.SetNumerazioneDocumento(gen.GetNumerazioneDocumento(mEntityDestinazione), true, true);
                }
                // A pro forma invoice whose offer payment condition is paid in advance starts out
                // waiting for that advance payment.
                if (mEntityDestinazione.TipoDocumento == TipologiaDocumento.FatturaProforma)
                {
                    var cond = AlbeTorCommon.GetCondizionePagamento(AlbeTor, mOffertaEntity.CondizionePagamento);
                    if (cond.PagamentoAnticipato)
                        ((DocumentoVenditaEntity)mEntityDestinazione).SituazionePagamentoOrdine = TipoSituazionePagamentoOrdini.AttesaPagamentoAnticipato;
                }

                TipoPosizioneNote tipoPosizioneNote;

                // For a lead, this still looks up the lead's id, but the check below then forces
                // the note to go first.
                tipoPosizioneNote = LeggiPosizioneNote(mEntityDestinazione.IdAnagrafica);

                if (mOffertaEntity.TipologiaAnagrafica == TipoAnagrafica.Lead)
                    tipoPosizioneNote = TipoPosizioneNote.AggiungeRigheRiferimentoNotaArticoloInizio;
                // Normale adds only the copied rows. The two cases after it append the reference
                // note after the rows, and AggiungeRigheRiferimentoNotaArticoloInizio puts the
                // note first and then shifts the note links. Any other value adds no rows.
                switch (tipoPosizioneNote)
                {

                    case TipoPosizioneNote.Normale:
                        InserisciRigheInOrdine();
                        break;
                    case TipoPosizioneNote.AggiungeRigheSoloPerArticoliStessoCodArtPadre:
                    case TipoPosizioneNote.AggiungeRigheRiferimentoDocPrec:
                        {
                            this.InserisciRigheInOrdine();
                            this.InserisciRigaNotaInOrdine();
                            break;
                        }
                    case TipoPosizioneNote.AggiungeRigheRiferimentoNotaArticoloInizio:
                        {
                            InserisciRigaNotaInOrdine();
                            InserisciRigheInOrdine();
                            AggiornaLinkCodArtPadre();
                            break;                            
                        }
                }
                // The tail and the public administration tail are copied after the rows, skipping
                // the fields listed by CampiEsclusiCoda.
                EntityMapper.Copy(mOffertaEntity.CodaDocumento, mEntityDestinazione.CodaDocumento, CampiEsclusiCoda());
                EntityMapper.Copy(mOffertaEntity.CodaPA, ((DocumentoVenditaEntity)mEntityDestinazione).CodaPA, CampiEsclusiCoda());
                if (LicenseHelper.IsEnabled(ModuliGestionali.Trasporti))
                    this.CompilaRigheServiziTrasporto();

                mEntityDestinazione.CodaDocumento.State = EntityState.Added;

                // When the criterion makes warnings blocking, warnings stay on for both documents
                // so the checks below can report them.
                mEntityDestinazione.WarningOff = !Entity.CriterioTrasfomazioneEDI.WarningBloccanti;
                mOffertaEntity.WarningOff = !Entity.CriterioTrasfomazioneEDI.WarningBloccanti;

                db.BeginTransaction();



                // Lead conversion happens inside the transaction. It returns the new customer id,
                // whose account then goes into the header.
                if (mOffertaEntity.TipologiaAnagrafica == TipoAnagrafica.Lead)
                {
                    OfferteDataLayer dl = CreateDataLayer<OfferteDataLayer>("OfferteDataLayer");
                    mEntityDestinazione.IdAnagrafica = dl.TrasformaLeadsInCliente(db,result, mOffertaEntity.IdAnagrafica,false,mEntityDestinazione.Impostazioni.AbilitaGestioneDateValidita,mEntityDestinazione.DataRegistrazione);
                    var ana = AlbeTorCommon.GetAnagraficaCliente(this.AlbeTor, mEntityDestinazione.IdAnagrafica);
                    mEntityDestinazione.ContoClienteFornitore = ana.Conto;

                    if (LicenseHelper.IsEnabled(ModuliGestionali.CRM))
                    {
                        // Under CRM, a reference or shipping contact left at 0 defaults to the new
                        // customer.
                        if (((CodaDocumentoVendita)mEntityDestinazione.CodaDocumento).IdAnagraficaRiferimento == 0)
                            ((CodaDocumentoVendita)mEntityDestinazione.CodaDocumento).IdAnagraficaRiferimento = mEntityDestinazione.IdAnagrafica;
                        if (((CodaDocumentoVendita)mEntityDestinazione.CodaDocumento).IdAnagraficaSpedizione == 0)
                            ((CodaDocumentoVendita)mEntityDestinazione.CodaDocumento).IdAnagraficaSpedizione = mEntityDestinazione.IdAnagrafica;
                    }
                }

                // Errors added to result by the lead conversion stop the transformation before any
                // check or save.
                if (result.MessageList.HasErrors)
                {
                    if (db.IsTranctionActive)
                    {
                        db.RollbackTransaction();
                        db.Close();
                    }

                return;
                }
                // The order check and the offer check from ImpostaDatiOfferta are merged. Errors
                // always block, and warnings block only when WarningBloccanti is set.
                MessageList list = mEngineDestinazione.ExecuteCheckEntity();
                list.AddRange(ImpostaDatiOfferta());
                if (list.HasErrors ||( Entity.CriterioTrasfomazioneEDI.WarningBloccanti && list.HasWarnings))
                {
                    PopolaGrigliaMessaggiDiErrore(result, list);

                    if (db.IsTranctionActive)
                    {
                        db.RollbackTransaction();
                        db.Close();
                    }
                    return;
                }

                // The offer, now in its transformed state, is saved before the order, and both
                // saves run in the transaction on db.
                mOffertaEngine.ExecuteUpdate(db);
                mEngineDestinazione.ExecuteUpdate(db);


                // Lead references are redirected to the new customer after both saves and before
                // the commit, so they are undone together with the order on failure.
                if (mOffertaEntity.TipologiaAnagrafica == TipoAnagrafica.Lead)
                {
                    StringBuilder builder;
                    DataParameters pars;

                    String CodContoOld = String.Empty;
                    DataTable t = new DataTable();

                    builder = new StringBuilder();
                    // Reads the CodConto of the customer now linked to the order. It is written to
                    // the offer headers only when it is not blank.
                    builder.Append("SELECT CodConto FROM STDAnagraficaClienti WHERE IdAnagrafica = @IdAnagrafica");
                    pars = new DataParameters();
                    pars.Add(new DataParameter("@IdAnagrafica", DataType.Int, mEntityDestinazione.IdAnagrafica));
                    db.ExecuteRead(t, builder.ToString(), pars);
                    if (t.Rows.Count>0)
                    {
                        CodContoOld = t.Rows[0].GetField<String>("CodConto");
                    }                    

                    // The parameters are shared by all four updates. @IdAnagrafica holds the new
                    // customer id, while @IdAnagraficaLeads and @TipoAnagrafica pick out the rows
                    // that still point to the lead.
                    pars.Add(new DataParameter("@IdAnagraficaLeads", DataType.Int, mOffertaEntity.IdAnagrafica));
                    pars.Add(new DataParameter("@TipoDocumento", DataType.Int, (int)mOffertaEntity.TipoDocumento));
                    pars.Add(new DataParameter("@TipoAnagrafica", DataType.Int, (int)mOffertaEntity.TipologiaAnagrafica));

                    builder.Clear();
                    builder.AppendFormat("UPDATE ATTDocTeste SET IdAnagrafica = @IdAnagrafica, TipoAnagrafica = {0} ", (int)TipoAnagrafica.Cliente);
                    if (!String.IsNullOrWhiteSpace(CodContoOld))
                    {
                        pars.Add(new DataParameter("@CodConto", DataType.String, CodContoOld));
                        builder.Append(", CodConto = @CodConto ");
                    }
                    // In ATTDocTeste, only documents of the offer's document type are moved to the
                    // customer.
                    builder.AppendFormat("WHERE TipoDocumento = @TipoDocumento AND TipoAnagrafica = @TipoAnagrafica AND IdAnagrafica = @IdAnagraficaLeads ");
                    db.ExecuteCommand(builder.ToString(), pars);


                    builder.Clear();
                    // CRM activities, opportunities and job estimates are moved for every record
                    // of the lead, whatever their type.
                    builder.AppendFormat("UPDATE CRMAttivita SET IdAnagrafica = @IdAnagrafica, TipoAnagrafica = {0} WHERE TipoAnagrafica = @TipoAnagrafica AND IdAnagrafica = @IdAnagraficaLeads ",
                        (int)TipoAnagrafica.Cliente);
                    db.ExecuteCommand(builder.ToString(), pars);


                    builder.Clear();
                    builder.AppendFormat("UPDATE CRMOpportunita SET IdAnagrafica = @IdAnagrafica, TipoAnagrafica = {0} WHERE TipoAnagrafica = @TipoAnagrafica AND IdAnagrafica = @IdAnagraficaLeads ",
                       (int)TipoAnagrafica.Cliente);
                    db.ExecuteCommand(builder.ToString(), pars);


                    builder.Clear();
                    builder.AppendFormat("UPDATE ANAPreventiviCommessa SET IdAnagrafica = @IdAnagrafica, TipoAnagrafica = {0} WHERE TipoAnagrafica = @TipoAnagrafica AND IdAnagrafica = @IdAnagraficaLeads ",
                      (int)TipoAnagrafica.Cliente);
                    db.ExecuteCommand(builder.ToString(), pars);

                }

                // The success message is added before the commit. If the commit throws, the catch
                // also adds the exception text.
                result.MessageList.Add(new MessageItem("Offerta numero " + mOffertaEntity.NumeroDocumento+ " trasformata in Ordine Cliente con successo", -1, MessageType.Info));
                db.CommitTransaction();
                if (mOffertaEntity.TipologiaAnagrafica == TipoAnagrafica.Lead)
                {
                    var dl = CreateDataLayer<OfferteDataLayer>("OfferteDataLayer");
                    // Attachments are copied from the lead to the customer after the commit,
                    // outside the transaction.
                    dl.CopiaAllegatiLeads(mOffertaEntity.IdAnagrafica, mEntityDestinazione.IdAnagrafica);
                }
            }              
            catch (Exception ex)
            {
                // Any exception becomes an error message in result, and an open transaction is
                // rolled back, so both saves and the lead updates are undone.
                result.MessageList.Add(new MessageItem("{0}", -1, MessageType.Error, ex.Message.ToString()));
                if (db.IsTranctionActive)
                    db.RollbackTransaction();
            }
            finally
            {
                db.Close();
            }
        }

        /// <summary>
        /// Runs only after the reference note has been put ahead of the copied rows. Every note row
        /// with a nonzero RigaCollegata goes up by one, so the inserted note's -1 becomes 0.
        /// </summary>
        private void AggiornaLinkCodArtPadre()
        {
            var righeConCod = mEntityDestinazione.GetRigheDocumento<RigaDocumentoOrdineDaCliente>().Where(a => a.TipoRiga == TipoRigaDocumento.Nota && a.RigaCollegata != 0).ToList();
            if (righeConCod != null)
            {
                foreach (var rigaConCod in righeConCod)
                {
                    rigaConCod.RigaCollegata += 1;
                }
            }
        }

        /// <summary>
        /// Heading placed over the order's error messages.
        /// </summary>
        protected override string GetTestoErrore()
        {
            TextItem txt = new TextItem("Errori dell'Ordine Cliente:");
            return txt.Text;
        }

        /// <summary>
        /// Copies each transport service row of the offer into a new row of the order, skipping the
        /// fields listed by CampiEsclusiRiga. It is called only when the Trasporti module is
        /// licensed.
        /// </summary>
        protected virtual void CompilaRigheServiziTrasporto()
        {
            if (mOffertaEntity.RigheServiziTrasporto.Count > 0)
            {
                foreach (RigaDocumentoServizioTrasporto riga in mOffertaEntity.RigheServiziTrasporto)
                {
                    RigaDocumentoServizioTrasporto nuRiga = mEntityDestinazione.RigheServiziTrasporto.CreateRow() as RigaDocumentoServizioTrasporto;
                    EntityMapper.Copy(riga, nuRiga, CampiEsclusiRiga());
                    mEntityDestinazione.RigheServiziTrasporto.Add(nuRiga);
                }
            }

        }

        /// <summary>
        /// Adds a note row with RigaCollegata -1 that gives the offer number and date, with the
        /// date formatted for the current user.
        /// </summary>
        private void InserisciRigaNotaInOrdine()
        {
            RigaDocumentoOrdineDaCliente rNote;

            rNote = mEntityDestinazione.GetRigheDocumento<RigaDocumentoOrdineDaCliente>().CreateRow() as RigaDocumentoOrdineDaCliente;
            mEntityDestinazione.GetRigheDocumento<RigaDocumentoOrdineDaCliente>().Add(rNote);

            rNote.State = EntityState.Added;
            rNote.TipoRiga = TipoRigaDocumento.Nota;
            rNote.RigaCollegata = -1;
            rNote.Descrizione = new TextItem("Rif. Offerta " + mOffertaEntity.NumeroDocumento + " del " + mOffertaEntity.DataDocumento.ToString(CurrentUserContext.Data(UserContext.Current)), -1).Text;
            
        }


        /// <summary>
        /// For each offer row, this creates an order row, fills in job and cost-centre defaults,
        /// and then builds its movement, evasion and agent data. Agent details are assigned, then
        /// re-keyed, then recalculated, and each step depends on the one before.
        /// </summary>
        protected virtual void InserisciRigheInOrdine()  
        {
            foreach (RigaDocumentoOfferteDiVendita rOfferta in mOffertaEntity.RigheDocumento)
            {
                RigaDocumentoOrdineDaCliente rOrdine;
                rOrdine = mEntityDestinazione.GetRigheDocumento<RigaDocumentoOrdineDaCliente>().CreateRow() as RigaDocumentoOrdineDaCliente;
                EntityMapper.Copy(rOfferta, rOrdine,  CampiEsclusiRiga());
                // With Commesse licensed, non-note rows take the header's job, subjob, cost centre
                // and subcentre only where their own value is blank.
                if(LicenseHelper.IsEnabled(ModuliGestionali.Commesse))
                {
                    if(rOrdine.TipoRiga != TipoRigaDocumento.Nota)
                    {
                        if(String.IsNullOrWhiteSpace(rOrdine.Commessa))
                            rOrdine.Commessa = mEntityDestinazione.Commessa;
                        if(String.IsNullOrWhiteSpace(rOrdine.Sottocommessa))
                            rOrdine.Sottocommessa = mEntityDestinazione.Sottocommessa;
                        if(String.IsNullOrWhiteSpace(rOrdine.CentroDiCosto))
                            rOrdine.CentroDiCosto = mEntityDestinazione.CentroDiCosto;
                        if(String.IsNullOrWhiteSpace(rOrdine.Sottocentro))
                            rOrdine.Sottocentro = mEntityDestinazione.SottocentroDiCosto;
                    }
                }

                mEntityDestinazione.GetRigheDocumento<RigaDocumentoOrdineDaCliente>().Add(rOrdine);

                // This also creates the evasion details that link the order row back to the offer
                // row. AggiornaIdRigaDettaglioAgenti depends on those links.
                ConvertDettagliMovimentazione(rOrdine, rOfferta);

                // The agent details are looked up by the offer row's ids, not the order row's.
                AssegnaDettagliAgenti(rOfferta.IdDocumento, rOfferta.IdRiga);
                AggiornaIdRigaDettaglioAgenti(rOrdine);
                this.AggiornaDettaglioAgenti(rOrdine);


                ((DocumentoVenditaEntity)mEntityDestinazione).CalcolaTotaliProvvigioniSconti(rOrdine, mEntityDestinazione.DettaglioAgentiEDI);

            }
        }

        /// <summary>
        /// Clones the offer agent details that belong to the given offer row, so later re-keying
        /// changes the copies and not the offer's entries. With no match, an empty list is added.
        /// </summary>
        protected virtual void AssegnaDettagliAgenti(Int32 idDoc, Int32 idRiga)
        {
            List<RigaDettaglioAgenti> lst = new List<RigaDettaglioAgenti>();

            foreach (var agente in (from a in mOffertaEntity.DettaglioAgentiEDI where a.IdDocumento == idDoc && a.IdRiga == idRiga select a).ToList())
            {
                RigaDettaglioAgenti riga = agente.Clone() as RigaDettaglioAgenti;
                lst.Add(riga);
            }
            ((DocumentoVenditaEntity)mEntityDestinazione).AddDettaglioAgenti(lst);
        }

        /// <summary>
        /// Recalculates discount and commission for the order's agent rows whose IdRiga matches the
        /// row, so it must run after the re-keying. The agent discount uses the offer's exchange
        /// rate, and the customer row discount uses the order's rate.
        /// </summary>
        protected virtual void AggiornaDettaglioAgenti(RigaDocumentoVendita riga)
        {
            if (mOffertaEntity.DettaglioAgentiEDI.Count() > 0)
            {
                foreach (var rigaAgente in (from a in mEntityDestinazione.DettaglioAgentiEDI where a.IdRiga == riga.IdRiga select a))
                {

                    rigaAgente.CalcolaSconto(mOffertaEntity.CambioDocumentoEDI, riga.Quantita, riga.ValoreUnitario, ((DocumentoVenditaEntity)mEntityDestinazione).CalcolaScontoRigaCliente(riga, mEntityDestinazione.CambioDocumentoEDI, true, mEntityDestinazione.Impostazioni.NoScontoSuOmaggio, mEntityDestinazione.Impostazioni.TipoScontoListino, mEntityDestinazione.Impostazioni.ScontoAValoreUnitario));
                    rigaAgente.CalcolaProvvigione(mOffertaEntity.CambioDocumentoEDI, riga.Imponibile, riga.ImponibileVB, riga.ImportoConai, riga.ImportoConaiVB, true);
                }
            }
        }

        /// <summary>
        /// Groups the row's linked evasion details into distinct linked (type, document, row)
        /// entries. It then finds the agent details still carrying those offer ids and moves them
        /// to the order row's document, row and row number. Agent rows are re-keyed only when such
        /// evasion links exist.
        /// </summary>
        protected virtual void AggiornaIdRigaDettaglioAgenti(RigaDocumentoVendita riga)
        {
            if (mOffertaEntity.DettaglioAgentiEDI.Count() > 0)
            {
                foreach (var rigaAgente in
                    from rigaEvasa in
                        (from a in mEntityDestinazione.DettaglioEvasione.Cast<RigaDettaglioEvasioneCommon>() where a.IdRiga == riga.IdRiga && a.TipoDocumentoCollegato != 0 select a).AsEnumerable().
                            GroupBy(evasione => new { evasione.TipoDocumentoCollegato, evasione.IdDocumentoCollegato, evasione.IdRigaDocumentoCollegato }, (c, evasioni) =>
                                new DocumentiCollegati { TipoDocumentoCollegato = c.TipoDocumentoCollegato, IdDocumentoCollegato = c.IdDocumentoCollegato, IdRigaDocumentoCollegato = c.IdRigaDocumentoCollegato }).ToList()
                    join rigaAgenti in mEntityDestinazione.DettaglioAgentiEDI.Cast<RigaDettaglioAgenti>() on rigaEvasa.IdDocumentoCollegato equals rigaAgenti.IdDocumento
                    where rigaEvasa.IdRigaDocumentoCollegato == rigaAgenti.IdRiga
                    select rigaAgenti)
                {
                    rigaAgente.IdDocumento = riga.IdDocumento;
                    rigaAgente.IdRiga = riga.IdRiga;
                    rigaAgente.NumeroRiga = riga.NumeroRiga;
                }
            }
        }

        /// <summary>
        /// Marks the offer as transformed, with the configured transformation state and the current
        /// time. It then sets WarningOff to true, replacing the value set from WarningBloccanti,
        /// and returns the offer's check messages.
        /// </summary>
        private MessageList ImpostaDatiOfferta()
        {

            mOffertaEntity.EntityState = CardEntityState.Modified;

            mOffertaEntity.CodaOfferta.IdStatoOfferta = mOffertaEntity.ProprietaVenditaEDI.StatoOffertaTrasformazione;
            mOffertaEntity.CodaOfferta.DataTrasformazione = DateTime.Now;
            mOffertaEntity.WarningOff = true;
            return mOffertaEngine.ExecuteCheckEntity();
        }


        /// <summary>
        /// Copies the offer's evasion details for one detail and movement pair onto the order row.
        /// Each copy links back to the offer's document, row and detail numbers. It takes the order
        /// row's quantities, starts with nothing evaded and not closed, and is numbered from 1
        /// within each call.
        /// </summary>
        protected virtual void ConvertDettagliEvasione(RigaDocumentoOperativo rigaDest, RigaDocumentoOperativo riga, Int32 oldNrDettaglio, Int32 newNrDettaglio, Int32 oldNrDettaglioMovimentazione, Int32 newNrDettaglioMovimentazione)
        {
            List<RigaDettaglioEvasioneCommon> lstDettagli = (from a in mOffertaEntity.DettaglioEvasione where a.IdRiga == riga.IdRiga && a.IdDocumento == riga.IdDocumento && a.NrDettaglio == oldNrDettaglio && a.NrDettaglioMovimentazione == oldNrDettaglioMovimentazione select a).ToList();

            List<RigaDettaglioEvasioneCommon> lstDetNew = new List<RigaDettaglioEvasioneCommon>();

            RigaDettaglioEvasioneCommon det = null;
            Int32 nrDetEvasione = 1;
            foreach (var item in lstDettagli)
            {
                det = new RigaDettaglioEvasioneCommon();
                det.State = EntityState.Added;
                // The order's own document id is left at 0 on new details. The order is written
                // only later, by ExecuteUpdate.
                det.IdDocumento = 0;
                det.IdRiga = rigaDest.IdRiga;
                det.NrDettaglio = newNrDettaglio;
                det.NrDettaglioMovimentazione = newNrDettaglioMovimentazione;
                det.NrDettaglioEvasione = nrDetEvasione;
                det.TipoDocumentoCollegato = mOffertaEntity.TipoDocumento;
                det.IdDocumentoCollegato = riga.IdDocumento;
                det.IdRigaDocumentoCollegato = item.IdRiga;
                det.NrDettaglioDocumentoCollegato = item.NrDettaglio;
                det.NrDettaglioMovimentazioneDocumentoCollegato = item.NrDettaglioMovimentazione;
                det.NrDettaglioEvasioneDocumentoCollegato = item.NrDettaglioEvasione;
                det.QtaDettaglio = rigaDest.Quantita;
                det.QtaDettaglioBase = rigaDest.QuantitaBase;
                det.QtaEvasa = 0;
                det.QtaEvasaBase = 0;
                det.QtaCrossAreaEvasa = 0;
                det.QtaCrossAreaEvasaBase = 0;
                det.Chiusa = false;
                nrDetEvasione++;
                lstDetNew.Add(det);
            }
            mEntityDestinazione.DettaglioEvasione.AddRange(lstDetNew);


        }


        /// <summary>
        /// Copies the offer row's movement details to the order row in order of NrDettaglio.
        /// NrDettaglioMovimentazione counts from 1 within each NrDettaglio; for example, details 1,
        /// 1, 2 become movements 1, 2, 1.
        /// </summary>
        protected virtual void ConvertDettagliMovimentazione(RigaDocumentoOperativo rigaDest, RigaDocumentoOperativo riga)
        {
            List<RigaDettaglioMovimentazioneBase> lstDettagli = (from a in mOffertaEntity.DettagliMovimentazione where a.IdRiga == riga.IdRiga && a.IdDocumento == riga.IdDocumento select a).
                ToList();
            List<RigaDettaglioMovimentazioneBase> lstDetNew = new List<RigaDettaglioMovimentazioneBase>();
            RigaDettaglioMovimentazioneBase det = null;
            Int32 cont = 0;
            Int32 conterrore = 0;
            if (lstDettagli.Count() > 0)
            {
                // Seeded from the first unsorted detail, but either branch gives the first sorted
                // item the number 1.
                conterrore = lstDettagli[0].NrDettaglio;
            }
            foreach (var item in (from a in lstDettagli orderby a.IdDocumento, a.IdRiga, a.NrDettaglio, a.NrDettaglioMovimentazione select a))
            {
                det = new RigaDettaglioMovimentazioneBase();
                if (conterrore == item.NrDettaglio)
                {
                    cont++;
                }
                else
                {
                    cont = 1;
                }
                conterrore = item.NrDettaglio;
                List<String> lst = new List<String>(new String[] { "IdDocumento", "IdRiga" });
                // Everything except the ids is copied, so det.NrDettaglio equals item.NrDettaglio
                // when passed on to ConvertDettagliEvasione.
                EntityMapper.Copy(item, det, lst);
                det.IdDocumento = 0;
                det.IdRiga = rigaDest.IdRiga;
                det.State = EntityState.Added;
                det.NrDettaglioMovimentazione = cont;
                lstDetNew.Add(det);
                ConvertDettagliEvasione(rigaDest, riga, item.NrDettaglio, det.NrDettaglio, item.NrDettaglioMovimentazione, det.NrDettaglioMovimentazione);
            }
            mEntityDestinazione.DettagliMovimentazione.AddRange(lstDetNew);

        }

        /// <summary>
        /// Uses the customer's note position, but when the customer merges articles and the
        /// position is Normale, it uses AggiungeRigheRiferimentoDocPrec instead. An invalid
        /// customer gives Normale.
        /// </summary>
        private TipoPosizioneNote LeggiPosizioneNote(int idAnagrafica)
        {
            var tipoEst = AlbeTorCommon.GetAnagraficaCliente(this.AlbeTor, idAnagrafica);

            if (tipoEst.IsValid)
            {
                if (tipoEst.AccorpaArticoli && tipoEst.PosizioneNote == TipoPosizioneNote.Normale)
                    return TipoPosizioneNote.AggiungeRigheRiferimentoDocPrec;
                else
                    return tipoEst.PosizioneNote;
            }
            return TipoPosizioneNote.Normale;
        }

    }
}
