/*
 * Decides which actions the card for an operational document enables, and reacts when its
 * registration date changes. OnAllowAction is the entry point for action checks. It reads the
 * current row from RigheDocumento and sends the authorization and deadline actions to private
 * helpers. It answers the other actions from the entity state, the counterparty id, the licensed
 * modules and the current row's type. The registration-date handler first refuses a year change on
 * a numbered document being modified. It then rederives the dependent dates, the exchange fixing
 * and, for new documents, the document number. AnnullaScadenze empties the opening deadlines only
 * when none of them has been edited or linked.
 */
#region using

using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Scadenziario;
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.Enum;
using Pellarex.Entity;

#endregion

namespace Pellarex.Operativi
{
    /// <summary>
    /// Manager degli oggetti di tipo <see cref="DocumentoOperativoEntity"/> 
    /// </summary>
    public partial class DocumentoOperativoManager : UIManagerBase
    {
        #region Event handler proprietà

        /// <summary>
        /// Runs after DataRegistrazione changes. An empty date is replaced with the application
        /// date before the year check, so the check and every derived date work on a real date. A
        /// new document moved from the last day of one year to the first day of the next passes the
        /// check, because its state is Added, and then asks for a new number.
        /// </summary>
        protected virtual void OnDataChanged_DataRegistrazione(DataChangedEventArgs e)
        {
            if (DBHelper.IsNullDate(Entity.DataRegistrazione))
                Entity.DataRegistrazione = UserContext.Current.DataApplicazione;

            // When the check refuses the change, the else branch restores the old value and shows
            // a message, and none of the derived values below are touched.
            if (this.ControlloModificaDataRegistrazioneInModifica(e))
            {
                InizializzaDateDaDataRegistrazione();

                // Setto la data di competenza/iva/cambio
                if (DBHelper.IsNullDate(this.Entity.DataCompetenza) && !Entity.Impostazioni.CompetenzaDaDataDocumento)
                    this.Entity.DataCompetenza = Entity.DataRegistrazione;
                // The competence and VAT dates are filled from the registration date only while
                // they are empty, so dates already set are kept. The VAT date also stays empty
                // when VAT chargeability is deferred (IvaEsigibilitaDifferita), in addition to the
                // setting that takes it from the document date.
                if (DBHelper.IsNullDate(this.Entity.DataIva) && !Entity.Impostazioni.CompetenzaIvaDaDataDocumento && !Entity.IvaEsigibilitaDifferita)
                    this.Entity.DataIva = Entity.DataRegistrazione;
                // AggiornaDataDocumento is an empty virtual method in this class, so here the call
                // does nothing unless a derived manager overrides it.
                AggiornaDataDocumento(e);

                // The facilitated-taxation data holds its own registration date, and it is kept
                // aligned only when that object exists.
                if (Entity.DatiFiscalitaAgevolata != null)
                {
                    Entity.DatiFiscalitaAgevolata.DataRegistrazione = Entity.DataRegistrazione;
                }
                // The fixing is refreshed only for a currency other than the user's base currency,
                // and only when the exchange date is not taken from the document date.
                if (Entity.Divisa != CurrentUserContext.DivisaBase(UserContext.Current) && !Entity.Impostazioni.DataCambioDaDataDocumento)
                    AggiornaFixing();

                // A number is requested only for documents still being inserted. That happens when
                // no number exists yet, or when the year differs between the old value and the new
                // date. Old value in year N and new value in year N+1 triggers GetNumeroDocumento
                // even if a number is already present.
                if (Entity.EntityState == CardEntityState.Added)
                {
                    if (string.IsNullOrWhiteSpace(Entity.NumeroDocumento) || ((DateTime)e.OldValue).Year != Entity.DataRegistrazione.Year)
                    {
                        this.GetNumeroDocumento();
                    }
                }
            }
            else
            {
                // The previous date is written back to the entity before the message is shown, so
                // the field returns to its earlier value.
                Entity.DataRegistrazione = Convert.ToDateTime(e.OldValue);
                this.ClientCommand.ShowUserMessage(new TextItem("Non è possibile impostare una data registrazione relativa ad un altro anno.", -1));
            }
        }

