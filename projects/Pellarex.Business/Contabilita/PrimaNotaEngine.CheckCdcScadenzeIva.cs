/*
 * Runs the validation checks on a prima nota before it is saved. Each check appends MessageItem
 * entries to the caller's list, and several also raise the shared erroriBloccanti flag through a
 * ref parameter when an error must stop the save. The cost-centre checks compare accounting rows
 * with their analytic rows, pick error or warning from the company analytic parameters, and then
 * confirm that a movement class with numbering exists. The due-date check nets the due-date rows
 * for each IdScadenza and compares them with the row amount. Further checks cover VAT codes and
 * locked or printed registers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.Common;
using Pellarex.Scadenziario;
using Pellarex.Analitica;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
    public partial class PrimaNotaEngine : CardEngineBase
    {
        /// <summary>
        /// Runs only when the accounting licence is on and the entry generates cost-centre
        /// movements. It picks one of two layouts: a single detail movement whose rows point back
        /// to accounting rows through LinkIdRigaPrimaNota, or master/slave linked movements joined
        /// through IdRelation. After either branch it runs the movement-class check whenever linked
        /// movements exist.
        /// </summary>
        private void CheckUpdatePrimaNota_AnaliticaCDC(MessageList messageList)
        {
            string tmpMethodName = this.mItemName;
            // The tick count returned here must reach the StopTime call at the end, so an early
            // return added in between would leave the timing open.
            long tickCount = Common.Logger.StartTime(null, tmpMethodName);

            if (Pellarex.EstroAF.LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.Contabilita) &&
                Entity.GeneraMovimentoCentroDiCosto)
            {
                // Decides the severity of every balance message below: Error when the company sets
                // balancing as blocking, Warning otherwise. This method never sets erroriBloccanti
                // itself.
                bool quadraturaCdcBloccante = AlbeTorCommon.GetParametriAziendaAnalitica(this.AlbeTor).QuadraturaCdcBloccante;

                // The true branch validates the single detail movement. The false branch validates
                // the collection of linked movements.
                if (Entity.DettagliCdc)
                {
                    //Controllo Tipo ripartizione CDC
                    if (Entity.Impostazioni.TipoRipartoCDC != TipoRipartoCdcCom.Entrambi &&
                        ((Entity.Impostazioni.TipoRipartoCDC == TipoRipartoCdcCom.Costi &&
                        Entity.TipoRipartoCausaleAnalitica != TipoRipartoAnalitico.Costo) ||
                        (Entity.Impostazioni.TipoRipartoCDC == TipoRipartoCdcCom.Ricavi &&
                        Entity.TipoRipartoCausaleAnalitica != TipoRipartoAnalitico.Ricavo)))
                    {
                        // Raised when the company's cost-centre split type is only costs or only
                        // revenues and the analytic causal has the other type. A setting of
                        // Entrambi never triggers it.
                        messageList.Add(new MessageItem("E' presente un incongruenza tra il tipo di ripartizione " +
                                                        "della causale analitica e il Centro di Costo indicato"));
                    }

                    //Controllo corretto inserimento righe per i costi per CDC se dettagli collegati
                    if (Entity.GetMovimentoAnaliticoCdc() != null && !this.LinkedEngine)
                    {
                        // Skipped when the engine is linked. Keeps only accounting rows that have
                        // at least one non-deleted analytic row pointing to them, so unlinked rows
                        // are never checked.
                        var queryIds = from rc in Entity.GetRigheContabili()
                                       where Entity.GetMovimentoAnaliticoCdc().Righe.ToList()
                                            .Exists(r => r.State != EntityState.Deleted && r.LinkIdRigaPrimaNota == rc.IdRiga)
                                       select rc;
                        foreach (var rigaContabile in queryIds)
                        {
                            // Compares absolute values with exact equality and no tolerance. For
                            // example, a row with Dare 100 and linked analytic rows of 60 and 40
                            // passes, while rows of 60 and 30 add one message that carries the row
                            // number.
                            if (Math.Abs(rigaContabile.ImportoDareVB + rigaContabile.ImportoAvereVB) !=
                                Math.Abs(Entity.GetMovimentoAnaliticoCdc().Righe.Where(r => r.State != EntityState.Deleted &&
                                        r.LinkIdRigaPrimaNota == rigaContabile.IdRiga).Sum(r => r.CostoVB + r.RicavoVB)))
                            {
                                messageList.Add(new MessageItem("La riga contabile {0} non quadra con il totale delle " +
                                                                "righe del movimento analitico per Centro di Costo a " +
                                                                "dettagli collegato",
                                                                messageType: (quadraturaCdcBloccante) ? MessageType.Error : MessageType.Warning,
                                                                args: rigaContabile.NumeroRiga.ToString()));
                            }
                        }
                    }
                }
                else
                {
                    // A null collection skips every linked-movement check, including the class
                    // check at the end.
                    if (Entity.GetMovimentiAnaliticiCDC() != null)
                    {
                        // Stops at the first master without live slave rows, so at most one such
                        // message is added however many masters are empty.
                        foreach (TestaMovimentoAnaliticoCdcCollegatoEntity testa in Entity.GetMovimentiAnaliticiCDC().Master)
                        {
                            if (Entity.GetMovimentiAnaliticiCDC().UnfilteredSlave.Where(r => r.State != EntityState.Deleted &&
                                                                            r.IdRelation == testa.IdRelation).Count() == 0)
                            {
                                messageList.Add(new MessageItem("I movimenti analitici per Centri di Costo collegati" +
                                                                " per i quali non sono state definite righe di ripartizione" +
                                                                " non verrano generati oppure verranno cancellati"));
                                break;
                            }
                        }

                        // Revenue credit notes are exempt. Otherwise any master in the Ricavi or
                        // Ambo section that is split as Costo adds a single message.
                        if (Entity.TipoDocumentoCollegato != TipologiaDocumento.NotaCredito_Ricavo &&
                            Entity.TipoDocumentoCollegato != TipologiaDocumento.NotaCredito_Ricavo_TitoliPassivi)
                        {
                            if (Entity.GetMovimentiAnaliticiCDC().Master.Where(t => (t.SezioneBilancio == Pellarex.Enum.SezioneBilancio.Ricavi ||
                                                                                t.SezioneBilancio == Pellarex.Enum.SezioneBilancio.Ambo) &&
                                                                                t.TipoRipartizione == TipoRipartoAnalitico.Costo).Count() > 0)
                            {
                                messageList.Add(new MessageItem("Esistono conti contabili di Costo ripartiti come Ricavi"));
                            }
                        }

                        // Purchase invoices are exempt. Otherwise any master in the Costi section
                        // that is split as Ricavo adds a single message.
                        if (Entity.TipoDocumentoCollegato != TipologiaDocumento.FatturaRicevuta &&
                            Entity.TipoDocumentoCollegato != TipologiaDocumento.FatturaAcquisto_Costo_TitoliPassivi)
                        {
                            if (Entity.GetMovimentiAnaliticiCDC().Master.Where(t => t.SezioneBilancio == Pellarex.Enum.SezioneBilancio.Costi &&
                                                                        t.TipoRipartizione == TipoRipartoAnalitico.Ricavo).Count() > 0)
                            {
                                messageList.Add(new MessageItem("Esistono conti contabili di Ricavo ripartiti come Costi"));
                            }
                        }

                        // Any non-deleted slave row with a blank ContoAnalitico produces one Error
                        // message. Unlike the balance checks, its severity does not depend on the
                        // company parameter.
                        if (Entity.GetMovimentiAnaliticiCDC().UnfilteredSlave.Where(r => r.State != EntityState.Deleted &&
                                                                                           String.IsNullOrWhiteSpace(r.ContoAnalitico)).Count() > 0)
                        {
                            messageList.Add(new MessageItem("Alcuni movimenti analitici per centri di costo collegati non hanno definito il Conto Analitico",
                                                            messageType: Pellarex.EstroAF.MessageType.Error));
                        }

                        //Controllo se il movimento dei cdc collegati e completamente sbilanciato Avere/Dare
                        var queryIds = from rc in Entity.GetRigheContabili()
                                       where Entity.GetMovimentiAnaliticiCDC().Master.ToList().Exists(t => t.IdRigaContabile == rc.IdRiga &&
                                       Entity.GetMovimentiAnaliticiCDC().UnfilteredSlave.Exists(r => r.State != EntityState.Deleted &&
                                       r.IdRelation == t.IdRelation))
                                       select rc;
                        // Iterates only over accounting rows that have a master with at least one
                        // live slave row.
                        foreach (var rigaContabile in queryIds)
                        {
                            decimal totaleCDC = 0;
                            // One accounting row can have several masters, so the live slaves of
                            // all of them are summed into one total.
                            foreach (TestaMovimentoAnaliticoCdcCollegatoEntity testa in Entity.GetMovimentiAnaliticiCDC().Master.Where(t => t.IdRigaContabile == rigaContabile.IdRiga).ToList())
                            {
                                totaleCDC += Entity.GetMovimentiAnaliticiCDC().UnfilteredSlave.Where(r => r.State != EntityState.Deleted &&
                                                                                                r.IdRelation == testa.IdRelation).Sum(r => r.CostoVB + r.RicavoVB);
                            }

                            // Both conditions must hold. The second compares against totaleCDC
                            // without taking its absolute value, giving a 0.001 tolerance: a row
                            // of 100 against a total of 99.9995 differs by 0.0005 and adds no
                            // message, while a total of 99.9 adds one.
                            if (Math.Abs(rigaContabile.ImportoDareVB + rigaContabile.ImportoAvereVB) != Math.Abs(totaleCDC)
                                                && Math.Abs(Math.Abs(rigaContabile.ImportoDareVB + rigaContabile.ImportoAvereVB) - totaleCDC) > 0.001M)
                            {
                                // Added once for each unbalanced row, but the text names no row
                                // number.
                                messageList.Add(new MessageItem("Il totale delle righe contabili non quadra con il totale " +
                                                        "dei movimenti analitici per Centri di Costo collegati",
                                                        messageType: (quadraturaCdcBloccante) ? MessageType.Error : MessageType.Warning));
                            }
                        }
                    }
                }

                // Runs in both branches whenever linked movements exist.
                if (Entity.GetMovimentiAnaliticiCDC() != null)
                {
                    this.CheckUpdatePrimaNota_ClasseMovimentiCDC(messageList);
                }
            }

            Common.Logger.StopTime(tickCount);
        }
        /// <summary>
        /// Chooses the movement class in two steps: first from the document properties and then
        /// from the company analytic parameters. It reports an Error only when neither class has
        /// numbering for the financial year, and it does not touch erroriBloccanti.
        /// </summary>
        private void CheckUpdatePrimaNota_ClasseMovimentiCDC(MessageList messageList)
        {
            Esercizio esercizio;
            // The document date selects the financial year. The registration date is used only
            // when the document date is a null date.
            if (DBHelper.IsNullDate(Entity.DataDocumento))
            {
                esercizio = AlbeTorCommon.GetEsercizio(this.AlbeTor, Entity.DataRegistrazione);
            }
            else
            {
                esercizio = AlbeTorCommon.GetEsercizio(this.AlbeTor, Entity.DataDocumento);
            }
            string classeMovimentiCDC = AlbeTorCommon.GetProprietaDocumentoContabile(this.AlbeTor, Entity.Proprieta).ClasseDefaultMovimentiCDC;

            // An IdNumerazione of 0 is treated as having no numbering for this class in that year,
            // which triggers the fallback to the company default.
            if (AlbeTorAnalitica.GetNumerazioneMovimentiCDC(this.AlbeTor, classeMovimentiCDC, esercizio.CodiceEsercizio).IdNumerazione == 0)
            {
                classeMovimentiCDC = AlbeTorCommon.GetParametriAziendaAnalitica(this.AlbeTor).ClasseDefaultMovimentiCDC;
                if (AlbeTorAnalitica.GetNumerazioneMovimentiCDC(this.AlbeTor, classeMovimentiCDC, esercizio.CodiceEsercizio).IdNumerazione == 0)
                {
                    messageList.Add(new MessageItem(String.Format("Attenzione, Default Classe Movimenti CDC non esistente per l'esercizio {0}, verificare valori in proprietà\\parametri azienda", esercizio.CodiceEsercizio),
                                                    messageType: MessageType.Error));
                }
            }
        }
        /// <summary>
        /// All three checks run, in this order, only when the licence is enabled, the entry is
        /// Definitiva and the definition rows are not null.
        /// </summary>
        private void CheckUpdatePrimaNota_RateiRisconti(MessageList messageList)
        {
            if (Pellarex.EstroAF.LicenseHelper.IsEnabled(ModuliGestionali.RateiRisconti) &&
                Entity.TipoPrimaNotaProvvDefinitiva == TipoPrimaNota.Definitiva && this.Entity.RigheDefinizioneRateiRisconti != null)
            {
                this.CheckRigheRateiRisconti(messageList);
                this.CheckQuadraturaRateiRisconti(messageList);
                this.CheckPeriodiCompetenza(messageList);
            }
        }
        private void CheckPresenzaBancaRateEffetti(MessageList result)
        {
            // This warning is suppressed by WarningOff. It applies only to sales receipts
            // registers with a positive VAT sign that have at least one opening due date.
            if (!this.Entity.WarningOff && Entity.TipoRegistro == TipoRegistro.VenditeCorrispettivi && Entity.CausaleEDI.SegnoIVA == Segno.Positivo && Entity.ScadenzeApertura.Count > 0)
            {
                // Adds one message if any customer due date marked as an effect has bank 0.
                if (Entity.ScadenzeApertura.Where(a => a.TipoRata == TipoRata.Cliente && a.Effetto && a.BancaCliente == 0).Count() > 0)
                {
                    result.Add(new MessageItem("Su alcune scadenze di tipo effetto non è stata impostata la banca cliente"));
                }
            }
        }
        /// <summary>
        /// Checks each accounting row that generates due dates against its due-date rows. Errors
        /// reach the caller through the ref flag set in QuadraScadenzeRiga.
        /// </summary>
        private void CheckQuadraturaScadenze(MessageList result, ref bool erroriBloccanti)
        {
            // Summary receipt registrations are never checked.
            if (Entity.TipoDocumento == TipologiaDocumento.RegCorrispettiviRiepilogativo)
            {
                return;
            }
            int tipoMovimento = Entity.CausaleEDI.TipoMovimento;
            IEnumerable<PrimaNotaRigaContabileBase> righeScadenza;
            // For movement types 2 and 3, rows whose IdScadenza is 0 are left out. For any other
            // type, every row that generates due dates is checked, including those with IdScadenza
            // 0.
            if (tipoMovimento == 3 || tipoMovimento == 2)
            {
                righeScadenza = from r in Entity.GetRigheContabili()
                                where r.GeneraScadenze && r.IdScadenza != 0
                                select r;
            }
            else
            {
                righeScadenza = from r in Entity.GetRigheContabili()
                                where r.GeneraScadenze
                                select r;
            }
            decimal importoRiga = 0, importoRigaVB = 0;

            foreach (var r in righeScadenza)
            {
                // Dare counts as positive and Avere as negative, matching the netting in
                // QuadraScadenzeRiga. A row is treated as Dare if either its currency or its base
                // amount is non-zero. For example, Avere 50 gives -50.
                if (r.ImportoDare != 0 || r.ImportoDareVB != 0)
                {
                    importoRiga = r.ImportoDare;
                    importoRigaVB = r.ImportoDareVB;
                }
                else
                {
                    importoRiga = -r.ImportoAvere;
                    importoRigaVB = -r.ImportoAvereVB;
                }
                // DocumentoInDivisa decides whether the currency amount must balance as well as
                // the base amount.
                QuadraScadenzeRiga(result, r.NumeroRiga, r.IdScadenza, r.TipoScadenzaCollegata, importoRiga, importoRigaVB, Entity.DocumentoInDivisa, ref erroriBloccanti);
            }
        }
        /// <summary>
        /// Flags VAT rows that use a non-deductible rate when the rate has no self-invoice code.
        /// Every such row adds an Error, and the blocking flag is set once.
        /// </summary>
        protected virtual void CheckCodIva(MessageList result, ref bool erroriBloccanti)
        {
            // Keeps only the rates whose CodiceIvaAutofattura is blank.
            var aliquoteIvaNonDetraibili = (from aliq in AlbeTorCommon.GetAliquotaIvaArray(this.AlbeTor).ToList()
                                            where string.IsNullOrWhiteSpace(aliq.CodiceIvaAutofattura)
                                            select aliq).ToList();
            
            // Excludes the VENT code. A row is included only when the document is intra-community,
            // the row is reverse charge, or a self-invoice is generated, and only when a
            // non-deductible amount appears on either the rate or the row.
            var righeIvaNonDetraibili = (from riga in ((PrimaNotaDocumentoEntity)Entity).RigheIva
                                         join aliquota in aliquoteIvaNonDetraibili on riga.CodiceIva equals aliquota.Iva
                                         where (riga.CodiceIva != "VENT")
                                         && (((PrimaNotaDocumentoEntity)Entity).Intracomunitario
                                         || riga.ReverseCharge || ((PrimaNotaDocumentoEntity)Entity).GeneraAutofattura)
                                         && (aliquota.AliquotaACosto != 0 || aliquota.AliquotaIndetraibile != 0
                                         || riga.IndetraibileVB != 0 || riga.Indetraibile != 0)
                                         select riga);

            // The query is evaluated twice, once for Count and once for the loop.
            if (righeIvaNonDetraibili.Count() > 0)
            {
                foreach (var riga in righeIvaNonDetraibili)
                {
                    result.Add(new MessageItem("Alla riga {0} è stata inserita un'aliquota Iva Non Detraibile senza l'indicazione in anagrafica dell'aliquota per l'autofattura\\integrazione", messageType: MessageType.Error, args: riga.NumeroRiga.ToString()));
                }
                erroriBloccanti = true;
            }
        }
        /// <summary>
        /// Nets the due-date rows that share idScadenza and requires an exact match with the row
        /// amount. A mismatch adds an Error and sets erroriBloccanti.
        /// </summary>
        private void QuadraScadenzeRiga(MessageList result, int nrRiga, int idScadenza, TipoRata tipoScadenza, decimal importoRiga, decimal importoRigaVB,
            bool quadraValuta, ref bool erroriBloccanti)
        {
            // Customer rows are matched against opening due dates. Every other type is matched
            // against closing due dates.
            var scadenze = (tipoScadenza == TipoRata.Cliente) ? Entity.ScadenzeApertura : Entity.ScadenzeChiusura;
            // A due-date row counts as Dare if either Dare amount is non-zero, otherwise as Avere.
            // These two sets never overlap.
            var dareScad = from r in scadenze where r.IdScadenza == idScadenza && (r.ImportoDare != 0 || r.ImportoDareVB != 0) select r;
            var avereScad = from r in scadenze where r.IdScadenza == idScadenza && (r.ImportoDare == 0 && r.ImportoDareVB == 0) select r;
            // Net equals Dare minus Avere, the same sign rule as the caller uses. For example, an
            // accounting row with Avere 50 (so -50) balances against due-date rows with Avere 30
            // and 20 (net -50).
            var importoScadenze = dareScad.Sum(a => a.ImportoDare) - avereScad.Sum(a => a.ImportoAvere);
            var importoScadenzeVB = dareScad.Sum(a => a.ImportoDareVB) - avereScad.Sum(a => a.ImportoAvereVB);
            bool scadenzeValide = false;
            // A document in foreign currency must match in both currency and base amount.
            // Otherwise only the base amount is compared.
            if (quadraValuta)
            {
                scadenzeValide = (importoScadenze == importoRiga && importoScadenzeVB == importoRigaVB);
            }
            else
            {
                scadenzeValide = (importoScadenzeVB == importoRigaVB);
            }
            if (scadenzeValide == false)
            {
                result.Add(new MessageItem("L'importo della riga numero {0} non quadra con le scadenze", messageType: MessageType.Error, args: nrRiga.ToString()));
                erroriBloccanti = true;
            }
        }

        /// <summary>
        /// Summary registrations skip these register checks.
        /// </summary>
        protected virtual void CheckBollatiStampati(MessageList result, ref bool erroriBloccanti)
        {
            if (Entity.TipoDocumento != TipologiaDocumento.RegRiepilogativo && Entity.TipoDocumento != TipologiaDocumento.RegCorrispettiviRiepilogativo)
            {
                // Looks up the general register for the year and month of the registration date.
                // The next line does the same for the competence date.
                RegistriBollati registroData = AlbeTorContabilita.GetRegistriBollati(this.AlbeTor, (short)Entity.DataRegistrazione.Year, (short)Entity.DataRegistrazione.Month, Pellarex.Enum.TipoRegistro.RegistroGenerale, Entity.SezionaleIva, Entity.TipoPrimaNotaContDoc);
                RegistriBollati registroDataComp = AlbeTorContabilita.GetRegistriBollati(this.AlbeTor, (short)Entity.DataCompetenzaContabile.Year, (short)Entity.DataCompetenzaContabile.Month, Pellarex.Enum.TipoRegistro.RegistroGenerale, Entity.SezionaleIva, Entity.TipoPrimaNotaContDoc);

                // Locked entries on the registration date block the save.
                if (registroData.ScrittureContabiliBloccate)
                {
                    result.Add(new MessageItem("Scritture Contabili Bloccate per la Data Registrazione selezionata.", messageType: MessageType.Error));
                    erroriBloccanti = true;
                }

                // Locked entries on the competence date only produce a warning and do not set the
                // blocking flag.
                if (registroDataComp.ScrittureContabiliBloccate)
                {
                    result.Add(new MessageItem("Scritture Contabili Bloccate per la Data di Competenza selezionata.", messageType: MessageType.Warning));
                }

                //Controllo che la Registrazione non sia nella fase di stampa
                if (registroData.LibroGiornaleStampatoCorrente)
                {
                    // Only the register for the registration date is checked for an already
                    // printed journal. This condition blocks the save.
                    result.Add(new MessageItem("Libro giornale già stampato", messageType: MessageType.Error));
                    erroriBloccanti = true;
                }
            }
        }

        /// <summary>
        /// Does nothing here. Because it is virtual, a derived engine can supply VAT parameter
        /// checks.
        /// </summary>
        protected virtual void CheckParametriIva(MessageList result, ref bool erroriBloccanti)
        {

        }

        /// <summary>
        /// Does nothing here. Because it is virtual, a derived engine can supply plafond checks.
        /// </summary>
        protected virtual void CheckPlafond(MessageList messageList, ref bool erroriBloccanti)
        {

        }

    }
}
