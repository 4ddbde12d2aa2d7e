/*
 * Runs validation checks on a prima nota before it is updated. Each check adds Warning or Error
 * items to a shared MessageList, and some also set the caller's ref erroriBloccanti flag. Some
 * checks read only the in-memory Entity and company parameters from AlbeTorCommon. Others query
 * the verified-entry tables to detect changes to rows already marked as verified. The commessa
 * checks run only when the AnaliticaCommesse module is licensed and the entry generates a commessa
 * movement; they end by checking that a commessa movement numbering exists.
 */
using Pellarex.Anagrafiche;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Magazzino;
using System;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.Cespiti;
using Pellarex.Intrastat;
using Pellarex.Analitica;
using DBHelper = Pellarex.EstroAF.DBHelper;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
    public partial class PrimaNotaEngine : CardEngineBase
    {
        /// <summary>
        /// Controlla la compilazione dei dati di parcella
        /// </summary>
        private void CheckCompilazioneParcella(MessageList result)
        {
            //Se si tratta di registrazione automatica Wizard prima nota non effettuo il controllo sulla compilazione dei dati della percella
            if (Entity.TipoPrimaNotaContDoc == TipoPrimaNotaContabileDoc.Automatica && Entity.ChiusuraContabileAutomatica) return;

            // With WarningOff set, the whole check is skipped, since everything it can report is a
            // warning.
            if (!Entity.WarningOff)
            {
                //Condizione base: presenza di una riga di un percipiente con scadenza commerciale
                if (Entity.GetRigheContabili().FirstOrDefault(a => a.TipoAnagrafica == TipoAnagraficaOperativa.Fornitore && a.Percipiente && a.TipoScadenzaCollegata == TipoRata.Commerciale) != null)
                {
                    // This company parameter only matters in the Automatica branch below, where
                    // setting it turns the parcella check off.
                    bool noCheckDatiParcella = AlbeTorCommon.GetParametriAziendaContabili(this.AlbeTor).NoCheckDatiParcellaInPNC;

                    // Automatic entries are checked unless the parameter disables it. Definitive
                    // entries are checked only on a commercial register whose causale has a
                    // positive IVA sign.
                    if ((Entity.TipoPrimaNotaContDoc == TipoPrimaNotaContabileDoc.Automatica && !noCheckDatiParcella)
                        || (Entity.TipoPrimaNotaContDoc == TipoPrimaNotaContabileDoc.Definitiva && Entity.TipoRegistro == TipoRegistro.Commerciale && Entity.CausaleEDI.SegnoIVA == Segno.Positivo))
                    {
                        // Missing parcella data ends the check here, because the amount comparison
                        // below needs the parcella's IdParcella and TotaleDocumento.
                        if (Entity.GetDatiParcelle() == null)
                        {
                            result.Add(new MessageItem("Il documento si riferisce ad un percipiente, ma non sono stati compilati i dati relativi alla parcella.",
                                                        -1,
                                                        MessageType.Warning));
                            return;
                        }

                        //Se dati globali parcella non corrisponde all'importo in prima nota
                        if (Entity.GetDatiParcelle().TotaleDocumento != Entity.GetRigheContabili().FirstOrDefault(rc => rc.IdParcella == Entity.GetDatiParcelle().IdParcella)?.ImportoAvere)
                        {
                            // The parcella total is compared with ImportoAvere of the first row
                            // carrying the same IdParcella. For example, a total of 1000 against a
                            // row of 980 gives this warning. If no row matches, the right side is
                            // null, so the warning is raised whenever TotaleDocumento has a value.
                            result.Add(new MessageItem("L'importo della parcella non corrisponde con l'importo del documento.",
                                -1,
                                MessageType.Warning));
                        }
                    }
                }

            }
        }

        /// <summary>
        /// A document number is required only when the engine is linked and the entry is
        /// definitive. A null, empty or whitespace number counts as missing. The error is tied to
        /// the NumeroDocumento field and marks the errors as blocking.
        /// </summary>
        protected virtual void CheckNumeroDocumento(MessageList result, ref bool erroriBloccanti)
        {
            //Se il motore è collegato, verifico la presenza del numero documento
            if (LinkedEngine && string.IsNullOrWhiteSpace(Entity.NumeroDocumento) && Entity.TipoPrimaNotaProvvDefinitiva == TipoPrimaNota.Definitiva)
            {
                result.Add(new MessageItem("Indicare il numero documento", -1, "NumeroDocumento", MessageType.Error));
                erroriBloccanti = true;
            }
        }

        private void CheckEsercizioContabile(MessageList result, ref bool erroriBloccanti)
        {
            //verifico l'esercizio associato alla data competenza contabile
            if (!Entity.EsercizioContabileEDI.IsValid)
            {
                // The financial year is derived again from DataCompetenzaContabile and stored on
                // the Entity. This side effect persists even when the lookup also fails and the
                // error below is added.
                Entity.SetEsercizioContabile(AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataCompetenzaContabile));
                //se non esiste l'esercizio associato una ad una data competenza contabile mando un messaggio
                if (!Entity.EsercizioContabileEDI.IsValid)
                    result.Add(new MessageItem("La data di competenza contabile è riferita ad un esercizio inesistente", -1, "DataCompetenzaContabile", MessageType.Error));
            }

        }
        /// <summary>
        /// Three independent checks: every verified row is compared with its stored verified entry,
        /// a deleted verified row is reported, and the persisted rows are tested for a mismatch
        /// between the Verificata flag and the existence of a verified entry.
        /// </summary>
        private void CheckRigheVerificate(MessageList msg, ref bool erroriBloccanti)
        {
            //Controllo se sono state inserite nuove righe con codice conto definitivo (non provvisorio) e riga verificata
            if (Entity.GetRigheContabili().Where(r => r.Verificata).Any())
            {
                // Each verified row costs one database query through
                // EsisteScritturaVerificataDifferente.
                foreach (var rigaVerificata in Entity.GetRigheContabili().Where(r => r.Verificata))
                {
                    EsisteScritturaVerificataDifferente(rigaVerificata, msg, ref erroriBloccanti);
                }
            }

            // This flag is read from the Entity and set elsewhere; here it only produces the error
            // message.
            if (Entity.RigaVerificataCancellata)
            {
                msg.Add(new MessageItem("Impossibile cancellare una riga verificata. Occorre prima togliere la verifica dalla riga tramite Cruscotto ", -1, MessageType.Error));
            }

            if (IncongruenzaRigheVerificate())
            {
                msg.Add(new MessageItem("Impossibile modificare la registrazione. Ci sono incongruenze di informazioni sulle righe verificate. Occorre prima togliere la verifica dalla riga tramite Cruscotto ", -1, MessageType.Error));
            }
        }

        private void CheckImportoNegativoIvaPerCassa(MessageList result, ref bool erroribloccanti)
        {
            // The cast requires Entity to be a PrimaNotaDocumentoEntity. The error applies only
            // when a register is set, the document is in suspension and the base-currency total is
            // below zero.
            if (Entity.TipoRegistro != TipoRegistro.Nessuno && ((PrimaNotaDocumentoEntity)Entity).InSospensione && Entity.TotaleDocumentoVB < 0)
                result.Add(new MessageItem("Attenzione! Impossibile registrare un documento in sospensione con importo in negativo", -1, MessageType.Error));
        }
        private void CheckPresenzaNumerazioni(MessageList result, ref bool erroriBloccanti)
        {
            //Verifico la presenza di una numerazione
            if ((!AlbeTorCommon.GetNumerazioneDocumento(AlbeTor, Entity.TipoDocumento, Entity.DataRegistrazione, Entity.TipoFamiglia, Entity.TipoRegistro, Entity.SezionaleIva, Entity.NumeroDocumento, Entity.Protocollo, !Entity.NumerazioneDaAssegnare).IsValid))
            {
                // A numbering is looked up from document type, registration date, family,
                // register, IVA sectional, number and protocol. An invalid result is reported as a
                // missing sectional and blocks the update.
                result.Add(new MessageItem("Sezionale non presente", -1, MessageType.Error));
                erroriBloccanti = true;
            }

        }

        /// <summary>
        /// Opens a new DataDB and reads the stored account code and Dare/Avere amounts of the
        /// verified entry for this row's IdPrimaNota and IdRiga. Because the WHERE clause filters
        /// on R columns, only headers that have a matching row come back.
        /// </summary>
        private void EsisteScritturaVerificataDifferente(PrimaNotaRigaContabileBase rigaVerificata, MessageList messageList, ref bool erroriBloccanti)
        {
            DataDB dataDB = DataDBFactory.DBCreate();
            DataTable dataTable = new DataTable();
            StringBuilder queryBuilder = new StringBuilder();
            queryBuilder.Append(@"SELECT T.CodConto, R.DareVB, R.AvereVB 
                         FROM COGScrittureVerificateTeste T 
                         LEFT JOIN COGScrittureVerificateRighe R ON T.IdScrittura = R.IdScrittura
                         WHERE R.IdPrimaNota = @IdPrimaNota AND R.IdRiga = @IdRiga ");
            
            DataParameters parameters = new DataParameters
                {
                    new DataParameter("@IdPrimaNota", DataType.Int, rigaVerificata.IdPrimaNota), 
                    new DataParameter("@IdRiga", DataType.Int,rigaVerificata.IdRiga)
                };

            dataDB.ExecuteRead(dataTable, queryBuilder.ToString(), parameters);

            // When no verified entry is stored for the row, nothing is reported.
            if (dataTable.Rows.Count > 0)
            {
                // Only the first returned row is compared. Changing the account of a verified row
                // is a blocking error.
                if (dataTable.Rows[0].GetField<string>("CodConto") != rigaVerificata.CodiceConto)
                {
                    messageList.Add(new MessageItem("Impossibile modificare il codice conto di una riga verificata. Occorre prima togliere la verifica dalla riga tramite Cruscotto ",
                                                    -1, MessageType.Error));
                    erroriBloccanti = true;
                }
                // The amounts are compared in base currency, Dare and Avere separately. For
                // example, a stored DareVB of 100 against a row ImportoDareVB of 120 raises the
                // error.
                if (dataTable.Rows[0].GetField<decimal>("DareVB") != rigaVerificata.ImportoDareVB || dataTable.Rows[0].GetField<decimal>("AvereVB") != rigaVerificata.ImportoAvereVB)
                {
                    messageList.Add(new MessageItem("Impossibile modificare l'importo di una riga verificata. Occorre prima togliere la verifica dalla riga tramite Cruscotto ",
                                                    -1, MessageType.Error));
                    erroriBloccanti = true;
                }
            }
        }

        /// <summary>
        /// Reads the persisted rows of this prima nota, not the in-memory ones. It returns true if
        /// any row has Verificata = 0 yet has a verified-entry row, or has Verificata set yet has
        /// none.
        /// </summary>
        private bool IncongruenzaRigheVerificate()
        {
            //riga non verificata con scritture verificate
            DataDB dataDB = DataDBFactory.DBCreate();
            DataTable dataTable = new DataTable();
            StringBuilder queryBuilder = new StringBuilder();
            queryBuilder.Append(@"SELECT *
                         FROM COGPrimeNoteRCont R  
                         WHERE R.IdPrimaNota = @idPrimaNota 
                         AND ((R.Verificata = 0 AND EXISTS  (SELECT IdScrittura FROM COGScrittureVerificateRighe WHERE IdPrimaNota = R.IdPrimaNota AND IdRiga = R.IdRiga))
                         OR (R.Verificata <> 0 AND NOT EXISTS (SELECT IdScrittura FROM COGScrittureVerificateRighe WHERE IdPrimaNota = R.IdPrimaNota ANd IdRiga = R.IdRiga))) ");
            DataParameters parameters = new DataParameters
                {
                    new DataParameter("@idPrimaNota", DataType.Int, Entity.IdPrimaNota)
                };

            dataDB.ExecuteRead(dataTable, queryBuilder.ToString(), parameters);

            return dataTable.Rows.Count > 0;
        }

        /// <summary>
        /// Joins verified-entry rows to the stored journal rows of this prima nota. It returns true
        /// if any pair differs in ImportoDareVB, ImportoAvereVB or CodConto.
        /// </summary>
        private bool ImportoContoModificati()
        {
            DataDB dataDB = DataDBFactory.DBCreate();
            DataTable dataTable = new DataTable();
            StringBuilder queryBuilder = new StringBuilder();
            queryBuilder.Append(@"SELECT idScrittura 
                         FROM COGScrittureVerificateRighe S
                         LEFT JOIN COGPrimeNoteRCont R ON S.IdPrimaNota = R.IdPrimaNota AND S.IdRiga = R.IdRiga
                         WHERE R.IdPrimaNota = @idPrimaNota AND (R.ImportoDareVB <> S.ImportoDareVB OR R.ImportoAvereVB <> S.ImportoAvereVB OR R.CodConto <> S.CodConto) ");
            DataParameters parameters = new DataParameters
                {
                    new DataParameter("@idPrimaNota", DataType.Int, Entity.IdPrimaNota)
                };

            dataDB.ExecuteRead(dataTable, queryBuilder.ToString(), parameters);

            return dataTable.Rows.Count > 0;
        }

        /// <summary>
        /// Controlla la presenza delle righe contabili
        /// </summary>
        private void CheckPresenzaRighe(MessageList result)
        {
            //se warning off non effettuo il controllo
            if (!Entity.WarningOff)
            {
                //Controllo presenza righe contabili in caso di operazione diversa da nessuna operazione
                if (Entity.CausaleEDI.Operazione != OperazioneContabile.Nessuna && Entity.GetRigheContabili().Count() == 0)
                {
                    // Raised only when the causale has an accounting operation other than Nessuna
                    // and there are no accounting rows.
                    result.Add(new MessageItem("Non sono state inserite righe contabili", -1, MessageType.Warning));
                }

                //Controllo righe contabili tranne ventilazione corrispettivi - controllo righe iva
                if (Entity.TipoPrimaNotaContDoc == TipoPrimaNotaContabileDoc.Definitiva && Entity.CausaleEDI.TipoVentilazione != TipoCorrispettivo.Completo)
                {
                    // For definitive entries not under complete ventilation, IVA rows are
                    // required. When IVA rows are present in this branch, the single-row check
                    // below is not reached.
                    if (((PrimaNotaDocumentoEntity)Entity).RigheIva.Count == 0)
                    {
                        result.Add(new MessageItem("Non sono state inserite righe iva", -1, MessageType.Warning));
                        return;
                    }
                }
                //Negli altri casi verifico che non sia stata inserita una sola riga contabile
                else if (Entity.GetRigheContabili().Count() == 1)
                {
                    // Reached for non-definitive entries or complete ventilation: exactly one
                    // accounting row gives a warning.
                    result.Add(new MessageItem("E' stata inserita una sola riga contabile", -1, MessageType.Warning));
                }
            }
        }

        private void CheckUpdatePrimaNota_DivisaSuRighe(MessageList messageList)
        {
            // Only rows that are neither customer nor supplier and whose chart-of-accounts
            // currency is set are checked. One error is added for each such row whose currency
            // differs from the account's currency.
            foreach (PrimaNotaRigaContabileBase rigaContabile in Entity.GetRigheContabili().Where(a => a.TipoAnagrafica != TipoAnagraficaOperativa.Cliente && a.TipoAnagrafica != TipoAnagraficaOperativa.Fornitore && !String.IsNullOrEmpty(a.DivisaContoContabile) && a.CodiceDivisa != a.DivisaContoContabile).ToList())
            {
                messageList.Add(new MessageItem("La riga {0} ha una divisa diversa rispetto a quella indicata nel piano dei conti",
                        -1, MessageType.Error, rigaContabile.NumeroRiga.ToString()));
            }
        }
        private void CheckUpdatePrimaNota_AnaliticaCom(MessageList messageList)
        {
            // All commessa checks, including the movement class check at the end, are gated by the
            // license and the entity's GeneraMovimentoCommessa flag.
            if (LicenseHelper.IsEnabled(ModuliGestionali.AnaliticaCommesse) && Entity.GeneraMovimentoCommessa)
            {
                //Se non sono in contabilizzazione da causali, verifico eventuali modifiche fatte all'analitica E o alla prima nota
                if (Entity.GetMovimentoAnaliticoCom() != null && !LinkedEngine)
                {
                    // This company parameter decides whether a mismatch below is an Error or only
                    // a Warning.
                    bool quadraturaCommesseBloccante = AlbeTorCommon.GetParametriAziendaAnalitica(AlbeTor).QuadraturaCommesseBloccante;

                    //Verifico l'importo delle righe, messi a confronto con la somma degli importi delle righe del movimento analitico
                    foreach (PrimaNotaRigaContabileBase rigaContabile in Entity.GetRigheContabili().Where(rc => Entity.GetMovimentoAnaliticoCom().Righe.ToList().Exists(r => r.State != EntityState.Deleted && (r.LinkIdRigaPrimaNota == rc.IdRiga))).ToList())
                    {
                        // The absolute value of Dare+Avere is compared with the absolute sum of
                        // Costo+Ricavo over non-deleted analytic rows linked through
                        // LinkIdRigaPrimaNota. For example, Dare 500 against analytic rows of 300
                        // and 150 (450) gives a mismatch. This check is skipped when the engine is
                        // linked.
                        if (Math.Abs(rigaContabile.ImportoDareVB + rigaContabile.ImportoAvereVB) != Math.Abs(Entity.GetMovimentoAnaliticoCom().Righe.Where(r => r.State != EntityState.Deleted && r.LinkIdRigaPrimaNota == rigaContabile.IdRiga).Sum(r => r.CostoVB + r.RicavoVB)))
                        {
                            messageList.Add(new MessageItem("La riga contabile {0} non quadra con il totale delle righe del movimento analitico per Commessa collegato",
                                            -1,
                                            quadraturaCommesseBloccante ? MessageType.Error : MessageType.Warning,
                                            rigaContabile.NumeroRiga.ToString()));
                        }
                    }
                }

                // Warns when the commessa split type (Costi/Ricavi) does not agree with the
                // analytic causale's split type (Costo/Ricavo).
                if ((Entity.Impostazioni.TipoRipartoCommessa == TipoRipartoCdcCom.Costi && Entity.TipoRipartoCausaleAnalitica != TipoRipartoAnalitico.Costo)
                    || (Entity.Impostazioni.TipoRipartoCommessa == TipoRipartoCdcCom.Ricavi && Entity.TipoRipartoCausaleAnalitica != TipoRipartoAnalitico.Ricavo))
                {
                    messageList.Add(new MessageItem("E' presente un incongruenza tra il tipo di ripartizione della causale analitica e la commessa indicata",
                                        -1, MessageType.Warning));
                }

                //aggiungo controllo confronto con le numerazioni movimenti commesse da proprietà
                if (Entity.GetMovimentoAnaliticoCom() != null) CheckUpdatePrimaNota_ClasseMovimentiCommesse(messageList);
            }
        }



        private void CheckUpdatePrimaNota_ClasseMovimentiCommesse(MessageList messageList)
        {

            // The financial year comes from DataDocumento, or from DataRegistrazione when the
            // document date is null.
            Esercizio esercizio = DBHelper.IsNullDate(Entity.DataDocumento) ?
                AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataRegistrazione) : AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataDocumento);

            string classeMov = AlbeTorCommon.GetProprietaDocumentoContabile(AlbeTor, Entity.Proprieta).ClasseDefaultMovimentiCom;

            // An IdNumerazione of 0 means no numbering exists for the class and year. In that case
            // the class from the document properties is replaced by the company default.
            if (AlbeTorAnalitica.GetNumerazioneMovimentiCommesse(AlbeTor, classeMov, (int)esercizio.CodiceEsercizio).IdNumerazione == 0)
            {
                classeMov = AlbeTorCommon.GetParametriAziendaAnalitica(AlbeTor).ClasseDefaultMovimentiCom;

                if (AlbeTorAnalitica.GetNumerazioneMovimentiCommesse(AlbeTor, classeMov, (int)esercizio.CodiceEsercizio).IdNumerazione == 0)
                {
                    // Neither the document-property class nor the company default class has a
                    // numbering for this year, so the update is blocked with an error naming the
                    // year.
                    messageList.Add(new MessageItem(String.Format("Attenzione, Default Classe Movimenti Commesse non esistente per l'esercizio {0}, verificare valori in proprietà\\parametri azienda",
                                esercizio.CodiceEsercizio), -1, MessageType.Error));
                }
            }
        }

    }
}
