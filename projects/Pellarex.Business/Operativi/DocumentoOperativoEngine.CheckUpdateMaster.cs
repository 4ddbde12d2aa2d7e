/*
 * Validates a document header before it is saved and collects every problem as a warning in the
 * caller's MessageList instead of stopping at the first one. CheckUpdateMaster runs the checks in
 * a fixed order, grouped into sections timed with Logger. The checks cover totals and deferred
 * VAT, the VAT type of customer-register rows and header expenses, the fiscal year and numbering,
 * licences, Intrastat, due dates, numbering sequence, authorization thresholds, zero totals and
 * analytic accounting. The data comes from Entity, its Impostazioni and lookups through AlbeTor,
 * and some checks are handed to Intrastat, due-date and transport data layers.
 * CheckUpdate_Analitica, which in turn calls VerificaEsistenzaAnalitica, runs only under the
 * Analitica licence, and CheckUpdate_IvaAlMargineMetodoGlobale is an empty overridable hook.
 */
using Pellarex.Acquisti;
using Pellarex.Common;
using Pellarex.Contabilita;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Data;
using Pellarex.EstroAF.Factories;
using Pellarex.Intrastat;
using Pellarex.Scadenziario;
using Pellarex.Servizi;
using Pellarex.Tabelle;
using Pellarex.Trasporti;
using Pellarex.Vendite;
using System;
using System.Data;
using System.Linq;

namespace Pellarex.Operativi
{
    public partial class DocumentoOperativoEngine : DocumentoCommonEngine
    {
        /// <summary>
        /// Every message this method adds itself is a MessageType.Warning. The order of the checks
        /// decides the order of the messages in the list. A derived engine can override the method,
        /// so any checks added there run in addition to these only if it calls base.
        /// </summary>
        protected virtual void CheckUpdateMaster(MessageList messageList)
        {
            // Three timers are nested here. Token 1 and token 0 stay open for the whole method and
            // are stopped in reverse order at the end, while token 2 covers only the first
            // section.
            var log_token_1 = Logger.StartTime(" * CheckUpdateMaster Base * ", mItemName);
            var log_token_0 = Logger.StartTime(null, mItemName);
            var log_token_2 = Logger.StartTime(" * CheckUpdateMaster Base - 0 * ", mItemName);
            // Catches an accounting document with deferred VAT that has nothing left to pay but
            // still carries tax. For example, TotaleDaPagareVB 0 with TotaleImpostaVB 22 gives a
            // warning.
            if (Entity.DocumentoContabile && Entity.IvaEsigibilitaDifferita && Entity.TotaleDaPagareVB == 0 && Entity.TotaleImpostaVB != 0)
                messageList.Add(new MessageItem("Attenzione, non è possibile registrare un documento in sospensione con totale da pagare uguale a zero ma imposta valorizzata. In questo modo l'imposta non verrà mai liquidata.\n Si consiglia di togliere il flag In Sospensione/Iva per Cassa per far liquidare immediatamente l'imposta." , -1, MessageType.Warning));
            // Looks up the fiscal year that contains DataRegistrazione. The message is tied to the
            // DataRegistrazione field so it can point at that input.
            if (!Common.AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataRegistrazione).IsValid)
                messageList.Add(new MessageItem("La data di registrazione del documento, è riferita ad un esercizio inesistente.", -1, "DataRegistrazione", MessageType.Warning));
            // Warns when the numbering returned by GetNumerazioneDocumento is not valid.
            if (!GetNumerazioneDocumento().IsValid)
                messageList.Add(new MessageItem("La Numerazione scelta non è definita", -1, MessageType.Warning));
            // For accounting documents on the customer register, each non-note row must use a VAT
            // rate of type Esclusa.
            if (Entity.TipoRegistro == TipoRegistro.Cliente && Entity.DocumentoContabile)
            {
                foreach (RigaDocumentoOperativo riga in Entity.GetRigheDocumento<RigaDocumentoOperativo>())
                {
                    // Note rows carry no VAT rate, so they are skipped.
                    if (riga.TipoRiga == TipoRigaDocumento.Nota)
                        continue;
                    // Resolves the row's VAT code to its VAT type through the document's VAT
                    // summary.
                    var tipoiva = Entity.CastellettoIvaEDI.LeggiTipoIva(riga.Iva);

                    switch (tipoiva)
                    {
                        // A taxable rate gets its own message, with the rate code passed as
                        // argument {0}.
                        case TipoIva.Imponibile:
                            messageList.Add(new MessageItem("L'aliquota iva {0} inserita sulla registrazione è imponibile, ma la proprietà indica di generare una prima nota contabile.", -1, MessageType.Warning, new[] { riga.Iva }));
                            break;
                        // Esclusa is the only type that passes without a message.
                        case TipoIva.Esclusa:
                            break;
                        // Every other VAT type falls through to the generic warning.
                        default:
                            messageList.Add(new MessageItem("L'aliquota iva {0} inserita sulla registrazione non è fuori campo iva.", -1, MessageType.Warning, new[] { riga.Iva }));
                            break;
                    }
                }
            }

