/*
 * Prepares a sales or warehouse document for saving: it realigns row quantities, base quantities,
 * weights and packages, and creates or refreshes each row's movement details (lots, serial
 * numbers, variants, locations) and evasion links. PrepareUpdate first lets the base engine
 * prepare, then runs two passes in order: one over the document rows, which builds or updates the
 * movement details, then one over the movement details, which creates or updates the matching
 * evasion entries. Both passes read and change collections on the shared Entity, so the second
 * pass sees the details that the first pass added. AggiornaIdDettagli is the helper that fills the
 * missing numeric ids of detail codes before saving.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Pellarex.Common
{
    public partial class DocumentoCommonEngine : CardEngineBase
    {
        /// <summary>
        /// Only passes the item name to the base engine.
        /// </summary>
        protected DocumentoCommonEngine(string item) : base(item)
        {
        }
    
        /// <summary>
        /// Typed view of mBusinessEntity. The explicit cast throws InvalidCastException if the
        /// engine holds an entity of another type.
        /// </summary>
        protected DocumentoCommonEntity Entity
        {
            get { return (DocumentoCommonEntity)mBusinessEntity; }
        }

        protected override void DeletePreviousData(DataDB db, object primaryKeyValue)
        {
            // The base delete runs first, then Storna is called with the same db, so both steps
            // share one connection.
            base.DeletePreviousData(db, primaryKeyValue);
            Storna(db);
        }

        protected override void PrepareUpdate()
        {
            // Two timers run at once: the framework timer covers only the base preparation and the
            // preliminary cleanup, and the outer timer covers the whole method.
            long logNumber = Logger.StartTime(null, mItemName);
            long logNumberFramework = Logger.StartTime("framework", mItemName);

            // Set before base.PrepareUpdate so the base call already sees the flag.
            EnsureEntityIsFreshOnCheckUpdate = true;
            base.PrepareUpdate();

            //Riallineo id dettagli nel master con l'effettivo id dettaglio sottostante
            AzzeraIdDettagli();
            // Runs after the id reset and before the row loop, so the loop works only on rows
            // whose ids are already realigned and whose zero details are gone.
            RimuoviDettagliAZero();
            Logger.StopTime(logNumberFramework);

            //NOTE: le righe del ciclo di seguito vengono anche eliminate in SAADocumenti.SAA_DocumentiEngine.DeletePreviousData(DataDB db, object primaryKeyValue). Se modifichi qui, allinea anche lì.
            foreach (RigaDocumentoBase riga in Entity.GetRigheDocumento<RigaDocumentoBase>().Where(a => a.State != EntityState.Deleted))
            {
                // With a conversion factor of 1 the base quantity must equal the quantity. Weights
                // and packages are recalculated only when the two have drifted apart.
                if (riga.FattoreConversione == 1 && riga.Quantita != riga.QuantitaBase)
                {
                    riga.QuantitaBase = riga.Quantita;

                    //NOTA: qui stiamo impostando la stessa logica presente nell'evento OnValidated del campo Articolo in SAA_DocumentiEngine
                    if (riga.TipoRiga == TipoRigaDocumento.Articolo || riga.TipoRiga == TipoRigaDocumento.Kit || riga.TipoRiga == TipoRigaDocumento.ConfigurazioneArticolo)
                    {
                        // Without an article code there is nothing to look up, so weights stay as
                        // they are.
                        if (!String.IsNullOrWhiteSpace(riga.Articolo))
                        {
                            // A separate connection from the factory is opened for each row that
                            // needs the article lookup.
                            DataDB db = DataDBFactory.DBCreate();
                            // Single quotes in the article code are doubled so the value stays
                            // inside the SQL string literal.
                            string query = $@"SELECT CodArt, PesoNetto, PesoLordo, Cubaggio, NrPezziPerCollo, NrColli FROM 
                                                         MAGAnagraficaArticoli WHERE CodArt = '{riga.Articolo.Replace("'", "''")}'";
                            DataTable dt = new DataTable();
                            db.ExecuteRead(dt, query);
                            // If the article is not in the master table, nothing is changed. Only
                            // the first returned row is used.
                            if (dt.Rows.Count > 0)
                            {
                                ProdottiPesiColliResult pesiColli = new ProdottiPesiColliResult();
                                pesiColli.UnitaMisura = riga.UnitaMisura;
                                pesiColli.Articolo = DataTableHelper.GetField<string>(dt.Rows[0], "CodArt");
                                // Master weights and volume are per unit and get multiplied by the
                                // base quantity, e.g. PesoNetto 0.5 × QuantitaBase 12 = 6.
                                pesiColli.PesoNetto = DataTableHelper.GetField<decimal>(dt.Rows[0], "PesoNetto") * riga.QuantitaBase;
                                pesiColli.PesoLordo = DataTableHelper.GetField<decimal>(dt.Rows[0], "PesoLordo") * riga.QuantitaBase;
                                pesiColli.Cubaggio = DataTableHelper.GetField<decimal>(dt.Rows[0], "Cubaggio") * riga.QuantitaBase;
                                // Read as decimal and truncated to int, so a stored 2.9 becomes 2
                                // pieces per package.
                                pesiColli.PezziPerCollo = (Int32)DataTableHelper.GetField<decimal>(dt.Rows[0], "NrPezziPerCollo");
                                // This is only the starting value. The branch below always
                                // overwrites it.
                                pesiColli.NumeroColli = DataTableHelper.GetField<int>(dt.Rows[0], "NrColli");

                                if (pesiColli.PezziPerCollo != 0)
                                {
                                    // Packages are rounded up: QuantitaBase 25 with 10 pieces per
                                    // package gives 2.5, which becomes 3.
                                    pesiColli.NumeroColli = Convert.ToInt32(Math.Ceiling(riga.QuantitaBase / pesiColli.PezziPerCollo));
                                }
                                else
                                {
                                    // With no pieces-per-package value, the master package count
                                    // is scaled by quantity and rounded down: NrColli 2 ×
                                    // QuantitaBase 3.5 = 7.
                                    pesiColli.NumeroColli = Convert.ToInt32(Math.Floor(pesiColli.NumeroColli * riga.QuantitaBase));
                                }
                                // Hands the computed weights and packages to
                                // ImpostaPesiColliArticolo, which applies them to the row.
                                ImpostaPesiColliArticolo(riga, pesiColli);
                            }
                        }                        
                    }
                }

                #region INIZIO AGGIORNMENTO QUANTITA' BASE IN RIGA MOVIMENTAZIONE IN BASE ALLA EVENTUALE MODIFICA IN TESTATA DELLA QUANTITA' BASE
                // Both lists are filled after the base-quantity realignment below, so they reflect
                // the adjusted details.
                List<RigaDettaglioMovimentazioneBase> daCremaDettagli = null;
                List<RigaDettaglioMovimentazioneBase> aCremaDettagli = null;
                if (riga.FattoreConversione == 1)
                {
                    // Repeated for every row whatever the earlier branch did, so QuantitaBase
                    // equals Quantita whenever the factor is 1 before detail processing.
                    riga.QuantitaBase = riga.Quantita;
                }
                //Aggiorno fattore Conversione in caso di quantità variabili
                if (riga.FattoreConversioneVariabile)
                {
                    // Details belong to this row when IdRiga matches and IdDocumento is either 0
                    // (not yet saved) or the current document. The same filter recurs throughout
                    // the method.
                    foreach (RigaDettaglioMovimentazioneBase dettaglio in Entity.DettagliMovimentazione.Where(a => (a.IdDocumento == 0 || a.IdDocumento == Entity.IdDocumento) && a.IdRiga == riga.IdRiga))
                    {
                        dettaglio.FattoreConversione = riga.FattoreConversione;
                        // The base quantity of each detail is recomputed from the row's current
                        // factor and then rounded.
                        dettaglio.QtaDettaglioBase = ProdottiBase.ArrotondaQuantita(dettaglio.QtaDettaglio * dettaglio.FattoreConversione);
                    }

                    // Only NrDettaglio 1 details are summed. For transfers between warehouses the
                    // second side would count the quantity twice.
                    Decimal qtaDettagli = Entity.DettagliMovimentazione.Where(a => (a.IdDocumento == 0 || a.IdDocumento == Entity.IdDocumento) && a.IdRiga == riga.IdRiga && a.NrDettaglio == 1).Sum(a => a.QtaDettaglio);
                    Decimal qtaDettagliBase = Entity.DettagliMovimentazione.Where(a => (a.IdDocumento == 0 || a.IdDocumento == Entity.IdDocumento) && a.IdRiga == riga.IdRiga && a.NrDettaglio == 1).Sum(a => a.QtaDettaglioBase);

                    // Corrects only rounding drift: the detail quantities match the row, but the
                    // rounded base totals do not. E.g. row base 10, detail bases summing to 9.99.
                    if (qtaDettagli == riga.Quantita && qtaDettagliBase != riga.QuantitaBase)
                    {
                        int nrDettaglioCarico = 1;
                        // Outside warehouse transfers both numbers stay 1, so the adjusted detail
                        // and the linked one are looked up on the same side.
                        int nrDettaglioScarico = 1;
                        //Gestione movimenti tra depositi, TIPO MOVIMENTO ENTRATA/USCITA
                        if ((riga.Causale1_MovimentoDaDepositoADeposito) || (riga.Causale2_MovimentoDaDepositoADeposito))
                        {
                            // A negative first causal means side 1 is the unloading side and side
                            // 2 the loading side; otherwise the roles swap.
                            if (riga.Causale1_FlagQtaDisponibile == Segno.Negativo)
                            {
                                nrDettaglioCarico = 2;
                                nrDettaglioScarico = 1;
                            }
                            else
                            {
                                nrDettaglioCarico = 1;
                                nrDettaglioScarico = 2;
                            }
                        }

                        // The whole difference goes onto a single detail. Continuing the example,
                        // 10 − 9.99 = 0.01 is added to the last unloading detail.
                        Decimal qtaDaAggiornare = riga.QuantitaBase - qtaDettagliBase;
                        // Sorting by NrDettaglioMovimentazione before LastOrDefault picks the
                        // unloading detail with the highest movement number.
                        RigaDettaglioMovimentazioneBase ultimoDettaglio = Entity.DettagliMovimentazione.OrderBy(a => a.NrDettaglioMovimentazione).Where(a => (a.IdDocumento == 0 || a.IdDocumento == Entity.IdDocumento) && a.IdRiga == riga.IdRiga && a.NrDettaglio == nrDettaglioScarico).LastOrDefault();
                        if (ultimoDettaglio != null)
                        {
                            ultimoDettaglio.QtaDettaglioBase = ultimoDettaglio.QtaDettaglioBase + qtaDaAggiornare;
                            // The loading counterpart is found through
                            // NrDettaglioMovimentazioneLink, and gets the same correction so both
                            // sides stay equal.
                            RigaDettaglioMovimentazioneBase ultimoDettaglioCollegato = Entity.DettagliMovimentazione.Where(a => (a.IdDocumento == 0 || a.IdDocumento == Entity.IdDocumento) && a.IdRiga == riga.IdRiga && a.NrDettaglio == nrDettaglioCarico && a.NrDettaglioMovimentazioneLink == ultimoDettaglio.NrDettaglioMovimentazione).FirstOrDefault();
                            if (ultimoDettaglioCollegato != null)   
                            {
                                ultimoDettaglioCollegato.QtaDettaglioBase = ultimoDettaglioCollegato.QtaDettaglioBase + qtaDaAggiornare;
                            }
                        }
                    }
                }
                #endregion FINE AGGIORNMENTO QUANTITA' BASE IN RIGA MOVIMENTAZIONE IN BASE ALLA EVENTUALE MODIFICA IN TESTATA DELLA QUANTITA' BASE

                // NrDettaglio 1 and 2 split the row's details into the first and second movement
                // side. Deleted details are excluded.
                daCremaDettagli = Entity.DettagliMovimentazione.Where(a => (a.IdDocumento == 0 || a.IdDocumento == Entity.IdDocumento) && a.IdRiga == riga.IdRiga && a.NrDettaglio == 1 && a.State != EntityState.Deleted).ToList();
                aCremaDettagli = Entity.DettagliMovimentazione.Where(a => (a.IdDocumento == 0 || a.IdDocumento == Entity.IdDocumento) && a.IdRiga == riga.IdRiga && a.NrDettaglio == 2 && a.State != EntityState.Deleted).ToList();

                // Details of other rows with the same article are collected so they can be passed
                // to the data layer together with this row's details.
                List<RigaDettaglioMovimentazioneBase> otherArtDettagli = Entity.DettagliMovimentazione.Where(a => (a.IdDocumento == 0 || a.IdDocumento == Entity.IdDocumento) && ( a.IdRiga != riga.IdRiga && a.Articolo == riga.Articolo)).ToList();

                //Crema DettagliAutomatici
                if (daCremaDettagli.Count() == 0 || (daCremaDettagli.Count() != 0 && daCremaDettagli.Where(a => !a.IsDettaglioFittizio).Count() == 0 && riga.Causale1_FlagQtaDisponibile == Segno.Negativo && (riga.LottiScaricoAutomatico || riga.MatricoleScaricoAutomatico) && Entity.TipoDocumento != TipologiaDocumento.M30_MUOVIMENTIDEPOSITO))
                {
                    // The enclosing branch runs when the row has no side-1 details yet, or when it
                    // has only placeholder ones on an automatic unloading row outside document
                    // type M30. Rows without lot or variant management just get default details.
                    if (riga.GestitoDettagli || riga.GestitoVarianti)
                    {
                        // The sign of the first causal decides between unloading (Negativo),
                        // loading (Positivo) and no stock effect.
                        switch (riga.Causale1_FlagQtaDisponibile)
                        {
                            case Segno.Negativo:
                                // Automatic lot or serial unloading fills the details from
                                // availability. Otherwise default details are added only when
                                // details are not mandatory.
                                if (riga.LottiScaricoAutomatico || riga.MatricoleScaricoAutomatico)
                                {
                                    //Generazione dei parametri di ricerca
                                    ParametriDettagli pars = Entity.GeneraParametriDettagli(riga, riga.RigaImportata);
                                    // If the row comes from a linked document, the first evasion
                                    // entry for the row supplies the linked document, row and type
                                    // for the search.
                                    if (Entity.DettaglioEvasione.Where(a => a.IdRiga == riga.IdRiga).Count() > 0)
                                    {
                                        pars.IdDocumentoCollegato = (Entity.DettaglioEvasione.Where(a => a.IdRiga == riga.IdRiga).FirstOrDefault()).IdDocumentoCollegato;
                                        pars.IdRigaDocumentoCollegata = (Entity.DettaglioEvasione.Where(a => a.IdRiga == riga.IdRiga).FirstOrDefault()).IdRigaDocumentoCollegato;
                                        pars.TipoDocumentoCollegato = (Entity.DettaglioEvasione.Where(a => a.IdRiga == riga.IdRiga).FirstOrDefault()).TipoDocumentoCollegato;
                                    }
                                    else
                                    {
                                        //Non deve entrare se lo stiamo facendo all'interno del magazzino poichè entriamo per forza e quindi ci penseranno delle logiche ad hoc
                                        ParametriAziendaProduzione parsAzP = AlbeTorCommon.GetParametriAziendaProduzione((Pellarex.EstroAF.Factories.EDIAbstractFactoryBase)AlbeTor);
                                        // Only for closing production orders when the company
                                        // option is on, the search parameters are adjusted for the
                                        // production deposit.
                                        if (Entity.TipoDocumento == TipologiaDocumento.M31_CHIUSURAORDINIPRODUZIONE && parsAzP.CalcolaImpegnatoProduzioneDaRapportoFabbisogno)
                                        {
                                            AggiornaParametriDettagliVersamento(pars);
                                        }
                                    }

                                    DettagliMovimentazioneDataLayer dataLayer = CreateDataLayer<DettagliMovimentazioneDataLayer>("DettagliMovimentazioneDataLayer");

                                    // Tells the data layer that the search comes from a document
                                    // save.
                                    pars.FromSalvataggioDocumento = true;

                                    // Warehouse transfers compute availability with both sides'
                                    // details. Other unloads only pre-fill the side-1 details.
                                    if (pars.Causale1_MovimentoDaDepositoADeposito)
                                        Entity.AggiornaDettagli(riga, dataLayer.CalcolaDiponibileDettaglio(pars, daCremaDettagli, aCremaDettagli, otherArtDettagli, true, true), false);
                                    else
                                    {
                                        // Both views are reset first, so at most one of them is
                                        // on, as chosen by TipoIndiceScaricoAutomatico. Nessuno
                                        // and unknown values leave both off.
                                        pars.VisualizzaPresuntoDisponibile = false;
                                        pars.VisualizzaVendibile = false;

                                        switch (pars.TipoIndiceScaricoAutomatico)
                                        {
                                            case TipoControlloDisponibilita.PresuntoDisponibile:
                                                {
                                                    pars.VisualizzaPresuntoDisponibile = true;
                                                    break;
                                                }
                                            case TipoControlloDisponibilita.Vendibile:
                                                {
                                                    pars.VisualizzaVendibile = true;
                                                    break;
                                                }
                                            case TipoControlloDisponibilita.Nessuno:
                                            default:
                                                break;
                                        }
                                        Entity.AggiornaDettagli(riga, dataLayer.PrecompilaDettagliAutomaticiScarico(pars, daCremaDettagli, otherArtDettagli, true, true), false);
                                    }
                                }
                                else if (!Entity.Impostazioni.DettagliMovimentazioneObbligatori)
                                    Entity.AggiungiDettagli(riga);
                                break;
                            // Loading: details are added unless they are mandatory and neither
                            // lots nor serials are loaded automatically. In that case the user
                            // must enter them.
                            case Segno.Positivo:
                                if (!riga.LottiCaricoAutomatico && !riga.MatricoleCaricoAutomatico && Entity.Impostazioni.DettagliMovimentazioneObbligatori)
                                { break; }
                                else
                                {
                                    Entity.AggiungiDettagli(riga);
                                    break;
                                }
                            // Causals with no stock effect always get default details.
                            case Segno.Nessuno:
                                Entity.AggiungiDettagli(riga);
                                break;
                            // Any other sign adds no details.
                            default:
                                break;
                        }
                    }
                    else
                    {
                        // Rows that manage neither details nor variants still get default details.
                        Entity.AggiungiDettagli(riga);
                    }
                }
                else
                {
                    //Inizializzazione dei dettagli da precedente salvataggio
                    daCremaDettagli = Entity.DettagliMovimentazione.Where(a => (a.IdDocumento == 0 || a.IdDocumento == Entity.IdDocumento) && a.IdRiga == riga.IdRiga && a.State != EntityState.Deleted).ToList();

                    // The reloaded list covers both sides, so side-2 details pass through here and
                    // again below. The id == 0 checks inside make the second pass skip fields
                    // already resolved.
                    AggiornaIdDettagli(riga, daCremaDettagli);

                    AggiornaIdDettagli(riga, aCremaDettagli);
                    // Only imported rows with detail management get the placeholder handling and
                    // the partial-detail cleanup.
                    if (riga.GestitoDettagli && riga.RigaImportata)
                    {
                        // Applies to plain loads only, not transfers between warehouses.
                        if (riga.Causale1_FlagQtaDisponibile == (Segno)Enum.Segno.Positivo && !riga.Causale1_MovimentoDaDepositoADeposito)
                        {
                            if (riga.LottiCaricoAutomatico || riga.MatricoleCaricoAutomatico || !Entity.Impostazioni.DettagliMovimentazioneObbligatori)
                            {
                                //In essere con un precedente salvataggio, nel caso di carichi automatici, i dettagli fittizi molto 
                                //probabilmente restanti a lotto e/o matricola vuoto; Se i relativi flag di carico sono a true li imposto
                                //ad un precaricato che sarà comunque ridefinibile
                                if (Entity.Impostazioni.CaricaDettagliAutomatici)
                                {
                                    // Only placeholder details with an empty lot or serial get the
                                    // "<Da Assegnare>" value, and only for the codes the row loads
                                    // automatically. Filled values are kept.
                                    foreach (RigaDettaglioMovimentazioneBase dettagli in daCremaDettagli)
                                    {
                                        if (dettagli.IsDettaglioFittizio)
                                        {
                                            if (riga.LottiCaricoAutomatico && string.IsNullOrWhiteSpace(dettagli.Lotto))
                                                dettagli.Lotto = "<Da Assegnare>";

                                            if (riga.MatricoleCaricoAutomatico && string.IsNullOrWhiteSpace(dettagli.Matricola))
                                                dettagli.Matricola = "<Da Assegnare>";

                                            // Every placeholder visited here is flagged as coming
                                            // from an import, even if neither code was empty.
                                            dettagli.DettaglioFittizioDaImportazione = true;
                                        }
                                    }
                                }
                            }
                        }

                        //AbilitaSovrascritturaDettagli
                        if (!riga.Causale1_MovimentoDaDepositoADeposito && riga.Causale1_FlagQtaDisponibile == (Segno)Enum.Segno.Positivo)
                            RimuoviDettagliParzializzazione(riga);
                    }

                    // Runs for every row that already had details, imported or not.
                    AggiornaStatoDettagli(daCremaDettagli, riga);
                }

                // Company parameters are read again for every row.
                ParametriAzienda parsAz = AlbeTorCommon.GetParametriAzienda((Pellarex.EstroAF.Factories.EDIAbstractFactoryBase)AlbeTor);
                // Detail attributes are read only for an engine that is not linked and only when
                // the company enables them.
                if (!LinkedEngine && parsAz.AbilitaGestioneAttributiDettagli)
                {
                    LeggiAttributiDettagli(riga);
                }
            }           

            //Aggiorno i collegamenti ai documenti precedenti nel caso han subito modifiche
            foreach (RigaDettaglioMovimentazioneBase riga in Entity.DettagliMovimentazione.Where(a => a.State != EntityState.Deleted))
            {
                // Matches evasion entries to a detail by document, row, side and movement number.
                // The query is deferred, so every later use runs the filter again.
                IEnumerable<RigaDettaglioEvasioneCommon> righeDettaglioEvasione = Entity.DettaglioEvasione.Where(a => (a.IdDocumento == 0 || a.IdDocumento == Entity.IdDocumento) && a.IdRiga == riga.IdRiga && a.NrDettaglio == riga.NrDettaglio && a.NrDettaglioMovimentazione == riga.NrDettaglioMovimentazione);

                //Inserisco la riga nel dettaglio documento collegato e aggiorno nel caso occorrenza già a
                //disposizione in pagina
                if (righeDettaglioEvasione.Count() == 0)
                {
                    // New evasion entries are built from the movement detail and appended to the
                    // entity's collection.
                    Entity.DettaglioEvasione.AddRange(Entity.SetDettaglioEvasione(riga));

                    //Setto lo stato chiuso della riga documento
                    RigaDocumentoBase rigaDoc = Entity.GetRigheDocumento<RigaDocumentoBase>().Where(a => a.IdRiga == riga.IdRiga).FirstOrDefault();
                    // Because the query is deferred, this loop re-runs the filter and sees the
                    // entries just added, when they match the detail.
                    foreach (RigaDettaglioEvasioneCommon rigaDettaglioAggiunta in righeDettaglioEvasione)
                    {
                        // A closed row keeps the closed state already on the entries. Otherwise
                        // the entries follow the manual-close flag.
                        if (rigaDoc != null && !rigaDoc.RigaChiusa) //Ignoro il caso in cui la riga sia già manualmente chiusa (tende a succedere solo per la ZSAADATABRIDGE)
                        {
                            rigaDettaglioAggiunta.Chiusa = rigaDoc.RigaChiusaManuale;
                        }
                    }
                }
                else //Se il dettaglio già c'è e la quantità cambia va aggiornata in pagina
                {
                    // Existing entries are marked Modified and get the real document id, replacing
                    // the 0 of entries that were never saved.
                    foreach (RigaDettaglioEvasioneCommon rigaDettaglioAggiunta in righeDettaglioEvasione)
                    {
                        rigaDettaglioAggiunta.State = EntityState.Modified;
                        rigaDettaglioAggiunta.IdDocumento = Entity.IdDocumento;

                        //Setto lo stato chiuso della riga documento
                        RigaDocumentoBase rigaDoc = Entity.GetRigheDocumento<RigaDocumentoBase>().Where(a => a.IdRiga == riga.IdRiga).FirstOrDefault();
                        // Closing rule: the entry closes when the evaded base quantity reaches the
                        // detail's base quantity (e.g. evaded 10 ≥ detail 8) on rows other than
                        // Lavorazione, or when the row is closed manually.
                        if (rigaDoc != null)
                        {
                            //Chiudo il dettaglio di evasione se il docuemnto è da sistema, se la riga è manualmente chiusa ma la riga non è un lavoro)
                            if (((rigaDettaglioAggiunta.QtaEvasaBase >= riga.QtaDettaglioBase) && (rigaDoc.TipoRiga != TipoRigaDocumento.Lavorazione)) || rigaDoc.RigaChiusaManuale)
                            {
                                rigaDettaglioAggiunta.Chiusa = true;
                            }
                            else // Se è un documento ripristinato da BO, le varie chiusure potrebbero pre-esistere, quindi vanno rispettate
                            {
                                // The entry takes the manual-close flag when the row is open, or
                                // when it is a closed description-only row whose family has
                                // note-row closing disabled.
                                ParametriAzienda parsAz = AlbeTorCommon.GetParametriAzienda((Pellarex.EstroAF.Factories.EDIAbstractFactoryBase)AlbeTor);
                                if ((rigaDoc != null) && (!rigaDoc.RigaChiusa) || (rigaDoc.RigaChiusa && rigaDoc.TipoRiga == TipoRigaDocumento.DescrittivaVuota && (((Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo) && !parsAz.AbilitaChiusuraRigheNotaVendite) ||
                                   ((Entity.TipoFamiglia == TipoFamigliaDocumento.CicloPassivo) && !parsAz.AbilitaChiusuraRigheNotaAcquisti))))
                                {
                                    rigaDettaglioAggiunta.Chiusa = rigaDoc.RigaChiusaManuale;
                                }
                            }

                            // Quantities are copied only when a single entry matches. With several
                            // entries the split is handled after this loop.
                            if (righeDettaglioEvasione.Count() == 1)
                            {                           
                                rigaDettaglioAggiunta.QtaDettaglio = riga.QtaDettaglio;
                                rigaDettaglioAggiunta.QtaDettaglioBase = riga.QtaDettaglioBase;
                            }
                        }
                    }
                }

                //Effettuo lo stralcio dei dettagli di evasione (solo in caso di documenti di vendita con evasione Ordine --> DDT)
                if (righeDettaglioEvasione.Count() > 1)
                {
                    // Only the three transport document types split the quantity across several
                    // evasion entries of the same detail.
                    if (Entity.TipoDocumento == TipologiaDocumento.M11_DOCUMENTITRASPORTOEVASIONE || Entity.TipoDocumento == TipologiaDocumento.M12_DOCUMENTITRASPORTOEVASIONERAPIDA || Entity.TipoDocumento == TipologiaDocumento.M13_DOCUMENTITRASPORTO)
                    {
                        AggiornaQuantitaEvasioniAccorpate(riga, righeDettaglioEvasione);
                    }
                }
            }

            // Closes the outer timer that was started at the top of the method.
            Logger.StopTime(logNumber);
        }

        /// <summary>
        /// Fills the missing numeric ids of the lot, serial, variant and location codes on the
        /// given details of a row. For each field whose id is 0 and whose code is filled, it looks
        /// the code up with IsDettaglioPresente, IsVariantePresente or IsCoordinataPresente, which
        /// report a found id through a shared ref variable, and assigns that id only when the
        /// lookup returns true. Fields the row does not manage are left untouched, and codes that
        /// are not found keep id 0.
        /// </summary>
        private void AggiornaIdDettagli(RigaDocumentoBase riga, List<RigaDettaglioMovimentazioneBase> rowsDettagliMovimentazioneMaster)
        {
            // Shared by every lookup through ref, and read right after each successful call,
            // before the next lookup overwrites it.
            Int32 id = 0;
            bool esisteNumeratore = false;
            NumerazioneLottiMatricoleDataLayer dLayer = CreateDataLayer<NumerazioneLottiMatricoleDataLayer>("NumerazioneLottiMatricoleDataLayer");

            // When the row manages both lots and serials, the serial result overwrites the lot
            // result, so both checks below get the serial value.
            if (riga.GestitoLotti)
                esisteNumeratore = dLayer.NumerazionePerAnno(riga.Articolo, TipoDettaglio.Lotti);

            if (riga.GestitoMatricole)
                esisteNumeratore = dLayer.NumerazionePerAnno(riga.Articolo, TipoDettaglio.Matricole);

            // Pre-selects details with at least one filled code whose id is still 0. The body
            // checks each field again under the row's flags, so a selected detail may get no
            // update.
            foreach (RigaDettaglioMovimentazioneBase rowDettaglios in rowsDettagliMovimentazioneMaster.Where(a => (riga.GestitoLotti && a.IdLotto == 0 && !String.IsNullOrWhiteSpace(a.Lotto)) ||
                (riga.GestitoMatricole && a.IdMatricola == 0 && !String.IsNullOrWhiteSpace(a.Matricola)) || (riga.GestitoVarianti && a.IdVariante1 == 0 && !String.IsNullOrWhiteSpace(a.Variante1)) ||
                    (a.IdVariante2 == 0 && !String.IsNullOrWhiteSpace(a.Variante2)) || (a.IdVariante3 == 0 && !String.IsNullOrWhiteSpace(a.Variante3)) || (a.IdVariante4 == 0 && !String.IsNullOrWhiteSpace(a.Variante4)) ||
                        (a.IdVariante5 == 0 && !String.IsNullOrWhiteSpace(a.Variante5)) || (riga.GestisceUbicazioni && a.IdCoordinataX == 0 && !String.IsNullOrWhiteSpace(a.CoordinataX)) || (a.IdCoordinataY == 0 && !String.IsNullOrWhiteSpace(a.CoordinataY)) || (a.IdCoordinataZ == 0 && !String.IsNullOrWhiteSpace(a.CoordinataZ)) || (a.IdCoordinataW == 0 && !String.IsNullOrWhiteSpace(a.CoordinataW))))
            {
                //Lotti
                if (riga.GestitoLotti && rowDettaglios.IdLotto == 0 && !String.IsNullOrWhiteSpace(rowDettaglios.Lotto) && IsDettaglioPresente(riga.Articolo, rowDettaglios, riga.GestitoLotti, riga.GestitoMatricole, esisteNumeratore, ref id))
                {
                    // IsDettaglioPresente gets the article, the detail, both management flags and
                    // the yearly-numbering result. The lot id is set only when it reports a match.
                    rowDettaglios.IdLotto = id;
                }

                //Matricole
                if (riga.GestitoMatricole && rowDettaglios.IdMatricola == 0 && !String.IsNullOrWhiteSpace(rowDettaglios.Matricola) && IsDettaglioPresente(riga.Articolo, rowDettaglios, riga.GestitoLotti, riga.GestitoMatricole, esisteNumeratore, ref id))
                {
                    // Uses the same lookup as the lots. Only the serial id is assigned from it.
                    rowDettaglios.IdMatricola = id;
                }

                //Varianti
                if (riga.GestitoVarianti)
                {
                    // The five variant codes are resolved one by one. Each found id is written
                    // before the next lookup reuses id.
                    if (rowDettaglios.IdVariante1 == 0 && !String.IsNullOrWhiteSpace(rowDettaglios.Variante1) && IsVariantePresente(rowDettaglios.Variante1, ref id))
                    {
                        rowDettaglios.IdVariante1 = id;
                    }
                    if (rowDettaglios.IdVariante2 == 0 && !String.IsNullOrWhiteSpace(rowDettaglios.Variante2) && IsVariantePresente(rowDettaglios.Variante2, ref id))
                    {
                        rowDettaglios.IdVariante2 = id;
                    }
                    if (rowDettaglios.IdVariante3 == 0 && !String.IsNullOrWhiteSpace(rowDettaglios.Variante3) && IsVariantePresente(rowDettaglios.Variante3, ref id))
                    {
                        rowDettaglios.IdVariante3 = id;
                    }
                    if (rowDettaglios.IdVariante4 == 0 && !String.IsNullOrWhiteSpace(rowDettaglios.Variante4) && IsVariantePresente(rowDettaglios.Variante4, ref id))
                    {
                        rowDettaglios.IdVariante4 = id;
                    }
                    if (rowDettaglios.IdVariante5 == 0 && !String.IsNullOrWhiteSpace(rowDettaglios.Variante5) && IsVariantePresente(rowDettaglios.Variante5, ref id))
                    {
                        rowDettaglios.IdVariante5 = id;
                    }
                }

                //Ubicazioni
                if (riga.GestisceUbicazioni)
                {
                    // Each location axis is looked up with its own coordinate type, so equal codes
                    // on different axes resolve separately.
                    if (rowDettaglios.IdCoordinataX == 0 && !String.IsNullOrWhiteSpace(rowDettaglios.CoordinataX) && IsCoordinataPresente(rowDettaglios.CoordinataX, TipoCoordinata.CoordinataX, ref id))
                    {
                        rowDettaglios.IdCoordinataX = id;
                    }
                    if (rowDettaglios.IdCoordinataY == 0 && !String.IsNullOrWhiteSpace(rowDettaglios.CoordinataY) && IsCoordinataPresente(rowDettaglios.CoordinataY, TipoCoordinata.CoordinataY, ref id))
                    {
                        rowDettaglios.IdCoordinataY = id;
                    }
                    if (rowDettaglios.IdCoordinataZ == 0 && !String.IsNullOrWhiteSpace(rowDettaglios.CoordinataZ) && IsCoordinataPresente(rowDettaglios.CoordinataZ, TipoCoordinata.CoordinataZ, ref id))
                    {
                        rowDettaglios.IdCoordinataZ = id;
                    }
                    if (rowDettaglios.IdCoordinataW == 0 && !String.IsNullOrWhiteSpace(rowDettaglios.CoordinataW) && IsCoordinataPresente(rowDettaglios.CoordinataW, TipoCoordinata.CoordinataW, ref id))
                    {
                        rowDettaglios.IdCoordinataW = id;
                    }
                }
            }
        }
    }
}
