using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Magazzino;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Common
{
    /// <summary>
    /// Derived engines can change which rows count as the current line by overriding
    /// FiltroDettaglioMovimentazione, and can replace the temporary-table write and delete steps,
    /// which are virtual; the constructor is protected, so only subclasses are created.
    /// </summary>
    public class DettagliMovimentazioneEngine : ModalEngineBase

    {
        /// <summary>
        /// Snapshot of the master rows, taken in Read when attribute management is on and before
        /// the row list can be replaced. ModificaDettagliPrecedentementeConfermati copies attribute
        /// values from it onto reloaded rows with the same lot or serial id; while it is empty,
        /// LeggiAttributiDettagli skips that restore.
        /// </summary>
        private List<RigaDettaglioMovimentazioneBase> mDettagliOriginali=new List<RigaDettaglioMovimentazioneBase>();
        /// <summary>
        /// Only forwards the item name to ModalEngineBase; the entity and its rows are filled later
        /// by Read.
        /// </summary>
        protected DettagliMovimentazioneEngine(string itemName): base(itemName)
        {
 
            }
        
        /// <summary>
        /// Typed access to the base mEntity field that every method below goes through. The getter
        /// is a hard cast, so it throws InvalidCastException if mEntity holds another entity type.
        /// </summary>
        protected DettagliMovimentazioneModalEntity Entity
        {
            get { return (DettagliMovimentazioneModalEntity)mEntity; }
            set { mEntity = value; }
        }

        /// <summary>
        /// Steps run in a fixed order because later ones consume what earlier ones set:
        /// ParametriDettagli is assigned first since nearly every step reads it, the attribute
        /// snapshot is taken before the row list is reassigned, AggiornaQuantitaDettagli writes the
        /// QtaDettaglio values that RimuoviDettagliNonEvadibili tests, and the conversion factor is
        /// checked last over the final rows. The same entity object is returned.
        /// </summary>
        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            // The as cast yields null when param is another type, and the first dereference of
            // ParametriDettagli below then throws NullReferenceException.
            Entity.ParametriDettagli = param as ParametriDettagli;
            Pellarex.Common.ParametriAzienda parametriAzienda = Pellarex.Common.AlbeTorCommon.GetParametriAzienda(AlbeTor);

            // Company settings are copied before AssegnaListeDettagli runs; the attribute flag
            // also decides whether the snapshot below is taken and whether attributes are read
            // near the end of Read.
            Entity.AbilitaGestioneAttributiDettagli = parametriAzienda.AbilitaGestioneAttributiDettagli;
            Entity.AbilitaGestioneDateValidita = parametriAzienda.AbilitaGestioneDateValidita;
            Entity.DisattivaSostituzioneDettagli = parametriAzienda.DisattivaSostituzioneDettagli;
            Entity.AssegnaListeDettagli();

            // Runs before the rows are touched; it fills CodiciCategorieVarianti, whose
            // AbilitaGestioneAttributiDettagli and FamigliaAttributi are set later in this method.
            AssegnaCodiciCategorieVarianti();

            //Memorizzo dettagli originali per poter verificare se sono gia stati modificati dalla modal
            if (Entity.AbilitaGestioneAttributiDettagli)
            {
                PreservaDettagliPerAttributi();
            }

            // Picks which detail number decides the fictitious flag: 1 normally, 2 for
            // OrdineEmessoSoloErp. For that type the first current-line row with NrDettaglio 2 is
            // inspected and rows with NrDettaglio 1 are ignored.
            int numeroDettaglio = 1;
            if (Entity.ParametriDettagli.TipoDocumento == TipologiaDocumento.OrdineEmessoSoloErp)
                numeroDettaglio = 2;

            RigaDettaglioMovimentazioneBase dettaglioMovimentazione = Entity.DettagliMovimentazione.Master.Where(a => FiltroDettaglioMovimentazione(a) && a.NrDettaglio == numeroDettaglio).FirstOrDefault();
           
            if (dettaglioMovimentazione != null)
            {
                // When no row matches, DettaglioFittizio keeps whatever value the parameters
                // arrived with.
                Entity.ParametriDettagli.DettaglioFittizio = dettaglioMovimentazione.IsDettaglioFittizio;
            }
            // Code generation starts off; only the automatic-load branch below turns it on, and
            // the availability branch turns it off again.
            Entity.AbilitaGenerazioneCodice = false;

            // The causale read by Causale1 supplies ResoCliente, which later stops code generation
            // for customer returns.
            Pellarex.Common.CausaliMagazzino causaleMagazzino = AlbeTorCommon.GetCausaliMagazzino(AlbeTor, Entity.ParametriDettagli.Causale1);

            //Assegno "reso Cliente" da utilizzare successivamente
            Entity.ParametriDettagli.Causale1_ResoCliente = causaleMagazzino.ResoCliente;

            // Automatic lot or serial loading is handled only for movements that are not
            // deposit-to-deposit and whose available-quantity sign is Positivo.
            if (Entity.ParametriDettagli.Causale1_MovimentoDaDepositoADeposito == false
                && Entity.ParametriDettagli.Causale1_FlagQtaDisponibile == Segno.Positivo)
            {
                if (Entity.ParametriDettagli.LottiCaricoAutomatico || Entity.ParametriDettagli.MatricoleCaricoAutomatico)
                {
                    if (Entity.ParametriDettagli.CaricaDettagliAutomatici)
                    {
                        Entity.AbilitaGenerazioneCodice = true;
                    }

                    // With imported data and automatic loading the current rows may be rebuilt,
                    // and are then trimmed to the serials the data layer keeps.
                    if (Entity.ParametriDettagli.FromImportazione && Entity.ParametriDettagli.CaricaDettagliAutomatici)
                    {

                        // Rows are rebuilt only when every master row is fictitious. With three
                        // rows all fictitious the counts are 3 and 3 and the list is cleared; with
                        // two of three the existing rows stay. An empty list also passes, since
                        // both counts are 0.
                        if (Entity.DettagliMovimentazione.Master.Where(a => a.IsDettaglioFittizio).Count() == Entity.DettagliMovimentazione.Master.Count())
                        {
                            Entity.DettagliMovimentazione.Master.Clear();
                            if (Entity.ParametriDettagli.GeneraCodiceLottoPreSalvataggio || Entity.ParametriDettagli.GeneraCodiceMatricolaPreSalvataggio)
                            {
                                // Generated codes fill the rebuilt rows; without pre-save
                                // generation the entity's own SetDettagliMovimentazione builds
                                // them.
                                Entity.DettagliMovimentazione = GeneraCodiciMatricoleLotti();
                            }
                            else
                            {
                                Entity.SetDettagliMovimentazione();
                            }
                            // Rebuilt rows are marked as imported fictitious rows and tied to the
                            // document, so the Precompilato rules further down treat them like
                            // imported rows.
                            Entity.DettagliMovimentazione.Master.ToList().ForEach(a =>
                            {
                                a.DettaglioFittizioDaImportazione = true;
                                a.IdDocumento = Entity.ParametriDettagli.IdDocumento;
                            });

                        }

                        DettagliMovimentazioneDataLayer tempDataLayer = CreateDataLayer<DettagliMovimentazioneDataLayer>("DettagliMovimentazioneDataLayer");
                        
                        // The data layer works on this separate list; the loop below then drops
                        // from the master every row with no match left in it. Rows that fail
                        // FiltroDettaglioMovimentazione never match, so rows of other lines are
                        // dropped as well.
                        List<RigaDettaglioMovimentazioneBase> righeMovimentazioneAttuali = Entity.DettagliMovimentazione.Master.ToList();
                        
                        if (Entity.ParametriDettagli.GestitoMatricole)
                        {
                            tempDataLayer.RimuoviMatricoleNonRichieste(righeMovimentazioneAttuali, Entity.ParametriDettagli);
                        }

                        // Enumerates a copy so that removing rows from the master does not change
                        // the sequence being walked.
                        foreach (var rigaDettaglio in Entity.DettagliMovimentazione.Master.ToList())
                        {

                            RigaDettaglioMovimentazioneBase dettaglioAttuale = righeMovimentazioneAttuali.Where(a => FiltroDettaglioMovimentazione(a)
                                                                                                        && a.NrDettaglio == rigaDettaglio.NrDettaglio && a.NrDettaglioMovimentazione == rigaDettaglio.NrDettaglioMovimentazione).FirstOrDefault();

                            if (dettaglioAttuale == null)
                            {
                                // A row is kept only if the trimmed list still holds one with the
                                // same NrDettaglio and NrDettaglioMovimentazione.
                                Entity.DettagliMovimentazione.Master.Remove(rigaDettaglio);
                            }
                        }                        
                    }
                }
                
            }

            // Rows are replaced or generated only for items that carry details, locations or
            // variants, and only when the modal is editable.
            if (Entity.ParametriDettagli.GestitoDettagliOrUbicazioni || Entity.ParametriDettagli.GestitoVarianti)
            {
                if (!Entity.ParametriDettagli.IsReadOnly)
                {
                    if (Entity.ParametriDettagli.Causale1_MovimentoDaDepositoADeposito || Entity.ParametriDettagli.Causale1_FlagQtaDisponibile == Segno.Negativo)
                    {
                        // Deposit-to-deposit and negative-sign movements pick from existing stock,
                        // so rows come from the availability calculation and code generation is
                        // disabled.
                        Entity.DettagliMovimentazione = DisponibileDettagliato();
                        Entity.AbilitaGenerazioneCodice = false;
                    }
                    else
                    {

                        // New lot or serial codes are generated only when no row belongs to the
                        // current line, pre-save generation is requested, and the causale is not a
                        // customer return as read earlier.
                        if (Entity.DettagliMovimentazione.Master.Where(a => FiltroDettaglioMovimentazione(a)).ToList().Count == 0)
                        {
                            if (Entity.ParametriDettagli.GeneraCodiceLottoPreSalvataggio || Entity.ParametriDettagli.GeneraCodiceMatricolaPreSalvataggio)
                            {
                                if (!Entity.ParametriDettagli.Causale1_ResoCliente)
                                {
                                    Entity.DettagliMovimentazione = GeneraCodiciMatricoleLotti();
                                }

                            }

                        }

                        // For lot or serial items the list is rebuilt with only this line's rows
                        // and an empty slave list, linked by NrDettaglioMovimentazione to
                        // NrDettaglioMovimentazioneLink, so rows of other lines and any slave rows
                        // are dropped at this point.
                        if (Entity.ParametriDettagli.GestitoMatricole || Entity.ParametriDettagli.GestitoLotti)
                        {
                            DettagliMovimentazioneDataLayer tempDataLayer = CreateDataLayer<DettagliMovimentazioneDataLayer>("DettagliMovimentazioneDataLayer");
                            List<RigaDettaglioMovimentazioneBase> righeMovimentazione = Entity.DettagliMovimentazione.Master.Where(a => FiltroDettaglioMovimentazione(a)).ToList();
                            if (Entity.ParametriDettagli.GestitoMatricole)
                            {
                                tempDataLayer.RimuoviMatricoleNonRichieste(righeMovimentazione, Entity.ParametriDettagli);
                            }
                            Entity.DettagliMovimentazione = new ObservableList1N<RigaDettaglioMovimentazioneBase, RigaDettaglioMovimentazioneBase>(righeMovimentazione, new List<RigaDettaglioMovimentazioneBase>(),
                                                                                                                                            new PropertyRelation("NrDettaglioMovimentazione", "NrDettaglioMovimentazioneLink", DataType.Int));
                        }
                    }

                    // Sets Precompilato row by row; rows matching none of the conditions keep
                    // their current flag.
                    foreach (RigaDettaglioMovimentazioneBase riga in Entity.DettagliMovimentazione.Master)
                    {
                        // For imported data, order-generation morphing, or an OrdineEmessoSoloErp
                        // linked to an OrdineAccettatoCliente, fictitious rows get
                        // DettaglioFittizioDaImportazione, so the rules right below clear their
                        // Precompilato.
                        if (Entity.ParametriDettagli.FromImportazione || Entity.ParametriDettagli.FromMorphingGenerazioneOrdini
                            || (Entity.ParametriDettagli.TipoDocumento == TipologiaDocumento.OrdineEmessoSoloErp && Entity.ParametriDettagli.TipoDocumentoCollegato == TipologiaDocumento.OrdineAccettatoCliente))
                        {
                            if (riga.IsDettaglioFittizio)
                                riga.DettaglioFittizioDaImportazione = true;
                        }

                        if (Entity.ParametriDettagli.DettagliEvasione != null && !Entity.ParametriDettagli.IsReadOnly)
                        {
                            // The fulfilment row must match on all four keys: document, line,
                            // detail number and movement detail number.
                            RigaDettaglioEvasioneCommon rigaDettaglioEvasione = Entity.ParametriDettagli.DettagliEvasione.Where(
                                a => a.IdDocumento == riga.IdDocumento && a.IdRiga == riga.IdRiga && a.NrDettaglio == riga.NrDettaglio && a.NrDettaglioMovimentazione == riga.NrDettaglioMovimentazione).FirstOrDefault();

                            // A match tied to a real linked document type decides Precompilato
                            // from the linked detail's data, while imported rows keep their flag.
                            // Otherwise substitution rows and imported fictitious rows are left
                            // not precompiled.
                            if (rigaDettaglioEvasione != null && rigaDettaglioEvasione.TipoDocumentoCollegato != TipologiaDocumento.Nessuno)
                            {
                                if (!riga.Importato)
                                {
                                    // Runs one count query against the linked detail table for
                                    // every such row.
                                    riga.Precompilato = DettaglioRealeCollegato(rigaDettaglioEvasione);
                                }
                            }
                            else if (riga.DettaglioSostituzione != 0 || riga.DettaglioFittizioDaImportazione)
                                riga.Precompilato = false;
                        }
                        else if (Entity.ParametriDettagli.FromMorphing && !Entity.ParametriDettagli.IsReadOnly)
                        {
                            // Without fulfilment data, morphing applies the same clearing rule to
                            // substitution rows and imported fictitious rows.
                            if (riga.DettaglioSostituzione != 0 || riga.DettaglioFittizioDaImportazione)
                                riga.Precompilato = false;
                        }
                    }
                }
            }

            //Se devo visualizzare i dettagli collegati utilizzo dataSource interno
            if (Entity.ParametriDettagli.DettagliEvasione == null || ((Entity.ParametriDettagli.DettagliEvasione != null && Entity.ParametriDettagli.DettagliEvasione.Count == 0)))
            {
                // When no fulfilment rows were passed in, open ones are read from the linked
                // document, but only if there is one; with IdDocumentoCollegato 0
                // Entity.DettagliEvasione is left as it is.
                if (Entity.ParametriDettagli.IdDocumentoCollegato != 0)
                {
                    // Replaces the entity's list with the open fulfilment rows of the linked line.
                    Entity.DettagliEvasione = LeggiDettagliEvasione();
                }
            }
            else if (Entity.ParametriDettagli.DettagliEvasione != null)
            {
                // Passed-in fulfilment rows are appended, so anything already in
                // Entity.DettagliEvasione stays ahead of them.
                Entity.DettagliEvasione.AddRange(Entity.ParametriDettagli.DettagliEvasione);
            }

            // Per-year lot numbering marks the entity and, with automatic lot loading, sets Anno
            // from the source named in the lot parameters.
            if (Entity.ParametriDettagli.GestitoLotti && !string.IsNullOrWhiteSpace(Entity.ParametriDettagli.ClasseNumerazioneLotti))
            {
                ClasseNumerazioneLottiMatricole classeNumerazione = (ClasseNumerazioneLottiMatricole)AlbeTorDettagliMovimentazione.GetClasseNumerazioneLotti(AlbeTor, Entity.ParametriDettagli.ClasseNumerazioneLotti);

                if (classeNumerazione.NumerazionePerAnno)
                {
                    Entity.NumerazionePerAnno = true;
                    if (Entity.ParametriDettagli.LottiCaricoAutomatico)
                    {
                        // The lot parameters of the numbering class say which date proposes the
                        // year.
                        ParametriLotti parametriLotti = (ParametriLotti)AlbeTorCommon.GetParametriLottiMatricole<ParametriLotti>(AlbeTor, TipoDettaglio.Lotti, Entity.ParametriDettagli.ClasseNumerazioneLotti);

                        switch (parametriLotti.DataCaricoProposta)
                        {
                            case DataCaricoProposta.DataApplicazione:
                                Entity.Anno = UserContext.Current.DataApplicazione.Year;
                                break;
                            case DataCaricoProposta.DataDocumento:
                                // Uses the document date's year, falling back to the registration
                                // date's year when the document date is the null date.
                                Entity.Anno = (!DBHelper.IsNullDate(Entity.ParametriDettagli.DataDocumento) ? Entity.ParametriDettagli.DataDocumento : Entity.ParametriDettagli.DataRegistrazione).Year;
                                break;
                            // Any other proposal leaves Anno unchanged.
                            default:
                                break;

                        }
                    }
                }
            }

            // Unlike the lot block, Anno is set here whenever serials load automatically, whether
            // or not the class numbers per year. When both lots and serials are managed this block
            // runs second, so its Anno wins.
            if (Entity.ParametriDettagli.GestitoMatricole && !string.IsNullOrWhiteSpace(Entity.ParametriDettagli.ClasseNumerazioneMatricole))
            {
                if (((ClasseNumerazioneLottiMatricole)AlbeTorDettagliMovimentazione.GetClasseNumerazioneMatricole(AlbeTor, Entity.ParametriDettagli.ClasseNumerazioneMatricole)).NumerazionePerAnno)
                {
                    Entity.NumerazionePerAnno = true;
                }

                if (Entity.ParametriDettagli.MatricoleCaricoAutomatico)
                {
                    ParametriMatricole parametriLottiMatricole = (ParametriMatricole)AlbeTorCommon.GetParametriLottiMatricole<ParametriMatricole>(AlbeTor, TipoDettaglio.Matricole, Entity.ParametriDettagli.ClasseNumerazioneMatricole);
                    switch (parametriLottiMatricole.DataCaricoProposta)
                    {
                        case DataCaricoProposta.DataApplicazione:
                            Entity.Anno = UserContext.Current.DataApplicazione.Year;
                            break;
                        case DataCaricoProposta.DataDocumento:
                            Entity.Anno = (!DBHelper.IsNullDate(Entity.ParametriDettagli.DataDocumento) ? Entity.ParametriDettagli.DataDocumento : Entity.ParametriDettagli.DataRegistrazione).Year;
                            break;
                        default:
                            break;
                    }

                }
            }

            // For these linked document types fictitious rows are never precompiled, overriding
            // whatever the loop above set.
            if (Entity.ParametriDettagli.TipoDocumentoCollegato == TipologiaDocumento.OrdineAccettatoCliente
                || Entity.ParametriDettagli.TipoDocumentoCollegato == TipologiaDocumento.OrdineDaCliente
                || Entity.ParametriDettagli.TipoDocumentoCollegato == TipologiaDocumento.OrdineProduzione
                || Entity.ParametriDettagli.TipoDocumentoCollegato == TipologiaDocumento.RemotoScontrinoEmesso
                || Entity.ParametriDettagli.TipoDocumentoCollegato == TipologiaDocumento.OrdineEmessoSoloErp
                || Entity.ParametriDettagli.TipoDocumentoCollegato == TipologiaDocumento.OrdineDiLavoroInterno)
            {
                // Only rows flagged IsDettaglioFittizio are touched; real rows keep the flag set
                // above.
                foreach (RigaDettaglioMovimentazioneBase dettaglio in Entity.DettagliMovimentazione.Master.Where(a => a.IsDettaglioFittizio))
                {
                    dettaglio.Precompilato = false;
                }
            }

            // Linked residual quantities are read first; AggiornaQuantitaDettagli then writes
            // fulfillable quantities, and only after that are rows with no stock or quantity
            // removed.
            LeggiQtaDettagliCollegati();
            AggiornaQuantitaDettagli();
            RimuoviDettagliNonEvadibili();

            // Propagated to the variant categories object that AssegnaCodiciCategorieVarianti
            // filled earlier.
            Entity.CodiciCategorieVarianti.AbilitaGestioneAttributiDettagli = Entity.AbilitaGestioneAttributiDettagli;

            if (Entity.AbilitaGestioneAttributiDettagli)
            {
                // The family must be read first, since LeggiAttributiDettagli does nothing when
                // that family has no attributes.
                LeggiFamigliaAttributi();
                //Leggo attributi solo se la famiglia attributo non è vuota
                LeggiAttributiDettagli();

            }

            //Leggo articolo per leggere famiglia e per capire se abilitare gestione Quatità Non Fatturata
            ProdottiArticoli articolo = AlbeTorCommon.GetProdottiArticoli(AlbeTor, Entity.ParametriDettagli.Articolo);
            // Stays null when the article has no family code, which skips the not-invoiced
            // quantity step.
            Famiglia famigliaArticolo = null;
                        
            if (!string.IsNullOrWhiteSpace(articolo.Famiglia))
            {
                famigliaArticolo = Pellarex.Common.AlbeTorCommon.GetFamiglieProdotto(AlbeTor, articolo.Famiglia);
            }

            // The check runs only for a valid family and sets the not-invoiced flags as a side
            // effect. When it returns true every row gets QtaNetta = QtaDettaglio -
            // QtaNonFatturata, for example 10 - 3 = 7, even when the family itself disables the
            // feature.
            if (famigliaArticolo != null && famigliaArticolo.IsValid && CheckAbilitazioneQuantitaNonFatturata(famigliaArticolo))
            {
                foreach(var dettaglio in Entity.DettagliMovimentazione.Master)
                {
                    dettaglio.QtaNetta = dettaglio.QtaDettaglio - dettaglio.QtaNonFatturata;
                }
            }

            // Single-row defaults apply only to editable lines without serials. A lone fictitious
            // master row takes the line's quantity and base quantity.
            if (!Entity.ParametriDettagli.GestitoMatricole && !Entity.ParametriDettagli.IsReadOnly)
            {
                RigaDettaglioMovimentazioneBase firstElement = Entity.DettagliMovimentazione.Master.FirstOrDefault(a => a.IsDettaglioFittizio);
                if (!Entity.ParametriDettagli.Causale1_MovimentoDaDepositoADeposito && Entity.DettagliMovimentazione.Master.Count == 1 && firstElement != null)
                {
                    firstElement.QtaDettaglio = Entity.ParametriDettagli.Quantita;
                    firstElement.QtaDettaglioBase = Entity.ParametriDettagli.QuantitaBase;
                }
                else
                {
                    // Used only for deposit-to-deposit movements, where the single fictitious
                    // destination row needs the same quantities as the source row.
                    RigaDettaglioMovimentazioneBase firstElement2 = Entity.DettagliMovimentazione.UnfilteredSlave.FirstOrDefault(a => a.IsDettaglioFittizio);

                    // Both lists must hold exactly one fictitious row; with line quantity 5 and
                    // base 10, both rows get 5 and 10. Any other shape leaves quantities
                    // untouched.
                    if (Entity.ParametriDettagli.Causale1_MovimentoDaDepositoADeposito && Entity.DettagliMovimentazione.Master.Count == 1
                        && firstElement != null && Entity.DettagliMovimentazione.UnfilteredSlave.Count == 1 && firstElement2 != null)
                    {

                        firstElement.QtaDettaglio = Entity.ParametriDettagli.Quantita;
                        firstElement.QtaDettaglioBase = Entity.ParametriDettagli.QuantitaBase;

                        firstElement2.QtaDettaglio = Entity.ParametriDettagli.Quantita;
                        firstElement2.QtaDettaglioBase = Entity.ParametriDettagli.QuantitaBase;
                    }
                }
            }

            // Runs last so the factor check covers the rows left after every replacement and
            // default above.
            GestisciFattoreConversioneVariabile();

            return Entity;
        }

        /// <summary>
        /// Returns true for every listed document type, even in branches that set nothing, and
        /// false for any other; the return value only gates the QtaNetta recomputation in Read.
        /// Management follows the family setting, while editing depends on the document type.
        /// </summary>
        private bool CheckAbilitazioneQuantitaNonFatturata(Famiglia famigliaArticolo)
        {
            switch (Entity.ParametriDettagli.TipoDocumento)
            {
                // These types always allow editing of the not-invoiced quantity.
                case TipologiaDocumento.OrdineAccettatoFornitoreSoloErp:
                case TipologiaDocumento.OrdineAccettatoFornitore:
                case TipologiaDocumento.OrdineFornitoreAutomatico:
                case TipologiaDocumento.NotaDiDebito:
                case TipologiaDocumento.DocumentoArrivoProduzione:
                    Entity.AbilitaGestioneQuantitaNonFatturata = famigliaArticolo.AbilitaGestioneQuantitaNonFatturata;
                    Entity.AbilitaEditingQuantitaNonFatturata = true;
                    return true;
                // For these types editing is allowed when the linked order is
                // OrdineAccettatoFornitoreSoloErp or OrdineFornitoreAutomatico; otherwise editing
                // follows DettagliMovimentazioneObbligatori.
                case TipologiaDocumento.DocumentoSenzaCriticitaEmesso:
                case TipologiaDocumento.DocumentoEmesso:
                case TipologiaDocumento.OrdineRifornimenti:
                case TipologiaDocumento.DocumentoRimosso:
                case TipologiaDocumento.RifornimenteConsorziatiAccettatoFornitore:
                case TipologiaDocumento.RifornimenteConsorziatiEmessoConsorziato:
                case TipologiaDocumento.ListaNotaCreditoInArrivo:
                case TipologiaDocumento.ListaBollaAccompagnatoriaPropria:
                    Entity.AbilitaGestioneQuantitaNonFatturata = famigliaArticolo.AbilitaGestioneQuantitaNonFatturata;
                    if (Entity.ParametriDettagli.TipoDocumentoCollegato == TipologiaDocumento.OrdineAccettatoFornitoreSoloErp || Entity.ParametriDettagli.TipoDocumentoCollegato == TipologiaDocumento.OrdineFornitoreAutomatico)
                    {
                        Entity.AbilitaEditingQuantitaNonFatturata = true;
                    }
                    else
                    {
                        Entity.AbilitaEditingQuantitaNonFatturata = Entity.ParametriDettagli.DettagliMovimentazioneObbligatori;
                    }
                    return true;
                // Flags change only when the linked document is of the same type; true is returned
                // either way.
                case TipologiaDocumento.OrdineEmessoSoloErp:
                    if (Entity.ParametriDettagli.TipoDocumentoCollegato == TipologiaDocumento.OrdineEmessoSoloErp)
                    {
                        Entity.AbilitaGestioneQuantitaNonFatturata = famigliaArticolo.AbilitaGestioneQuantitaNonFatturata;
                        Entity.AbilitaEditingQuantitaNonFatturata = true;
                    }
                    return true;
                // Flags change only for a morphing from another OrdineAccettatoCliente; true is
                // returned either way.
                case TipologiaDocumento.OrdineAccettatoCliente:
                    if (Entity.ParametriDettagli.TipoDocumentoCollegato == TipologiaDocumento.OrdineAccettatoCliente && Entity.ParametriDettagli.FromMorphing)
                    {
                        Entity.AbilitaGestioneQuantitaNonFatturata = famigliaArticolo.AbilitaGestioneQuantitaNonFatturata;
                        Entity.AbilitaEditingQuantitaNonFatturata = true;
                    }
                    return true;
                // Other types return false and leave both flags as they were.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Either flag turns filtering on: DettagliDisponibili drops rows whose QtaGiacenzaBase is
        /// 0 or less, DettagliEvadibili rows whose QtaDettaglio is 0 or less. Candidates are copied
        /// to a list first so removal does not disturb the query.
        /// </summary>
        private void RimuoviDettagliNonEvadibili()
        {
            if (Entity.ParametriDettagli.DettagliDisponibili || Entity.ParametriDettagli.DettagliEvadibili)
            {
                foreach (RigaDettaglioMovimentazioneBase rigaDaEliminare in Entity.DettagliMovimentazione.Master.Where(a => (Entity.ParametriDettagli.DettagliDisponibili && a.QtaGiacenzaBase <= 0) ||
                                                                                                                            (Entity.ParametriDettagli.DettagliEvadibili && a.QtaDettaglio <= 0)).ToList())
                {
                    Entity.DettagliMovimentazione.Master.Remove(rigaDaEliminare);

                    // For deposit-to-deposit movements the destination row linked to a removed
                    // master row goes too. A master row with NrDettaglioMovimentazione 3 takes
                    // with it the first row whose NrDettaglioMovimentazioneLink is 3, in Slave and
                    // in UnfilteredSlave.
                    if (Entity.ParametriDettagli.Causale1_MovimentoDaDepositoADeposito)
                    {
                        if (Entity.DettagliMovimentazione.Slave != null)
                        {
                            RigaDettaglioMovimentazioneBase rigaSlave = Entity.DettagliMovimentazione.Slave.Where(a => a.NrDettaglioMovimentazioneLink == rigaDaEliminare.NrDettaglioMovimentazione).FirstOrDefault();

                            if (rigaSlave != null)
                                Entity.DettagliMovimentazione.Slave.Remove(rigaSlave);
                        }

                        if (Entity.DettagliMovimentazione.UnfilteredSlave != null)
                        {
                            RigaDettaglioMovimentazioneBase rigaSlaveExtra = Entity.DettagliMovimentazione.UnfilteredSlave.Where(a => a.NrDettaglioMovimentazioneLink == rigaDaEliminare.NrDettaglioMovimentazione).FirstOrDefault();

                            if (rigaSlaveExtra != null)
                                Entity.DettagliMovimentazione.UnfilteredSlave.Remove(rigaSlaveExtra);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs only when available details are requested and a table name is given. Rows read for
        /// the current document and line overwrite the matching master rows' quantities:
        /// QtaEvadibile becomes the base quantity and is divided by the conversion factor, so 12
        /// with factor 4 gives 3, while factor 0 copies 12 unchanged.
        /// </summary>
        private void AggiornaQuantitaDettagli()
        {
            if (Entity.ParametriDettagli.DettagliDisponibili && !string.IsNullOrWhiteSpace(Entity.ParametriDettagli.TabellaDettagliEvadibili))
            {
                DataDB db = DataDBFactory.DBCreate();
                StringBuilder sb = new StringBuilder();
                DataParameters paras = new DataParameters();

                paras.Add(new DataParameter("@IdDoc", DataType.Int, Entity.ParametriDettagli.IdDocumento));
                paras.Add(new DataParameter("@IdRiga", DataType.Int, Entity.ParametriDettagli.IdRiga));

                sb.AppendFormat("SELECT * FROM {0} ", Entity.ParametriDettagli.TabellaDettagliEvadibili);
                sb.Append("WHERE IdDoc = @IdDoc AND IdRiga = @IdRiga ");

                List<DettagliMovimentazioneEvadibili> listaDettagliEvadibili = db.ExecuteRead<List<DettagliMovimentazioneEvadibili>>(sb.ToString(), paras);

                // An empty result leaves every quantity as it was, destination rows included.
                if (listaDettagliEvadibili.Count > 0)
                {
                    foreach (RigaDettaglioMovimentazioneBase riga in Entity.DettagliMovimentazione.Master)
                    {
                        DettagliMovimentazioneEvadibili rigaEvadibile = listaDettagliEvadibili.Where(a => a.IdDoc == riga.IdDocumento && a.IdRiga == riga.IdRiga && a.NrDettaglio == riga.NrDettaglio && a.NrDettaglioMov == riga.NrDettaglioMovimentazione).FirstOrDefault();

                        if (rigaEvadibile != null)
                        {                            
                            riga.QtaDettaglioBase = rigaEvadibile.QtaEvadibile;
                            riga.QtaDettaglio = riga.FattoreConversione != 0 ? rigaEvadibile.QtaEvadibile / riga.FattoreConversione : rigaEvadibile.QtaEvadibile;
                        }
                    }

                    // Destination rows copy quantities from the master row with the same document,
                    // line and link number and a fixed NrDettaglio: 2 normally, 1 for
                    // negative-sign movements. Slave and UnfilteredSlave are updated the same way,
                    // and unmatched rows keep their values.
                    if (Entity.ParametriDettagli.Causale1_MovimentoDaDepositoADeposito)
                    {
                        int numeroDettaglio = 2;
                        if (Entity.ParametriDettagli.Causale1_FlagQtaDisponibile == Segno.Negativo)
                        {
                            numeroDettaglio = 1;
                        }
                        foreach (RigaDettaglioMovimentazioneBase riga in Entity.DettagliMovimentazione.Slave)
                        {
                            RigaDettaglioMovimentazioneBase rigaDettaglio = Entity.DettagliMovimentazione.Master.Where(a => (a.IdDocumento == riga.IdDocumento && a.IdRiga == riga.IdRiga && a.NrDettaglio == numeroDettaglio && a.NrDettaglioMovimentazione == riga.NrDettaglioMovimentazioneLink)).FirstOrDefault();

                            if (rigaDettaglio != null)
                            {
                                riga.QtaDettaglioBase = rigaDettaglio.QtaDettaglioBase;
                                riga.QtaDettaglio = rigaDettaglio.QtaDettaglio;
                            }
                        }

                        foreach (RigaDettaglioMovimentazioneBase riga in Entity.DettagliMovimentazione.UnfilteredSlave)
                        {
                            RigaDettaglioMovimentazioneBase rigaDettaglio = Entity.DettagliMovimentazione.Master.Where(a => (a.IdDocumento == riga.IdDocumento && a.IdRiga == riga.IdRiga   && a.NrDettaglio == numeroDettaglio && a.NrDettaglioMovimentazione == riga.NrDettaglioMovimentazioneLink)).FirstOrDefault();

                            if (rigaDettaglio != null)
                            {
                                riga.QtaDettaglioBase = rigaDettaglio.QtaDettaglioBase;
                                riga.QtaDettaglio = rigaDettaglio.QtaDettaglio;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills QtaDettaglioCollegatoList with the residual quantity per detail of the linked
        /// line, replacing any earlier list. Nothing happens when there is no linked document type.
        /// </summary>
        private void LeggiQtaDettagliCollegati()
        {
            if (Entity.ParametriDettagli.TipoDocumentoCollegato != TipologiaDocumento.Nessuno)
            {
                DataParameters paras = new DataParameters();

                DataDB db = DataDBFactory.DBCreate();
                TipologiaDocumento tipoDocumento = Entity.ParametriDettagli.TipoDocumento;

                //Read Tabella
                if (Entity.ParametriDettagli.FromMorphingTerzistaProduzione)
                {
                    //I dettagli sono gli stessi però devo posizionarmi su tabella ATTDocDettaglioEvasione per recuperare quantità evasa su ordini da PRODUZIONE ESTERNA
                    if (Entity.ParametriDettagli.TipoDocumento == TipologiaDocumento.OrdineDiLavoroInterno)
                    {
                        // Only the current document's table is redirected; the linked table still
                        // follows TipoDocumentoCollegato.
                        tipoDocumento = TipologiaDocumento.OrdineAccettatoFornitore;
                    }
                }

                string tabellaEvasione = GetTabellaEvasione(tipoDocumento); //Tabella Evasione del documento attuale
                string tabellaEvasioneLinked = GetTabellaEvasione(Entity.ParametriDettagli.TipoDocumentoCollegato); //Tabella Evasione del documento collegato

                paras.Add(new DataParameter("IdDoc", DataType.Int, Entity.ParametriDettagli.IdDocumento));
                paras.Add(new DataParameter("IdRiga", DataType.Int, Entity.ParametriDettagli.IdRiga));
                paras.Add(new DataParameter("IdDocLink", DataType.Int, Entity.ParametriDettagli.IdDocumentoCollegato));
                paras.Add(new DataParameter("IdRigaLink", DataType.Int, Entity.ParametriDettagli.IdRigaDocumentoCollegata));

                string sql = "";
                // When IdDocumento is 0 or during morphing only the linked residual is returned: a
                // linked detail of 10 with 6 fulfilled gives 4. Otherwise what this document
                // already took is added back, so with 4 of those 6 taken here the result is 8, and
                // a missing join row adds 0.
                if (Entity.ParametriDettagli.IdDocumento == 0 || Entity.ParametriDettagli.FromMorphing)
                {
                    //Mi posiziono sulla tabella evasione del codumento collegato e ritorno quantità totale evasa suddivisa per ogni dettaglio
                    sql = @"SELECT DE_LINKED.NrDettaglio, DE_LINKED.NrDettaglioMov, 
                                QtaDettaglio = DE_LINKED.QtaDettaglio - DE_LINKED.Qta
                             FROM " + tabellaEvasioneLinked + @"
                                    DE_LINKED
                             WHERE DE_LINKED.IdDoc = @IdDocLink AND DE_LINKED.IdRiga = @IdRigaLink";
                                            
                }
                else
                {
                    //Mi posiziono sulla tabella evasione del codumento collegato e ritorno quantità totale evasa suddivisa per ogni dettaglio.
                    //Al totale evaso faccio tornare la quantità evadibile togliendo la quantità attuale e sommandola al totale evaso quantità evadibile
                    //in questo caso ritornarà la quantità evasa suddivisa come gestita sul documento residuo per poter effettuare il controllo della quantità inserita
                    //attuale minore rispetto all'intero documento residuo.
                    sql = @"SELECT DE_LINKED.NrDettaglio, DE_LINKED.NrDettaglioMov, 
                                QtaDettaglio = DE_LINKED.QtaDettaglio - DE_LINKED.Qta + ISNULL(DE.QtaDettaglio, 0)
                             FROM " + tabellaEvasioneLinked + @"
                                    DE_LINKED
                             LEFT JOIN " + tabellaEvasione + @"
                                    DE
                                 ON DE_LINKED.IdDoc = DE.IdDocumentoLink AND
                                     DE_LINKED.IdRiga = DE.IdRigaLink AND
                                     DE_LINKED.NrDettaglio = DE.NrDettaglioLink  AND
                                     DE_LINKED.NrDettaglioMov = DE.NrDettaglioMovLink AND
                                     DE.IdDoc = @IdDoc AND DE.IdRiga = @IdRiga
                              WHERE DE_LINKED.IdDoc = @IdDocLink AND DE_LINKED.IdRiga = @IdRigaLink";
                }

                this.Entity.QtaDettaglioCollegatoList = db.ExecuteRead<List<QtaDettaglioCollegato>>(sql.ToString(), paras);
            }
        }

        /// <summary>
        /// Returns only the open fulfilment rows of the linked document line, from the table of the
        /// linked document's family.
        /// </summary>
        private List<RigaDettaglioEvasioneCommon> LeggiDettagliEvasione()
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();

            DataParameters paras = new DataParameters();

            paras.Add(new DataParameter("IdDocumento", DataType.Int, Entity.ParametriDettagli.IdDocumentoCollegato));
            paras.Add(new DataParameter("IdRiga", DataType.Int, Entity.ParametriDettagli.IdRigaDocumentoCollegata));

            string tabellaEvasione = GetTabellaEvasione(Entity.ParametriDettagli.TipoDocumentoCollegato); //Tabella Evasione del documento collegato

            // Closed rows are left out, so a fully closed line yields an empty list.
            sb.AppendFormat("SELECT * FROM {0} WHERE IdDoc = @IdDocumento AND IdRiga = @IdRiga AND Chiusa = 0 ", tabellaEvasione);

            return (db.ExecuteRead<List<RigaDettaglioEvasioneCommon>>(sb.ToString(), paras));
        }

        private string GetTabellaEvasione(TipologiaDocumento tipoDocumento)
        {
            TipoFamigliaDocumento tipoFamigliaDoc = UtilityGestionale.TipoFamiglia(tipoDocumento);
            string retTabellaEvasione = "ATTDocDettaglioEvasione";
            switch (tipoFamigliaDoc)
            {
                case TipoFamigliaDocumento.Approvvigionamento:
                    retTabellaEvasione = "PASDocDettaglioEvasione";
                    break;

                case TipoFamigliaDocumento.Magazzino:
                    if (tipoDocumento == TipologiaDocumento.Scontrini)
                    {
                        retTabellaEvasione = "MAGScontriniDettaglioEvasione";
                    }
                    else if (tipoDocumento == TipologiaDocumento.PackingList)
                    {
                        retTabellaEvasione = "ATTPackingDettaglioEvasione";
                    }
                    else
                        retTabellaEvasione = "MAGMovDettaglioEvasione";
                    break;

                case TipoFamigliaDocumento.Produzione:
                    if(tipoDocumento == TipologiaDocumento.Mps)
                    {
                        return "PRDMPSDettaglioEvasione";
                    }
                    if(tipoDocumento == TipologiaDocumento.AvanzamentoOperazioni)
                    {
                        return "PRDDocAvanzamentoFasiDettaglioEvasione";
                    }

                    if (Entity.ParametriDettagli.Causale1_MovimentoDaDepositoADeposito)
                    {
                        //Se sto gestendo movimento deposito a deposito la testata non è corretta e la tabella del documento è uguale a quella dell'evasione
                        return "PRDDocDettaglioEvasione";
                    }
                    if (Entity.ParametriDettagli.IdRiga == 1 && Entity.ParametriDettagli.Causale1_FlagQtaDisponibile == Segno.Positivo)
                    { //Produzione (carico)
                        return "PRDDocTesteDettaglioEvasione";
                    }
                    return "PRDDocDettaglioEvasione";
                default:
                    break;
            }
            return retTabellaEvasione;
        }

        /// <summary>
        /// Acts only on editable lines with a variable conversion factor. On a mismatch every
        /// master and destination row takes the parameter factor and its base quantity is
        /// recomputed as QtaDettaglio times factor, rounded, so 3 with factor 2.5 gives 7.5 before
        /// rounding.
        /// </summary>
        private void GestisciFattoreConversioneVariabile()
        {
            //Dettagli da evadere
            if (!Entity.ParametriDettagli.IsReadOnly)
            {
                if (Entity.ParametriDettagli.FattoreConversioneVariabile)
                {
                    // Only this first row is compared; when it matches the others are not checked,
                    // and an empty list ends the method.
                    RigaDettaglioMovimentazioneBase tempRiga = Entity.DettagliMovimentazione.Master.FirstOrDefault();
                    if (tempRiga != null)
                    {
                        //Se qualcosa non coincide ricalcolo il dettaglio. Potrebbe succedere se selezione da da elenco
                        //già esistente (PickList ad esempio)
                        if (tempRiga.FattoreConversione != Entity.ParametriDettagli.FattoreConversione)
                        {
                            foreach (RigaDettaglioMovimentazioneBase riga in Entity.DettagliMovimentazione.Master)
                            {
                                riga.FattoreConversione = Entity.ParametriDettagli.FattoreConversione;
                                riga.QtaDettaglioBase = ProdottiBase.ArrotondaQuantita((riga.QtaDettaglio * riga.FattoreConversione));
                            }

                            //Dettagli destinazione
                            foreach (RigaDettaglioMovimentazioneBase riga in Entity.DettagliMovimentazione.UnfilteredSlave)
                            {
                                riga.FattoreConversione = Entity.ParametriDettagli.FattoreConversione;
                                riga.QtaDettaglioBase = ProdottiBase.ArrotondaQuantita((riga.QtaDettaglio * riga.FattoreConversione));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Default rule for which rows belong to the current line: the same IdRiga as the
        /// parameters. Read and GeneraCodiciMatricoleLotti use it to pick, count and keep rows, so
        /// an override changes all of those.
        /// </summary>
        protected virtual bool FiltroDettaglioMovimentazione(RigaDettaglioMovimentazioneBase a)
        {
            return a.IdRiga == Entity.ParametriDettagli.IdRiga;
        }

        /// <summary>
        /// Only AggiornaTemporaneaDettagliMovimentazione is recognised and any other name does
        /// nothing. A new ResultEntity is returned without any value set here.
        /// </summary>
        protected override Pellarex.EstroAF.ResultEntity Action(string actionName)
        {
            ResultEntity ret = new ResultEntity();

            if (actionName == "AggiornaTemporaneaDettagliMovimentazione")
            {
                AggiornaTemporaneaDettagliMovimentazione();
            }

            return ret;
        }

        /// <summary>
        /// Dispatches on the current document type: customer-accepted orders subtract produced
        /// quantities unless they come from order-generation morphing, Mps subtracts fulfilled
        /// quantities, and every other type leaves the rows alone.
        /// </summary>
        protected void SottrazioneDettagliProdotti()
        {
            switch (Entity.ParametriDettagli.TipoDocumento)
            {
                case TipologiaDocumento.OrdineAccettatoCliente:
                    if (!Entity.ParametriDettagli.FromMorphingGenerazioneOrdini)
                    {
                        SottrazioneDettagliProdottiIC();
                    }
                    break;
                case TipologiaDocumento.Mps:
                    SottrazioneDettagliProdottiMPS();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The document and line keys come from the first master row, so only rows sharing them can
        /// find a produced quantity. Each matching row loses its produced quantity, for instance 10
        /// - 4 = 6; no lower bound is applied, so a larger produced quantity leaves a negative
        /// value.
        /// </summary>
        protected void SottrazioneDettagliProdottiIC()
        {
            if (Entity.DettagliMovimentazione.Master != null && Entity.DettagliMovimentazione.Master.Count>0)
            {
                DataDB db = DataDBFactory.DBCreate();
                StringBuilder sb = new StringBuilder();
                DataParameters paras = new DataParameters();

                paras.Add(new DataParameter("IdDoc", DataType.Int, Entity.DettagliMovimentazione.Master[0].IdDocumento));
                paras.Add(new DataParameter("IdRiga", DataType.Int, Entity.DettagliMovimentazione.Master[0].IdRiga));

                sb.Clear();
                sb.Append("SELECT IdDocumento, IdRiga, NrDettaglio, NrDettaglioMovimentazione, QtaProdotta, QtaProdottaBase FROM ATTDocDettaglioEvasione WHERE IDDoc = @IdDoc AND IdRiga = @IdRiga ");

                List<RigaDettaglioEvasioneProduzione> righeEvasione = db.ExecuteRead<List<RigaDettaglioEvasioneProduzione>>(sb.ToString(), paras);

                foreach (RigaDettaglioMovimentazioneBase rigaDettaglioMovimentazione in Entity.DettagliMovimentazione.Master)
                {
                    //Sottraggo dei dettaglio eventuali quantità prodotte
                    RigaDettaglioEvasioneProduzione riga = righeEvasione.Where(a => a.IdDocumento == rigaDettaglioMovimentazione.IdDocumento
                                                                            && a.IdRiga == rigaDettaglioMovimentazione.IdRiga
                                                                            && a.NrDettaglio == rigaDettaglioMovimentazione.NrDettaglio 
                                                                            && a.NrDettaglioMovimentazione == rigaDettaglioMovimentazione.NrDettaglioMovimentazione).FirstOrDefault();
                    if (riga != null)
                    {
                        rigaDettaglioMovimentazione.QtaDettaglio -= riga.QtaProdotta;
                        rigaDettaglioMovimentazione.QtaDettaglioBase -= riga.QtaProdottaBase;
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern as the produced-quantity subtraction, reading PRDMPSDettaglioEvasione and
        /// subtracting QtaEvasa and QtaEvasaBase from each row matched on all four keys.
        /// </summary>
        protected void SottrazioneDettagliProdottiMPS()
        {
            if (Entity.DettagliMovimentazione.Master != null && Entity.DettagliMovimentazione.Master.Count > 0)
            {
                DataDB db = DataDBFactory.DBCreate();
                StringBuilder sb = new StringBuilder();
                DataParameters paras = new DataParameters();

                paras.Add(new DataParameter("IdDoc", DataType.Int, Entity.DettagliMovimentazione.Master[0].IdDocumento));
                paras.Add(new DataParameter("IdRiga", DataType.Int, Entity.DettagliMovimentazione.Master[0].IdRiga));

                sb.Clear();
                sb.Append("SELECT * FROM PRDMPSDettaglioEvasione WHERE IDDoc = @IdDoc AND IdRiga = @IdRiga ");

                List<RigaDettaglioEvasioneProduzione> righeEvasione = db.ExecuteRead<List<RigaDettaglioEvasioneProduzione>>(sb.ToString(), paras);

                foreach (RigaDettaglioMovimentazioneBase rigaDettaglioMovimentazione in Entity.DettagliMovimentazione.Master)
                {
                    //Sottraggo dei dettaglio eventuali quantità prodotte
                    RigaDettaglioEvasioneProduzione riga = righeEvasione.Where(a => a.IdDocumento == rigaDettaglioMovimentazione.IdDocumento
                                                                            && a.IdRiga == rigaDettaglioMovimentazione.IdRiga
                                                                            && a.NrDettaglio == rigaDettaglioMovimentazione.NrDettaglio
                                                                            && a.NrDettaglioMovimentazione == rigaDettaglioMovimentazione.NrDettaglioMovimentazione).FirstOrDefault();
                    if (riga != null)
                    {
                        rigaDettaglioMovimentazione.QtaDettaglio -= riga.QtaEvasa;
                        rigaDettaglioMovimentazione.QtaDettaglioBase -= riga.QtaEvasaBase;
                    }
                }
            }
        }

        /// <summary>
        /// Calls SetDettagliMovimentazione first, then replaces the Da Assegnare placeholders of
        /// the current line. Only the first placeholder lot row gets a lot code, while every
        /// placeholder serial row gets its own code in ascending NrDettaglioMovimentazione order:
        /// rows 2, 1, 3 receive codes in the order 1, 2, 3. The result wraps the master rows with
        /// an empty slave list.
        /// </summary>
        private ObservableList1N<RigaDettaglioMovimentazioneBase, RigaDettaglioMovimentazioneBase> GeneraCodiciMatricoleLotti()
        {
            Entity.SetDettagliMovimentazione();

            NumerazioneLottiMatricoleDataLayer numerazioneLottiMatricoleDataLayer = CreateDataLayer<NumerazioneLottiMatricoleDataLayer>("NumerazioneLottiMatricoleDataLayer");

            //Genero codice lotto se richiesto e se già non è stata precedentemente assegnato lotto
            if (Entity.ParametriDettagli.GestitoLotti && Entity.DettagliMovimentazione.Master.ToList().Where(a => FiltroDettaglioMovimentazione(a) && a.Lotto == "<Da Assegnare>").Count() != 0)
            {
                RigaDettaglioMovimentazioneBase primaRiga = Entity.DettagliMovimentazione.Master.ToList().Where(a => FiltroDettaglioMovimentazione(a) && a.Lotto == "<Da Assegnare>").FirstOrDefault();

                if (primaRiga != null)
                {
                    // Only this row gets a generated code and is marked precompiled; other
                    // placeholder lot rows keep the placeholder.
                    primaRiga.Lotto = numerazioneLottiMatricoleDataLayer.GetCodice<ParametriLotti>(true, Entity.ParametriDettagli.Articolo, Entity.ParametriDettagli.DataRegistrazione);
                    primaRiga.Precompilato = true;
                }
                
            }

            //Genero codice matricole se richiesto e se non sono stati assegnati codici
            if (Entity.ParametriDettagli.GestitoMatricole
                && Entity.DettagliMovimentazione.Master.ToList().Where(a => FiltroDettaglioMovimentazione(a) && a.Matricola == "<Da Assegnare>").Count() != 0)
            {
                // Ordered copy of the placeholder rows, so codes go out by movement detail number
                // and assigning them does not alter the sequence being walked.
                foreach(RigaDettaglioMovimentazioneBase riga in Entity.DettagliMovimentazione.Master.ToList().Where(a => FiltroDettaglioMovimentazione(a) && a.Matricola == "<Da Assegnare>")
                                                                                        .OrderBy(a => a.NrDettaglioMovimentazione))
                {
                    riga.Matricola = numerazioneLottiMatricoleDataLayer.GetCodice<ParametriMatricole>(true, Entity.ParametriDettagli.Articolo, Entity.ParametriDettagli.DataRegistrazione);
                    riga.Precompilato = true;
                }
            }

            return new ObservableList1N<RigaDettaglioMovimentazioneBase, RigaDettaglioMovimentazioneBase>(Entity.DettagliMovimentazione.Master.ToList(), new List<RigaDettaglioMovimentazioneBase>(),
                                                                                                            new PropertyRelation("NrDettaglioMovimentazione", "NrDettaglioMovimentazioneLink", DataType.Int));
        }

        /// <summary>
        /// Chooses between two data-layer overloads: when FromMorphingTerzistaProduzione and
        /// ConsideraDepositoPresso are both set it passes the master rows as a list, other lines'
        /// rows and Deposito1; every other case passes the whole list, other lines' rows and
        /// DettagliDiTesta.
        /// </summary>
        private ObservableList1N<RigaDettaglioMovimentazioneBase, RigaDettaglioMovimentazioneBase> DisponibileDettagliato()
        {
            DettagliMovimentazioneDataLayer tempDataLayer = CreateDataLayer<DettagliMovimentazioneDataLayer>("DettagliMovimentazioneDataLayer");
            if (Entity.ParametriDettagli.FromMorphingTerzistaProduzione && Entity.ParametriDettagli.ConsideraDepositoPresso)
            {
                return tempDataLayer.CalcolaDiponibileDettaglio(Entity.ParametriDettagli, Entity.DettagliMovimentazione.Master.ToList(), null, Entity.DettagliMovimentazioneAltreRighe, false, Entity.ParametriDettagli.Deposito1);
            }

            return tempDataLayer.CalcolaDiponibileDettaglio(Entity.ParametriDettagli, Entity.DettagliMovimentazione, Entity.DettagliMovimentazioneAltreRighe, Entity.ParametriDettagli.DettagliDiTesta);
        }

        /// <summary>
        /// Replaces any earlier snapshot with one Clone of each current master row.
        /// </summary>
        private void PreservaDettagliPerAttributi()
        {
            mDettagliOriginali = new List<RigaDettaglioMovimentazioneBase>();

            foreach (RigaDettaglioMovimentazioneBase riga in Entity.DettagliMovimentazione.Master)
                mDettagliOriginali.Add((RigaDettaglioMovimentazioneBase)riga.Clone());
        }

        /// <summary>
        /// Reads the article's attribute family code; when no article row is found the code stays
        /// empty and the family is looked up with it all the same.
        /// </summary>
        private void LeggiFamigliaAttributi()
        {
            StringBuilder sb = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            DataParameters paras = new DataParameters();

            paras.Add(new DataParameter("Articolo", DataType.String, Entity.ParametriDettagli.Articolo));

            DataTable table = new DataTable();

            sb.Append("SELECT CodFamigliaAttributo FROM MAGAnagraficaArticoli WHERE CodArt = @Articolo");

            db.ExecuteRead(table, sb.ToString(), paras);

            string famigliaAttributo = "";
            if (table.Rows.Count > 0)
            {
                // Only the first returned row is read.
                famigliaAttributo = DataTableHelper.GetField<string>(table.Rows[0], "CodFamigliaAttributo");
            }

            Entity.CodiciCategorieVarianti.FamigliaAttributi = Pellarex.Common.AlbeTorCommon.GetFamigliaAttributi(AlbeTor, famigliaAttributo);
        }

        /// <summary>
        /// Does nothing when the family defines no attributes. Snapshot values are restored before
        /// database values are read, and restored values survive only on rows whose
        /// AttributiPresenti is set, since the database values then overwrite rows that lack it.
        /// </summary>
        private void LeggiAttributiDettagli()
        {
            if (Entity.CodiciCategorieVarianti.FamigliaAttributi.Attributi.Count > 0)
            {
                if (mDettagliOriginali.Count > 0)
                {
                    ModificaDettagliPrecedentementeConfermati();
                }

                LeggiAttributiDaDB();
            }
        }

        /// <summary>
        /// Matches each row with a lot or serial id to the first snapshot row with the same id,
        /// checking lots before serials, and copies the 30 attribute values: ten text, five
        /// numeric, five date and ten boolean. With neither lots nor serials managed nothing
        /// matches and no row changes.
        /// </summary>
        private void ModificaDettagliPrecedentementeConfermati()
        {
            foreach (RigaDettaglioMovimentazioneBase rigaConAttributi in Entity.DettagliMovimentazione.Master.Where(a => a.IdLotto > 0 || a.IdMatricola > 0))
            {
                int idDettaglio = 0;
                if (Entity.ParametriDettagli.GestitoLotti)
                {
                    idDettaglio = rigaConAttributi.IdLotto;
                }
                else if (Entity.ParametriDettagli.GestitoMatricole)
                {
                    idDettaglio = rigaConAttributi.IdMatricola;
                }

                RigaDettaglioMovimentazioneBase rigaDettaglioOrigginali = mDettagliOriginali.Where(a => (Entity.ParametriDettagli.GestitoLotti && a.IdLotto == idDettaglio)
                                                                                                            || (Entity.ParametriDettagli.GestitoMatricole && a.IdMatricola == idDettaglio)).FirstOrDefault();


                if (rigaDettaglioOrigginali != null)
                {
                    rigaConAttributi.AttributoText1 = rigaDettaglioOrigginali.AttributoText1;
                    rigaConAttributi.AttributoText2 = rigaDettaglioOrigginali.AttributoText2;
                    rigaConAttributi.AttributoText3 = rigaDettaglioOrigginali.AttributoText3;
                    rigaConAttributi.AttributoText4 = rigaDettaglioOrigginali.AttributoText4;
                    rigaConAttributi.AttributoText5 = rigaDettaglioOrigginali.AttributoText5;
                    rigaConAttributi.AttributoText6 = rigaDettaglioOrigginali.AttributoText6;
                    rigaConAttributi.AttributoText7 = rigaDettaglioOrigginali.AttributoText7;
                    rigaConAttributi.AttributoText8 = rigaDettaglioOrigginali.AttributoText8;
                    rigaConAttributi.AttributoText9 = rigaDettaglioOrigginali.AttributoText9;
                    rigaConAttributi.AttributoText10 = rigaDettaglioOrigginali.AttributoText10;


                    rigaConAttributi.AttributoNum1 = rigaDettaglioOrigginali.AttributoNum1;
                    rigaConAttributi.AttributoNum2 = rigaDettaglioOrigginali.AttributoNum2;
                    rigaConAttributi.AttributoNum3 = rigaDettaglioOrigginali.AttributoNum3;
                    rigaConAttributi.AttributoNum4 = rigaDettaglioOrigginali.AttributoNum4;
                    rigaConAttributi.AttributoNum5 = rigaDettaglioOrigginali.AttributoNum5;

                    rigaConAttributi.AttributoDate1 = rigaDettaglioOrigginali.AttributoDate1;
                    rigaConAttributi.AttributoDate2 = rigaDettaglioOrigginali.AttributoDate2;
                    rigaConAttributi.AttributoDate3 = rigaDettaglioOrigginali.AttributoDate3;
                    rigaConAttributi.AttributoDate4 = rigaDettaglioOrigginali.AttributoDate4;
                    rigaConAttributi.AttributoDate5 = rigaDettaglioOrigginali.AttributoDate5;

                    rigaConAttributi.AttributoBool1 = rigaDettaglioOrigginali.AttributoBool1;
                    rigaConAttributi.AttributoBool2 = rigaDettaglioOrigginali.AttributoBool2;
                    rigaConAttributi.AttributoBool3 = rigaDettaglioOrigginali.AttributoBool3;
                    rigaConAttributi.AttributoBool4 = rigaDettaglioOrigginali.AttributoBool4;
                    rigaConAttributi.AttributoBool5 = rigaDettaglioOrigginali.AttributoBool5;
                    rigaConAttributi.AttributoBool6 = rigaDettaglioOrigginali.AttributoBool6;
                    rigaConAttributi.AttributoBool7 = rigaDettaglioOrigginali.AttributoBool7;
                    rigaConAttributi.AttributoBool8 = rigaDettaglioOrigginali.AttributoBool8;
                    rigaConAttributi.AttributoBool9 = rigaDettaglioOrigginali.AttributoBool9;
                    rigaConAttributi.AttributoBool10 = rigaDettaglioOrigginali.AttributoBool10;
                }
            }
        }

        /// <summary>
        /// Lots are checked before serials to pick the detail table, attribute table and id column.
        /// Only rows with an id and no attributes yet go into the query; the loop at the end then
        /// fills every row whose id appears in the results.
        /// </summary>
        private void LeggiAttributiDaDB()
        {
            StringBuilder sb = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();

            string tabellaDettagli = "";
            string tabellaAttributi = "";
            string idField = "";
            string listaId = "";


            //Read Tabella
            if (Entity.ParametriDettagli.GestitoLotti)
            {
                tabellaDettagli = "MAGAnagraficaLotti";
                tabellaAttributi = "MAGAttributiLotto";
                idField = "IdLotto";
            }
            else if (Entity.ParametriDettagli.GestitoMatricole)
            {
                tabellaDettagli = "MAGAnagraficaMatricole";
                tabellaAttributi = "MAGAttributiMatricola";
                idField = "IdMatricola";
            }

            foreach (RigaDettaglioMovimentazioneBase rigaConAttributi in Entity.DettagliMovimentazione.Master.Where(a => (a.IdLotto > 0 || a.IdMatricola > 0) && a.AttributiPresenti == false))
            {

                if (Entity.ParametriDettagli.GestitoLotti)
                {
                    // Ids 5 and 9 build 5,9, with a trailing comma that is cut after the loop.
                    listaId += rigaConAttributi.IdLotto.ToString() + ",";
                }
                else if (Entity.ParametriDettagli.GestitoMatricole)
                {
                    listaId += rigaConAttributi.IdMatricola.ToString() + ",";
                }
            }

            // With no ids nothing is queried and every row keeps its attributes.
            if (!string.IsNullOrWhiteSpace(listaId))
            {
                // Drops the trailing comma: 5,9, becomes 5,9.
                listaId = listaId.Substring(0, (listaId.Length - 1));

                // The left join keeps detail rows that have no attribute row, with null attribute
                // columns, and the id column is aliased IdDettaglio so results can be matched back
                // to rows.
                sb.AppendFormat(@"SELECT A.{0} As IdDettaglio, AttText1, AttText2, AttText3, AttText4, AttText5, AttText6, AttText7, AttText8, AttText9, AttText10,
                                                                AttNum1, AttNum2, AttNum3, AttNum4, AttNum5, 
				                                                AttDate1, AttDate2, AttDate3, AttDate4, AttDate5,
				                                                AttBool1, AttBool2, AttBool3, AttBool4, AttBool5, AttBool6, AttBool7, AttBool8, AttBool9, AttBool10
                                   FROM {1} A
                                   LEFT JOIN {2} ATTR
	                                   ON A.{0} = ATTR.{0}
                                   WHERE A.{0} IN ({3})", idField, tabellaDettagli, tabellaAttributi, listaId);

                List<AttributiDettagliMovimentazione> listaAttributi = new List<AttributiDettagliMovimentazione>();

                // The ids are formatted into the statement text, so this read takes no parameters.
                listaAttributi = db.ExecuteRead<List<AttributiDettagliMovimentazione>>(sb.ToString());

                foreach (RigaDettaglioMovimentazioneBase rigaConAttributi in Entity.DettagliMovimentazione.Master.Where(a => a.IdLotto > 0 || a.IdMatricola > 0))
                {
                    //Valorizzo attributi dei dettagli
                    int idDettaglio = 0;
                    if (Entity.ParametriDettagli.GestitoLotti)
                    {
                        idDettaglio = rigaConAttributi.IdLotto;
                    }
                    else if (Entity.ParametriDettagli.GestitoMatricole)
                    {
                        idDettaglio = rigaConAttributi.IdMatricola;
                    }

                    // Rows whose id is not in the results keep their current values.
                    AttributiDettagliMovimentazione attributi = listaAttributi.Where(a => a.IdDettaglio == idDettaglio).FirstOrDefault();

                    if (attributi != null)
                    {
                        rigaConAttributi.AttributoText1 = attributi.AttributoText1;
                        rigaConAttributi.AttributoText2 = attributi.AttributoText2;
                        rigaConAttributi.AttributoText3 = attributi.AttributoText3;
                        rigaConAttributi.AttributoText4 = attributi.AttributoText4;
                        rigaConAttributi.AttributoText5 = attributi.AttributoText5;
                        rigaConAttributi.AttributoText6 = attributi.AttributoText6;
                        rigaConAttributi.AttributoText7 = attributi.AttributoText7;
                        rigaConAttributi.AttributoText8 = attributi.AttributoText8;
                        rigaConAttributi.AttributoText9 = attributi.AttributoText9;
                        rigaConAttributi.AttributoText10 = attributi.AttributoText10;


                        rigaConAttributi.AttributoNum1 = attributi.AttributoNum1;
                        rigaConAttributi.AttributoNum2 = attributi.AttributoNum2;
                        rigaConAttributi.AttributoNum3 = attributi.AttributoNum3;
                        rigaConAttributi.AttributoNum4 = attributi.AttributoNum4;
                        rigaConAttributi.AttributoNum5 = attributi.AttributoNum5;

                        rigaConAttributi.AttributoDate1 = attributi.AttributoDate1;
                        rigaConAttributi.AttributoDate2 = attributi.AttributoDate2;
                        rigaConAttributi.AttributoDate3 = attributi.AttributoDate3;
                        rigaConAttributi.AttributoDate4 = attributi.AttributoDate4;
                        rigaConAttributi.AttributoDate5 = attributi.AttributoDate5;

                        rigaConAttributi.AttributoBool1 = attributi.AttributoBool1;
                        rigaConAttributi.AttributoBool2 = attributi.AttributoBool2;
                        rigaConAttributi.AttributoBool3 = attributi.AttributoBool3;
                        rigaConAttributi.AttributoBool4 = attributi.AttributoBool4;
                        rigaConAttributi.AttributoBool5 = attributi.AttributoBool5;
                        rigaConAttributi.AttributoBool6 = attributi.AttributoBool6;
                        rigaConAttributi.AttributoBool7 = attributi.AttributoBool7;
                        rigaConAttributi.AttributoBool8 = attributi.AttributoBool8;
                        rigaConAttributi.AttributoBool9 = attributi.AttributoBool9;
                        rigaConAttributi.AttributoBool10 = attributi.AttributoBool10;
                    }
                }
            }

            
        }

        /// <summary>
        /// Deletes this line's rows from the temporary table, marks every master and destination
        /// row Added with the parameters' IdFabbisognoProposta, and writes both lists back. The
        /// delete comes first so the rewritten rows replace the earlier copies for the same
        /// document and line.
        /// </summary>
        protected virtual void AggiornaTemporaneaDettagliMovimentazione()
        {
            StringBuilder sb = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();

            //Con questa azione devo aggiornare tutte le info di temporanea sui dettagli.
            StornaTemporaneaDettagliMovimentazione();

            int riga = 1;

            foreach (RigaDettaglioMovimentazioneBase rigaPrimaria in Entity.DettagliMovimentazione.Master)
            {                
                // Every row is marked Added whatever its earlier state, which matches the delete
                // that just emptied this line's temporary rows.
                rigaPrimaria.State = EntityState.Added;
                rigaPrimaria.IdFabbisognoProposta = Entity.ParametriDettagli.IdFabbisognoProposta;
                // For lines with locations but no other details the master rows are renumbered 1
                // to n, so three rows get 1, 2, 3; the link numbers of destination rows are not
                // changed by this.
                if (Entity.ParametriDettagli.GestisceUbicazioni && !Entity.ParametriDettagli.GestitoDettagli)
                {
                    //Setto come NrDettaglio il NrDettaglioMovimentazione in modo che si riveda su pagina di gestione a scopi di verifica
                    rigaPrimaria.NrDettaglioMovimentazione = riga++;                    
                }                
            }
            // Numbering restarts at 1 for the destination rows.
            riga = 1;
            foreach (RigaDettaglioMovimentazioneBase rigaSecondaria in Entity.DettagliMovimentazione.UnfilteredSlave)
            {
                rigaSecondaria.State = EntityState.Added;
                rigaSecondaria.IdFabbisognoProposta = Entity.ParametriDettagli.IdFabbisognoProposta;

                if (Entity.ParametriDettagli.GestisceUbicazioni && !Entity.ParametriDettagli.GestitoDettagli)
                {
                    //Setto come NrDettaglio il NrDettaglioMovimentazione in modo che si riveda su pagina di gestione a scopi di verifica
                    rigaSecondaria.NrDettaglioMovimentazione = riga++;
                }
            }

            sb.Clear();

            sb.AppendFormat("SELECT * FROM {0} ", Entity.TabellaTemporaneaDettagliMovimentazione.TableName);
            
            // Both lists are written with the same statement, so source and destination rows go
            // into the same temporary table.
            db.ExecuteUpdate(Entity.DettagliMovimentazione.Master, sb.ToString());
            db.ExecuteUpdate(Entity.DettagliMovimentazione.UnfilteredSlave, sb.ToString());

        }

        /// <summary>
        /// Removes every temporary row of the current document and line, with both keys bound as
        /// parameters.
        /// </summary>
        protected virtual void StornaTemporaneaDettagliMovimentazione()
        {
            StringBuilder sb = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();

            DataParameters paras = new DataParameters();

            paras.Add(new DataParameter("@IdDoc", DataType.Int, Entity.ParametriDettagli.IdDocumento));
            paras.Add(new DataParameter("@IdRiga", DataType.Int, Entity.ParametriDettagli.IdRiga));

            sb.AppendFormat("DELETE FROM {0} ", Entity.TabellaTemporaneaDettagliMovimentazione.TableName);
            sb.Append("WHERE IdDoc = @IdDoc AND IdRiga = @IdRiga ");

            db.ExecuteCommand(sb.ToString(), paras);
        }

        /// <summary>
        /// Reads up to five variant category codes of the article with their descriptions; the left
        /// joins keep the article row when a category code has no match. A null result is replaced
        /// by a new object so the unit fields can still be set, and VisualizzaUnitaMisura is true
        /// only when the line unit differs from the base unit.
        /// </summary>
        private void AssegnaCodiciCategorieVarianti()
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();
            DataParameter pArticolo = new DataParameter("Articolo", DataType.String, Entity.ParametriDettagli.Articolo);

            sb.Append(@"SELECT AV.CodCategoriaVariante1, CV1.Descrizione AS DescrizioneCategoriaVariante1,
                                AV.CodCategoriaVariante2, CV2.Descrizione AS DescrizioneCategoriaVariante2,
                                AV.CodCategoriaVariante3, CV3.Descrizione AS DescrizioneCategoriaVariante3,
                                AV.CodCategoriaVariante4, CV4.Descrizione AS DescrizioneCategoriaVariante4,
                                AV.CodCategoriaVariante5, CV5.Descrizione AS DescrizioneCategoriaVariante5
                        FROM MAGArticoliVarianti AV 
                        LEFT JOIN MAGCategorieVarianti CV1 
                            ON AV.CodCategoriaVariante1 = CV1.Codice 
                        LEFT JOIN MAGCategorieVarianti CV2 
                            ON AV.CodCategoriaVariante2 = CV2.Codice 
                        LEFT JOIN MAGCategorieVarianti CV3 
                            ON AV.CodCategoriaVariante3 = CV3.Codice 
                        LEFT JOIN MAGCategorieVarianti CV4 
                            ON AV.CodCategoriaVariante4 = CV4.Codice 
                        LEFT JOIN MAGCategorieVarianti CV5 
                            ON AV.CodCategoriaVariante5 = CV5.Codice 
                        WHERE CodArt = @Articolo");

            CodiciVariantiArticolo codiciCategorieVarianti = db.ExecuteRead<CodiciVariantiArticolo>(sb.ToString(), pArticolo);

            if (codiciCategorieVarianti == null)
            {
                codiciCategorieVarianti = new CodiciVariantiArticolo();
            }

            codiciCategorieVarianti.VisualizzaUnitaMisura = (Entity.ParametriDettagli.UnitaMisura != Entity.ParametriDettagli.UnitaMisuraBase);
            codiciCategorieVarianti.CodUnMisBase = Entity.ParametriDettagli.UnitaMisuraBase;
            codiciCategorieVarianti.CodUnMis = Entity.ParametriDettagli.UnitaMisura;

            Entity.AssegnaCodiciCategorieVarianti(codiciCategorieVarianti);
        }

        private string GetTabellaDettagli(TipologiaDocumento tipoDocumentoCollegato)
        {
            string tabellaDettagli = "";
            switch (UtilityGestionale.TipoFamiglia(tipoDocumentoCollegato))
            {
                case TipoFamigliaDocumento.OrdineCliente:
                    tabellaDettagli = "ATTDocDettaglioMovimentazione";
                    break;

                case TipoFamigliaDocumento.Approvvigionamento:
                    tabellaDettagli = "PASDocDettaglioMovimentazione";
                    break;

                case TipoFamigliaDocumento.Magazzino:
                    if (tipoDocumentoCollegato == TipologiaDocumento.Scontrini)
                    {
                        tabellaDettagli = "MAGScontriniDettaglioMovimentazione";
                    }
                    else
                        tabellaDettagli = "MAGMovDettaglioMovimentazione";
                    break;

                case TipoFamigliaDocumento.Produzione:
                    if (Entity.ParametriDettagli.TipoDocumentoCollegato == TipologiaDocumento.OrdineEmessoSoloErp)
                    {
                        if (Entity.ParametriDettagli.Causale1_MovimentoDaDepositoADeposito)
                        {
                            tabellaDettagli = "PRDDocDettaglioMovimentazione";
                        }
                        else if (Entity.ParametriDettagli.IdRiga == 1 && Entity.ParametriDettagli.Causale1_FlagQtaDisponibile == Segno.Positivo)
                        { //Produzione (carico)
                            tabellaDettagli = "PRDDocTesteDettaglioMovimentazione";
                        }
                        else
                        {
                            tabellaDettagli = "PRDDocDettaglioMovimentazione";
                        }
                    }
                    else if (tipoDocumentoCollegato == TipologiaDocumento.Mps)
                    {
                        tabellaDettagli = "PRDMPSDettaglioMovimentazione";
                    }
                    else
                    {
                        tabellaDettagli = "PRDDocAvanzamentoFasiDettaglioMovimentazione";
                    }
                    break;
                
                case TipoFamigliaDocumento.Controllo:
                    break;
                default:
                    break;
            }
            return tabellaDettagli;
        }

        /// <summary>
        /// True when the linked detail named by the fulfilment row carries any real data: a
        /// non-zero lot, serial, coordinate or variant id, or a non-blank Attributo, CodCommessa or
        /// CodSottoCommessa. The detail table comes from the fulfilment row's linked document type.
        /// </summary>
        private bool DettaglioRealeCollegato(RigaDettaglioEvasioneCommon rigaEvasione)
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();

            DataParameters paras = new DataParameters();
            paras.Add(new DataParameter("IdDoc", DataType.Int, rigaEvasione.IdDocumentoCollegato));
            paras.Add(new DataParameter("IdRiga", DataType.Int, rigaEvasione.IdRigaDocumentoCollegato));
            paras.Add(new DataParameter("NrDettaglio", DataType.Int, rigaEvasione.NrDettaglioDocumentoCollegato));
            paras.Add(new DataParameter("NrDettaglioMov", DataType.Int, rigaEvasione.NrDettaglioMovimentazioneDocumentoCollegato));

            sb.AppendFormat(@"SELECT COUNT(*)
                               FROM {0}
                               WHERE IdDoc = @IdDoc AND IdRiga = @IdRiga AND 
                                     NrDettaglio = @NrDettaglio AND NrDettaglioMov = @NrDettaglioMov AND
                                     (IdLotto <> 0 OR IdMatricola <> 0 OR 
                                      IdCoordinataX <> 0 OR IdCoordinataY <> 0 OR IdCoordinataZ <> 0 OR IdCoordinataW <> 0 OR
                                      IdVariante1 <> 0 OR IdVariante2 <> 0 OR IdVariante3 <> 0 OR IdVariante4 <> 0 OR IdVariante5 <> 0 OR
                                      ISNULL(Attributo,'') <> '' OR ISNULL(CodCommessa, '') <> '' OR ISNULL(CodSottoCommessa, '') <> '')",
                                        GetTabellaDettagli(rigaEvasione.TipoDocumentoCollegato));

            // Any count above zero gives true; the count itself is not kept.
            return (db.ExecuteScalar<int>(sb.ToString(), paras) > 0);
        }
    }
}