            // For example, Acconto 150 with TotaleDocumento 100 gives a warning. A zero down
            // payment is never checked.
            if (Entity.Acconto != 0 && Entity.Acconto > Entity.TotaleDocumento)
                messageList.Add(new MessageItem("L'importo dell'acconto in cassa è superiore al totale documento" , -1, MessageType.Warning));

            // The VAT summary itself reports when the document uses more rates than it can hold.
            if (Entity.CastellettoIvaEDI.AliquoteSuperate)
                messageList.Add(new MessageItem("E' stato superato il numero massimo di aliquote iva.", -1, MessageType.Warning));

            // The next six blocks repeat one rule for each header expense on customer-register
            // documents. A block applies only when that expense is non-zero and the settings name
            // a VAT code for it. The expense's rate must then be both NonPartecipa for reduced
            // taxation and of type Esclusa.
            if (Entity.TipoRegistro == TipoRegistro.Cliente)
            {
                if (Entity.CodaDocumento.SpeseSpedizione != 0 && !string.IsNullOrWhiteSpace(Entity.Impostazioni.AliquotaIvaSpedizione))
                {
                    var aliquotaIva = Common.AlbeTorCommon.GetAliquotaIva(AlbeTor, Entity.Impostazioni.AliquotaIvaSpedizione);
                    // Either failing condition is enough for a warning. For example, an Esclusa
                    // rate that takes part in a reduced-taxation scheme still warns.
                    if (aliquotaIva.TipoAliquotaFiscalitaAgevolata != TipoFiscalitaAgevolata.NonPartecipa || aliquotaIva.TipologiaIva != TipoIva.Esclusa)
                        messageList.Add(new MessageItem("L'aliquota iva delle spese di spedizione deve essere fuori campo iva.", -1, MessageType.Warning));
                }

                if (Entity.CodaDocumento.SpeseImballo != 0 && !string.IsNullOrWhiteSpace(Entity.Impostazioni.AliquotaIvaSpeseImballo))
                {
                    var aliquotaIva = Common.AlbeTorCommon.GetAliquotaIva(AlbeTor, Entity.Impostazioni.AliquotaIvaSpeseImballo);
                    if (aliquotaIva.TipoAliquotaFiscalitaAgevolata != TipoFiscalitaAgevolata.NonPartecipa || aliquotaIva.TipologiaIva != TipoIva.Esclusa)
                        messageList.Add(new MessageItem("L'aliquota iva delle spese di imballo deve essere fuori campo iva.", -1, MessageType.Warning));
                }

                if (Entity.CodaDocumento.SpeseBolli != 0 && !string.IsNullOrWhiteSpace(Entity.Impostazioni.AliquotaIvaSpeseBolli))
                {
                    var aliquotaIva = Common.AlbeTorCommon.GetAliquotaIva(AlbeTor, Entity.Impostazioni.AliquotaIvaSpeseBolli);
                    if (aliquotaIva.TipoAliquotaFiscalitaAgevolata != TipoFiscalitaAgevolata.NonPartecipa || aliquotaIva.TipologiaIva != TipoIva.Esclusa)
                        messageList.Add(new MessageItem("L'aliquota iva delle spese bolli deve essere fuori campo iva.", -1, MessageType.Warning));
                }

                if (Entity.CodaDocumento.SpeseIncasso != 0 && !string.IsNullOrWhiteSpace(Entity.Impostazioni.AliquotaIvaSpeseIncasso))
                {
                    var aliquotaIva = Common.AlbeTorCommon.GetAliquotaIva(AlbeTor, Entity.Impostazioni.AliquotaIvaSpeseIncasso);
                    if (aliquotaIva.TipoAliquotaFiscalitaAgevolata != TipoFiscalitaAgevolata.NonPartecipa || aliquotaIva.TipologiaIva != TipoIva.Esclusa)
                        messageList.Add(new MessageItem("L'aliquota iva delle spese di incasso deve essere fuori campo iva.", -1, MessageType.Warning));
                }

                if (Entity.CodaDocumento.SpeseVarie != 0 && !string.IsNullOrWhiteSpace(Entity.Impostazioni.AliquotaIvaSpeseVarie))
                {
                    var aliquotaIva = Common.AlbeTorCommon.GetAliquotaIva(AlbeTor, Entity.Impostazioni.AliquotaIvaSpeseVarie);
                    if (aliquotaIva.TipoAliquotaFiscalitaAgevolata != TipoFiscalitaAgevolata.NonPartecipa || aliquotaIva.TipologiaIva != TipoIva.Esclusa)
                        messageList.Add(new MessageItem("L'aliquota iva delle spese varie deve essere fuori campo iva.", -1, MessageType.Warning));
                }

                if (Entity.CodaDocumento.SpeseAccessorie != 0 && !string.IsNullOrWhiteSpace(Entity.Impostazioni.AliquotaIvaSpeseAccessorie))
                {
                    var aliquotaIva = Common.AlbeTorCommon.GetAliquotaIva(AlbeTor, Entity.Impostazioni.AliquotaIvaSpeseAccessorie);
                    if (aliquotaIva.TipoAliquotaFiscalitaAgevolata != TipoFiscalitaAgevolata.NonPartecipa || aliquotaIva.TipologiaIva != TipoIva.Esclusa)
                        messageList.Add(new MessageItem("L'aliquota iva delle spese accessorie deve essere fuori campo iva.", -1, MessageType.Warning));
                }
            }
            // The first section ends here. Each following section is timed separately, so slow
            // checks can be found in the log.
            Logger.StopTime(log_token_2);
            var log_token_3 = Logger.StartTime(" * CheckUpdateMaster Base - 1 * ", mItemName);
            // Checks whether the document's registry record is blocked, adding its messages to the
            // same list.
            CheckAnagraficaBloccata(messageList);