        /// <summary>
        /// Controllo in modifica del documento se sono modificato la data di registrazione dell'anno
        /// </summary>
        protected virtual bool ControlloModificaDataRegistrazioneInModifica(DataChangedEventArgs e)
        {
            // Returns false only when the document is being modified, its number is already
            // assigned, and the new date falls in a different year from the old one. Every other
            // case returns true, including Added and None. A numbered, modified document moved
            // from March to April of the same year returns true.
            if (Entity.EntityState == CardEntityState.Modified)
            {
                if (Entity.NumerazioneGiaAssegnata)
                {
                    if (Convert.ToDateTime(e.OldValue).Year != Entity.DataRegistrazione.Year)
                    {
                        return false;
                    }
                    return true;
                }
                return true;
            }
            return true;
        }

        /// <summary>
        /// Aggiorna la data documento.
        /// </summary>
        protected virtual void AggiornaDataDocumento(DataChangedEventArgs e)
        {}

        /// <summary>
        /// Clears the opening deadlines only if all of these hold: the deadlines are not manual, at
        /// least one exists, UtilityScadenze.ChiusureCollegate reports no linked closings, and no
        /// deadline has an edited amount, date, note, document date or document number, or an
        /// IdDistinta greater than zero.
        /// </summary>
        private void AnnullaScadenze()
        {
            if (!this.Entity.ScadenzeManuali && this.Entity.ScadenzeApertura.Count > 0)
            {
                if (!UtilityScadenze.ChiusureCollegate(this.Entity.ScadenzeApertura, this.Entity.ScadenzeChiusura))
                {
                    // A single deadline that matches one of these flags is enough to keep the
                    // whole list untouched.
                    if (Entity.ScadenzeApertura.Where(a => a.ImportoModificato || a.DataModificata || a.AnnotazioneModificata || a.DataDocumentoModificata || a.NumeroDocumentoModificato || a.IdDistinta > 0).Count() == 0)
                    {
                        this.Entity.ScadenzeApertura.Clear();
                    }
                }
            }
        }

        #endregion

        #region Control and privates

        /// <summary>
        /// Verifica se è possibile effettuare l'azione
        /// </summary>
        protected virtual bool OnAllowAction_Autorizzazioni()
        {
            // Grants modification outright when the authorization module is not licensed, or when
            // the state is outside DaAutorizzare, AutorizzatoParziale and Autorizzato. In those
            // three states the result is true only if the logged operator appears on an
            // authorization row and the same user is listed in the authorization class with
            // AutorizzaModifica set.
            bool modifica = false;

           if (LicenseHelper.IsEnabled(ModuliGestionali.GestioneAutorizzazioni))
           {
                if (Entity.StatoAutorizzazione == StatoAutorizzazione.DaAutorizzare || Entity.StatoAutorizzazione == StatoAutorizzazione.AutorizzatoParziale || Entity.StatoAutorizzazione == StatoAutorizzazione.Autorizzato)
                {
                    // The loops do not stop at the first match, so the result only records whether
                    // any matching pair exists. When RigheUtenti is null, no row can grant the
                    // right and the result stays false.
                    foreach (RigaAutorizzazione riga in Entity.RigheAutorizzazione)
                    {
                        if (riga.UtenteAutorizzazione == Entity.OperatoreDaLogin && Entity.ClasseAutorizzazione.RigheUtenti != null)
                        {
                            foreach (Tabelle.RigaUtentiAutorizzazioneEdi item in Entity.ClasseAutorizzazione.RigheUtenti)
                            {
                                if (item.UtenteAutorizzazione == riga.UtenteAutorizzazione && item.AutorizzaModifica)
                                {
                                    modifica = true;
                                }
                            }
                        }
                    }
                }
                else
                    modifica = true;
            }
            else
                modifica = true;

            return modifica;
        }

