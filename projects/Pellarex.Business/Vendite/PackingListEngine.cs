/*
 * Drives a packing-list document through loading, validation and saving, on top of
 * DocumentoCommonEngine. Each read override ends in ImpostaDocumentoInNuovo or
 * ImpostaDocumentoInModifica, which copy the company warehouse parameters, the document property
 * and the document numbering onto the entity. On save, CheckUpdate validates the numbering and
 * rows, PrepareUpdate computes totals, fills the document date and applies the numbering, and
 * Update settles the document number in UpdateRiferimenti before the base save, then updates
 * linked rows with a positive sign; DeletePreviousData updates them with a negative sign first.
 * The collo checks follow parent/child collo codes in the movement details, and CreaTree flattens
 * them into a shared list field that callers reset before each build.
 */
using Pellarex.Anagrafiche;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Magazzino;
using Pellarex.Operativi;
using Pellarex.Produzione;
using Pellarex.Trasporti;
using System;
using System.Collections.Generic;
using System.Linq;


//02 Ora inserimento documento;
//03 Se non è stato indicata la proprietà pesco quella di default;
//04 Imposta proprietà in modifica;
//05 Se non è stata indicata la proprietà pesco quella di default;
//06 Provvedo al reperimento delle note di testata dalla numerazione e imposto la data di base su cui determinare le note legali, poi valorizzo le note di testata;
//07 Imposto il tipo di anagrafica della testata con quella della control parte;

namespace Pellarex.Vendite
{
    /// <summary>
    /// Engine for packing-list documents; every override calls its base first, and the save-side
    /// ones act only when the entity is Added or Modified.
    /// </summary>
    public class PackingListEngine : DocumentoCommonEngine
    {
        /// <summary>
        /// Numbering chosen by UpdateRiferimenti during Update: the freshly reserved number, the
        /// one already on the entity, or the current one read from the data layer.
        /// </summary>
        protected NumerazioneDocumento mNumeroCompleto;
        /// <summary>
        /// Output of CreaTree, shared between calls; ControlloAddebitoColli replaces it with a new
        /// list before each build, because CreaTree only ever appends to it.
        /// </summary>
        protected List<RigaDettaglioMovimentazionePackingListTree> mDettagliMovimentazioneTree = new List<RigaDettaglioMovimentazionePackingListTree>();

        protected PackingListEngine(string item)
            : base(item)
        {
        }

        /// <summary>
        /// Typed view of mBusinessEntity; the cast throws InvalidCastException if the base engine
        /// holds any other entity type.
        /// </summary>
        protected PackingListEntity Entity
        {
            get { return (PackingListEntity)mBusinessEntity; }
        }

        /// <summary>
        /// New blank document: the counterpart type is forced to Cliente, then the new-document
        /// setup runs with applicaDefault true, so the default property always overwrites whatever
        /// the base read left.
        /// </summary>
        protected override AbstractCardEntity Read()
        {
            base.Read();
            Entity.TipologiaAnagrafica = TipoAnagrafica.Cliente;
            ImpostaDocumentoInNuovo(true);
            return mBusinessEntity;
        }