            Logger.StopTime(log_token_3);
            var log_token_4 = Logger.StartTime(" * CheckUpdateMaster Base - 2 * ", mItemName);
            // When the document is set to post to the warehouse, RigheMovimentoMagazzino must find
            // at least one row that produces a movement. The message asks the user whether to
            // continue without the warehouse posting.
            if (Entity.OpzioniDocumento.RegistraMagazzino)
            {
                if (!RigheMovimentoMagazzino())
                    messageList.Add(new MessageItem("Non ci sono righe che generano una registrazione di magazzino.\nContinuare senza effettuare la registrazione di magazzino?", -1, MessageType.Warning));
            }

            // Account checks run only for accounting documents and only with the Contabilita
            // licence.
            if (Entity.DocumentoContabile && LicenseHelper.IsEnabled(ModuliGestionali.Contabilita))
            {
                CheckConti(messageList);
            }
            // For Intrastat, the data layer receives the goods value, the shipping cost, the year
            // of registration, and the document's Intrastat header and causale.
            if (Entity.GeneraIntrastat)
            {
                var idin = CreateDataLayer<IntrastatDataLayer>("IntrastatDataLayer");
                // Note rows and DetrazioneAgricola rows are excluded from the goods value. For
                // example, goods rows of 100 and 40 plus a DetrazioneAgricola row give 140.
                var importoMerce = Entity.GetRigheDocumento<RigaDocumentoOperativo>().Cast<RigaDocumentoOperativo>().Where(riga => (riga.TipoRiga != TipoRigaDocumento.Nota && riga.TipoRiga != TipoRigaDocumento.DetrazioneAgricola)).Sum(a => a.ImportoNettoRigaVB);
                idin.CheckUpdate(messageList, importoMerce, Entity.CodaDocumento.SpeseSpedizioneVB, Entity.DataRegistrazione.Year, Entity.TestaIntrastat, Entity.CausaleIntrastat);
            }
            // The opening and closing due dates are checked by the due-dates data layer.
            if (Entity.GeneraScadenze)
            {
                var scadenzeDataLayer = CreateDataLayer<ScadenzeDataLayer>("ScadenzeDataLayer");
                scadenzeDataLayer.CheckUpdate(messageList, Entity.ScadenzeApertura, Entity.ScadenzeChiusura, true);
            }
            Logger.StopTime(log_token_4);
            var log_token_6 = Logger.StartTime(" * CheckUpdateMaster Base - 4 * ", mItemName);
            // The numbering checks need a numbering definition, and they are skipped for manual
            // numbering or when WarningOff is set.
            if (Entity.NumerazioneDocumentoEDI != null)
            {
                if (!Entity.NumerazioneDocumentoEDI.NumerazioneManuale && !Entity.WarningOff)
                {
                    // Because && binds tighter than ||, this reads as two cases. The first case is
                    // a document of family Documento that is not one of the trade-in or ClickPoint
                    // types. The second case is a non-accounting document of family
                    // CommessaDiManifattura or OrdineFornitore.
                    if (Entity.TipoFamiglia == TipoFamigliaDocumento.Documento && !Entity.NumerazioneDocumentoEDI.NumerazioneManuale &&
                        Entity.TipoDocumento != TipologiaDocumento.PPAttivoTradeIn &&
                        Entity.TipoDocumento != TipologiaDocumento.PPPassivoTradeIn &&
                        Entity.TipoDocumento != TipologiaDocumento.ORDINE_DI_VENDITA_TRADEIN &&
                        (Entity.TipoDocumento != TipologiaDocumento.ClickPoint && Entity.TipoDocumento != TipologiaDocumento.ClickPointPassivo) ||
                        (Entity.TipoFamiglia == TipoFamigliaDocumento.CommessaDiManifattura || Entity.TipoFamiglia == TipoFamigliaDocumento.OrdineFornitore) && !Entity.DocumentoContabile)
                    {
                        // The sequence of number and date is checked only while a number still has
                        // to be assigned.
                        if (Entity.NumerazioneDaAssegnare)
                        {
                            CheckSequenzaNumeroData(messageList);
                        }
                    }
                }

                // Accounting documents of family CommessaDiManifattura are handled here instead.
                // They are checked against the numbering when a number is still to be assigned or
                // when the number was edited.
                if (!Entity.NumerazioneDocumentoEDI.NumerazioneManuale && !Entity.WarningOff && Entity.TipoFamiglia == TipoFamigliaDocumento.CommessaDiManifattura && Entity.DocumentoContabile)
                {
                    if (Entity.NumerazioneDaAssegnare || Entity.NumeroDocumentoModificato)
                    {
                        CheckNumerazioneDocumento(messageList);
                    }
                }
            }