        /// <summary>
        /// Applies the same rule for deletion, except that Autorizzato is not one of the restricted
        /// states. A fully authorized document falls into the else branch and returns true, while
        /// DaAutorizzare and AutorizzatoParziale still require a user with AutorizzaModifica.
        /// </summary>
        protected virtual bool OnAllowAction_AutorizzazioniDelete()
        {
            bool modifica = false;

            if (LicenseHelper.IsEnabled(ModuliGestionali.GestioneAutorizzazioni))
            {
                if (Entity.StatoAutorizzazione == StatoAutorizzazione.DaAutorizzare || Entity.StatoAutorizzazione == StatoAutorizzazione.AutorizzatoParziale)
                {
                    foreach (RigaAutorizzazione riga in Entity.RigheAutorizzazione)
                    {
                        if (riga.UtenteAutorizzazione == Entity.OperatoreDaLogin && Entity.ClasseAutorizzazione.RigheUtenti != null)
                        {
                            foreach (Tabelle.RigaUtentiAutorizzazioneEdi item in Entity.ClasseAutorizzazione.RigheUtenti)
                            {
                                if (item.UtenteAutorizzazione == riga.UtenteAutorizzazione && item.AutorizzaModifica)
                                {
                                    modifica = true;
                                }
                            }
                        }
                    }
                }
                else
                    modifica = true;
            }
            else
                modifica = true;

            return modifica;
        }

