/*
 * Part of the prima nota engine. It builds the linked cost-centre movement engines that go with an
 * entry, rereads an entry header by key, and prepares an entity that was copied from a model or
 * duplicated. GenerateLinkedEntity gathers engines from three helpers into one list.
 * NuovoModelloDuplica sets the entry kind from mItemName and resets dates and row references. It
 * then calls its overload, which clears or renumbers linked data according to the
 * ProprietaDocumentoContabile flags. Last, the overload reloads tables, the exchange rate and
 * numbering before taking the original-values snapshot and recomputing totals.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;


using Pellarex.Common;
using Pellarex.Contabilita;
using Pellarex.Scadenziario;




using Pellarex.Analitica;
using Pellarex.Cespiti;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Engine per la PN gestionale
    /// </summary>
    public partial class PrimaNotaEngine : CardEngineBase
    {
        /// <summary>
        /// Every helper appends to the same list, in this order: detailed cost centres, cost
        /// centres, then commesse, so the returned engines follow that order.
        /// </summary>
        protected override List<CardEngineBase> GenerateLinkedEntity()
        {
            long tStart = Logger.StartTime(null, mItemName);

            List<CardEngineBase> list_eng = new List<CardEngineBase>();

            GenerateLinkedEntity_CentriDiCostoDettagliati(list_eng);
            GenerateLinkedEntity_CentriDiCosto(list_eng);
            GenerateLinkedEntity_Commesse(list_eng);

            Logger.StopTime(tStart);

            return list_eng;
        }

        /// <summary>
        /// Does nothing unless the CentriDiCosto module is licensed and the entry is not being
        /// deleted. It first builds or rereads one movement engine per qualifying header, then
        /// drops orphaned headers, then adds engines that delete the movements queued for removal.
        /// </summary>
        private void GenerateLinkedEntity_CentriDiCosto(List<CardEngineBase> list)
        {
            long tStart = Logger.StartTime(null, mItemName);

            if (LicenseHelper.IsEnabled(ModuliGestionali.CentriDiCosto))
            {
                if (Entity.EntityState != CardEntityState.Deleted)
                {
                    //Movimenti generati da causale
                    if (Entity.GetMovimentiAnaliticiCDC() != null && !string.IsNullOrWhiteSpace(Entity.CodCausaleCommessa) && Entity.GeneraMovimentoCentroDiCosto)
                    {
                        // Rebuilt from scratch on every run, so it only ever holds the movements
                        // prepared in this pass, in the same order as their engines in the list.
                        mMovimentiAnaliticiCdcCollegatiEntity = new List<MovimentiCentriDiCostoCollegatiEntity>();

                        long tStartForeach = Logger.StartTime("foreach", mItemName);

                        // Only headers with a split model code or a split type other than Nessuno
                        // are processed. A header that has neither gets no engine, even if it has
                        // rows.
                        foreach (TestaMovimentoAnaliticoCdcCollegatoEntity testa in Entity.GetMovimentiAnaliticiCDC().Master.Where(t => (!string.IsNullOrWhiteSpace(t.CodiceModelloRiparto)) || t.TipoRipartizione != TipoRipartoAnalitico.Nessuno))
                        {
                            // Verifica esitenza righe documento (Unfilter make sense)
                            if (Entity.GetMovimentiAnaliticiCDC()
                                        .UnfilteredSlave
                                        .Where(r => r.State!=EntityState.Deleted && r.IdRelation == testa.IdRelation)
                                        .Count() > 0)
                            {
                                // Each qualifying header gets its own engine instance.
                                MovimentiCentriDiCostoCollegatiEngine eng = CreateEngine<MovimentiCentriDiCostoCollegatiEngine>("MovCDCCollegati");
                                eng.LinkedEngineName = "Movimento Analitico per Centro di Costo collegato al Documento Corrente";

                                MovimentiCentriDiCostoCollegatiEntity entity = null;

                                // The timing label follows the same IdMovCDC test as the branch
                                // below.
                                long tStartRead = Logger.StartTime(testa.IdMovCDC > 0 ? "read regenerate" : "read", mItemName);

                                // IdMovCDC > 0 means the header already points at a stored
                                // movement, so that movement is reread by id (for example 42 leads
                                // to ExecuteReadRegenerate(42)). With 0 a new movement is read
                                // instead.
                                if (testa.IdMovCDC > 0)
                                {
                                    entity = eng.ExecuteReadRegenerate<MovimentiCentriDiCostoCollegatiEntity>(testa.IdMovCDC);
                                }
                                else
                                {
                                    entity = eng.ExecuteRead<MovimentiCentriDiCostoCollegatiEntity>();
                                }

                                Logger.StopTime(tStartRead);

                                // Fills the movement from the entry, restricted to the rows whose
                                // IdRelation matches this header.
                                MovimentiAnaliticiCDCDAL.Prepare_PrimaNota(Entity, entity, testa.IdRelation);

                                mMovimentiAnaliticiCdcCollegatiEntity.Add(entity);

                                list.Add(eng);
                            }
                        }

                        Logger.StopTime(tStartForeach);

                        //Prendo la testa fuori dal foreach precedente per evitare "Collection was modified; ..."
                        var master = Entity.GetMovimentiAnaliticiCDC().Master.ToList();
                        // Deletes headers that point at a stored movement (IdMovCDC > 0) but no
                        // longer have any non-deleted row with their IdRelation. For example, a
                        // header with IdMovCDC 42 whose rows are all Deleted is removed here.
                        foreach (TestaMovimentoAnaliticoCdcCollegatoEntity eliminata in master.Where(t => t.IdMovCDC > 0 && !Entity.GetMovimentiAnaliticiCDC().UnfilteredSlave
                                    .Exists(r => r.State != EntityState.Deleted && r.IdRelation == t.IdRelation)))
                        {
                            Entity.DeleteMovimentoAnaliticoCDC(eliminata);
                        }
                    }

                    //Forzo movimenti eliminati con estorno mov da causale
                    if (Entity.MovimentiAnaliticiCDCDaCancellare.Count() > 0)
                    {
                        // Runs whether or not the first block ran. Each queued id is reread into
                        // its own engine, marked Deleted, and that engine is added to the returned
                        // list.
                        foreach (int idMov in Entity.MovimentiAnaliticiCDCDaCancellare)
                        {
                            MovimentiCentriDiCostoCollegatiEngine eng = CreateEngine<MovimentiCentriDiCostoCollegatiEngine>("MovCDCCollegati");
                            var movimentoDaCancellare = eng.ExecuteReadRegenerate<MovimentiCentriDiCostoCollegatiEntity>(idMov);
                            movimentoDaCancellare.EntityState = CardEntityState.Deleted;
                            list.Add(eng);
                        }
                    }
                }
            }

            Logger.StopTime(tStart);
        }

        /// <summary>
        /// pkValue must hold a boxed int because of the unboxing cast; any other boxed type throws
        /// InvalidCastException. The header row is loaded into Entity, and the lookups that depend
        /// on its columns are then rebuilt.
        /// </summary>
        protected override AbstractCardEntity ReadRegenerate(object pkValue)
        {
            DataDB db = DataDBFactory.DBCreate();

            DataParameters Parameters = new DataParameters();
            Parameters.Add(new DataParameter("@IdPrimaNota", DataType.Decimal, (int) pkValue));

            db.ExecuteRead(Entity, @"SELECT * FROM COGPrimeNoteTeste WHERE IdPrimaNota = @IdPrimaNota", Parameters);

            // Aligning the old type with the current one makes the reread entry start with no
            // pending document-type change.
            Entity.OldTipoDocumento = Entity.TipoDocumento;
            Entity.SetCausale(AlbeTorCommon.GetCausaliContabili(AlbeTor, Entity.CausaleContabile), false);
            // The numbering is chosen from document type, registration date, the Contabile family,
            // register type and VAT sezionale. The fiscal year comes from the competence date.
            Entity.SetNumerazioneDocumento(AlbeTorCommon.GetNumerazioneDocumento(AlbeTor, Entity.TipoDocumento, Entity.DataRegistrazione, TipoFamigliaDocumento.Contabile, Entity.TipoRegistro, Entity.SezionaleIva));
            Entity.SetEsercizioContabile(AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataCompetenzaContabile));

            // Taken after all the setters, so the snapshot includes the values reloaded above.
            Entity.SetValoriOriginari();

            return Entity;
        }        

        
        /// <summary>
        /// Per modelli derivati (es entity documento intra)
        /// </summary>
        protected virtual void UpdateLinkedId()
        {
        }
  
        /// <summary>
        /// Item names ending in Provv or Rett give a provisional entry. PrimeNoteContabili and
        /// PrimeNoteDocumenti give a definitive one. Any other name leaves
        /// TipoPrimaNotaProvvDefinitiva as copied.
        /// </summary>
        protected virtual void NuovoModelloDuplica()
        {
            switch (mItemName)
            {
                case "PrimeNoteContabili":
                case "PrimeNoteDocumenti":
                    {
                        Entity.TipoPrimaNotaProvvDefinitiva = TipoPrimaNota.Definitiva;
                    }
                    break;

                case "PrimeNoteContabiliProvv":
                case "PrimeNoteDocumentiProvv":
                case "PrimeNoteContabiliRett":
                    {
                        Entity.TipoPrimaNotaProvvDefinitiva = TipoPrimaNota.Provvisoria;
                    }
                    break;
            }

            Entity.SetContiPercipientiDaScadenza(AlbeTorCommon.GetContiPercipienti(AlbeTor,
                                                    Entity.IdPrimaNota, TipoAnagraficaClienteFornitoreLeads.Tutti,
                                                    TipoRata.PREVISIONALE));

            // The copy is dated on the application date, not on the source entry's date.
            Entity.DataRegistrazione = UserContext.Current.DataApplicazione;

            // With a COMPLETO VAT register, the document date is prefilled only for received
            // invoices, receipts, corrispettivi and retail sales; every other type gets the null
            // date. With any other register type it is always the application date.
            if (Entity.TipoRegistroIva == TipoRegistro.COMPLETO)
            {
                if (Entity.TipoDocumento == TipologiaDocumento.FatturaRicevuta ||
                    Entity.TipoDocumento == TipologiaDocumento.Scontrini ||
                    Entity.TipoDocumento == TipologiaDocumento.Corrispettivo ||
                    Entity.TipoDocumento == TipologiaDocumento.VENDITA_AL_PUBBLICO)
                {
                    Entity.DataDocumento = UserContext.Current.DataApplicazione;
                }
                else
                {
                    Entity.DataDocumento = DBHelper.NullDateValue;
                }
            }
            else
            {
                Entity.DataDocumento = UserContext.Current.DataApplicazione;
            }

            // A Parcella takes the result of DateUtility.UltimoGiornoMese on the application date
            // as its competence date. Every other type uses the application date itself.
            if (Entity.TipoDocumento == TipologiaDocumento.Parcella) //Se parcella carico ultimo gg del mese
            {
                Entity.DataCompetenzaContabile =DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione);
            }
            else
            {
                Entity.DataCompetenzaContabile = UserContext.Current.DataApplicazione;
            }

            // Rows that generate due dates, or all rows when the entry is of Documento kind, lose
            // their copied partita and get "Da Assegnare".
            Entity.GetRigheContabili().Where(a => (a.GeneraScadenze || Entity.TipoPrimaNotaContDoc == TipoPrimaNotaContabileDoc.Documento)).ToList().ForEach(a =>
            {
                a.Partita = "Da Assegnare";
            });

            if (string.IsNullOrWhiteSpace(Entity.Proprieta))
            {
                // Only fills an empty property code: "DFPN" for Contabile entries and "DFPI" for
                // any other kind.
                Entity.Proprieta = Entity.TipoPrimaNotaContDoc == TipoPrimaNotaContabileDoc.Contabile ? "DFPN" : "DFPI";
            }

            // Verificara documenti duplicati
            Entity.GetRigheContabili().ToList().ForEach(a => a.Verificata = false);

            // This property record supplies the Duplica* flags that the overload and its helpers
            // use to keep or drop each kind of linked data.
            ProprietaDocumentoContabile proprietaEDI = AlbeTorCommon.GetProprietaDocumentoContabile(AlbeTor, Entity.Proprieta);

            // Called after Proprieta has its default, so the lookup above never runs with a blank
            // code set by this method.
            NuovoModelloDuplica(proprietaEDI);

            // The budget-check flag is copied from the company budget parameters only when that
            // module is licensed; otherwise the copied value stays.
            if (LicenseHelper.IsEnabled(ModuliGestionali.BudgetEconomico))
            {
                var parametri = AlbeTorCommon.GetParametriBDGEconomico(AlbeTor);

                Entity.DisabilitaControlloBDGEconomico = parametri.DisabilitaControlliAlSalvataggio;
            }
        }

        /// <summary>
        /// The order matters. The property is set first, then the analytic helpers run, and only
        /// then are the row analytic totals zeroed. Tables, exchange rate and numbering are
        /// reloaded after that, and the snapshot and totals come last.
        /// </summary>
        protected virtual void NuovoModelloDuplica(ProprietaDocumentoContabile proprietaEDI)
        {
            Entity.SetProprieta(proprietaEDI, false);

            NuovoModelloDuplica_RateiRisconti(proprietaEDI);
            NuovoModelloDuplica_AnaliticaCDC(proprietaEDI);
            NuovoModelloDuplica_AnaliticaCom(proprietaEDI);

            //Anulla analitica com in main item
            Entity.GetRigheContabili().Where(a => a.TotaleAnaliticaRigaCom != 0).ToList().ForEach(a => a.TotaleAnaliticaRigaCom = 0);

            //Anulla totali analitici
            Entity.GetRigheContabili().Where(a => a.TotaleAnaliticaRigaCdc != 0).ToList().ForEach(a => a.TotaleAnaliticaRigaCdc = 0);

            // With no opening or closing due dates there is nothing to carry over, so the due-date
            // links on generating rows are simply cleared.
            if (Entity.ScadenzeApertura.Count == 0 && Entity.ScadenzeChiusura.Count == 0)
            {
                Entity.GetRigheContabili().Where(a => (a.GeneraScadenze)).ToList().ForEach(a =>
                {
                    a.IdScadenza = 0;
                });
            }
            else
            {
                Scadenze scadenze = new Scadenze();
                // Chiusure stays null unless DuplicaScadenze copies it below.
                scadenze.Chiusure = null;

                // When due dates are duplicated, the row links are negated: IdScadenza 15 becomes
                // -15. The opening due dates get the same negation further down, so each row still
                // matches its due date without reusing a stored key. IdDocumento is zeroed on both
                // lists.
                if (proprietaEDI.DuplicaScadenze)
                {
                    scadenze.Aperture = Entity.ScadenzeApertura.ToList();
                    scadenze.Chiusure = Entity.ScadenzeChiusura.ToList();

                    Entity.GetRigheContabili().Where(a => (a.GeneraScadenze)).ToList().ForEach(a =>
                    {
                        a.IdScadenza = -a.IdScadenza;
                    });

                    scadenze.Aperture.ForEach(a =>  a.IdDocumento = 0);
                    scadenze.Chiusure.ForEach(a => a.IdDocumento = 0);
                }
                else
                {
                    // Without DuplicaScadenze, both lists passed to SetScadenze are null and the
                    // row links are cleared.
                    scadenze.Aperture = null;

                    Entity.GetRigheContabili().Where(a => (a.GeneraScadenze)).ToList().ForEach(a =>
                    {
                        a.IdScadenza = 0;
                    });
                }

                Entity.SetScadenze(scadenze);

                Entity.ChiusureCollegate = false;

                //Azzeramento riferimenti scadenze su righe provvisorie che copiano la scadenza previsionale
                Entity.GetRigheContabili().Where(a => a.TipoScadenzaCollegata == TipoRata.PREVISIONALE).ToList().ForEach(a =>
                {
                    a.IdScadenza = 0;
                });

                Entity.GetRigheContabili().Where(a => a.TipoScadenzaCollegata == TipoRata.PREVISIONALE).ToList().ForEach(a =>
                {
                    a.TipoScadenzaCollegata = TipoRata.PROVVISORIA;
                });

                //Inverto il segno degli IdScadenze per evitare problemi di unicità sulla PK degli ID scadenza
                Entity.ScadenzeApertura.ToList().ForEach(a => a.IdScadenza = -a.IdScadenza);

                // Opening due dates in the copy are no longer tied to any distinta.
                Entity.ScadenzeApertura.ToList().ForEach(a => a.IdDistinta = 0);
            }

            // Commission due dates are never carried over; the copy always starts with an empty
            // list.
            Entity.SetScadenzeProvvigioni(new List<RigaScadenzaProvvigione>());

            // If parcels are kept, the parcel data is renumbered to IdParcella -1 on contabile row
            // 1, with document and entry ids at 0, and its row links are cleared. Otherwise the
            // parcel data is removed and every row's IdParcella is zeroed.
            if (proprietaEDI.DuplicaParcelle)
            {
                if (Entity.GetDatiParcelle() != null)
                {
                    Entity.GetDatiParcelle().IdParcella = -1;
                    Entity.GetDatiParcelle().IdRigaContabile = 1;
                    Entity.GetDatiParcelle().IdDocumento = 0;
                    Entity.GetDatiParcelle().IdPrimaNota = 0;

                    Entity.GetDatiParcelle().Righe.Where(r => r.LinkIdRiga != 0).ToList().ForEach(r => r.LinkIdRiga = 0);
                }
            }
            else
            {
                Entity.SetDatiParcelle(null);

                foreach (PrimaNotaRigaContabileBase riga in Entity.GetRigheContabili())
                {
                    if (riga.IdParcella != 0)
                    {
                        riga.IdParcella = 0;
                    }
                }
            }

            Entity.ParcellaFromProforma = false;

            // Same pattern as parcels: the facilitated-tax data is kept and renumbered to
            // IdFiscalita -1 on row 1 with document id 0, or else it is removed.
            if (proprietaEDI.DuplicaFiscalita)
            {
                if (Entity.DatiFiscalitaAgevolata != null)
                {
                    Entity.DatiFiscalitaAgevolata.IdFiscalita = -1;
                    Entity.DatiFiscalitaAgevolata.IdRigaContabile = 1;
                    Entity.DatiFiscalitaAgevolata.IdDocumento = 0;
                }
            }
            else
            {
                Entity.SetFiscalitaAgevolata(null);
            }

            // Company accounting and withholding parameters are reread, not kept from the copied
            // entity.
            Entity.Impostazioni.SetParametriAzienda(AlbeTorCommon.GetParametriAziendaContabili(AlbeTor));
            Entity.Impostazioni.SetParametriPercipienti(AlbeTorCommon.GetParametriAziendaPercipienti(AlbeTor));
            
            // The fiscal years are set only for non-null dates, since GetEsercizio is not called
            // with the null date.
            if (!DBHelper.IsNullDate(Entity.DataCompetenzaContabile))
            {
                Entity.SetEsercizioContabile(AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataCompetenzaContabile));
            }

            if (!DBHelper.IsNullDate(Entity.DataRegistrazione))
            {
                Entity.SetEsercizioRegistrazione(AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataRegistrazione));
            }

            Entity.SetEsercizioDataApplicazione(AlbeTorCommon.GetEsercizio(AlbeTor));

            Entity.SetCausale(AlbeTorCommon.GetCausaliContabili(AlbeTor, Entity.CausaleContabile), false);

            // Empty hook placed after the causale is set and before the exchange rate is reread.
            NuovoModelloDuplica_PrimaNotaDocumento();

            // Keeps the copied fixing so a change can be spotted after SetCambio. For example, a
            // copied 1.10 against a table value of 1.08 triggers the row recalculation and the
            // info message.
            decimal fixingPrecedente = Entity.Fixing;

            Cambio tabellaCambio = AlbeTorCommon.GetCambio(AlbeTor, Entity.Divisa, GetDataCambio());

            Entity.SetCambio(tabellaCambio);

            if (fixingPrecedente != Entity.Fixing)
            {
                Entity.CalcolaCambiRighe();

                MessageList messaggiFixing = new MessageList();
                messaggiFixing.Add(new MessageItem("La prima nota è stata ricalcolata rileggendo il fixing dalla tabella dei cambi giornalieri", -1, MessageType.Info));

                Entity.MessaggioCambioFixing = messaggiFixing;
            }

            // Numbering is refreshed after dates and fiscal years are final, because those feed
            // the numbering lookups.
            RefreshNumerazioni(true);

            // The snapshot is taken after every reset above, so the reset values count as the
            // starting state.
            Entity.SetValoriOriginari();

            Entity.CalcolaTotali(false);
        }

        /// <summary>
        /// Empty by default; an override can adjust document-specific data at the point noted in
        /// the overload.
        /// </summary>
        protected virtual void NuovoModelloDuplica_PrimaNotaDocumento()
        {
            
        }

        /// <summary>
        /// Acts only when Analitica is licensed and the entry is definitive. Provisional entries
        /// keep their accrual rows as copied. When duplicating, each definition row has
        /// IdRateoRisconto set to 0; otherwise the accruals are removed.
        /// </summary>
        private void NuovoModelloDuplica_RateiRisconti(ProprietaDocumentoContabile proprietaEDI)
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica) &&
                Entity.TipoPrimaNotaProvvDefinitiva == TipoPrimaNota.Definitiva)
            {
                if (proprietaEDI.DuplicaRateiRisconti)
                {
                    if (Entity.RigheDefinizioneRateiRisconti != null)
                    {
                        foreach (RigaDefinizioneRateiRisconti riga in Entity.RigheDefinizioneRateiRisconti)
                        {
                            riga.IdRateoRisconto = 0;
                        }
                    }
                }
                else
                {
                    Entity.SetRateiRisconti(null);
                }
            } 
        }

        /// <summary>
        /// Checks the CentriDiCosto licence. When duplicating, the commessa movement is tied to
        /// this entry's IdPrimaNota, its head and every row get IdMovCommessa -1, and the
        /// registration number is reset to 0. Otherwise the movement is removed.
        /// </summary>
        protected virtual void NuovoModelloDuplica_AnaliticaCom(ProprietaDocumentoContabile proprietaEDI)
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.CentriDiCosto))
            {
                if (proprietaEDI.DuplicaMovimentiAnaliticiCom)
                {
                    if (Entity.GetMovimentoAnaliticoCom() != null)
                    {
                        var testa = Entity.GetMovimentoAnaliticoCom().Testa;

                        testa.IdDoc = Entity.IdPrimaNota;
                        testa.IdMovCommessa = -1;
                        testa.NrRegistrazione = 0;

                        foreach (var riga in Entity.GetMovimentoAnaliticoCom().Righe)
                        {
                            riga.IdMovCommessa = -1;
                        }
                    }
                }
                else
                {
                    Entity.SetMovimentoAnaliticoCom(null);
                }
            }
        }
    }
}