        /// <summary>
        /// Stored document: onlyBrowsing is passed on to the modify setup, which refreshes
        /// parameters, property and numbering notes without applying defaults.
        /// </summary>
        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);
            ImpostaDocumentoInModifica(onlyBrowsing);
            return mBusinessEntity;
        }

        /// <summary>
        /// New document copied from an entity: defaults are not forced (applicaDefault false), so
        /// the property code is kept unless blank, and template-specific adjustments run
        /// afterwards.
        /// </summary>
        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);
            ImpostaDocumentoInNuovo(false);
            ImpostaDocumentoDaTemplate_Entity();
            return mBusinessEntity;
        }

        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);
            ImpostaDocumentoInNuovo(false);
            ImpostaDocumentoDaTemplate_Entity();
            return mBusinessEntity;
        }

        /// <summary>
        /// Master and slave checks run only for added or modified documents; errors and warnings
        /// are appended to messageList rather than thrown.
        /// </summary>
        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);

            switch (Entity.EntityState)
            {
                case CardEntityState.Added:
                case CardEntityState.Modified:
                    CheckUpdateMaster(messageList);
                    CheckUpdateSlaves(messageList);
                    break;
            }
        }

        /// <summary>
        /// Prepares the entity just before saving; the order matters because totals and the
        /// document date must be set before the numbering is applied.
        /// </summary>
        protected override void PrepareUpdate()
        {
            base.PrepareUpdate();

            switch (Entity.EntityState)
            {
                case CardEntityState.Added:
                case CardEntityState.Modified:
                    Entity.CalcolaTotali();
                    // An empty document date falls back to the registration date.
                    if (DBHelper.IsNullDate(Entity.DataDocumento))
                    {
                        Entity.DataDocumento = Entity.DataRegistrazione;
                    }

                    // The second argument is true only while the numbering has not yet been
                    // assigned to this document.
                    Entity.SetNumerazioneDocumento(GetNumerazioneDocumento(), !Entity.NumerazioneGiaAssegnata);
                    // The number is cleared only when it is not going to be assigned, was never
                    // assigned, was not edited by hand and the numbering is not manual; any one of
                    // these keeps the current number.
                    if ((!Entity.NumerazioneDaAssegnare)
                        && (!Entity.NumerazioneGiaAssegnata)//07/05/2013 Aggiunto controllo su numerazione assegnata
                        && (!Entity.NumeroDocumentoModificato)//12/07/2013 Aggiunto controllo su numerazione assegnata manualmente
                        && (!Entity.NumerazioneDocumentoEDI.NumerazioneManuale))//12/07/2013 Aggiunto controllo su numerazione assegnata manualmente
                        Entity.NumeroDocumento = string.Empty;
                    break;
            }
        }

        /// <summary>
        /// For added or modified documents, the number is settled before the base save so the
        /// stored rows carry it.
        /// </summary>
        protected override void Update(DataDB db)
        {
            switch (Entity.EntityState)
            {
                case CardEntityState.Added:
                case CardEntityState.Modified:
                    //05/07/2014 Necessario per avere il numero documento corretto in fase di import del manutentivo
                    UpdateRiferimenti(db);
                    base.Update(db);
                    // Linked document rows are updated with a positive sign, dated with the
                    // registration date, after the document itself is written.
                    base.AggiornaRigheDocLink(db, Pellarex.Enum.Segno.Positivo, false, Entity.DataRegistrazione, Entity.IdDocumento);
                    break;
                default:
                    base.Update(db);
                    break;
            }
        }

        /// <summary>
        /// Adds the number, the movement and evasion details and the volume and weight totals to
        /// the bag after the base values.
        /// </summary>
        protected override void UpdateDataBag(DataBag dataBag)
        {
            base.UpdateDataBag(dataBag);

            dataBag.Add("NumeroDocumento", Entity.NumeroDocumento);
            dataBag.Add("DettagliMovimentazione", Entity.DettagliMovimentazione);
            dataBag.Add("DettaglioEvasione", Entity.DettaglioEvasione);

            dataBag.Add("TotaleVolume", this.Entity.TotaleVolume);
            dataBag.Add("TotalePesoNetto", this.Entity.TotalePesoNetto);
            dataBag.Add("TotalePesoLordo", this.Entity.TotalePesoLordo);
        }

        /// <summary>
        /// The negative-sign update on linked rows runs before the previous data is deleted,
        /// reversing what Update added.
        /// </summary>
        protected override void DeletePreviousData(DataDB db, object primaryKeyValue)
        {
            base.AggiornaRigheDocLink(db, Pellarex.Enum.Segno.Negativo, false, Entity.DataRegistrazione, Entity.IdDocumento);
            base.DeletePreviousData(db, primaryKeyValue);
        }

        /// <summary>
        /// Lists the imported rows that handle details, locations or variants, one entry per real
        /// movement detail.
        /// </summary>
        protected override IEnumerable<RigheFittizie> GetRigheFittizie()
        {
            // Rows are inner-joined to the movement details of detail number 1 only, then
            // left-joined to the evasion details on the full four-part key; an evasion detail's
            // linked document, row and type win unless zero, in which case the movement detail's
            // values are used.
            return Entity.GetRigheDocumento<RigaDocumentoBase>()
                .GroupJoin(Entity.DettagliMovimentazione, 
                    righeDocumento => new { righeDocumento.IdDocumento, righeDocumento.IdRiga, NrDettaglio = 1 },
                    dettaglioMovimentazione => new { dettaglioMovimentazione.IdDocumento, dettaglioMovimentazione.IdRiga, dettaglioMovimentazione.NrDettaglio },
                    (righeDocumento, dettaglioRigheJoin) => new
                    {
                        righeDocumento,
                        dettaglioRigheJoin
                    })
                    .SelectMany(a => a.dettaglioRigheJoin,
                    (a, dettaglioRighe) => new
                    {
                        a,
                        dettaglioRighe
                    })
                    .GroupJoin(Entity.DettaglioEvasione,
                    a => new { a.dettaglioRighe.IdDocumento, a.dettaglioRighe.IdRiga, a.dettaglioRighe.NrDettaglio, a.dettaglioRighe.NrDettaglioMovimentazione },
                    dettaglioEvasione => new { dettaglioEvasione.IdDocumento, dettaglioEvasione.IdRiga, dettaglioEvasione.NrDettaglio, dettaglioEvasione.NrDettaglioMovimentazione },
                    (a, dettaglioEvasioneJoin) => new
                    {
                        a,
                        dettaglioEvasioneJoin
                    })
                    .SelectMany(a => a.dettaglioEvasioneJoin.DefaultIfEmpty(),
                    (a, dettaglioEvasione) => new
                    {
                        a,
                        dettaglioEvasione
                    })
                    .Where(a => a.a.a.a.righeDocumento.RigaImportata
                        && (a.a.a.a.righeDocumento.GestitoDettagliOrUbicazioni || a.a.a.a.righeDocumento.GestitoVarianti)
                        && a.a.a.dettaglioRighe.DettaglioSostituzione == 0
                        && !a.a.a.dettaglioRighe.IsDettaglioFittizio)
                    .Select(a => new RigheFittizie
                    {
                        IdDocumento = a.a.a.a.righeDocumento.IdDocumento,
                        IdRiga = a.a.a.a.righeDocumento.IdRiga,
                        NrDettaglio = a.a.a.dettaglioRighe.NrDettaglio,
                        GestitoMatricole = a.a.a.a.righeDocumento.GestitoMatricole,
                        NrDettaglioMovimentazione = a.a.a.dettaglioRighe.NrDettaglioMovimentazione,
                        IdDocumentoCollegato = a.dettaglioEvasione.IdDocumentoCollegato == 0 ? a.a.a.dettaglioRighe.IdDocumentoCollegato : a.dettaglioEvasione.IdDocumentoCollegato,
                        IdRigaDocumentoCollegato = a.dettaglioEvasione.IdRigaDocumentoCollegato == 0 ? a.a.a.dettaglioRighe.IdRigaDocumentoCollegata : a.dettaglioEvasione.IdRigaDocumentoCollegato,
                        TipoDocumentoCollegato = a.dettaglioEvasione.TipoDocumentoCollegato == 0 ? a.a.a.dettaglioRighe.TipoDocumentoCollegato : a.dettaglioEvasione.TipoDocumentoCollegato,
                        State = a.a.a.a.righeDocumento.State
                    });
        }

        /// <summary>
        /// Returns the movement detail numbers linked to one entry from GetRigheFittizie, filtered
        /// to details created as fictitious by import and not replacement details.
        /// </summary>
        protected override IEnumerable<int> GetRigheDaInserire(RigheFittizie riga)
        {
            // For an added row only the detail with the same movement detail number is returned;
            // the evasion left join adds no filter, so a detail matched by two evasion rows yields
            // its number twice, and an unmatched one yields it once.
            if (riga.State == EntityState.Added)
            {
                return Entity.DettagliMovimentazione
                    .GroupJoin(Entity.DettaglioEvasione,
                        dettaglioMovimentazione => new { dettaglioMovimentazione.IdDocumento, dettaglioMovimentazione.IdRiga, dettaglioMovimentazione.NrDettaglio, dettaglioMovimentazione.NrDettaglioMovimentazione },
                        dettaglioEvasione => new { dettaglioEvasione.IdDocumento, dettaglioEvasione.IdRiga, dettaglioEvasione.NrDettaglio, dettaglioEvasione.NrDettaglioMovimentazione },
                        (dettaglioMovimentazione, dettaglioEvasioneJoin) => new
                        {
                            dettaglioMovimentazione,
                            dettaglioEvasioneJoin
                        })
                        .SelectMany(a => a.dettaglioEvasioneJoin.DefaultIfEmpty(),
                            (a, dettaglioEvasione) => new
                            {
                                a,
                                dettaglioEvasione
                            })
                        .Where(a => a.a.dettaglioMovimentazione.IdDocumento == riga.IdDocumento
                            && a.a.dettaglioMovimentazione.IdRiga == riga.IdRiga
                            && a.a.dettaglioMovimentazione.DettaglioSostituzione == 0
                            && a.a.dettaglioMovimentazione.DettaglioFittizioDaImportazione
                            && a.a.dettaglioMovimentazione.NrDettaglio == riga.NrDettaglio
                            && a.a.dettaglioMovimentazione.NrDettaglioMovimentazione == riga.NrDettaglioMovimentazione)
                        .Select(a => a.a.dettaglioMovimentazione.NrDettaglioMovimentazione);
            }
            else
            {
                // For an existing row every import-created detail of that row and detail number
                // that is not itself fictitious is returned, whatever its movement detail number.
                return Entity.DettagliMovimentazione
                    .GroupJoin(Entity.DettaglioEvasione,
                        dettaglioMovimentazione => new { dettaglioMovimentazione.IdDocumento, dettaglioMovimentazione.IdRiga, dettaglioMovimentazione.NrDettaglio, dettaglioMovimentazione.NrDettaglioMovimentazione },
                        dettaglioEvasione => new { dettaglioEvasione.IdDocumento, dettaglioEvasione.IdRiga, dettaglioEvasione.NrDettaglio, dettaglioEvasione.NrDettaglioMovimentazione },
                        (dettaglioMovimentazione, dettaglioEvasioneJoin) => new
                        {
                            dettaglioMovimentazione,
                            dettaglioEvasioneJoin
                        })
                        .SelectMany(a => a.dettaglioEvasioneJoin.DefaultIfEmpty(),
                            (a, dettaglioEvasione) => new
                            {
                                a,
                                dettaglioEvasione
                            })
                        .Where(a => a.a.dettaglioMovimentazione.IdDocumento == riga.IdDocumento
                            && a.a.dettaglioMovimentazione.IdRiga == riga.IdRiga
                            && a.a.dettaglioMovimentazione.DettaglioFittizioDaImportazione
                            && a.a.dettaglioMovimentazione.DettaglioSostituzione == 0
                            && a.a.dettaglioMovimentazione.NrDettaglio == riga.NrDettaglio
                            && !a.a.dettaglioMovimentazione.IsDettaglioFittizio)
                        .Select(a => a.a.dettaglioMovimentazione.NrDettaglioMovimentazione);
            }
        }

        /// <summary>
        /// Modify setup: parameters and property are read without defaults, so stored values stay
        /// as saved.
        /// </summary>
        protected override void ImpostaDocumentoInModifica(bool onlyBrowsing)
        {
            base.ImpostaDocumentoInModifica(onlyBrowsing);

            LeggiParametri(false);

            //01/02/2010 Se non è stata indicata la proprietà pesco quella di default
            LeggiProprieta(false);

            //28/06/2010 Rileggo la numerazione attuale per caricare le note nel caso siano cambiate
            NumerazioneDocumento numerazioneAttuale = GetNumerazioneDocumento();
            // The numbering is reapplied only when one is found, with false as second argument, so
            // the stored number is preserved.
            if (numerazioneAttuale != null)
                Entity.SetNumerazioneDocumento(numerazioneAttuale, false);

            // The header counterpart type is taken from the stored TipologiaControparte value
            // through a direct enum cast.
            Entity.TipologiaAnagrafica = (TipoAnagrafica)Entity.TipologiaControparte;
        }

        /// <summary>
        /// New-document setup: both dates become the application date, then parameters, discount
        /// count, property and numbering are applied in that order.
        /// </summary>
        protected override void ImpostaDocumentoInNuovo(bool applicaDefault)
        {
            base.ImpostaDocumentoInNuovo(applicaDefault);

            Entity.DataRegistrazione = UserContext.Current.DataApplicazione;//.02

            Entity.DataDocumento = UserContext.Current.DataApplicazione;

            LeggiParametri(applicaDefault);

            // The number of discounts per row comes from the company sales parameters.
            ParametriAziendaVendite paramV = this.AlbeTor.GetParametriAziendaVendite();
            this.Entity.Impostazioni.NumeroSconti = paramV.NumeroScontiVendita;

            //03 Se non è stata indicata la proprietà pesco quella di default;
            if ((applicaDefault) || (string.IsNullOrWhiteSpace(Entity.CodiceProprieta)))
                Entity.CodiceProprieta = Entity.ImpostaProprietaDefault();

            //04 Imposta proprieta in modifica
            LeggiProprieta(true);

            //06 Reperisco le note di testata dalla numerazione
            NumerazioneDocumento numerazione = GetNumerazioneDocumento();
            // Applied with true, unlike the modify setup, so the numbering is fully set on the new
            // document.
            Entity.SetNumerazioneDocumento(numerazione, true);
        }

        /// <summary>
        /// Adds a blocking error when the numbering read for the current entity and register is not
        /// valid.
        /// </summary>
        protected virtual void CheckUpdateMaster(MessageList messageList)
        {
            if (!GetNumerazioneDocumento().IsValid)
            {
                messageList.Add(new MessageItem("La Numerazione scelta non è definita", -1, MessageType.Error));
            }
        }

        /// <summary>
        /// Row-level checks: stock availability, volume and packaging warnings, then the three
        /// collo checks.
        /// </summary>
        protected virtual void CheckUpdateSlaves(MessageList messageList)
        {
            ArticoloMagazzinoDataLayer dataLayerArticolo = this.CreateDataLayer<ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer");
            dataLayerArticolo.DeterminaDataCalcolo(Entity.DataDocumento, Entity.DataRegistrazione);
            ParametriAziendaMagazzino paramM = this.AlbeTor.GetParametriAziendaMagazzino();

            bool controlliMagazzinoEseguiti = false;

            // The full availability check runs only when warnings are on, the engine is not linked
            // and the warehouse parameters require checks on confirmation.
            if (!Entity.WarningOff && !LinkedEngine && paramM.ControlliMagazzinoConferma)
            {
                // Only goods rows outside distinta types C and T are checked, and an unchanged row
                // is included only while the numbering is not yet assigned, so a saved document
                // re-checks just its edited rows.
                IEnumerable<RigaDocumentoBase> righeDocumentoRighe = Entity.GetRigheDocumento<RigaDocumentoPackingList>().Cast<RigaDocumentoPackingList>()
                    .Where(righeDocumento => (righeDocumento.TipoRiga == TipoRigaDocumento.Righe)
                        && (righeDocumento.TipoDistinta != TipoDistintaBase.TipoC)
                        && (righeDocumento.TipoDistinta != TipoDistintaBase.TipoT)
                        && ((righeDocumento.State != EntityState.Unchanged) || (righeDocumento.State == EntityState.Unchanged && !Entity.NumerazioneGiaAssegnata)));

                dataLayerArticolo.CheckDisponibile(Entity, righeDocumentoRighe, TipoControlloDisponibilita.Operativi, paramM.ControlloSottoscortaSalvataggio, messageList);
                controlliMagazzinoEseguiti = true;
            }

            // Without the full check, an unlinked engine still checks availability for rows
            // tracked by serial number, with the same type and state filters.
            if (!LinkedEngine && !controlliMagazzinoEseguiti)
            {
                var righeDocumentoMatricole = Entity.GetRigheDocumento<RigaDocumentoPackingList>().Cast<RigaDocumentoPackingList>()
                    .Where(righeDocumento => (righeDocumento.GestitoMatricole)
                        && (righeDocumento.TipoDistinta != TipoDistintaBase.TipoC)
                        && (righeDocumento.TipoDistinta != TipoDistintaBase.TipoT)
                        && ((righeDocumento.State != EntityState.Unchanged) || (righeDocumento.State == EntityState.Unchanged && !Entity.NumerazioneGiaAssegnata)));

                dataLayerArticolo.CheckDisponibile(Entity, righeDocumentoMatricole, TipoControlloDisponibilita.Operativi, paramM.ControlloSottoscortaSalvataggio, messageList);
            }

            // Both rules apply to goods and order-reference rows and produce warnings only, so
            // saving is not blocked.
            RowValidations validations = new RowValidations();

            validations.Add(new RowValidation<RigaDocumentoPackingList>
            {
                Predicate = a => (((RigaDocumentoBase)a).TipoRiga == TipoRigaDocumento.Righe || ((RigaDocumentoBase)a).TipoRiga == TipoRigaDocumento.RiferimentoCommessa) && a.Volume == 0,
                Message = (row, pos) => new MessageItem("Riga: {0} - Indicare il volume", -1, MessageType.Warning, pos)
            });

            validations.Add(new RowValidation<RigaDocumentoPackingList>
            {
                Predicate = a => (((RigaDocumentoBase)a).TipoRiga == TipoRigaDocumento.Righe || ((RigaDocumentoBase)a).TipoRiga == TipoRigaDocumento.RiferimentoCommessa) && String.IsNullOrWhiteSpace(a.CodTipologiaConfezione),
                Message = (row, pos) => new MessageItem("Riga: {0} - Indicare la tipologia confezione", -1, MessageType.Warning, pos)
            });

            // Each rule is evaluated against every packing-list row, with messages formatted using
            // the row position.
            Entity.GetRigheDocumento<RigaDocumentoPackingList>().CheckValidationRules(validations, messageList);

            ControlloAssegnazioneColli(messageList);
            ControlloPresenzaArticoliColli(messageList);
            ControlloAddebitoColli(messageList);
        }

        /// <summary>
        /// For an open packing list, an error is added if no row is a collo article, since every
        /// item must be packed in some collo.
        /// </summary>
        protected virtual void ControlloPresenzaArticoliColli(MessageList messageList)
        {
            if (Entity.StatoDocumento == StatoPackingList.Aperto)
            {
                int articoliCollo = Entity.GetRigheDocumento<RigaDocumentoPackingList>().Where(a => a.ArticoloCollo).Count();

                if (articoliCollo <= 0)
                    messageList.Add(new MessageItem("Non sono stati definiti articoli di tipo collo.", -1, MessageType.Error));
            }
        }

        /// <summary>
        /// For an open packing list, each goods or order-reference row's movement detail 1 must
        /// name a parent collo unless the row is itself a collo article.
        /// </summary>
        protected virtual void ControlloAssegnazioneColli(MessageList messageList)
        {
            if (Entity.StatoDocumento == StatoPackingList.Aperto)
            {
                // Volume is prorated per detail: a row with volume 10 and quantity 4 gives a
                // detail of quantity 2 a volume of 10 / 4 × 2 = 5.
                var ddt = Entity.GetRigheDocumento<RigaDocumentoPackingList>().Cast<RigaDocumentoPackingList>()
                    .Join(Entity.DettagliMovimentazione.Cast<RigaDettaglioMovimentazioneBase>(),
                    righe => new { righe.IdDocumento, righe.IdRiga },
                    movimentazione => new { movimentazione.IdDocumento, movimentazione.IdRiga },
                    (righe, movimentazione) => new
                    {
                        righe,
                        movimentazione
                    })
                    .Where(a =>
                        a.movimentazione.NrDettaglio == 1
                        && a.righe.TipoRiga != TipoRigaDocumento.Omaggio
                        && (a.righe.TipoRiga == Pellarex.Enum.TipoRigaDocumento.Righe || a.righe.TipoRiga == TipoRigaDocumento.RiferimentoCommessa))
                    .OrderBy(a => a.movimentazione.IdRiga)
                    .ThenBy(a => a.movimentazione.NrDettaglioMovimentazione)
                    .Select(a => new RigaDettaglioMovimentazionePackingListAssegnazione
                    {
                        IdDocumento = a.movimentazione.IdDocumento,
                        IdRiga = a.movimentazione.IdRiga,
                        NumeroRiga = a.righe.NumeroRiga,
                        NrDettaglio = a.movimentazione.NrDettaglio,
                        NrDettaglioMovimentazione = a.movimentazione.NrDettaglioMovimentazione,
                        NrDettaglioMovimentazioneLink = a.movimentazione.NrDettaglioMovimentazioneLink,
                        NrRigaDettaglioFiltrato = a.movimentazione.NrRigaDettaglioFiltrato,
                        Articolo = a.movimentazione.Articolo,
                        Descrizione = a.righe.Descrizione,
                        ColloFiglio = a.movimentazione.ColloFiglio,
                        ColloPadre = a.movimentazione.ColloPadre,
                        Volume = (a.righe.Volume / a.righe.Quantita) * a.movimentazione.QtaDettaglio,
                        ArticoloCollo = a.righe.ArticoloCollo
                    });

                // Only ArticoloCollo and ColloPadre decide the error; one message per offending
                // detail, reporting its row number.
                foreach (var p in ddt.ToList())
                {
                    if (!p.ArticoloCollo && String.IsNullOrWhiteSpace(p.ColloPadre))
                    {
                        messageList.Add(new MessageItem("Non è stato definito il collo sulla riga {0}.", -1, MessageType.Error, p.NumeroRiga.ToString()));
                    }
                }
            }
        }

        /// <summary>
        /// Warns when a chargeable collo holds goods for more than one customer; it runs only when
        /// the header has no counterpart (IdAnagrafica 0).
        /// </summary>
        protected virtual void ControlloAddebitoColli(MessageList messageList)
        {
            if (Entity.IdAnagrafica == 0)
            {
                // Skipped entirely when no collo row is flagged to be charged.
                if (Entity.GetRigheDocumento<RigaDocumentoPackingList>().Where(a => a.ArticoloCollo && a.AddebitaArticolo).Count() > 0)
                {
                    // The per-collo check runs only when the goods rows together span more than
                    // one customer; otherwise no collo can mix customers.
                    if (Entity.GetRigheDocumento<RigaDocumentoPackingList>().Where(a => !a.ArticoloCollo && (a.TipoRiga == Pellarex.Enum.TipoRigaDocumento.Righe || a.TipoRiga == TipoRigaDocumento.RiferimentoCommessa)).GroupBy(a => a.IdAnagrafica).Count() > 1)
                    {
                        foreach (RigaDocumentoPackingList rigaCollo in Entity.GetRigheDocumento<RigaDocumentoPackingList>().Where(a => a.ArticoloCollo && a.AddebitaArticolo))
                        {
                            // Only the first movement detail of the collo row is used as the tree
                            // root.
                            RigaDettaglioMovimentazioneBase movimentazioneCollo = Entity.DettagliMovimentazione.Where(a => a.IdRiga == rigaCollo.IdRiga).FirstOrDefault();
                            if (movimentazioneCollo != null)
                            {
                                // The shared list is recreated so each collo is judged only on its
                                // own contents.
                                mDettagliMovimentazioneTree = new List<RigaDettaglioMovimentazionePackingListTree>();

                                // The tree starts from the collo's own code, so its direct
                                // contents are level 1; the key built here from parent, row,
                                // detail number and collo code becomes their ColloPadreKey.
                                CreaTree(movimentazioneCollo.ColloFiglio, 1, movimentazioneCollo.ColloPadre + movimentazioneCollo.IdRiga + movimentazioneCollo.NrDettaglioMovimentazione + movimentazioneCollo.ColloFiglio);

                                // Collo nodes carry no customer, so only goods nodes are grouped;
                                // two or more distinct customers inside the collo raise the
                                // warning.
                                if (mDettagliMovimentazioneTree.Where(a => !a.ArticoloCollo).GroupBy(a => a.IdAnagrafica).Count() > 1)
                                    messageList.Add(new MessageItem("Il collo definito alla riga {0} ha il flag di Addebita articolo ma è associato a più clienti.", -1, MessageType.Warning, rigaCollo.NumeroRiga.ToString()));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first walk that appends to mDettagliMovimentazioneTree every movement detail whose
        /// parent collo is colloPadre, then descends into each detail that is itself a collo.
        /// </summary>
        protected virtual void CreaTree(string colloPadre, int livello, string colloFiglioKey)
        {
            foreach (RigaDettaglioMovimentazioneBase rigaFiglio in Entity.DettagliMovimentazione.Where(a => a.ColloPadre == colloPadre))
            {
                RigaDettaglioMovimentazionePackingListTree rigaFiglioTree = new RigaDettaglioMovimentazionePackingListTree();
                // The detail is copied into a new tree node, so later changes to the node leave
                // the entity's detail untouched.
                EntityMapper.Copy(rigaFiglio, rigaFiglioTree);

                RigaDocumentoPackingList righe = Entity.GetRigheDocumento<RigaDocumentoPackingList>().Where(a => a.IdRiga == rigaFiglio.IdRiga).FirstOrDefault();
                // From the matching document row, collo nodes take the charge flag and goods nodes
                // take the customer, which is all ControlloAddebitoColli reads.
                if (righe != null)
                {
                    if (rigaFiglioTree.ArticoloCollo)
                        rigaFiglioTree.AddebitaArticolo = righe.AddebitaArticolo;
                    else
                        rigaFiglioTree.IdAnagrafica = righe.IdAnagrafica;
                }

                rigaFiglioTree.Livello = livello;

                // Nodes directly under "PACKING" keep their copied parent key; all others point to
                // the key passed in by the caller.
                if (colloPadre != "PACKING") rigaFiglioTree.ColloPadreKey = colloFiglioKey;

                // Concatenated as strings: parent "C1", row 3, detail 2, collo "C5" give "C132C5".
                rigaFiglioTree.ColloFiglioKey = rigaFiglioTree.ColloPadre + rigaFiglioTree.IdRiga + rigaFiglioTree.NrDettaglioMovimentazione + rigaFiglioTree.ColloFiglio;

                if (!String.IsNullOrWhiteSpace(rigaFiglioTree.ColloFiglio))
                    rigaFiglioTree.Descrizione = "Collo: " + rigaFiglioTree.ColloFiglio + " (" + rigaFiglioTree.Articolo + ")";
                else
                    rigaFiglioTree.Descrizione = rigaFiglioTree.Articolo;

                mDettagliMovimentazioneTree.Add(rigaFiglioTree);

                // Only nodes with a child collo code recurse, one level deeper, passing their own
                // key as the children's parent key.
                if (!String.IsNullOrWhiteSpace(rigaFiglioTree.ColloFiglio)) CreaTree(rigaFiglioTree.ColloFiglio, livello + 1, rigaFiglioTree.ColloFiglioKey);
            }
        }

        /// <summary>
        /// Reads the numbering for the current entity and its register type; both the checks and
        /// the setup depend on it.
        /// </summary>
        private NumerazioneDocumento GetNumerazioneDocumento()
        {
            NumerazioneDocumentoDataLayer dataLayerNumerazioneDocumento = this.CreateDataLayer<NumerazioneDocumentoDataLayer>("NumerazioneDocumentoDataLayer");
            return dataLayerNumerazioneDocumento.GetNumerazioneDocumento(Entity, Entity.TipoRegistro);
        }

        /// <summary>
        /// SetProprieta must run first, because the warehouse reason and deposit for collo articles
        /// are then read from the property just set on the entity.
        /// </summary>
        private void LeggiProprieta(bool applicaDefault)
        {
            ProprietaDocumentoOperativo proprieta = this.AlbeTor.GetProprietaDocumentoVendita(Entity.CodiceProprieta);
            Entity.SetProprieta(proprieta, applicaDefault);

            // The first warehouse reason and first deposit of the property are the ones applied to
            // collo articles.
            Pellarex.Common.CausaliMagazzino causaleMagazzino = this.AlbeTor.GetCausaliMagazzino(Entity.ProprietaEDI.CausaleMagazzino1);
            Entity.SetCausaleMagazzinoArticoloCollo(causaleMagazzino);

            Pellarex.Common.Deposito depositoMag = this.AlbeTor.GetDeposito(Entity.ProprietaEDI.Deposito1);
            Entity.SetDepositoArticoloCollo(depositoMag);
        }

        /// <summary>
        /// Applies company warehouse parameters to the entity settings, including those for detail
        /// availability.
        /// </summary>
        private void LeggiParametri(bool applicaDefault)
        {
            ParametriAziendaMagazzino paramM = this.AlbeTor.GetParametriAziendaMagazzino();
            Entity.Impostazioni.SetParametriMagazzino(paramM);
            Entity.Impostazioni.SetParametriDisponibileDettagli(paramM);
        }       

        /// <summary>
        /// Sets mNumeroCompleto: reserves the next number when one must be assigned, keeps the
        /// entity's numbering when the number was edited by hand, otherwise rereads the current
        /// numbering.
        /// </summary>
        private void UpdateRiferimenti(DataDB db)
        {
            // The reserved numbering is also written onto the entity, with true as second
            // argument, so the save stores the new number.
            if (Entity.NumerazioneDaAssegnare)
            {//nuovo
                this.mNumeroCompleto = SetProssimoNumero(db);
                Entity.SetNumerazioneDocumento(mNumeroCompleto, true);
            }
            else if (Entity.NumeroDocumentoModificato)
            {//Allineato alla numerazione impostata
                mNumeroCompleto = Entity.NumerazioneDocumentoEDI;
            }
            else
            {//Stesso numero
                mNumeroCompleto = GetNumerazioneDocumento();
            }
            
        }

        /// <summary>
        /// Asks the numbering data layer for the next number of this register, through the same db
        /// connection used for the save.
        /// </summary>
        private NumerazioneDocumento SetProssimoNumero(DataDB db)
        {
            NumerazioneDocumentoDataLayer dataLayerNumerazioneDocumento = this.CreateDataLayer<NumerazioneDocumentoDataLayer>("NumerazioneDocumentoDataLayer");
            return dataLayerNumerazioneDocumento.SetProssimoNumero(db, Entity, Entity.TipoRegistro);
        }
    }
}