            // The message is tied to CondizionePagamento, because automatic closing of due dates
            // clashes with deferred VAT.
            if (Entity.IvaEsigibilitaDifferita && Entity.Impostazioni.ChiusuraAutomaticaScadenze)
                messageList.Add(new MessageItem("Non è possibile eseguire una chiusura automatica su un documento soggetto a I.V.A. Differita", -1, "CondizionePagamento", MessageType.Warning));

            // Warns when the company uses cash-basis VAT but the document neither generates a
            // journal entry nor is marked as deferred VAT.
            if (!Entity.GeneraPrimaNota && Common.AlbeTorCommon.GetParametriAziendaContabili(AlbeTor).AziendaIVAPerCassa && !Entity.IvaEsigibilitaDifferita)
                messageList.Add(new MessageItem("Azienda soggetta ad IVA per cassa ma documento non indicato come esigibilità IVA differita", -1, MessageType.Warning));

            Logger.StopTime(log_token_6);

            // The VAT-exemption check of the document's rates runs only without the Contabilita
            // licence.
            if (!LicenseHelper.IsEnabled(ModuliGestionali.Contabilita))
            {
                var log_token_9 = Logger.StartTime(" * CheckUpdateMaster Base - 5 * ", mItemName);
                CheckAliquoteIvaEsenzioneDocumento(messageList);
                Logger.StopTime(log_token_9);
            }

