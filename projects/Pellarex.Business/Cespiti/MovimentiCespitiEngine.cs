/*
 * Card engine for cespite movements: a header plus RigheMovimento, with quote updates and
 * matricole tied to them. Reads set the registration date, the esercizio, the automatic-dismissal
 * flag and the numbering, in that order. Duplicates and templates are re-dated and renumbered.
 * Saving passes through CheckUpdate (header, rows, then row presence) and PrepareUpdate, which
 * fills mMatricoleDaCreare. DeletePreviousData then reverses the old quotes. Update assigns the
 * Protocollo, replaces temporary cespite codes, writes the record and reapplies quotes and
 * matricole. mMatricoleDaCreare is the state carried from PrepareUpdate or ReadRegenerate into
 * Update.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Cespiti
{
    public class MovimentiCespitiEngine: CardEngineBase 
    {
        /// <summary>
        /// Matricole to create for acquisition rows. PrepareUpdate builds this list, or
        /// ReadRegenerate sets it to an empty list if it is null. Update may retag its Cespite
        /// codes before passing it to AggiornaAcquisizioneMatricole.
        /// </summary>
        private List<RigaMatricoleCespiti> mMatricoleDaCreare;
        protected MovimentiCespitiEngine(string item) : base(item){}

        protected MovimentiCespitiEntity Entity
        {
            get { return (MovimentiCespitiEntity)this.mBusinessEntity; }
        }

        /// <summary>
        /// Existing record: base.Read must run first so DataRegistrazione and IdMovCespite are
        /// loaded. AggiornaDatiRighe then fills CategoriaEDI, which the Materiale filters in
        /// PrepareUpdate and Update read.
        /// </summary>
        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);
            Entity.SetEsercizioEDI(AlbeTorCommon.GetEsercizio(this.AlbeTor, Entity.DataRegistrazione));
            var CesDL = CreateDataLayer<CespitiDataLayer>("CespitiDataLayer");
            Entity.SetMatricoleMovimento(CesDL.MatricoleDismesseMovimento(Entity.IdMovCespite));
            this.VerificaDismissioneAutomatica();
            this.AggiornaDatiRighe();
            return Entity;
        }
        /// <summary>
        /// New record: the esercizio comes from the application date. AssegnaNumerazione comes last
        /// because it needs that date and a Classe.
        /// </summary>
        protected override AbstractCardEntity Read()
        {
            base.Read();
            Entity.DataRegistrazione = UserContext.Current.DataApplicazione;
            Entity.SetEsercizioEDI(AlbeTorCommon.GetEsercizio(this.AlbeTor, Entity.DataRegistrazione));
            this.VerificaDismissioneAutomatica();
            this.AssegnaNumerazione();
            return Entity;
        }
        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);
            this.NuovoModelloDuplica();
            return Entity;
        }
        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);
            this.NuovoModelloDuplica();
            return Entity;
        }
        /// <summary>
        /// Reloads only the header row from CSPCespitiMovTesta; pkValue must unbox to int. The list
        /// is created only when null, so a list built earlier is kept and Update does not iterate
        /// over null.
        /// </summary>
        protected override AbstractCardEntity ReadRegenerate(object pkValue)
        {
            var db = DataDBFactory.DBCreate();
            DataParameters db_params = new DataParameters();
            db_params.Add(new DataParameter("@IdMovCespite", DataType.Int, (int)pkValue));
            db.ExecuteRead(Entity,"SELECT * FROM CSPCespitiMovTesta WHERE IdMovCespite = @IdMovCespite",db_params);
            if(mMatricoleDaCreare==null)
            {
                mMatricoleDaCreare = new List<RigaMatricoleCespiti>();
            }
            return Entity;
        }
        /// <summary>
        /// Any message already in the list stops the later stages, including one from
        /// base.CheckUpdate or a warning. Row checks run only when the header is clean, and the
        /// empty-rows warning runs only when the rows are clean too.
        /// </summary>
        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);
            this.CheckDatiTesta(messageList);
            if (messageList.IsEmpty)
            {
                this.CheckDatiRighe(messageList);
            }
            if (messageList.IsEmpty)
            {
                this.CheckPresenzaRighe(messageList);
            }
        }
        /// <summary>
        /// In automatic mode, each dismissal row of a Materiale cespite has Quantita matricole
        /// picked by the data layer and stored under its IdRiga. Acquisition rows of Materiale type
        /// then produce mMatricoleDaCreare, which Update consumes.
        /// </summary>
        protected override void  PrepareUpdate()
        {
            base.PrepareUpdate();
            var CesDL = CreateDataLayer<CespitiDataLayer>("CespitiDataLayer");
            if (Entity.DismissioneAutomaticaMatricole)
            {
                foreach (var item in Entity.RigheMovimento.Where(a=>a.RigaDismissione&&a.CategoriaEDI.TipoCespite==TipologiaCespite.Materiale))
                {
                    Entity.SetMatricoleMovimento(CesDL.DismettiMatricoleAutomaticamente(item.CodCespite,item.Quantita,item.IdMovCespite,item.IdRiga),item.IdRiga);
                }
            }
            mMatricoleDaCreare = CesDL.GeneraMatricoleMovimento(Entity.RigheMovimento.Where(a=>a.RigaAcquisto&& a.CategoriaEDI.TipoCespite==TipologiaCespite.Materiale).ToList());
        }
        /// <summary>
        /// After the base removal of the stored data, quotes of this movement are reversed with
        /// Segno.Negativo. Update later reapplies them with Segno.Positivo from the new data.
        /// </summary>
        protected override void DeletePreviousData(DataDB db, object primaryKeyValue)
        {
            base.DeletePreviousData(db, primaryKeyValue);
            this.AggiornaQuote(db,Segno.Negativo);
        }
        protected override void Update(DataDB db)
        {
            if (Entity.EntityState == CardEntityState.Added)
            {
                // The number is taken through the same db used for the write, and only for a new
                // record; other states keep their Protocollo.
                var ultimoNumero = SetProssimoNumero(db);
                Entity.Protocollo = ultimoNumero.UltimoNumero;
            }
            // For rows carrying a CodCespiteTemporaneo, the code is replaced when the cespite
            // found for it has an IdPrimaNota other than IdDocumentoCollegato. The replacement is
            // looked up by the linked document and IdRigaDocAcquisto, and is applied only if that
            // lookup is valid. Pending matricole with the temporary code are retagged to the same
            // CodCespite. This runs before base.Update so the new codes are saved.
            if(Entity.RigheMovimento.Where(a=>!string.IsNullOrWhiteSpace(a.CodCespiteTemporaneo)).Count()>0)
            {
                foreach (var riga in Entity.RigheMovimento)
                {
                    if(AlbeTorCespiti.GetCespitiInAmmortamento(this.AlbeTor, riga.CodCespiteTemporaneo).IdPrimaNota != Entity.IdDocumentoCollegato)
                    {
                        var idNuovoCespite = AlbeTorCespiti.GetCespitiInAmmortamento(this.AlbeTor, Entity.IdDocumentoCollegato, riga.IdRigaDocAcquisto);
                        if(idNuovoCespite.IsValid)
                        {
                            riga.CodCespite = idNuovoCespite.CodCespite;
                            mMatricoleDaCreare.Where(a=>a.Cespite == riga.CodCespiteTemporaneo).ToList().ForEach(a=>
                            {
                                a.Cespite = riga.CodCespite;
                            });
                        }
                    }
                }
            }
            base.Update(db);                    
            // Copy, Added and Modified reapply quotes unless DaDeterminazioneQuote is set. Rows
            // with Causale "SPND" also get AmmortamentoSospeso set for the header's esercizio.
            // Deleted clears the movement's matricole and sends its Materiale acquisition rows to
            // AggiornaCancellazioneMatricole.
            switch (Entity.EntityState)
            {
                case CardEntityState.Copy:
                case CardEntityState.Added:
                case CardEntityState.Modified:
                    if (!Entity.DaDeterminazioneQuote)
                    {
                        AggiornaQuote(db, Segno.Positivo);
                        foreach (var item in Entity.RigheMovimento.Where(a=>a.Causale=="SPND" ))
                        {
                            AggiornaQuoteSospese(db, item.CodCespite, Entity.EsercizioEDI.CodiceEsercizio);
                        }
                        AggiornaAcquisizioneMatricole(db, mMatricoleDaCreare);
                    }
                    break;
                case CardEntityState.Deleted:
                    Entity.SetMatricoleMovimento(new ObservableList<RigaMatricoleCespiti>());
                    AggiornaCancellazioneMatricole(db, Entity.RigheMovimento.Where(a=>a.RigaAcquisto&&a.CategoriaEDI.TipoCespite==TipologiaCespite.Materiale).ToList());
                    break;
                default:
                    break;
            }
            // This runs for every state after the switch, so a deleted movement passes the list
            // that was just emptied.
            AggiornaDismissioneMatricole(db);
        }
        protected override void UpdateDataBag(DataBag dataBag)
        {
            base.UpdateDataBag(dataBag);
            // Exposes the Protocollo, which Update may have just assigned for a new record.
            dataBag.Add("Protocollo",Entity.Protocollo);
        }
        #region Check        
        private void CheckPresenzaRighe(MessageList result)
        {
            // This is only a warning, and it is skipped entirely when WarningOff is set.
            if (!Entity.WarningOff)
            {
                if (Entity.RigheMovimento.Count() == 0)
                {
                    result.Add(new MessageItem("Non sono state inserite righe movimento", -1, MessageType.Warning));
                }
            }

        }
        private void CheckDatiRighe(MessageList messageList)
        {
            var CesDL = CreateDataLayer<CespitiDataLayer>("CespitiDataLayer");
            var esercizioTesta = AlbeTorCommon.GetEsercizio(this.AlbeTor, Entity.DataRegistrazione);
            foreach (var riga in Entity.RigheMovimento)
            {
                var cespiteInAmmortamento = AlbeTorCespiti.GetCespitiInAmmortamento(this.AlbeTor, riga.CodCespite);
                // Acquisition rows whose CodiceAnagrafica is not "SPND" are checked further. If
                // the cespite has ManutenzioneOrdinaria and a DataInizioVitaUtile, that date must
                // fall in the same esercizio as DataRegistrazione; an undefined esercizio gives
                // the same error.
                if (riga.RigaAcquisto && riga.CodiceAnagrafica != "SPND")
                {
                    if (cespiteInAmmortamento.IsValid 
                        && cespiteInAmmortamento.ManutenzioneOrdinaria 
                        && !DBHelper.IsNullDate(cespiteInAmmortamento.DataInizioVitaUtile))
                    {
                        var esercizioCorrente = AlbeTorCommon.GetEsercizio(this.AlbeTor, cespiteInAmmortamento.DataInizioVitaUtile);
                        if (esercizioCorrente.IsValid)
                        {
                            if (esercizioCorrente.CodiceEsercizio != esercizioTesta.CodiceEsercizio)
                            {
                                messageList.Add(new MessageItem("Alla riga {0} è stato inserito un cespite con Data Inizio Vita utile in un esercizio diverso da quello della data di registrazione", -1, MessageType.Error, riga.NrRiga.ToString()));
                            }
                        }
                        else
                        {
                            messageList.Add(new MessageItem("Alla riga {0} è stato inserito un cespite con Data Inizio Vita utile in un esercizio diverso da quello della data di registrazione", -1, MessageType.Error, riga.NrRiga.ToString()));
                        }
                    }
                    // Each row sharing the same acquired CodCespite gets its own message. For
                    // example, two rows for one cespite produce two errors.
                    if (Entity.RigheMovimento.Where(a=> a.CodCespite == riga.CodCespite&&a.RigaAcquisto).Count() > 1)
                    {
                        messageList.Add(new MessageItem("Il cespite alla riga {0} è stato acquistato già in un'altra riga del movimento", -1, MessageType.Error, riga.NrRiga.ToString()));
                    }
                    // The data layer is asked with the row's IdMovCespite whether an acquisition
                    // of this cespite already exists.
                    if(CesDL.EsisteAcquisto(riga.CodCespite, riga.IdMovCespite))
                    {
                        messageList.Add(new MessageItem("Il cespite alla riga {0} risulta già acquistato in un altro movimento o attraverso il pregresso", -1, MessageType.Error,riga.NrRiga.ToString()));
                    }
                }
                // A zero quantity is an error only on acquisition or dismissal rows.
                if(riga.Quantita==0)
                {
                    if(riga.RigaAcquisto || riga.RigaDismissione)
                    {
                        messageList.Add(new MessageItem("Alla riga {0} non è stata indicata la quantità da movimentare", -1, MessageType.Error, riga.NrRiga.ToString()));
                    }
                }    
                var causaleCesp = AlbeTorCommon.GetCausaleCespite(this.AlbeTor, riga.Causale);
                var parAzienda = AlbeTorCommon.GetParametriAziendaCespiti(this.AlbeTor);
                // This is a warning, not an error: the causale acquires quantity, the company
                // parameters take the acquisition date from the document, and DataDocumento is
                // empty.
                if(causaleCesp!=null && causaleCesp.AzioneQtaAcquisto==Segno.Positivo && parAzienda.DataAcquisizioneCespiteDaDocumento && DBHelper.IsNullDate(Entity.DataDocumento))
                {
                    messageList.Add(new MessageItem("Alla riga {0} è presente una causale di Acquisto e nei parametri Azienda è abilitato il flag \"Data Acquisizione Cespite da Data Documento Fattura Ricevuta\", ma la data documento non è compilata ", -1, MessageType.Warning, riga.NrRiga.ToString()));
                }
                if (riga.Quantita==0 && causaleCesp.AzioneDurataConcessione!=Segno.Nessuno)
                {
                    messageList.Add(new MessageItem("Alla riga {0} non è stata indicata la durata concessione", -1, MessageType.Error, riga.NrRiga.ToString()));
                }
                // In automatic mode, there must be at least Quantita matricole still not
                // dismissed; for example, 3 available with Quantita 5 is an error. In manual mode,
                // exactly Quantita matricole must be linked to this IdRiga, so 2 or 4 against
                // Quantita 3 both fail.
                if (riga.RigaDismissione && riga.TipoCespite == TipologiaCespite.Materiale)
                {
                    if (Entity.DismissioneAutomaticaMatricole)
                    {
                        if(CesDL.MatricoleCespiteNoDismesse(riga.CodCespite,Entity.IdMovCespite).Count<riga.Quantita)
                        {
                            messageList.Add(new MessageItem("Per il cespite alla riga {0} è stata indicata una quantità da dismettere maggiore del numero di matricole residuo",-1,MessageType.Error,riga.NrRiga.ToString()));
                        }
                    }
                    else
                    {
                        if(Entity.MatricoleCespiti.Where(a=>a.IdRigaDismissioneCespite==riga.IdRiga).Count()!= riga.Quantita)
                        {
                            messageList.Add(new MessageItem("Per il cespite alla riga {0} non sono state indicate le matricole da dismettere", -1, MessageType.Error, riga.NrRiga.ToString()));
                        }
                    }
                }
                #region Check Valori
                if(riga.ValoreCivilistico==0 && riga.ValoreFiscale==0 && causaleCesp.AzioneDurataConcessione==Segno.Nessuno)
                {
                    messageList.Add(new MessageItem("Alla riga {0} non è stato inserito alcun valore",-1,MessageType.Warning,riga.NrRiga.ToString()));
                }
                // A causale acting on the non-amortizable cost is allowed only when the cespite
                // has AbilitaAmmortamentoCivilistico.
                if(causaleCesp.AzioneCSNonAmmortizzabile!=Segno.Nessuno && !cespiteInAmmortamento.AbilitaAmmortamentoCivilistico)
                {
                    messageList.Add(new MessageItem("Alla riga {0} è stato inserita una variazione costo storico che ha effetto solo per i valori fiscali. Indicare in Anagrafica che il cespite gestisce l'ammortamento civilistico diverso dal fiscale",-1,MessageType.Error,riga.NrRiga.ToString()));
                }
                // AzioneCostoStorico equal to -1 marks a decrease. The limit is the current cost
                // for the header's esercizio plus the row's Old value. For example, a current cost
                // of 1000 and an old value of 200 allow up to 1200, so 1300 is an error. The civil
                // check runs only when civil depreciation is enabled.
                if((int)causaleCesp.AzioneCostoStorico == -1)
                {
                    if(riga.ValoreFiscale != 0)
                    {
                        var CostoStoricoFiscaleCorrente = CesDL.CalcolaCostoStoricoCorrenteFiscale(riga.CodCespite,esercizioTesta.CodiceEsercizio);
                        CostoStoricoFiscaleCorrente += riga.OldValoreFiscale;
                        if(riga.ValoreFiscale > CostoStoricoFiscaleCorrente)
                        {
                            messageList.Add(new MessageItem("Alla riga {0} è stato inserita una diminuzione del costo storico maggiore del costo storico residuo",-1,MessageType.Error,riga.NrRiga.ToString()));
                        }
                    }
                    if(riga.ValoreCivilistico != 0 && cespiteInAmmortamento.AbilitaAmmortamentoCivilistico)
                    {  
                        var CostoStoricoCivilisticoCorrente = CesDL.CalcolaCostoStoricoCorrenteCivilistico(riga.CodCespite,esercizioTesta.CodiceEsercizio);
                        CostoStoricoCivilisticoCorrente += riga.OldValoreCivilistico;

                        if(riga.ValoreCivilistico > CostoStoricoCivilisticoCorrente)
                        {
                            messageList.Add(new MessageItem("Alla riga {0} è stato inserita una diminuzione del costo storico civilistico maggiore del costo storico civilistico residuo",-1,MessageType.Error,riga.NrRiga.ToString()));
                        }
                    }
                }

                        
                #endregion
            }
        }
        /// <summary>
        /// The registration date must fall in a defined esercizio whose depreciation is not yet
        /// final. The numbering lookup, passed !NumerazioneDaAssegnare, must also be valid, or a
        /// missing-class error is added.
        /// </summary>
        private void CheckDatiTesta(MessageList messageList)
        {
            var bagValidationEsercizio = AlbeTorCommon.GetEsercizio(this.AlbeTor, Entity.DataRegistrazione);
            if (bagValidationEsercizio.IsValid)
            {
                if (bagValidationEsercizio.AmmortamentoEffettuato)
                {
                    messageList.Add(new MessageItem("Data di registrazione in un esercizio già ammortizzato definitivamente", -1, MessageType.Error));
                }
            }
            else
            {
                messageList.Add(new MessageItem("La data di registrazione appartiene ad un esercizio non definito", -1, MessageType.Error));
            }
            var bagValidationNumerazioneDoc = AlbeTorCommon.GetNumerazioneDocumento(this.AlbeTor, Entity.TipoDocumento, Entity.DataRegistrazione, Entity.TipoFamiglia,
                Entity.TipoRegistro, Entity.Classe, Entity.NumeroDocumento, Entity.Protocollo, !Entity.NumerazioneDaAssegnare);
            if (!bagValidationNumerazioneDoc.IsValid)
            {
                messageList.Add(new MessageItem("Classe movimento cespite non presente", -1, MessageType.Error));
            }
        }
        /// <summary>
        /// Sets AmmortamentoSospeso on every CSPCespitiQuote row of this cespite for the given
        /// esercizio.
        /// </summary>
        private void AggiornaQuoteSospese(DataDB db,string codCespite,short esercizio)
        {
            DataParameters db_params = new DataParameters();
            db_params.Add(new DataParameter("@CodCespite",DataType.String,codCespite));
            db_params.Add(new DataParameter("@Esercizio",DataType.Int,esercizio));
            db.ExecuteCommand("UPDATE CSPCespitiQuote SET AmmortamentoSospeso = 1 WHERE CodCespite = @CodCespite AND Esercizio = @Esercizio",db_params);
        }
        /// <summary>
        /// Builds one RigaMatricoleCespiti per row with only Cespite set, and hands them to
        /// AggiornaDatiMatricole on the same db.
        /// </summary>
        private void AggiornaCancellazioneMatricole(DataDB db,List<RigaMovimento> righeMovimentoDaCancellare)
        {
            var CesDL = CreateDataLayer<CespitiDataLayer>("CespitiDataLayer");
            var MatricoleCancellate = new List<RigaMatricoleCespiti>();
            foreach (var item in righeMovimentoDaCancellare)
            {
                var rigaMatAus = new RigaMatricoleCespiti();
                rigaMatAus.Cespite = item.CodCespite ;
                MatricoleCancellate.Add(rigaMatAus);
            }
            CesDL.AggiornaDatiMatricole(MatricoleCancellate,db);
        }
        private void AggiornaAcquisizioneMatricole(DataDB db,List<RigaMatricoleCespiti> mMatricoleDaCreare)
        {
            var CesDL = CreateDataLayer<CespitiDataLayer>("CespitiDataLayer");
            CesDL.UpdateAcquisizioneMatricole(mMatricoleDaCreare,db);
        }
        /// <summary>
        /// Copies the company flag only when the parameters are valid; otherwise the entity keeps
        /// its current value.
        /// </summary>
        private void VerificaDismissioneAutomatica()
        {
            var parAzienda = AlbeTorCommon.GetParametriAziendaCespiti(this.AlbeTor);
            if(parAzienda.IsValid)
            {
                Entity.DismissioneAutomaticaMatricole = parAzienda.DismissioneAutomaticaMatricole;
            }
            
        }   
        private void AggiornaDismissioneMatricole(DataDB db)
        {
            var CesDL = CreateDataLayer<CespitiDataLayer>("CespitiDataLayer");
            // Sends the full MatricoleCespiti list with the movement id, so dismissal links follow
            // the list as it stands after Update.
            CesDL.UpdateDismissioneMatricole(Entity.MatricoleCespiti,db,Entity.IdMovCespite);
        }
        #endregion
        /// <summary>
        /// Runs CSPAggiornaQuote for the whole movement with SoloParteAnagrafica false. The sign is
        /// Negativo when undoing stored data and Positivo after the write.
        /// </summary>
        private void AggiornaQuote(DataDB db,Segno segno)
        {            
            DataParameters db_params = new DataParameters();
            db_params.Add(new DataParameter("@IdMovCespite",DataType.Int,Entity.IdMovCespite));
            db_params.Add(new DataParameter("@Segno",DataType.Int,segno));
            db_params.Add(new DataParameter("@SoloParteAnagrafica", DataType.Boolean,false));
            db.ExecuteStoredProc("CSPAggiornaQuote",db_params);
        }
        /// <summary>
        /// An existing Classe is kept. The company default is used only when Classe is blank and
        /// the parameters are valid.
        /// </summary>
        private void ImpostaClasseDefault()
        {
            if(!string.IsNullOrWhiteSpace(Entity.Classe))
            {
                return;
            }
            var parAzienda = AlbeTorCommon.GetParametriAziendaCespiti(this.AlbeTor);
            if(parAzienda.IsValid)
            {
                Entity.Classe = parAzienda.ClasseDefaultCespiti;
            }
        }
        /// <summary>
        /// CategoriaEDI is set only when the cespite is found. EsisteDismissione is queried only
        /// for acquisition rows and is forced to false on all others.
        /// </summary>
        private void AggiornaDatiRighe()
        {
            var CesDL = CreateDataLayer<CespitiDataLayer>("CespitiDataLayer");
            foreach (var item in Entity.RigheMovimento)
            {
                var res = AlbeTorCespiti.GetCespitiInAmmortamento(this.AlbeTor,item.CodCespite);
                if (res.IsValid)
                {
                    item.CategoriaEDI = res.CategoriaEDI;
                }
                if(item.RigaAcquisto)
                {
                    item.EsisteDismissione = CesDL.EsisteDismissione(item.CodCespite);
                }
                else
                {
                    item.EsisteDismissione = false;
                }
            }
        }
        /// <summary>
        /// Shared by duplicate and template reads. DataDocumento follows the new date only when
        /// there is a counterparty. Matricole are cleared and the numbering is reassigned.
        /// Dismissal quantities are zeroed, so CheckDatiRighe rejects those rows until a quantity
        /// is entered again.
        /// </summary>
        private void NuovoModelloDuplica()
        {
            Entity.DataRegistrazione = UserContext.Current.DataApplicazione;
            Entity.SetEsercizioEDI(AlbeTorCommon.GetEsercizio(this.AlbeTor, Entity.DataRegistrazione));
            if(Entity.TipoControparte!= TipoAnagraficaOperativa.Nessuna)
            {
                Entity.DataDocumento = Entity.DataRegistrazione;
            }
            Entity.SetMatricoleMovimento(new ObservableList<RigaMatricoleCespiti>());
            AssegnaNumerazione();
            Entity.RigheMovimento.Where(a=>a.RigaDismissione).ToList().ForEach(a=>
            {
                a.Quantita =0;
            });
        }
        /// <summary>
        /// Returns the numbering whose UltimoNumero Update stores as Protocollo for new records.
        /// </summary>
        private NumerazioneDocumento SetProssimoNumero(DataDB db)
        {
            NumerazioneDocumentoDataLayer DL = CreateDataLayer<NumerazioneDocumentoDataLayer>("NumerazioneDocumentoDataLayer");
            return DL.SetProssimoNumero(db, Entity);
        }
        /// <summary>
        /// Sets a provisional Protocollo from the numbering's UltimoNumero. It does nothing when no
        /// Classe is available even after the default is applied.
        /// </summary>
        private void AssegnaNumerazione()
        {
            ImpostaClasseDefault();
            if (string.IsNullOrWhiteSpace(Entity.Classe))
            {
                return;
            }
            var numerazione = AlbeTorCommon.GetNumerazioneDocumento(this.AlbeTor,Pellarex.Enum.TipologiaDocumento.MovimentoCespite, Entity.DataRegistrazione, Entity.TipoFamiglia,
                Entity.TipoRegistro,Entity.CodiceNumerazione);
            if(numerazione.IsValid)
            {
                Entity.Protocollo = numerazione.UltimoNumero;
            }
        }
    }
}