        /// <summary>
        /// Requires deadline generation, a counterparty, and a linked deadline type other than
        /// Nessuna; otherwise it returns false. If closing deadlines already exist, it returns
        /// true. Otherwise any non-zero value among Abbuono, AbbuonoVB, Acconto, AccontoVB,
        /// TotaleOmaggi and TotaleOmaggiVB gives false. With no closings and Acconto set to 100 the
        /// result is false; with no closings and all six values at zero the result is true.
        /// </summary>
        private bool OnAllowAction_ChiudiScadenze()
        {
            if (this.Entity.GeneraScadenze && this.Entity.IdAnagrafica != 0 && this.Entity.TipoScadenzaCollegata != TipoRata.Nessuna)
            {
                if (Entity.ScadenzeChiusura.Count > 0)
                    return true;
                
                if (Entity.Abbuono != 0 || Entity.AbbuonoVB != 0 || Entity.Acconto != 0 || Entity.AccontoVB != 0 || Entity.TotaleOmaggi != 0 || Entity.TotaleOmaggiVB != 0)
                    return false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Verifica se è possibile effettuare l'azione
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            // Without a current row of this type every action other than the authorization and
            // deadline ones is decided by the base class. The other cases below can therefore read
            // riga members directly.
            RigaDocumentoOperativo riga = RigheDocumento.CurrentItem as RigaDocumentoOperativo;
            if (riga == null && action != "Delete" && action != "Modify" && action != "ApriScadenze" && action != "ChiudiScadenze")
                return base.OnAllowAction(action);
            // The guard above means riga is non-null in every case below except Delete, Modify,
            // ApriScadenze and ChiudiScadenze.
            switch (action)
            {
                case "Delete":
                    return OnAllowAction_AutorizzazioniDelete();
                case "Modify":
                    return OnAllowAction_Autorizzazioni();
                case "ApriScadenze":
                    // ApriScadenze needs deadline generation, a counterparty and a deadline type
                    // other than ScadenzaCollegata. Nessuna is not excluded here, unlike in the
                    // ChiudiScadenze check.
                    return this.Entity.GeneraScadenze && this.Entity.TipoScadenzaCollegata != TipoRata.ScadenzaCollegata && this.Entity.IdAnagrafica != 0;
                case "ChiudiScadenze":
                    return OnAllowAction_ChiudiScadenze();
                // These import actions are enabled only while the card is being inserted or
                // modified (Added or Modified); in state None they return false.
                case "ImportatoreOfferteDiVendita":
                case "ImportatoreOrdiniAFornitore":
                case "ImportatoreOrdiniDaCliente":
                case "ImportatoreFattureRicevute":
                case "ImportatoreDDTEmessi":
                case "ImportatoreDDTEmessiAFornitori":
                case "ImportatoreRichiesteDiAcquisto":
                case "ImportatoreFattureEmesse":
                case "ImportatoreDDTRicevutiDaCliente":
                case "ImportatoreDDTRicevuti":
                case "ImportatoreOrdiniLavorazioneTerzista":
                case "ImportatoreOrdLavorazioneDDTRicevuto":
                case "ImportatoreOrdLavorazioneFATRicevute":
                case "ImportatoreOrdiniClienteInOrdiniAFornitore":
                case "ImportatoreOfferteInOrdiniClienti":
                case "ImportatoreRichiesteDiOffertaFornitore":
                case "ImportatoreOrdLavorazioneDDTRicevutoReso":
                case "ImportatoreOrdLavorazioneDDTEmessoAFornitore":
                case "ImportatoreOfferteDiVenditaInRichiesteDiOffertaFornitore":
                case "ImportatoreDDTRicevutoCliente":
                case "ImportatoreOrdiniInOrdiniClienti":
                case "ImportatoreDDTRicevutiDaClienteInOrdiniClienti":
                case "ImportatoreNoteCreditoEmesse":
                    if (Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.Modified)
                    {
                        return true;
                    }
                    return false;

                // The provisional imports are stricter than the ones above: only a document still
                // being inserted (Added) accepts them.
                case "ImportatoreFattureRicevuteProvvisorie":
                case "ImportatoreRicevuteFiscaliProvvisorie":
                case "ImportatoreFattureEmesseProvvisorie":
                case "ImportatoreNoteCreditoRicevuteProvv":
                case "ImportatoreNoteCreditoEmesseProvvisorie":
                    if (Entity.EntityState == CardEntityState.Added)
                    {
                        return true;
                    }
                    return false;
                case "NoteControparte":
                    // Counterparty notes need a card state other than None, a non-zero
                    // counterparty id, and a counterparty type other than Varie.
                    if (Entity.EntityState == CardEntityState.None || Entity.IdAnagrafica == 0 || Entity.TipologiaAnagrafica == TipoAnagrafica.Varie)
                        return false;
                    return true;
                case "FiscalitaAgevolata":
                    return Entity.FiscalitaAgevolata && Entity.IdAnagrafica != 0;
                case "Intrastat":
                    return Entity.GeneraIntrastat && Entity.IdAnagrafica != 0;
                case "CastellettoIva":
                    return Entity.IdAnagrafica != 0;
                case "MovimentoMagazzino":
                    // The generated warehouse movement and journal entry are offered only for
                    // documents that are not new, whose generation flag is on and whose id is set.
                    return Entity.EntityState != CardEntityState.Added && Entity.GeneraMagazzino && Entity.IdMovimentoMagazzino != 0;
                case "PrimaNota":
                    return Entity.EntityState != CardEntityState.Added && Entity.GeneraPrimaNota && Entity.IdPrimaNota != 0;
                case "TrasformaOfferta":
                    // Transforming an offer needs a document in state None that is open and
                    // already numbered. A single row flagged InTrasformazione disables the action.
                    if (Entity.EntityState == CardEntityState.None && Entity.StatoChiusura == StatoChiusuraDocumento.Aperto && Entity.NumerazioneGiaAssegnata)
                    {
                        if (Entity.GetRigheDocumento<RigaDocumentoOperativo>().Where(a => a.InTrasformazione).Count() > 0)
                            return false;
                        else
                            return true;
                    }
                    return false;
                case "VisualizzaAttivita":
                    // VisualizzaAttivita depends only on the CRM licence and the document setting.
                    // InserisciAttivita also requires state Modified or None, and then returns the
                    // operator-level setting.
                    return LicenseHelper.IsEnabled(ModuliGestionali.CRM) && Entity.Impostazioni.GestioneAttivitaDocumenti;
                case "InserisciAttivita":
                    if (LicenseHelper.IsEnabled(ModuliGestionali.CRM) && Entity.Impostazioni.GestioneAttivitaDocumenti)
                    {
                        if (Entity.EntityState == CardEntityState.Modified || Entity.EntityState == CardEntityState.None)
                        {
                            return Entity.Impostazioni.GestioneAttivitaOperatore;    
                        }
                    }
                    return false;

                case "MovimentiAnaliticiCDC":
                    return OnAllowAction_MovimentiAnaliticiCDC();
                case "MovimentoAnaliticoCom":
                    return OnAllowAction_MovimentoAnaliticoCom();
                case "SituazioneClienti":
                    return Entity.IdAnagrafica != 0 && Entity.TipologiaControparte == TipoAnagraficaOperativa.Cliente;
                case "SituazioneFornitori":
                    return Entity.IdAnagrafica != 0;
                case "RicalcolaFixing":
                    return OnAllowAction_RicalcolaFixing();
                case "CalcolaSpeseTrasporto":
                    // All conditions must hold: an editing state, a first carrier id above zero,
                    // cost categories enabled, the Vendite module licensed, and shipping costs not
                    // entered manually.
                    if (Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.Modified)
                    {
                        if (Entity.CodaDocumento.Vettore1 > 0 && Entity.CodaDocumento.UsaCategorieCostoTrasporto &&
                            LicenseHelper.IsEnabled(ModuliGestionali.Vendite) && !Entity.CodaDocumento.SpeseSpedizioneManuali)
                            return true;
                    }
                    return false;
                case "CMAssociaNote":
                    // Notes can be attached to article, movement-detail, DDT or order-commitment
                    // rows that carry an article code, and to descriptive rows that have either an
                    // article code or a description. The card must not be in state None.
                    return Entity.EntityState != CardEntityState.None &&
                        (((riga.TipoRiga == TipoRigaDocumento.Articolo || riga.TipoRiga == TipoRigaDocumento.DettaglioMovimentazione || riga.TipoRiga == TipoRigaDocumento.DDT ||
                        riga.TipoRiga == TipoRigaDocumento.ImpegnoOrdine) && !string.IsNullOrWhiteSpace(riga.Articolo)) ||
                        (riga.TipoRiga == TipoRigaDocumento.Descrittiva &&
                        (!string.IsNullOrWhiteSpace(riga.Articolo) || !string.IsNullOrWhiteSpace(riga.Descrizione))));
                case "CMArticoliEquivalenti":
                    if (Entity.EntityState == CardEntityState.None)
                        return false;
                    if (riga != null)
                    {
                        // A row that has at least one imported movement detail with the same
                        // IdRiga cannot switch to equivalent articles.
                        IEnumerable<RigaDettaglioMovimentazioneBase> righeDettaglio = Entity.DettagliMovimentazione.Where(a => a.IdRiga == riga.IdRiga && a.Importato);
                        if (righeDettaglio != null && righeDettaglio.Count<RigaDettaglioMovimentazioneBase>() > 0)
                            return false;
                        return (riga.TipoRiga == TipoRigaDocumento.Articolo ||
                               riga.TipoRiga == TipoRigaDocumento.ImpegnoOrdine ||
                               riga.TipoRiga == TipoRigaDocumento.DocumentoImportato) &&
                               !string.IsNullOrWhiteSpace(riga.Articolo);
                    }
                    return false;
                case "CMRiapplicaDefault":
                case "CMRicalcolaTotali":
                    return !(Entity.EntityState == CardEntityState.None);

                case "CMRicalcoloProvvigioni":
                    // Commission recalculation needs a state other than None and at least one
                    // document row.
                    if (Entity.EntityState == CardEntityState.None || (Entity as DocumentoOperativoEntity).GetRigheDocumento<RigaDocumentoOperativo>().Count() == 0)
                        return false;
                    return true;
                case "CMCruscottoArticoli":
                    // The dashboard needs at least one row and a current row of type article,
                    // order commitment, imported document or movement detail; no article code is
                    // required.
                    if ((Entity as DocumentoOperativoEntity).GetRigheDocumento<RigaDocumentoOperativo>().Count() == 0 || riga == null)
                        return false;
                    if (riga.TipoRiga == TipoRigaDocumento.Articolo || riga.TipoRiga == TipoRigaDocumento.ImpegnoOrdine ||
                        riga.TipoRiga == TipoRigaDocumento.DocumentoImportato || riga.TipoRiga == TipoRigaDocumento.DettaglioMovimentazione)
                        return true;
                    return false;
                case "CMClientiProdotto":
                case "CMArticoliListini":
                case "CMFornitoriProdotto":
                    // These three lookups need a current row with an article code, of type
                    // article, order commitment, descriptive, DDT or imported document.
                    if ((Entity as DocumentoOperativoEntity).GetRigheDocumento<RigaDocumentoOperativo>().Count() == 0 || riga == null)
                        return false;
                    if (riga.TipoRiga == TipoRigaDocumento.Articolo || riga.TipoRiga == TipoRigaDocumento.ImpegnoOrdine ||
                        riga.TipoRiga == TipoRigaDocumento.Descrittiva || riga.TipoRiga == TipoRigaDocumento.DDT || riga.TipoRiga == TipoRigaDocumento.DocumentoImportato)
                    {
                        if (!string.IsNullOrWhiteSpace(riga.Articolo))
                            return true;
                    }
                    return false;
                case "CMImportaBarCodeDaFile":
                case "CMImportaBarCode":
                case "CMImportaProdotti":
                case "CMIncollaRigheDaXls":
                    // Bulk row imports need a state other than None and a non-zero counterparty
                    // id, the same test used by SKIncollaRigheXLS further down.
                    if (Entity.EntityState == CardEntityState.None || Entity.IdAnagrafica == 0)
                        return false;
                    return true;
                case "CMImportaNote":
                    if (Entity.EntityState == CardEntityState.None)
                        return false;
                    return true;
                case "CMAttribuzioneMatricole":
                    // Serial-number assignment needs a state other than None, a counterparty, and
                    // at least one imported row managed by serial numbers.
                    if (Entity.EntityState == CardEntityState.None || Entity.IdAnagrafica == 0 || (Entity as DocumentoOperativoEntity).GetRigheDocumento<RigaDocumentoOperativo>().Where(a => a.RigaImportata && a.GestitoMatricole).Count() == 0)
                        return false;
                    return true;
                case "CMNoteLibere":
                    // CMNoteLibere is always disabled in this manager.
                    return false;
                case "CMInserisciNote":
                    if ((Entity as DocumentoOperativoEntity).GetRigheDocumento<RigaDocumentoOperativo>().Count() == 0)
                        return false;
                    // Besides at least one row, the current row must be of one of the listed
                    // types, the card must not be in state None, and the document family and type
                    // must satisfy the innermost condition.
                    if (riga != null)
                    {
                        if (riga.TipoRiga == TipoRigaDocumento.Articolo || riga.TipoRiga == TipoRigaDocumento.ImpegnoOrdine ||
                            riga.TipoRiga == TipoRigaDocumento.Descrittiva ||riga.TipoRiga == TipoRigaDocumento.DettaglioMovimentazione ||
                            riga.TipoRiga == TipoRigaDocumento.DocumentoImportato)
                        {
                            if (Entity.EntityState != CardEntityState.None)
                            {
                                if ((Entity.TipoFamiglia == TipoFamigliaDocumento.CicloPassivo || Entity.TipoFamiglia == TipoFamigliaDocumento.OrdineFornitore ||
                                    (Entity.TipoFamiglia == TipoFamigliaDocumento.DDT  && Entity.TipoDocumento == TipologiaDocumento.DDTRicevuto || Entity.TipoDocumento == TipologiaDocumento.RientroValutaioInConto)))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                    return false;
                case "CMInserisciNoteProdotto":
                    // Uses the same row and state checks as CMInserisciNote. For the DDT family it
                    // accepts DDTRicevuto or RientroValutaioInConto documents, and it also accepts
                    // the CicloPassivo and OrdineFornitore families.
                    if ((Entity as DocumentoOperativoEntity).GetRigheDocumento<RigaDocumentoOperativo>().Count() == 0)
                        return false;
                    if (riga != null)
                    {
                        if (riga.TipoRiga == TipoRigaDocumento.Articolo || riga.TipoRiga == TipoRigaDocumento.ImpegnoOrdine ||
                            riga.TipoRiga == TipoRigaDocumento.Descrittiva || riga.TipoRiga == TipoRigaDocumento.DettaglioMovimentazione ||
                            riga.TipoRiga == TipoRigaDocumento.DocumentoImportato)
                        {
                            if (Entity.EntityState != CardEntityState.None)
                            {
                                if ((Entity.TipoFamiglia == TipoFamigliaDocumento.CicloPassivo || Entity.TipoFamiglia == TipoFamigliaDocumento.OrdineFornitore ||
                                    (Entity.TipoFamiglia == TipoFamigliaDocumento.DDT && (Entity.TipoDocumento == TipologiaDocumento.DDTRicevuto || Entity.TipoDocumento == TipologiaDocumento.RientroValutaioInConto))))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                    return false;

                case "CMEsplodiContributoRAEE":
                    // Expanding the RAEE contribution needs at least one row flagged SoggettoRAEE
                    // and a state other than None.
                    if ((Entity as DocumentoOperativoEntity).GetRigheDocumento<RigaDocumentoOperativo>().Where(a => a.SoggettoRAEE).Count() == 0 || Entity.EntityState == CardEntityState.None)
                        return false;
                    return true;
                case "CMEsplosioneDistintaBase":
                    // The bill-of-materials actions pass the current row to their Abilita helpers,
                    // which return the result.
                    return AbilitaEsplosioneDistintaBase(riga);
                case "CMEsplosioneDistintaBaseKit":
                    return AbilitaEsplosioneDistintaBaseKit(riga);
                case "CMEsplosioneDistintaBaseBundle":
                    return AbilitaEsplosioneDistintaBaseBundle(riga);
                case "CMImplodiDistintaBase":
                    return AbilitaImplodiDistintaBase(riga);
                case "CMDistintaBase":
                    // Only a current row with an article code that is marked as a bill of
                    // materials qualifies.
                    return riga != null && !string.IsNullOrWhiteSpace(riga.Articolo) && riga.IsDistintaBase;
                case "CMPeriodoCompetenza":
                    riga = RigheDocumento.CurrentItem as RigaDocumentoOperativo;
                    // The accrual period needs the RateiRisconti module, and both
                    // GeneraRateiRisconti and TipoRigaRateiRisconti set on the current row.
                    return LicenseHelper.IsEnabled(ModuliGestionali.RateiRisconti) && riga.GeneraRateiRisconti && riga.TipoRigaRateiRisconti;
                case "CMStoricoPrezzi":
                    if (riga == null)
                        return false;
                    if (Entity.EntityState == CardEntityState.None || Entity.IdAnagrafica == 0)
                        return false;
                    // Price history also accepts Nota rows, which the other row lookups in this
                    // method do not include. It still requires a state other than None and a
                    // counterparty.
                    if (riga != null && (riga.TipoRiga == TipoRigaDocumento.Articolo ||
                       riga.TipoRiga == TipoRigaDocumento.ImpegnoOrdine || riga.TipoRiga == TipoRigaDocumento.Descrittiva ||
                       riga.TipoRiga == TipoRigaDocumento.Nota))
                    {
                        return true;
                    }
                    return false;

                case "CMModificaMassivaRighe":
                case "CMInserimentoMultiploProdotti":
                    // Bulk row editing and multiple product insertion are enabled whenever the
                    // card is not in state None.
                    return Entity.EntityState != CardEntityState.None;
                case "CMListiniProdotto":
                    if (Entity.EntityState == CardEntityState.None || (Entity as DocumentoOperativoEntity).GetRigheDocumento<RigaDocumentoOperativo>().Count() == 0)
                        return false;
                    // After the state and row-count checks, the current row must have an article
                    // code and be one of the five listed types.
                    if (riga.TipoRiga == TipoRigaDocumento.Articolo || riga.TipoRiga == TipoRigaDocumento.ImpegnoOrdine ||
                        riga.TipoRiga == TipoRigaDocumento.Descrittiva || riga.TipoRiga == TipoRigaDocumento.DDT ||
                        riga.TipoRiga == TipoRigaDocumento.DocumentoImportato)
                    {
                        if (!string.IsNullOrWhiteSpace(riga.Articolo))
                            return true;
                    }
                    return false;

                case "CMRigaEsplodiRAEE":
                    // Only article rows qualify, and only while the card is not in state None.
                    if (riga.TipoRiga == TipoRigaDocumento.Articolo && Entity.EntityState != CardEntityState.None)
                    {
                        return true;
                    }
                    return false;
                case "SKIncollaRigheXLS":
                    if (Entity.EntityState == CardEntityState.None || Entity.IdAnagrafica == 0)
                        return false;
                    return true;
                    
                case "SKTipoRigaNota":
                case "SKTipoRigaServizio":
                case "SKTipoRigaArticolo":
                case "SKTipoRigaOmaggio":
                case "SKTipoRigaCespite":
                    // The row-type shortcuts work whenever the card is not in state None.
                    if (this.Entity.EntityState != CardEntityState.None)
                        return true;
                    return false;
                case "SKDettagli":
                    // The details shortcut and the Ctrl+E bill-of-materials shortcut pass the
                    // current row to their helpers, which decide the result.
                    return AbilitaDettagli(riga);
                case "SKEsplosioneDistintaBase":
                    return AbilitaEsplosioneDistintaBaseCtrlE(riga);
            }
            // Any action without a case above reaches this line and is allowed, so only the listed
            // actions can be disabled here.
            return true;
        }

        #endregion
    }
}