            var log_token_10 = Logger.StartTime(" * CheckUpdateMaster Base - 5bis * ", mItemName);
            // The letters of intent are always checked, whatever the licence.
            CheckDichiarazioniIntento(messageList);
            Logger.StopTime(log_token_10);

            var log_token_11 = Logger.StartTime(" * CheckUpdateMaster Base - 6 * ", mItemName);
            // With the Scadenze licence, an empty customer or supplier account is reported on the
            // ContoClienteFornitore field. The check does not apply when the counterparty is
            // DestinatarioDiversoDST, when there is no registry type, or when the document is a
            // DOCUMENTO_CONSEGNA.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Scadenze) && string.IsNullOrEmpty(Entity.ContoClienteFornitore) && Entity.TipologiaControparte != TipoAnagraficaOperativa.DestinatarioDiversoDST && Entity.TipologiaAnagrafica != TipoAnagrafica.Nessuno && Entity.TipoDocumento != TipologiaDocumento.DOCUMENTO_CONSEGNA)
            {
                messageList.Add(new MessageItem("Compilare il conto contabile relativo all'anagrafica", -1, "ContoClienteFornitore", MessageType.Warning));
            }
            // The inner if is the whole body of the outer one. The warning needs no Contabilita
            // licence, RegistraDocumento set, and a document type from the listed credit-note,
            // trade-in and ClickPoint types.
            if (!LicenseHelper.IsEnabled(ModuliGestionali.Contabilita) && Entity.OpzioniDocumento.RegistraDocumento)
                if (Entity.TipoDocumento == TipologiaDocumento.FATTURA_USCITA_CCF || Entity.TipoDocumento == TipologiaDocumento.FATTURAUSCITACCFSTORNO ||
                    Entity.TipoDocumento == TipologiaDocumento.FATTURA_USCITA_NC || Entity.TipoDocumento == TipologiaDocumento.FATTURAUSCITANCSTORNO
                    || Entity.TipoDocumento == TipologiaDocumento.FATTURA_ENTRATA_NC || Entity.TipoDocumento == TipologiaDocumento.FATTURAENTRATANCSTORNO || Entity.TipoDocumento == TipologiaDocumento.PPPassivoTradeIn
                    || Entity.TipoDocumento == TipologiaDocumento.ClickPoint || Entity.TipoDocumento == TipologiaDocumento.ORDINE_DI_VENDITA_TRADEIN || Entity.TipoDocumento == TipologiaDocumento.ClickPointPassivo)
                    messageList.Add(new MessageItem("Si sta cercando di registrare il documento in contabilità, ma non si disponde della licenza corretta per l'operazione", -1, MessageType.Warning));

            // Without the Magazzino licence, asking either to post a warehouse movement or to
            // update warehouse values gives the same warning.
            if (!LicenseHelper.IsEnabled(ModuliGestionali.Magazzino))
                if (Entity.OpzioniDocumento.RegistraMagazzino || Entity.OpzioniDocumento.AggiornaValoriMagazzino)
                    messageList.Add(new MessageItem("Si sta cercando di creare o aggiornare un movimento di magazzino, ma non si disponde della licenza corretta per l'operazione", -1, MessageType.Warning));

