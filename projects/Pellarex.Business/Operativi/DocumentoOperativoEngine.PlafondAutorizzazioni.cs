/*
 * Checks a document against its declarations of intent and builds its approval line.
 * CheckDichiarazioniIntento validates the declaration dates and reuse, then compares the remaining
 * plafond with the declared amounts; ControlloPlafondDocumenti and RecuperaImportodaRigaImportata
 * supply the database figures it needs. ImpostazioneLineaAutorizzativa rebuilds
 * Entity.RigheAutorizzazione from the authorization class, taking approvers from the commessa and
 * cost centre responsibles and from the class user list. Both AggiungiRiga overloads share the
 * idRiga/nrRiga counters by ref. EliminoUtentiAutorizzazione later drops approvers whose limit is
 * below the document amount. The remaining methods load analytic and bill-of-materials company
 * parameters into Entity.Impostazioni and copy row commesse onto movement details.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

using Pellarex.Anagrafiche;
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.Contabilita;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Magazzino;
using Pellarex.Tabelle;
using AlbeTorCommon = Pellarex.Common.AlbeTorCommon;

namespace Pellarex.Operativi
{
    public partial class DocumentoOperativoEngine : DocumentoCommonEngine
    {
        /// <summary>
        /// Adds warnings to messageList; it never blocks the document. Everything runs only when
        /// the main declaration (IdDichiarazione) is valid; the second declaration
        /// (IdDichiarazione2) only contributes its plafond and amount to the sums.
        /// </summary>
        private void CheckDichiarazioniIntento(MessageList messageList)
        {
            // Checks apply only when the counterpart nation is Italy and the document is not
            // Intrastat; either condition failing skips the whole method.
            bool mostraControlli = Entity.Impostazioni.TipoNazioneControparte == TipoNazione.Italia;

            if (Entity.Intrastat)
                mostraControlli = false;

            if (mostraControlli)
            {
                // La variabile esistente verrà utilizzata per il controllo della data di validità. 
                var dichiarazioneIntento = AlbeTorCommon.GetDichiarazioneIntento(this.AlbeTor, Entity.IdDichiarazione, Entity.DataDocumento);
                // The second declaration is read with the same document date as the main one; its
                // IsValid is checked only in the credit-note branch.
                var dichiarazioneIntento2 = AlbeTorCommon.GetDichiarazioneIntento(this.AlbeTor, Entity.IdDichiarazione2, Entity.DataDocumento);


                if (dichiarazioneIntento.IsValid)
                {
                    // Controllo totale plafond utilizzato per Dichiarazioni d'intento principale e secondaria
                    var quer = new StringBuilder();
                    // These query objects are created for every valid declaration but are used
                    // only by the duplicate-use lookup in the Secondaria branch.
                    var dpar = new DataParameters();
                    var dbdb = DataDBFactory.DBCreate();
                    var dt = new DataTable();
                    // Both bounds are inclusive: a document dated exactly on DataInizioValidita or
                    // DataFineValidita gets no warning.
                    if (Entity.DataDocumento < dichiarazioneIntento.DataInizioValidita ||
                        Entity.DataDocumento > dichiarazioneIntento.DataFineValidita)
                    {
                        messageList.Add(new MessageItem("La validità della dichiarazione  d'intento selezionata differisce dalla data del documento.", -1, MessageType.Warning));
                    }

                    // A declaration of type Secondaria stored as the main one is checked for
                    // reuse: any other invoice or credit note of the same type already pointing at
                    // this IdDichiarazione raises a warning.
                    if (dichiarazioneIntento.TipoDichiarazione == TipoDichiarazioneIntento.Secondaria)
                    {
                        if (Entity.TipoDocumento == TipologiaDocumento.FatturaEmessa || Entity.TipoDocumento == TipologiaDocumento.NotaDiCreditoEmessa ||
                            Entity.TipoDocumento == TipologiaDocumento.FatturaRicevuta || Entity.TipoDocumento == TipologiaDocumento.NotaDiCreditoRicevuta)
                        {
                            // IdDocumento lets the query exclude the document being saved, so
                            // re-saving it does not flag itself.
                            dpar.Add(new DataParameter("@IdDocumento", DataType.Int, Entity.IdDocumento));
                            dpar.Add(new DataParameter("@IdDichiarazione", DataType.Int, Entity.IdDichiarazione));
                            dpar.Add(new DataParameter("@TipoDocumento", DataType.Int, Entity.TipoDocumento));

                            quer.Clear();
                            // Issued documents are looked up in ATTDOCTESTE and received ones in
                            // PASDOCTESTE; both queries filter on the same TipoDocumento
                            // parameter.
                            if (Entity.TipoDocumento == TipologiaDocumento.FatturaEmessa || Entity.TipoDocumento == TipologiaDocumento.NotaDiCreditoEmessa)
                            {
                                quer.Append("SELECT TOP 1 * FROM ATTDOCTESTE ");
                                quer.Append("WHERE Tipodocumento =  @TipoDocumento ");
                            }
                            else
                            {
                                quer.Append("SELECT TOP 1 * FROM PASDOCTESTE ");
                                quer.Append("WHERE Tipodocumento =  @TipoDocumento ");
                            }
                            quer.Append("AND IdDoc <> @IdDocumento AND (IdDichiarazione = @IdDichiarazione) ");

                            dbdb.ExecuteRead(dt, quer.ToString(), dpar);

                            // TOP 1 means only one other document is reported, by its
                            // NumeroDocumento, even when several share the declaration.
                            if (dt.Rows.Count != 0)
                            {
                                messageList.Add(new MessageItem("La dichiarazione d'intento principale è già stata utilizzata nel documento: {0}",
                                    -1, MessageType.Warning, DataTableHelper.GetField<string>(dt.Rows[0], "NumeroDocumento")));
                            }
                        }
                    }

                    // Starts at zero; the credit-note branch and the Principale branch each
                    // recompute it, and the Principale branch overwrites any value from the
                    // credit-note branch.
                    decimal residuoTotale = 0;

                    if (Entity.TipoDocumento == TipologiaDocumento.NotaDiCreditoEmessa || Entity.TipoDocumento == TipologiaDocumento.NotaDiCreditoRicevuta)
                    {
                        // For credit notes the check runs only when the Contabilita module is not
                        // licensed and the declaration is Principale.
                        if (!LicenseHelper.IsEnabled(ModuliGestionali.Contabilita) &&
                            dichiarazioneIntento.TipoDichiarazione == TipoDichiarazioneIntento.Principale)
                        {
                            decimal plafondDich2 = 0;
                            if (dichiarazioneIntento2.IsValid)
                                plafondDich2 = dichiarazioneIntento2.ImportoPlafond;

                            // Example: plafond 10000, second plafond 2000,
                            // TotaleDichiarazioneIntento 1500, TotaleNonImponibile 500 gives 10000
                            // + 2000 - 1500 + 500 = 11000.
                            residuoTotale = dichiarazioneIntento.ImportoPlafond + plafondDich2 - Entity.TotaleDichiarazioneIntento + Entity.TotaleNonImponibile;

                            // The warning fires when that residual exceeds the combined Importo of
                            // both declarations, e.g. 11000 against 10000 + 0.
                            if (residuoTotale > dichiarazioneIntento.Importo + dichiarazioneIntento2.Importo)
                            {
                                messageList.Add(new MessageItem("La somma dell'importo plafond residuo della dichiarazione d'intento principale e, se presente, di quella secondaria è stato superato.",
                                    -1, MessageType.Warning));
                            }
                        }
                    }

                    if (dichiarazioneIntento.TipoDichiarazione == TipoDichiarazioneIntento.Principale)
                    {
                        // Without valid company parameters no plafond check is made for a
                        // Principale declaration.
                        var parAzienda = AlbeTorCommon.GetParametriAzienda(this.AlbeTor);
                        if (parAzienda.IsValid)
                        {
                            // The stored procedure result is added to the summed plafond of both
                            // declarations. The result is the starting residual for the invoice
                            // and DDT checks below.
                            residuoTotale = ControlloPlafondDocumenti(
                                                dichiarazioneIntento.ImportoPlafond +
                                                dichiarazioneIntento2.ImportoPlafond,
                                                dichiarazioneIntento.IdDichiarazione,
                                                Entity.IdDocumento, Entity.TipoFamiglia,
                                                dichiarazioneIntento2.IdDichiarazione);

                            // Invoices are checked when their order-control flag is off. DDTs are
                            // checked here only when DDT control is on and the matching
                            // order-control flag is on; the case with both controls on goes to the
                            // next block instead.
                            if ((Entity.TipoDocumento == TipologiaDocumento.FatturaEmessa && !parAzienda.NoCtrlPlafondOrdCli) ||
                                Entity.TipoDocumento == TipologiaDocumento.FatturaRicevuta && !parAzienda.NoCtrlPlafondOrdFor
                                || (Entity.TipoDocumento == TipologiaDocumento.DDTEmesso && !parAzienda.NoCtrlPlafondDdtEmessi && parAzienda.NoCtrlPlafondOrdCli
                                || Entity.TipoDocumento == TipologiaDocumento.DDTRicevuto && !parAzienda.NoCtrlPlafondDdtRicevuti && parAzienda.NoCtrlPlafondOrdFor))
                            {
                                // Example: residual 12500, TotaleDichiarazioneIntento 3000,
                                // SegueFattura with TotaleNonImponibile 1000 gives 12500 - 3000 +
                                // 1000 = 10500, above an Importo sum of 10000, so a warning is
                                // added.
                                residuoTotale = residuoTotale - Entity.TotaleDichiarazioneIntento + (Entity.SegueFattura ? Entity.TotaleNonImponibile : 0);

                                if (residuoTotale > dichiarazioneIntento.Importo + dichiarazioneIntento2.Importo)
                                {
                                    messageList.Add(new MessageItem("La somma dell'importo plafond residuo della dichiarazione d'intento principale e, se presente, di quella secondaria è stato superato.",
                                        -1, MessageType.Warning));
                                }

                            }

                            // DDTs with both the DDT and the order controls enabled also subtract
                            // the amount of evaded order rows linked to each DDT row.
                            if (Entity.TipoDocumento == TipologiaDocumento.DDTEmesso && !parAzienda.NoCtrlPlafondDdtEmessi && !parAzienda.NoCtrlPlafondOrdCli
                                || Entity.TipoDocumento == TipologiaDocumento.DDTRicevuto && !parAzienda.NoCtrlPlafondDdtRicevuti && !parAzienda.NoCtrlPlafondOrdFor)
                            {
                                decimal TotRigheOrdinateEvase = 0;
                                // totaleImponibile is declared outside the row loop and restarts
                                // at zero for each row.
                                decimal totaleImponibile = 0;

                                // Omaggio rows are skipped. For each remaining row, the Imponibile
                                // of every imported row linked through DettaglioEvasione is
                                // summed.
                                foreach (var riga in Entity.GetRigheDocumento<RigaDocumentoOperativo>().Where(a => (a.TipoRiga != TipoRigaDocumento.Omaggio)))
                                {
                                    totaleImponibile = 0;
                                    foreach (var rigaDettaglioEvasione in Entity.DettaglioEvasione.Where(a => a.IdRiga == riga.IdRiga))
                                    {
                                        // Detail entries with IdRigaDocumentoCollegato 0 have no
                                        // imported row and contribute nothing.
                                        if (rigaDettaglioEvasione.IdRigaDocumentoCollegato != 0) // Controllo che ci sia il collegamento riga evasione con documento importato
                                        {
                                            totaleImponibile += RecuperaImportodaRigaImportata(rigaDettaglioEvasione.IdDocumentoCollegato,
                                                rigaDettaglioEvasione.IdRigaDocumentoCollegato, Entity.TipoFamiglia);
                                        }
                                    }
                                    // When the linked rows total more than the row's own
                                    // Imponibile only the excess is kept, otherwise the full
                                    // linked total is kept. Example: linked 800 against row 500
                                    // adds 300; linked 400 against row 500 adds 400.
                                    if (totaleImponibile > riga.Imponibile)
                                    {
                                        totaleImponibile -= riga.Imponibile;
                                    }

                                    TotRigheOrdinateEvase += totaleImponibile;
                                }

                                // Example: residual 12000, TotaleDichiarazioneIntento 2000,
                                // SegueFattura false, evaded rows 1500 gives 12000 - 2000 - 1500 =
                                // 8500.
                                residuoTotale = residuoTotale - Entity.TotaleDichiarazioneIntento + (Entity.SegueFattura ?
                                    Entity.TotaleNonImponibile : 0) - TotRigheOrdinateEvase;

                                if (
                                    residuoTotale > dichiarazioneIntento.Importo + dichiarazioneIntento2.Importo)
                                {
                                    messageList.Add(new MessageItem("La somma dell'importo plafond residuo della dichiarazione d'intento principale e, se presente, di quella secondaria è stato superato.",
                                        -1, MessageType.Warning));
                                }
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the Imponibile of one row of an imported document, reading ATTDocRighe for
        /// CicloAttivo and PASDocRighe for CicloPassivo. It returns 0 when the row is not found or
        /// the family is neither.
        /// </summary>
        private decimal RecuperaImportodaRigaImportata(int idDoc, int idRiga, TipoFamigliaDocumento tipoFamigliaDocumento)
        {
            decimal totaleImponibile = 0;
            var dbdb = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();
            StringBuilder quer = new StringBuilder();
            DataParameters dpar = new DataParameters
            {
                new DataParameter("@IdDoc", DataType.Int, idDoc),
                new DataParameter("@IdRiga", DataType.Int, idRiga)
            };

            quer.Clear();
            if (tipoFamigliaDocumento == TipoFamigliaDocumento.CicloAttivo)
            {
                quer.Append("SELECT Imponibile FROM ATTDocRighe ");
                quer.Append("WHERE IdDoc = @IdDoc AND IdRiga = @IdRiga");

                dbdb.ExecuteRead(dt, quer.ToString(), dpar);
                if (dt.Rows.Count > 0)
                {
                    totaleImponibile = DataTableHelper.GetField<decimal>(dt.Rows[0], "Imponibile");
                }
            }
            else if (tipoFamigliaDocumento == TipoFamigliaDocumento.CicloPassivo)
            {
                quer.Append("SELECT Imponibile FROM PASDocRighe ");
                quer.Append("WHERE IdDoc = @IdDoc AND IdRiga = @IdRiga");

                dbdb.ExecuteRead(dt, quer.ToString(), dpar);
                if (dt.Rows.Count > 0)
                {
                    totaleImponibile = DataTableHelper.GetField<decimal>(dt.Rows[0], "Imponibile");
                }
            }
            return totaleImponibile;
        }

        /// <summary>
        /// Adds the ImportoUtilizzato returned by the STDRecuperaImportiAperti stored procedure to
        /// the plafond passed in. Both declaration ids, the current document id and the document
        /// family are sent as parameters. Example: plafond 10000 plus 2500 returns 12500.
        /// </summary>
        private decimal ControlloPlafondDocumenti(decimal importoPlafond, int idDichiarazione, int idDocumento, TipoFamigliaDocumento tipoFamiglia, int idDichiarazione2)
        {
            var plafondCaricato = importoPlafond;

            var dbdb = DataDBFactory.DBCreate();
            var table = new DataTable();

            DataParameters dpar = new DataParameters
            {
                 new DataParameter("@IdDoc", DataType.Int, idDocumento),
                 new DataParameter("@IdDichiarazione", DataType.Int, idDichiarazione),
                 new DataParameter("@TipoFamigliaDocumento", DataType.Int, tipoFamiglia),
                 new DataParameter("@IdDichiarazione2", DataType.Int, idDichiarazione2)
             };


            dbdb.ExecuteStoredProc(table, "STDRecuperaImportiAperti", dpar);

            // With no result row the plafond is returned unchanged; only the first row's
            // ImportoUtilizzato is used.
            if (table.Rows.Count > 0)
            {
                return plafondCaricato += DataTableHelper.GetField<decimal>(table.Rows[0], "ImportoUtilizzato");
            }

            return (plafondCaricato);
        }

        /// <summary>
        /// Runs only with the Analitica module licensed. It stores the analytic company parameters,
        /// then copies the TipoRiparto of the default cost centre and default commessa into
        /// Impostazioni.
        /// </summary>
        private void LeggiParametriAzienda_Analitica()
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                Entity.Impostazioni.SetParametriAnalitica(AlbeTorCommon.GetParametriAziendaAnalitica(this.AlbeTor));
                // The default cost centre is read only after SetParametriAnalitica has run. An
                // empty code, or a code not found as a valid cost centre, leaves TipoRipartoCDC
                // untouched.
                if (!string.IsNullOrWhiteSpace(Entity.Impostazioni.CentroDiCosto))
                {
                    var centroCosto = AlbeTorAnalitica.GetCentroDiCosto(this.AlbeTor, Entity.Impostazioni.CentroDiCosto);
                    if (centroCosto.IsValid)
                    {
                        Entity.Impostazioni.TipoRipartoCDC = centroCosto.TipoRiparto;
                    }
                }

                // The same rule applies to the default commessa: only a valid commessa sets
                // TipoRipartoCommessa.
                if (!string.IsNullOrWhiteSpace(Entity.Impostazioni.ParametriAziendaAnaliticaEDI.CodCommessaDefault))
                {
                    var commessa = AlbeTorAnalitica.GetCommessa(this.AlbeTor, Entity.Impostazioni.ParametriAziendaAnaliticaEDI.CodCommessaDefault);

                    if (commessa.IsValid)
                    {
                        Entity.Impostazioni.TipoRipartoCommessa = commessa.TipoRiparto;
                    }
                }
            }
        }

        /// <summary>
        /// Loads bill-of-materials company parameters only when the DistintaBase module is
        /// licensed.
        /// </summary>
        private void LeggiParametriAzienda_DistintaBase()
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.DistintaBase))
            {
                Entity.Impostazioni.SetParametriDistintaBase(AlbeTorCommon.GetParametriAziendaDistintaBase(this.AlbeTor));
            }
        }

        #region Autorizzazioni

        /// <summary>
        /// Rebuilds the approval rows only when the authorization class is valid and the document
        /// amount reaches its threshold; otherwise existing rows are left as they are.
        /// </summary>
        protected virtual void ImpostazioneLineaAutorizzativa()
        {
            // indico sempre il codeice operatore del login
            Entity.OperatoreDaLogin = ImpostaOperatoredaLogin();

            // Recupero la classe autorizzazione sulla base del tipo documento
            var classeAutorizzazione = AlbeTorTabelle.GetClasseAutorizzazione(this.AlbeTor, Entity.ProprietaEDI.ClasseAutorizzazione);
            // SetClasseAutorizzazione must run before the next statement, which reads
            // SogliasuImponibile through Entity.ClasseAutorizzazione.
            Entity.SetClasseAutorizzazione(classeAutorizzazione);

            // SE esiste una classe autorizzazione
            if (classeAutorizzazione.IsValid)
            {
                // With SogliasuImponibile the amount is taxable plus non-taxable total, otherwise
                // the document total. Example: 4000 + 1000 = 5000 against a threshold of 5000
                // starts the approval line, because the comparison is >=.
                decimal importoDocumento = Entity.ClasseAutorizzazione.SogliasuImponibile ? Entity.TotaleImponibileVB + Entity.TotaleNonImponibileVB : Entity.TotaleDocumentoVB;

                // SE l'importo da verificare è maggiore della soglia di autorizzazione
                if (importoDocumento >= classeAutorizzazione.SogliaAutorizzazione)
                {
                    // Cost centre and commessa are read once here and reused by both responsible
                    // branches below.
                    var centroDiCosto = AlbeTorAnalitica.GetCentroDiCosto(this.AlbeTor, Entity.CentroDiCosto);
                    var commessa = AlbeTorAnalitica.GetCommessa(this.AlbeTor, Entity.Commessa);
                    // pulisco le righe di autorizzazioni memorizzate
                    if (Entity.RigheAutorizzazione != null)
                    {
                        // Previous approval rows are discarded so that a recalculation does not
                        // duplicate them.
                        Entity.RigheAutorizzazione.Clear();
                    }

                    // Both counters are passed by ref to every AggiungiRiga call, so rows from all
                    // sources are numbered consecutively from 1. autorizzato records that a
                    // responsible person covered the full amount.
                    int numeroRiga = 0;
                    int idRiga = 0;
                    bool autorizzato = false;

                    // Controllo commessa e centro di costo se la licenza è disponibile
                    if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
                    {
                        // SE la linea autorizzativa parte dalla commessa, la commessa ha una responsabile e la responsabile c'è realmente come anagrafica, aggiungo una riga
                        if (classeAutorizzazione.LineaRespCommessa && !string.IsNullOrWhiteSpace(Entity.Commessa) && classeAutorizzazione.IsValid)
                        {
                            // The commessa responsible is added when their ImportoAutorizzazione
                            // covers the amount.
                            var responsabileCommessa = AlbeTorAnagrafica.GetPersonale(this.AlbeTor, commessa.Responsabile);
                            if (responsabileCommessa.IsValid)
                            {
                                // Se l'importo dell'operatore è maggiore
                                if (responsabileCommessa.ImportoAutorizzazione >= importoDocumento)
                                {
                                    AggiungiRiga(commessa.Responsabile, ref idRiga, ref numeroRiga);
                                    autorizzato = true;
                                }

                                // Se l'importo del personale è minore e devo scalare sul personale
                                if (responsabileCommessa.ImportoAutorizzazione < importoDocumento
                                    && classeAutorizzazione.ScalatasuPersonale)
                                {
                                    var repartoAzienda = AlbeTorTabelle.GetRepartoAziendale(this.AlbeTor, responsabileCommessa.Reparto);
                                    if (repartoAzienda.IsValid)
                                    {
                                        var responsabileReparto = AlbeTorAnagrafica.GetPersonale(this.AlbeTor, repartoAzienda.Responsabile);

                                        if (responsabileReparto.ImportoAutorizzazione >= importoDocumento)
                                        {
                                            AggiungiRiga(responsabileReparto.CodicePersonale, ref idRiga, ref numeroRiga);
                                            autorizzato = true;
                                        }
                                    }
                                }

                            }
                        }

                        // SE la linea autorizzativa parte dal centro di costo, ed il centro di costo ha un responsabile e la responsabile del centro di costo c'è realmente
                        if (classeAutorizzazione.LineaRespCdc && !string.IsNullOrWhiteSpace(Entity.CentroDiCosto) && centroDiCosto.IsValid)
                        {
                            // The cost centre responsible follows the same rule as the commessa
                            // responsible, including escalation to the department head. Its rows
                            // are appended after any commessa rows.
                            var responsabileCentroCosto = AlbeTorAnagrafica.GetPersonale(this.AlbeTor, centroDiCosto.Responsabile);
                            if (responsabileCentroCosto.IsValid)
                            {
                                // Se l'importo dell'operatore è maggiore
                                if (responsabileCentroCosto.ImportoAutorizzazione >= importoDocumento)
                                {
                                    AggiungiRiga(centroDiCosto.Responsabile, ref idRiga, ref numeroRiga);
                                    autorizzato = true;
                                }

                                // Se l'importo del personale è minore e devo scalare sul personale
                                if (responsabileCentroCosto.ImportoAutorizzazione < importoDocumento
                                    && classeAutorizzazione.ScalatasuPersonale)
                                {
                                    var repartoAzienda = AlbeTorTabelle.GetRepartoAziendale(this.AlbeTor, responsabileCentroCosto.Reparto);
                                    if (repartoAzienda.IsValid)
                                    {
                                        var responsabileReparto = AlbeTorAnagrafica.GetPersonale(this.AlbeTor, repartoAzienda.Responsabile);
                                        if (responsabileReparto.ImportoAutorizzazione >= importoDocumento)
                                        {
                                            AggiungiRiga(responsabileReparto.CodicePersonale, ref idRiga, ref numeroRiga);
                                            autorizzato = true;
                                        }
                                    }
                                }

                            }
                        }
                    }

                    // SE la linea autorizzativa parte dall'elenco utenti E c'è almeno una riga
                    if (classeAutorizzazione.LineaElencoUtenti && classeAutorizzazione.RigheUtenti.Count > 0)
                    {
                        // AutorizzazioneFatta marks that a user with a high enough threshold was
                        // reached. SenzaAutorizzazione marks that the user list holds only
                        // mandatory approvers, so the line is kept anyway.
                        bool AutorizzazioneFatta = false;
                        bool SenzaAutorizzazione = false;

                        // Aggiungo una riga per ogni riga di utenti fino alla soglia
                        foreach (var riga in classeAutorizzazione.RigheUtenti
                            .OrderByDescending(a => a.AutorizzazioneObbligatoria)
                            .ThenBy(y => y.ImportoSogliaUtente))
                        {
                            int countAutorizzazioneObbligatoria = classeAutorizzazione.RigheUtenti
                                .Where(a => a.AutorizzazioneObbligatoria).Count();

                            // True when every user row is mandatory.
                            if (classeAutorizzazione.RigheUtenti.Count == countAutorizzazioneObbligatoria)
                            {
                                SenzaAutorizzazione = true;
                            }

                            if (riga.AutorizzazioneObbligatoria)
                            {
                                AggiungiRiga(riga, ref idRiga, ref numeroRiga);
                                // se viene indicata solo l'autorizzazione obbligatoria
                                if (classeAutorizzazione.RigheUtenti.Count == 1)
                                {
                                    // A list holding a single mandatory user is also kept as is.
                                    SenzaAutorizzazione = true;
                                }
                            }
                            // se la linea autorizzativa è minore deve passare tutte la righe altrimenti devo fermarmi alla prima
                            else if (riga.ImportoSogliaUtente < importoDocumento)
                            {
                                AggiungiRiga(riga, ref idRiga, ref numeroRiga);
                            }
                            else if (riga.ImportoSogliaUtente >= importoDocumento)
                            {
                                AggiungiRiga(riga, ref idRiga, ref numeroRiga);
                                AutorizzazioneFatta = true;
                                break;
                            }
                        }

                        // When no user threshold reached the amount, no responsible covered it and
                        // the list is not mandatory-only, every row is cleared, including rows
                        // added from the responsibles. Example: users at 1000 and 3000 for an
                        // amount of 5000 are both added and then removed.
                        if (!SenzaAutorizzazione && !AutorizzazioneFatta && !autorizzato)
                        {
                            Entity.RigheAutorizzazione.Clear();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Appends one approval row for a staff code and advances both caller counters. With
        /// SignBook licensed and the code found as a valid SignBook operator, the row is flagged
        /// for signing as UtenteAnagrafica.
        /// </summary>
        protected virtual void AggiungiRiga(string utente, ref int idRiga, ref int nrRiga)
        {
            // incremento il contatore di riga
            idRiga += 1;
            nrRiga += 1;

            // inserisco la linea autorizzativa: info recuperata da begin trans
            RigaAutorizzazione rigaAutorizzazione = Entity.RigheAutorizzazione.CreateRow();
            rigaAutorizzazione.IdRiga = idRiga;
            rigaAutorizzazione.NrRiga = nrRiga;
            rigaAutorizzazione.UtenteAutorizzazione = utente;

            if (LicenseHelper.IsEnabled(ModuliGestionali.SignBook))
            {
                var operatoreSignBook = AlbeTorCommon.GetOperatoreSignBook(this.AlbeTor, utente);
                if (operatoreSignBook.IsValid)
                {
                    rigaAutorizzazione.FirmaSignBook = operatoreSignBook.IsValid;
                    rigaAutorizzazione.TipoFirmatarioSignBook = TipoFirmatarioSignBook.UtenteAnagrafica;
                }
            }

            // imposto la riga come modificata quindi inserita perche non esisteva prima. Non utilizzto AcceptChanges per altre proprietà che sono gestite
            rigaAutorizzazione.State = EntityState.Added;

            Entity.RigheAutorizzazione.Add(rigaAutorizzazione);
        }

        /// <summary>
        /// Same as the string overload, but the user and the SignBook settings are copied from the
        /// class user row; without the SignBook licence those fields are left unset.
        /// </summary>
        protected virtual void AggiungiRiga(RigaUtentiAutorizzazioneEdi rigaUtenti, ref int idRiga, ref int nrRiga)
        {
            // incremento il contatore di riga
            idRiga += 1;
            nrRiga += 1;

            // inserisco la linea autorizzativa: info recuperata da begin trans
            RigaAutorizzazione rigaAutorizzazione = Entity.RigheAutorizzazione.CreateRow();
            rigaAutorizzazione.IdRiga = idRiga;
            rigaAutorizzazione.NrRiga = nrRiga;
            rigaAutorizzazione.UtenteAutorizzazione = rigaUtenti.UtenteAutorizzazione;

            if (LicenseHelper.IsEnabled(ModuliGestionali.SignBook))
            {
                rigaAutorizzazione.FirmaSignBook = rigaUtenti.FirmaSignBook;
                rigaAutorizzazione.TipoFirmatarioSignBook = rigaUtenti.TipoFirmatarioSignBook;
            }

            // imposto la riga come modificata quindi inserita perche non esisteva prima. Non utilizzto AcceptChanges per altre proprietà che sono gestite
            rigaAutorizzazione.State = EntityState.Added;

            Entity.RigheAutorizzazione.Add(rigaAutorizzazione);
        }

        /// <summary>
        /// Metodo per eliminare gli utenti dalle autorizzazioni nel caso siano inferiori all'importo minimo per l'approvazione.
        /// </summary>
        protected virtual void EliminoUtentiAutorizzazione()
        {
            // Runs only with a valid class and either existing approval rows or a document already
            // in the Autorizzato state.
            if (Entity.ClasseAutorizzazione.IsValid)
            {
                if (Entity.RigheAutorizzazione.Count > 0 || Entity.StatoAutorizzazione == StatoAutorizzazione.Autorizzato)
                {
                    var dbdb = DataDBFactory.DBCreate();
                    var dt = new DataTable();
                    var quer = new StringBuilder();
                    // Unlike ImpostazioneLineaAutorizzativa, the amount here uses only
                    // TotaleImponibileVB when SogliasuImponibile is set, without the non-taxable
                    // total.
                    decimal importoDocumento = Entity.ClasseAutorizzazione.SogliasuImponibile ? Entity.TotaleImponibileVB : Entity.TotaleDocumentoVB;

                    // Eseguo il controllo per ogni riga della griglia dell'operatore autorizzato
                    foreach (RigaAutorizzazione riga in Entity.RigheAutorizzazione.ToList())
                    {
                        // The DataTable and query builder are reused across iterations and emptied
                        // before each operator lookup.
                        dt.Clear();
                        quer.Clear();

                        // The approver code is matched against CodOperaio in PRDOperai; a null
                        // code is sent as an empty string.
                        quer.Append("SELECT CodOperaio, ImportoAutorizzazione FROM PRDOperai WHERE CodOperaio = @CodOperaio");
                        DataParameters dpar = new DataParameters
                        {
                            new DataParameter("@CodOperaio", DataType.String, riga.UtenteAutorizzazione ?? string.Empty)
                        };
                        // Metodo di recupero dei dati
                        dbdb.ExecuteRead(dt, quer.ToString(), dpar);

                        // A row is removed only when the operator exists with a nonzero limit
                        // below the amount. Example: amount 5000 removes a limit of 3000, but
                        // keeps a limit of 0 or an operator that is not found.
                        if (dt.Rows.Count > 0 &&
                            DataTableHelper.GetField<decimal>(dt.Rows[0], "ImportoAutorizzazione") != 0 &&
                            DataTableHelper.GetField<decimal>(dt.Rows[0], "ImportoAutorizzazione") < importoDocumento
                            )
                        {
                            Entity.RigheAutorizzazione.Remove(riga);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// When the analytic parameters ask for it, copies each document row's commessa and
        /// sottocommessa onto every movement detail with the same IdRiga.
        /// </summary>
        protected virtual void PropagaCommessaSuDettagliMovimentazione()
        {
            var pAzAnalitica = AlbeTorCommon.GetParametriAziendaAnalitica(this.AlbeTor);
            if (pAzAnalitica.PropagaCommessaRigaDocumentoInDettagli)
            {
                foreach (RigaDocumentoOperativo rigaDocumento in Entity.GetRigheDocumento<RigaDocumentoOperativo>())
                {
                    foreach (var rigaDettaglioMovimentazione in
                        Entity.DettagliMovimentazione.Where(a => a.IdRiga == rigaDocumento.IdRiga))
                    {
                        // Null or whitespace values are written as empty strings, so a blank row
                        // commessa also clears the detail's commessa.
                        rigaDettaglioMovimentazione.Commessa = string.IsNullOrWhiteSpace(rigaDocumento.Commessa) ? "" : rigaDocumento.Commessa;
                        rigaDettaglioMovimentazione.SottoCommessa = string.IsNullOrWhiteSpace(rigaDocumento.Sottocommessa) ? "" : rigaDocumento.Sottocommessa;
                    }
                }
            }
        }

        #endregion Autorizzazioni
    }
}