            if (LicenseHelper.IsEnabled(ModuliGestionali.GestioneAutorizzazioni))
            {
                // The threshold check runs only for documents whose authorization state is still
                // Vuoto and whose properties name an authorization class.
                if (Entity.StatoAutorizzazione == StatoAutorizzazione.Vuoto && !string.IsNullOrEmpty(Entity.ProprietaEDI.ClasseAutorizzazione))
                {

                    ClasseAutorizzazione classeAutorizzazione = AlbeTorTabelle.GetClasseAutorizzazione(AlbeTor, Entity.ProprietaEDI.ClasseAutorizzazione);

                    // SogliasuImponibile chooses whether the taxable amount or the document total
                    // is compared with the threshold. A non-zero old value means the document was
                    // saved before. For example, with a threshold of 1000, a taxable amount now at
                    // 1200 and an old taxable amount of 800 give a warning.
                    if (classeAutorizzazione.SogliasuImponibile && (Entity.TotaleImponibileVB > classeAutorizzazione.SogliaAutorizzazione) && Entity.OldTotImponibileVB != 0)
                        messageList.Add(new MessageItem("Il documento in precedenza è stato salvato con Stato Autorizzativo Ordinario (sotto la soglia autorizzativa),  l'imponibile del documento ora risulta invece sopra la soglia autorizzativa.", -1, MessageType.Warning));
                    else
                        if (!classeAutorizzazione.SogliasuImponibile && (Entity.TotaleDocumentoVB > classeAutorizzazione.SogliaAutorizzazione) && Entity.OldTotDocumentoVB != 0)
                        messageList.Add(new MessageItem("Il documento in precedenza è stato salvato con Stato Autorizzativo Ordinario (sotto la soglia autorizzativa), il totale del documento ora risulta invece sopra la soglia autorizzativa.", -1, MessageType.Warning));
                }
            }
            //Totale documento uguale a zero
            if (!Entity.WarningOff)
            {
                // With warnings on, a zero total warns for an OrdineAFornitore and for every other
                // type except Preventivo and DOCUMENTO_CONSEGNA.
                if (Entity.TotaleDocumento == 0 && Entity.TipoDocumento == TipologiaDocumento.OrdineAFornitore)
                {
                    // The cast through object compiles whatever Entity's static type is. At run
                    // time it throws InvalidCastException if the instance is not a
                    // DocumentoAcquistoEntity.
                    if (((DocumentoAcquistoEntity)(object)Entity).ChiusuraAValore)
                        messageList.Add(new MessageItem("Il totale del documento è 0", -1, MessageType.Warning));
                    else
                        messageList.Add(new MessageItem("Il totale del documento è 0", -1, MessageType.Warning));
                }else
                    if (Entity.TotaleDocumento == 0 && Entity.TipoDocumento != TipologiaDocumento.Preventivo && Entity.TipoDocumento != TipologiaDocumento.DOCUMENTO_CONSEGNA)
                        messageList.Add(new MessageItem("Il totale del documento è 0", -1, MessageType.Warning));
            }
            else
            {
                // With WarningOff set, only a supplier order with a zero total that closes by
                // value still warns.
                if (Entity.TotaleDocumento == 0 && Entity.TipoDocumento == TipologiaDocumento.OrdineAFornitore && ((DocumentoAcquistoEntity)(object)Entity).ChiusuraAValore)
                    messageList.Add(new MessageItem("Il totale del documento è 0", -1, MessageType.Warning));
            }

            // For example, TotaleDocumento 100, Abbuono 30 and Acconto 80 leave -10, which gives a
            // warning. When both amounts are zero the check is skipped.
            if (Entity.Abbuono != 0 || Entity.Acconto != 0)
                if ((Entity.TotaleDocumento - Entity.Abbuono - Entity.Acconto) < 0)
                    messageList.Add(new MessageItem("L'importo della somma di Acconto in Cassa e Abbuono è superiore al Totale del Documento", -1, MessageType.Warning));

            // Only a positive down payment on a deferred-VAT document triggers this.
            if (Entity.IvaEsigibilitaDifferita && Entity.Acconto > 0)
                messageList.Add(new MessageItem("E' stato impostato il flag di 'Iva ad Esigibilità Differita\\IVA per Cassa' ed è stato specificato un importo di acconto, in questa situazione la registrazione dell'incasso dell'Acconto non verrà effettuata. Sarà necessario registrarla manualmente.", -1, MessageType.Warning));
            // In this class the hook is empty, so it adds nothing unless a derived engine
            // overrides it.
            CheckUpdate_IvaAlMargineMetodoGlobale(messageList);
            // The header and row analytic checks run only with the Analitica licence.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                CheckUpdate_Analitica(messageList);
            }

            // The carrier services are checked only with the Trasporti licence, when shipping
            // costs are charged and cost categories for transport are used.
            if ((LicenseHelper.IsEnabled(ModuliGestionali.Trasporti) &&
                Entity.CodaDocumento.AddebitaSpeseSpedizione) &&
                Entity.CodaDocumento.UsaCategorieCostoTrasporto)
            {
                var trasportiDL = CreateDataLayer<TrasportiDataLayer>("TrasportiDataLayer");
                trasportiDL.CheckServiziVettoreDocumento(Entity, messageList);
            }

            Logger.StopTime(log_token_11);


            var log_token_12 = Logger.StartTime(" * CheckUpdateMaster Base - 7 * ", mItemName);
            // The cost-centre and job analytic checks run after the timed section 6 closes, each
            // in its own timed section.
            CheckUpdate_Master_AnaliticaCDC(messageList);
            Logger.StopTime(log_token_12);

            var log_token_13 = Logger.StartTime(" * CheckUpdateMaster Base - 8 * ", mItemName);
            CheckUpdate_Master_AnaliticaCom(messageList);
            Logger.StopTime(log_token_13);
            // The outer timers are stopped last, in the reverse of their start order.
            Logger.StopTime(log_token_0);
            Logger.StopTime(log_token_1);
        }

        /// <summary>
        /// Warns when rows use analytic accounting but the header has no analytic causale. It then
        /// always goes on to check the rows against their accounts.
        /// </summary>
        private void CheckUpdate_Analitica(MessageList messageList)
        {
            // An empty header causale is the only case that looks at the rows.
            if (string.IsNullOrEmpty(Entity.CodCausaleCommessa))
            {
                // A row counts when its CausaleAnalitica is not blank.
                if (Entity.GetRigheDocumento<RigaDocumentoOperativo>().Where(a => !string.IsNullOrWhiteSpace(a.CausaleAnalitica)).Count() > 0)
                {
                    messageList.Add(
                        new MessageItem("Non è stata impostata una Causale Analitica di testa in presenza di righe che gestiscono analitica",
                            -1, MessageType.Warning));
                }
            }

            // This call runs whether or not the warning above was added.
            VerificaEsistenzaAnalitica(messageList);
        }

        /// <summary>
        /// Compares each row with its chart-of-accounts entry. It adds a message for each row whose
        /// account requires a cost-centre analytic movement that the row does not generate.
        /// </summary>
        private void VerificaEsistenzaAnalitica(MessageList messageList)
        {
            // The check is enabled by a company analytic setting, and with it off nothing is
            // checked.
            if (Entity.Impostazioni.ParametriAziendaAnaliticaEDI.VerificaEsistenzaAnalitica)
            {
                foreach (var riga in Entity.GetRigheDocumento<RigaDocumentoOperativo>())
                {
                    // The account is looked up for every row, including note rows. The message
                    // carries the row number and the account code as arguments {0} and {1}.
                    if (Common.AlbeTorCommon.GetPianoDeiConti(AlbeTor, riga.ContoContabile).GeneraMovimentoAnaliticoCDC)
                        if (!riga.GeneraMovimentoAnaliticoCDC)
                            messageList.Add(new MessageItem("La riga documento {0} non genera Movimentazione Analitica per Centro di Costo sebbene il conto contabile {1} lo preveda", -1, Entity.Impostazioni.ParametriAziendaAnaliticaEDI.QuadraturaCdcBloccante ? MessageType.Warning : MessageType.Warning, new[] { riga.NumeroRiga.ToString(), riga.ContoContabile }));
                }
            }
        }

        /// <summary>
        /// Called from CheckUpdateMaster. Its body is empty, so the base engine adds no margin-VAT
        /// checks.
        /// </summary>
        protected virtual void CheckUpdate_IvaAlMargineMetodoGlobale(MessageList messageList) { }
    }
}
