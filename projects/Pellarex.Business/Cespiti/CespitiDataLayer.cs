namespace Pellarex.Cespiti
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Text;

    using Pellarex.Cespiti;
    using Pellarex.Common;
    using Pellarex.Enum;
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Engines;

    /// <summary>Classe per Accesso ai Dati</summary>
    public class CespitiDataLayer : DataLayerBase
    {
        #region costruttori
        /// <summary>Costruttore</summary>
        /// <param name="itemName">Nome dell'elemento</param>
        protected CespitiDataLayer(string itemName) : base(itemName) { }

        #endregion

        #region metodi pubblici

        /// <summary>
        /// Recupera i dati storici
        /// </summary>
        /// <param name="codCespite">codice cespite</param>
        /// <param name="esercizio">esercizio di riferimento</param>
        /// <returns>i dati storici del cespite</returns>
        public DatiStoriciCespite GetDatiStorici(string codCespite, short esercizio)
        {
            return GetDatiStoriciCorrenti(codCespite, esercizio, false);
        }

        /// <summary>
        /// Recupero delle quote fiscali
        /// </summary>
        /// <param name="cespite">codice cespite</param>
        /// <param name="esercizio">esercizio di riferimento</param>
        /// <returns>Quote Fiscali</returns>
        public QuoteAmmortamentoFiscali ReadFiscali(string cespite, short esercizio)
        {
            DataDB db = DataDBFactory.DBCreate();

            DataParameters parameters = new DataParameters();
            QuoteAmmortamentoFiscali nuovoCespite = new QuoteAmmortamentoFiscali();

            parameters.Add(new DataParameter("@Codcespite", DataType.String, cespite));
            parameters.Add(new DataParameter("@Esercizio", DataType.Int, esercizio));

            return db.ExecuteRead<QuoteAmmortamentoFiscali>("SELECT * FROM CSPCespitiQuote WHERE CodCespite = @CodCespite AND Esercizio = @Esercizio ", parameters);
        }

        /// <summary>
        /// Recupero delle quote finanziarie
        /// </summary>
        /// <param name="cespite">codice cespite</param>
        /// <param name="esercizio">esercizio di riferimento</param>
        /// <returns>Quote Finanziarie</returns>
        public QuoteAmmortamentoFinanziarie ReadFinanziarie(string cespite, short esercizio)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();
            QuoteAmmortamentoFinanziarie nuovoCespite = new QuoteAmmortamentoFinanziarie();

            parameters.Add(new DataParameter("@Codcespite", DataType.String, cespite));
            parameters.Add(new DataParameter("@Esercizio", DataType.Int, esercizio));

            return db.ExecuteRead<QuoteAmmortamentoFinanziarie>("SELECT * FROM CSPCespitiQuote WHERE CodCespite = @CodCespite AND Esercizio = @Esercizio ", parameters);
        }

        /// <summary>
        /// Prepara il salvataggio delle quote finanziarie inserite manualmente
        /// </summary>
        /// <param name="row">oggetto RigaPregressoCespiti da cui prendere le quote</param>
        /// <param name="cespiteInAmmEntity">Oggetto con tutti i dati a livello di ammortamento</param>
        public void PreparaSalvataggioQuoteFinanziarie(RigaPregressoCespiti row, ref CespitiInAmmortamentoEntity cespiteInAmmEntity)
        {
            cespiteInAmmEntity.QuoteAmmortamentoCespiti.QuoteFinanziarie = new QuoteAmmortamentoFinanziarie();
            // A cespite not yet saved gets a new row marked Added. Otherwise the stored history
            // row (Esercizio 0) is read and overwritten below.
            if (string.IsNullOrWhiteSpace(row.CespiteInAmmortamento))
            {
                cespiteInAmmEntity.QuoteAmmortamentoCespiti.QuoteFinanziarie.State = EntityState.Added;
            }
            else
            {
                cespiteInAmmEntity.QuoteAmmortamentoCespiti.QuoteFinanziarie = ReadFinanziarie(cespiteInAmmEntity.CodiceCespite, 0);
            }
            
            cespiteInAmmEntity.QuoteAmmortamentoCespiti.QuoteFinanziarie.Cespite = cespiteInAmmEntity.CodiceCespite;
            // Exercise 0 marks the quotas as history entered by hand, not as a real exercise.
            cespiteInAmmEntity.QuoteAmmortamentoCespiti.QuoteFinanziarie.Esercizio = 0;
            cespiteInAmmEntity.QuoteAmmortamentoCespiti.QuoteFinanziarie.TipologiaAmmortamento = TipoAmmortamento.Pregresso;
            cespiteInAmmEntity.QuoteAmmortamentoCespiti.QuoteFinanziarie.CostoStorico = row.CostoStorico;
            cespiteInAmmEntity.QuoteAmmortamentoCespiti.QuoteFinanziarie.CostoStoricoNonAmmortizzabile = row.CSNonAmmortizzabile;
            cespiteInAmmEntity.QuoteAmmortamentoCespiti.QuoteFinanziarie.NumeroEserciziPerRigaPregresso = (decimal)row.NrEsercizi;
            cespiteInAmmEntity.QuoteAmmortamentoCespiti.QuoteFinanziarie.Quantita = row.Qta;
            cespiteInAmmEntity.QuoteAmmortamentoCespiti.QuoteFinanziarie.QuotaAmmortamentoFinanziario = row.QuotaAmmortamentoFinanziario;
            cespiteInAmmEntity.QuoteAmmortamentoCespiti.QuoteFinanziarie.VariazioneFondo = row.VariazioneFondo;
            cespiteInAmmEntity.QuoteAmmortamentoCespiti.QuoteFinanziarie.ContributoConcedente = row.ContributoConcedente;
            cespiteInAmmEntity.QuoteAmmortamentoCespiti.QuoteFinanziarie.DurataConcessione = (int)row.DurataConcessione;
        }

        /// <summary>
        /// Prepara il salvataggio delle quote civilistiche inserite manualmente
        /// </summary>
        /// <param name="row">oggetto RigaPregressoCespiti da cui prendere le quote</param>
        /// <param name="cespiteInAmmEntity">Oggetto con tutti i dati a livello di ammortamento</param>
        public void PreparaSalvataggioQuoteCivilistiche(RigaPregressoCespiti row, ref CespitiInAmmortamentoEntity cespiteInAmmEntity)
        {
            cespiteInAmmEntity.QuoteAmmortamentoCespiti.QuoteCivilistiche = new QuoteAmmortamentoCivilistiche();
            if (string.IsNullOrWhiteSpace(row.CespiteInAmmortamento))
            {
                cespiteInAmmEntity.QuoteAmmortamentoCespiti.QuoteCivilistiche.State = EntityState.Added;
            }
            else
            {
                cespiteInAmmEntity.QuoteAmmortamentoCespiti.QuoteCivilistiche = ReadCivilistiche(cespiteInAmmEntity.CodiceCespite, 0);
            }

            cespiteInAmmEntity.QuoteAmmortamentoCespiti.QuoteCivilistiche.Cespite = cespiteInAmmEntity.CodiceCespite;
            cespiteInAmmEntity.QuoteAmmortamentoCespiti.QuoteCivilistiche.Esercizio = 0;
            cespiteInAmmEntity.QuoteAmmortamentoCespiti.QuoteCivilistiche.TipologiaAmmortamento = TipoAmmortamento.Pregresso;
            cespiteInAmmEntity.QuoteAmmortamentoCespiti.QuoteCivilistiche.DataFineVitaUtileCorrente = row.DataFineVitaUtile;
            cespiteInAmmEntity.QuoteAmmortamentoCespiti.QuoteCivilistiche.NrGGEsercizio = row.NrGGEsercizio;
            cespiteInAmmEntity.QuoteAmmortamentoCespiti.QuoteCivilistiche.PercentualeCivilistica = row.PercentualeCivilistica;
            cespiteInAmmEntity.QuoteAmmortamentoCespiti.QuoteCivilistiche.QuotaAmmortamentoCivilistica = row.QuotaAmmortamentoCivilistica;
            cespiteInAmmEntity.QuoteAmmortamentoCespiti.QuoteCivilistiche.VariazioneFondoBil = row.VariazioneFondoBil;
        }

        /// <summary>
        /// Prepara il salvataggio delle quote fiscali inserite manualmente
        /// </summary>
        /// <param name="row">oggetto RigaPregressoCespiti da cui prendere le quote</param>
        /// <param name="cespiteInAmmEntity">Oggetto con tutti i dati a livello di ammortamento</param>
        public void PreparaSalvataggioQuoteFiscali(RigaPregressoCespiti row, ref CespitiInAmmortamentoEntity cespiteInAmmEntity)
        {
            cespiteInAmmEntity.QuoteAmmortamentoCespiti.QuoteFiscali = new QuoteAmmortamentoFiscali();
            if (string.IsNullOrWhiteSpace(row.CespiteInAmmortamento))
            {
                cespiteInAmmEntity.QuoteAmmortamentoCespiti.QuoteFiscali.State = EntityState.Added;
            }
            else
            {
                cespiteInAmmEntity.QuoteAmmortamentoCespiti.QuoteFiscali = ReadFiscali(cespiteInAmmEntity.CodiceCespite, 0);
            }

            cespiteInAmmEntity.QuoteAmmortamentoCespiti.QuoteFiscali.Cespite = cespiteInAmmEntity.CodiceCespite;
            cespiteInAmmEntity.QuoteAmmortamentoCespiti.QuoteFiscali.Esercizio = 0;
            cespiteInAmmEntity.QuoteAmmortamentoCespiti.QuoteFiscali.TipologiaAmmortamento = TipoAmmortamento.Pregresso;
            cespiteInAmmEntity.QuoteAmmortamentoCespiti.QuoteFiscali.CostoStorico = row.CostoStorico;
            cespiteInAmmEntity.QuoteAmmortamentoCespiti.QuoteFiscali.CostoStoricoNonAmmortizzabile = row.CSNonAmmortizzabile;
            // On the history row the number of exercises is stored in the fiscal percentage field.
            // NumeroEserciziAmmortizzati later reads it back as a count of exercises.
            cespiteInAmmEntity.QuoteAmmortamentoCespiti.QuoteFiscali.PercentualeFiscale = (decimal) row.NrEsercizi;
            cespiteInAmmEntity.QuoteAmmortamentoCespiti.QuoteFiscali.Quantita = row.Qta;
            cespiteInAmmEntity.QuoteAmmortamentoCespiti.QuoteFiscali.QuotaAmmortamentoOrdinario = row.QuotaAmmortamentoOrdinaria;
            cespiteInAmmEntity.QuoteAmmortamentoCespiti.QuoteFiscali.QuotaPersa = row.QuotaPersa;
            cespiteInAmmEntity.QuoteAmmortamentoCespiti.QuoteFiscali.VariazioneFondo = row.VariazioneFondo;
        }

        /// <summary>
        /// Recupero delle quote civilistiche
        /// </summary>
        /// <param name="cespite">codice cepsite</param>
        /// <param name="esercizio">esercizio di riferimento</param>
        /// <returns>Quote Civilistiche</returns>
        public QuoteAmmortamentoCivilistiche ReadCivilistiche(string cespite, short esercizio)
        {
            DataDB db = DataDBFactory.DBCreate();

            DataParameters parameters = new DataParameters();
            QuoteAmmortamentoCivilistiche nuovoCespite = new QuoteAmmortamentoCivilistiche();

            parameters.Add(new DataParameter("@Codcespite", DataType.String, cespite));
            parameters.Add(new DataParameter("@Esercizio", DataType.Int, esercizio));

            return db.ExecuteRead<QuoteAmmortamentoCivilistiche>("SELECT * FROM CSPCespitiQuoteBil WHERE CodCespite = @CodCespite AND Esercizio = @Esercizio ", parameters);
        }

        /// <summary>
        /// Calcolo delle quote di ammortamento finanziario esercizio
        /// </summary>
        /// <typeparam name="T">Tipo deal h implementa IQuoteAmmortamentoFinanziarie</typeparam>
        /// <param name="parametri">parametri per il calcolo</param>
        /// <param name="ricalcolaDatiSalvati">bool true se si vogliono ricalcolare i dati salvati</param>
        /// <returns>classe generica T con le quote finanziarie esercizio ricalcolate</returns>
        public T CalcolaQuoteAmmortamentoFinanzarioEsercizio<T>(ParametriQuoteAmmortamento parametri, bool ricalcolaDatiSalvati) where T : IQuoteAmmortamentoFinanziarie, new()
        {
            #region Parametri di general per il calcolo

            DataParameters parameter = new DataParameters();
            parameter.Add(new DataParameter("@CodCespite", DataType.String, parametri.CodCespite));
            parameter.Add(new DataParameter("@Esercizio", DataType.Int, parametri.Esercizio));

            // Dati da ritornare nella classe generica T
            var returnValue = new T();

            // Salvataggio delle quote se già inserite per l'esercizio
            QuoteAmmortamentoFinanziarie quoteSalvate = this.ReadFinanziarie(parametri.CodCespite, parametri.Esercizio);

            // caricamento dati storici riferiti al cespite passato con esercizio passato
            DatiStoriciCespite storiciCespite = this.GetDatiStorici(parametri.CodCespite, parametri.Esercizio);

            // lettura se il cespite è al primo esercizio
            bool primoEsercizio = this.PrimoEsercizio(parametri.CodCespite, parametri.Esercizio);

            ParametriAziendaCespiti parAzCespEDI = AlbeTorCommon.GetParametriAziendaCespiti(this.AlbeTor);
            Esercizio esercizioEDI = AlbeTorCommon.GetEsercizio(this.AlbeTor, parametri.Esercizio);
            Cambio cambioEDI = AlbeTorCommon.GetCambio(this.AlbeTor);

            #endregion

            returnValue.Cespite = parametri.CodCespite;
            returnValue.Esercizio = parametri.Esercizio;

            // Controllo dell'esistenza dell'esercizio succ. che ha il sospeso effettuato
            if (esercizioEDI.IsValid && esercizioEDI.EsercizioPrecedenteDefinito && parAzCespEDI.SospensioneEsercizioSuccessivo
                && this.VerificaAmmortamentoSospeso(parametri.CodCespite, esercizioEDI.EsercizioPrecedente.CodiceEsercizio))
            {
                // Se bisogna ricalcolare una quota non salvata ed esiste un esercizio seccessivo con sospeso effettuato
                // viene impostato il valore del residuo a zero e viene lasciato il costo storico del cespite
                if (ricalcolaDatiSalvati)
                {
                    // The previous exercise was suspended, so a recalculated quota stays
                    // suspended. Only the flags and the quantity are returned: no quota, cost or
                    // residual is filled in. When saved values are kept (ricalcolaDatiSalvati
                    // false), the flow goes on and returns them.
                    returnValue.AmmortamentoSospeso = true;
                    returnValue.TipologiaAmmortamento = TipoAmmortamento.AmmortamentoSospeso;
                    if (quoteSalvate != null)
                    {
                        returnValue.Quantita = quoteSalvate.Quantita;
                    }

                    return returnValue;
                }
            }

            // cosa deve succedere se non sono state trovate quote salvate
            if (quoteSalvate == null)
            {
                // An empty instance replaces the missing row so later reads of quoteSalvate do not
                // fail. Recalculation is then forced because nothing saved exists to show.
                quoteSalvate = new QuoteAmmortamentoFinanziarie();
                returnValue.Rivalutazioni = decimal.Zero;
                returnValue.Svalutazioni = decimal.Zero;
                returnValue.ManutenzioneStraordinaria = decimal.Zero;
                returnValue.AmmodernamentoTrasformazione = decimal.Zero;
                returnValue.FondoDismesso = decimal.Zero;
                returnValue.RicavoVendita = decimal.Zero;
                returnValue.Plusvalenza = decimal.Zero;
                returnValue.Minusvalenza = decimal.Zero;
                returnValue.Insussistenza = decimal.Zero;
                returnValue.CostoStorico = decimal.Zero;
                returnValue.QuotaAmmortamentoFinanziario = decimal.Zero;

                ricalcolaDatiSalvati = true;
            }
            else
            {
                // Valori recuperati dalla CSPCespitiQuote così non vengono calcolati nel sp
                returnValue.Rivalutazioni = quoteSalvate.Rivalutazioni;
                returnValue.Svalutazioni = quoteSalvate.Svalutazioni;
                returnValue.ManutenzioneStraordinaria = quoteSalvate.ManutenzioneStraordinaria;
                returnValue.AmmodernamentoTrasformazione = quoteSalvate.AmmodernamentoTrasformazione;
                returnValue.FondoDismesso = quoteSalvate.FondoDismesso;
                returnValue.RicavoVendita = quoteSalvate.RicavoVendita;
                returnValue.Plusvalenza = quoteSalvate.Plusvalenza;
                returnValue.Minusvalenza = quoteSalvate.Minusvalenza;
                returnValue.Insussistenza = quoteSalvate.Insussistenza;
                returnValue.VariazioneFondo = quoteSalvate.VariazioneFondo;
                returnValue.CostoStorico = quoteSalvate.CostoStorico;
                returnValue.QuotaAmmortamentoFinanziario = quoteSalvate.QuotaAmmortamentoFinanziario;

                returnValue.TipologiaAmmortamento = quoteSalvate.TipologiaAmmortamento;

                returnValue.ContributoConcedente = quoteSalvate.ContributoConcedente;
                returnValue.DurataConcessione = quoteSalvate.DurataConcessione;
                returnValue.Quantita = quoteSalvate.Quantita;

                if (ricalcolaDatiSalvati)
                {
                    returnValue.AmmortamentoSospeso = false;
                }
                else
                {
                    returnValue.AmmortamentoSospeso = quoteSalvate.AmmortamentoSospeso;

                    // obbligo di ricalcolo della quota ammortamento finanziario perchè la quota salvata è a zero e non deriva da un ammortamento sospeso
                    if (returnValue.QuotaAmmortamentoFinanziario == decimal.Zero && !quoteSalvate.AmmortamentoSospeso)
                    {
                        ricalcolaDatiSalvati = true;
                    }
                }
            }

            // Getione opzione: Nessun ammortamento finanziario
            if (parametri.TipoAmmortamento == TipoAmmortamentoFiscaleFinanziario.Fiscale)
            {
                // With the fiscal-only option the financial values are zeroed and returned before
                // any history is used. The saved amounts copied above are still returned
                // unchanged.
                returnValue.QuotaAmmortamentoFinanziario = decimal.Zero;
                returnValue.TipologiaAmmortamento = TipoAmmortamento.Nessuno;
                returnValue.CostoStoricoVisualizzato = decimal.Zero;
                returnValue.ValoreResiduoFinanziario = decimal.Zero;
                return returnValue;
            }

            // Calcolo del contributo concedente e della durata della concessione dai dati storici sommati ai valori dell'esercizio corrente
            decimal costoStoricoCorrente = this.CalcolaCostoStoricoCorrenteCivilistico(parametri.CodCespite, parametri.Esercizio, storiciCespite.CostoStorico);
            decimal contributoConcedenteCorrente = storiciCespite.ContributoConcedente + returnValue.ContributoConcedente;
            // The sum is made decimal so the division below is done in decimal arithmetic. It is
            // the history total plus the value of this exercise (saved or default).
            decimal durataConcessioneCorrente = (decimal)(storiciCespite.DurataConcessione + returnValue.DurataConcessione);

            // Calcolo di fondo dismesso + ammortamento bilancio + variazione fondo
            decimal fondoCorrente = UtilityCespiti.CalcolaValoreFondoFinanziario(storiciCespite);

            // Calcolo del valore residuo finanziario
            decimal residuoFinanziario = UtilityCespiti.CalcolaValoreResiduoFinanziario(costoStoricoCorrente, contributoConcedenteCorrente, returnValue.FondoDismesso, returnValue.VariazioneFondo, storiciCespite);

            // Saved values are returned untouched unless recalculation was requested or forced
            // above. Only a recalculated result is marked DatiRicalcolati.
            if (ricalcolaDatiSalvati)
            {
                // Controllo di esistenza di un ammortamento senza variazioni per l'esercizio predecente
                if (parAzCespEDI.SospensioneEsercizioSuccessivo && this.VerificaAmmortamentoSospeso(parametri.CodCespite, esercizioEDI.EsercizioPrecedente.CodiceEsercizio))
                {
                    // Se bisogna ricalcolare una quota non salvata ed esiste un esercizio seccessivo con sospeso effettuato
                    // viene impostato il valore del residuo a zero e viene lasciato il costo storico del cespite
                    returnValue.AmmortamentoSospeso = true;
                    returnValue.TipologiaAmmortamento = TipoAmmortamento.AmmortamentoSospeso;
                    if (quoteSalvate != null)
                    {
                        returnValue.Quantita = quoteSalvate.Quantita;
                    }

                    return returnValue;
                }

                // Controllo per evitare valori negativi nella variabile della quota dell'ammortamento residuo
                if (residuoFinanziario <= decimal.Zero)
                {
                    returnValue.QuotaAmmortamentoFinanziario = decimal.Zero;
                    returnValue.TipologiaAmmortamento = TipoAmmortamento.Nessuno;
                }
                else
                {
                    // Calcolo della quota per la simulazione
                    decimal quotaAmmortamento = 0;
                    int numEserAmm = this.NumeroEserciziAmmortizzati(parametri.CodCespite, parametri.Esercizio);

                    // per l'ultimo esercizio la quota è il residuo
                    if (durataConcessioneCorrente == numEserAmm)
                    {
                        quotaAmmortamento = cambioEDI.ValutaBase.Arrotonda(costoStoricoCorrente - contributoConcedenteCorrente - fondoCorrente);
                    }
                    else if (durataConcessioneCorrente - numEserAmm != 0)
                    {
                        // The remaining amount is spread over the exercises left. Example: cost
                        // 12000, contributo 2000, fund 4000, concession 10, 6 exercises done:
                        // (12000 - 2000 - 4000) / 4 = 1500 before rounding.
                        quotaAmmortamento = cambioEDI.ValutaBase.Arrotonda((costoStoricoCorrente - contributoConcedenteCorrente - fondoCorrente) / (durataConcessioneCorrente - numEserAmm));
                    }

                    // The rounded quota never exceeds the financial residual. When it would reach
                    // the residual, the residual itself is taken and the type becomes
                    // CompleteDeducible.
                    if (quotaAmmortamento < residuoFinanziario)
                    {
                        returnValue.QuotaAmmortamentoFinanziario = quotaAmmortamento;
                        returnValue.TipologiaAmmortamento = TipoAmmortamento.Ordinario;
                    }
                    else
                    {
                        returnValue.QuotaAmmortamentoFinanziario = residuoFinanziario;
                        returnValue.TipologiaAmmortamento = TipoAmmortamento.CompleteDeducible;
                    }
                }

                returnValue.DatiRicalcolati = true;
            }

            returnValue.CostoStoricoVisualizzato = costoStoricoCorrente;
            returnValue.ValoreResiduoFinanziario = residuoFinanziario;

            return returnValue;
        }

        /// <summary>
        /// Calcolo delle quote di ammortamento fiscale esercizio
        /// </summary>
        /// <typeparam name="T">Tipo deal h implementa IQuoteAmmortamentoFiscali</typeparam>
        /// <param name="parametri">parametri per il calcolo</param>
        /// <param name="ricalcolaDatiSalvati">bool true se si vogliono ricalcolare i dati salvati</param>
        /// <returns>classe generica T con le quote fiscali esercizio ricalcolate</returns>
        public T CalcolaQuoteAmmortamentoFiscaleEsercizio<T>(ParametriQuoteAmmortamento parametri, bool ricalcolaDatiSalvati) where T : IQuoteAmmortamentoFiscali, new()
        {
            #region Parametri di general per il calcolo

            DataParameters parameter = new DataParameters();
            parameter.Add(new DataParameter("@CodCespite", DataType.String, parametri.CodCespite));
            parameter.Add(new DataParameter("@Esercizio", DataType.Int, parametri.Esercizio));
            
            // Dati da ritornare nella classe generica T
            var returnValue = new T();
            
            // Salvataggio delle quote se già inserite per l'esercizio
            QuoteAmmortamentoFiscali quoteSalvate = this.ReadFiscali(parametri.CodCespite, parametri.Esercizio);
            
            // caricamento dati storici riferiti al cespite passato con esercizio passato
            DatiStoriciCespite storiciCespite = this.GetDatiStorici(parametri.CodCespite, parametri.Esercizio);
            
            // lettura se il cespite è al primo esercizio
            bool primoEsercizio = this.PrimoEsercizio(parametri.CodCespite, parametri.Esercizio);

            ParametriAziendaCespiti parAzCespEDI = AlbeTorCommon.GetParametriAziendaCespiti(this.AlbeTor);
            Esercizio esercizioEDI = AlbeTorCommon.GetEsercizio(this.AlbeTor, parametri.Esercizio);
            Cambio cambioEDI = AlbeTorCommon.GetCambio(this.AlbeTor);

            #endregion

            decimal quotaCivilisticaSalvata = 0;

            returnValue.Cespite = parametri.CodCespite;
            returnValue.Esercizio = parametri.Esercizio;

            // Controllo dell'esistenza dell'esercizio succ. che ha il sospeso effettuato
            if (esercizioEDI.IsValid && esercizioEDI.EsercizioPrecedenteDefinito && parAzCespEDI.SospensioneEsercizioSuccessivo
                && this.VerificaAmmortamentoSospeso(parametri.CodCespite, esercizioEDI.EsercizioPrecedente.CodiceEsercizio))
            {
                // Se bisogna ricalcolare una quota non salvata ed esiste un esercizio seccessivo con sospeso effettuato
                // viene impostato il valore del residuo a zero e viene lasciato il costo storico del cespite
                if (ricalcolaDatiSalvati && !parametri.DaModaleQuote)
                {
                    returnValue.AmmortamentoSospeso = true;
                    returnValue.TipologiaAmmortamento = TipoAmmortamento.AmmortamentoSospeso;
                    if (quoteSalvate != null)
                    {
                        returnValue.Quantita = quoteSalvate.Quantita;
                    }

                    return returnValue;
                }
            }

            // cosa deve succedere se non sono state trovate quote salvate
            if (quoteSalvate == null)
            {
                // The empty instance matters here: the fiscal cost and residual below read
                // CostoStorico, CostoStoricoNonAmmortizzabile, FondoDismesso and VariazioneFondo
                // from quoteSalvate.
                quoteSalvate = new QuoteAmmortamentoFiscali();
                returnValue.Rivalutazioni = decimal.Zero;
                returnValue.Svalutazioni = decimal.Zero;
                returnValue.ManutenzioneStraordinaria = decimal.Zero;
                returnValue.AmmodernamentoTrasformazione = decimal.Zero;
                returnValue.FondoDismesso = decimal.Zero;
                returnValue.RicavoVendita = decimal.Zero;
                returnValue.Plusvalenza = decimal.Zero;
                returnValue.Minusvalenza = decimal.Zero;
                returnValue.Insussistenza = decimal.Zero;
                returnValue.CostoStorico = decimal.Zero;
                returnValue.QuotaPersa = decimal.Zero;
                returnValue.PercentualeFiscale = decimal.Zero;
                returnValue.QuotaAmmortamentoOrdinario = decimal.Zero;

                ricalcolaDatiSalvati = true;
            }
            else
            {
                // Valori recuperati dalla CSPCespitiQuote così non vengono calcolati nel sp
                returnValue.Rivalutazioni = quoteSalvate.Rivalutazioni;
                returnValue.Svalutazioni = quoteSalvate.Svalutazioni;
                returnValue.ManutenzioneStraordinaria = quoteSalvate.ManutenzioneStraordinaria;
                returnValue.AmmodernamentoTrasformazione = quoteSalvate.AmmodernamentoTrasformazione;
                returnValue.FondoDismesso = quoteSalvate.FondoDismesso;
                returnValue.RicavoVendita = quoteSalvate.RicavoVendita;
                returnValue.Plusvalenza = quoteSalvate.Plusvalenza;
                returnValue.Minusvalenza = quoteSalvate.Minusvalenza;
                returnValue.Insussistenza = quoteSalvate.Insussistenza;
                returnValue.VariazioneFondo = quoteSalvate.VariazioneFondo;
                returnValue.CostoStorico = quoteSalvate.CostoStorico;
                returnValue.QuotaPersa = quoteSalvate.QuotaPersa;
                returnValue.PercentualeFiscale = quoteSalvate.PercentualeFiscale;
                returnValue.QuotaAmmortamentoOrdinario = quoteSalvate.QuotaAmmortamentoOrdinario;
                returnValue.TipologiaAmmortamento = quoteSalvate.TipologiaAmmortamento;

                returnValue.Quantita = quoteSalvate.Quantita;

                if (ricalcolaDatiSalvati)
                {
                    returnValue.AmmortamentoSospeso = false;
                }
                else if (parametri.DaModaleQuote)
                {
                    // From the quotas modal the suspension flag comes from the caller, not from
                    // the saved row. The forced recalculation of a zero quota does not apply
                    // there.
                    returnValue.AmmortamentoSospeso = parametri.AbilitaSospensione;
                }
                else
                {
                    returnValue.AmmortamentoSospeso = quoteSalvate.AmmortamentoSospeso;

                    // obbligo di ricalcolo della quota ammortamento fiscale perchè la quota salvata è a zero e non deriva da un ammortamento sospeso
                    if (returnValue.QuotaAmmortamentoOrdinario == decimal.Zero && !quoteSalvate.AmmortamentoSospeso)
                    {
                        ricalcolaDatiSalvati = true;
                    }
                }
            }

            if (parametri.TipoAmmortamento == TipoAmmortamentoFiscaleFinanziario.Finanziario)
            {
                returnValue.PercentualeFiscale = decimal.Zero;
                returnValue.QuotaAmmortamentoOrdinario = decimal.Zero;
                returnValue.TipologiaAmmortamento = TipoAmmortamento.Nessuno;
                returnValue.CostoStoricoVisualizzato = decimal.Zero;
                returnValue.ValoreResiduoFiscale = decimal.Zero;

                return returnValue;
            }

            // Calcolo del costo storico corrente fiscale
            decimal costoStoricoCorrente = UtilityCespiti.CalcolaCostoStoricoCorrenteFiscale(quoteSalvate.CostoStorico, quoteSalvate.CostoStoricoNonAmmortizzabile, storiciCespite.CostoStorico, storiciCespite.CostoStoricoNonAmmortizzabile);
            
            // Calcolo del valore residuo fisacle
            decimal residuoFiscale = UtilityCespiti.CalcolaValoreResiduoFiscale(quoteSalvate.CostoStorico, quoteSalvate.CostoStoricoNonAmmortizzabile, quoteSalvate.FondoDismesso, quoteSalvate.VariazioneFondo, storiciCespite);

            if (ricalcolaDatiSalvati)
            {
                // Controllo di esistenza di un ammortamento senza variazioni per l'esercizio predecente
                if (!parametri.DaModaleQuote && parAzCespEDI.SospensioneEsercizioSuccessivo && this.VerificaAmmortamentoSospeso(parametri.CodCespite, esercizioEDI.EsercizioPrecedente.CodiceEsercizio))
                {
                    // Se bisogna ricalcolare una quota non salvata ed esiste un esercizio seccessivo con sospeso effettuato
                    // viene impostato il valore del residuo a zero e viene lasciato il costo storico del cespite
                    returnValue.AmmortamentoSospeso = true;
                    returnValue.TipologiaAmmortamento = TipoAmmortamento.AmmortamentoSospeso;
                    if (quoteSalvate != null)
                    {
                        returnValue.Quantita = quoteSalvate.Quantita;
                    }

                    return returnValue;
                }

                // Controllo per evitare valori negativi nella variabile della quota dell'ammortamento residuo
                if (residuoFiscale <= decimal.Zero)
                {
                    returnValue.PercentualeFiscale = decimal.Zero;
                    returnValue.QuotaAmmortamentoOrdinario = decimal.Zero;
                    returnValue.TipologiaAmmortamento = TipoAmmortamento.Nessuno;
                }
                else
                {
                    // In the first exercise, a tangible cespite uses the first-exercise
                    // percentage, falling back to the ordinary one when that is zero. Example:
                    // ordinary 20 and first-exercise 10 gives 10; first-exercise 0 gives 20.
                    if (primoEsercizio && parametri.TipoCespite == TipologiaCespite.Materiale)
                    {
                        returnValue.PercentualeFiscale = (parametri.PercentualePrimoEsercizioFiscale == decimal.Zero ? parametri.PercentualeFiscale : parametri.PercentualePrimoEsercizioFiscale);
                    }
                    else
                    {
                        returnValue.PercentualeFiscale = parametri.PercentualeFiscale;
                    }

                    // Prova ad applicare la percentuale se minore di residuo (non viene applicato per il residuo zero)
                    if (UtilityCespiti.PercentualeOk(returnValue.PercentualeFiscale, costoStoricoCorrente, residuoFiscale, cambioEDI))
                    {
                        returnValue.QuotaAmmortamentoOrdinario = cambioEDI.ValutaBase.CalcolaPercentuale(costoStoricoCorrente, returnValue.PercentualeFiscale);

                        returnValue.TipologiaAmmortamento = TipoAmmortamento.Ordinario;
                    }
                    else
                    {
                        // The residual becomes the whole quota and the percentage is derived back
                        // from it, so quota and percentage stay consistent on the last exercise.
                        returnValue.QuotaAmmortamentoOrdinario = residuoFiscale;
                        returnValue.PercentualeFiscale = UtilityCespiti.CalcolaPercentuale(residuoFiscale, costoStoricoCorrente);
                        returnValue.TipologiaAmmortamento = TipoAmmortamento.CompleteDeducible;
                    }
                }

                // A lost quota is computed only when a civil quota is saved for this exercise. A
                // missing row and a zero quota both read as zero, and QuotaPersa then keeps the
                // value set earlier (saved value or zero).
                quotaCivilisticaSalvata = this.GetQuotaCivilisticaSalvata(parametri.CodCespite, parametri.Esercizio);


                if (quotaCivilisticaSalvata != decimal.Zero)
                {
                    returnValue.QuotaPersa = UtilityCespiti.CalcolaQuotaPersa(returnValue.QuotaAmmortamentoOrdinario, quotaCivilisticaSalvata);
                }


                returnValue.DatiRicalcolati = true;
            }

            returnValue.CostoStoricoVisualizzato = costoStoricoCorrente;
            returnValue.ValoreResiduoFiscale = residuoFiscale;

            return returnValue;
        }

        /// <summary>
        /// Simula il calcolo delle quote ammortamento finanziarie inserite nella colonna Var. Q.taAmm del Modale delle QuoteAmmortamento che sono disabilitate
        /// </summary>
        /// <typeparam name="T">Tipo deal h implementa IQuoteAmmortamentoFinanziarie</typeparam>
        /// <param name="parametri">parametri per il calcolo</param>
        /// <param name="costoStorico">valore del costo storico del cespite</param>
        /// <param name="residuo">valore del residuo finanziario del cespite</param>
        /// <returns>classe generica T con le quote finanziarie esercizio simulate</returns>
        public T SimulaQuoteAmmortamentoFinanziarioEsercizio<T>(ParametriQuoteAmmortamento parametri, decimal costoStorico, decimal residuo) where T : IQuoteAmmortamentoFinanziarie, new()
        {
            // Dati da ritornare nella classe generica T
            var returnValue = new T();

            // caricamento dati storici riferiti al cespite passato con esercizio passato
            DatiStoriciCespite storiciCespite = this.GetDatiStorici(parametri.CodCespite, parametri.Esercizio);

            Cambio cambioEDI = AlbeTorCommon.GetCambio(this.AlbeTor);

            returnValue.Cespite = parametri.CodCespite;
            returnValue.Esercizio = parametri.Esercizio;

            // Calcolo del contributo concedente e della durata della concessione dai dati storici sommati ai valori dell'esercizio corrente
            decimal contributoConcedenteCorrente = this.CalcolaContributoConcedenteCorrente(parametri.CodCespite, parametri.Esercizio, storiciCespite.ContributoConcedente); 
            short durataConcessioneCorrente = this.CalcolaDurataConcessioneCorrente(parametri.CodCespite, parametri.Esercizio, storiciCespite.DurataConcessione);

            // Calcolo di fondo dismesso + ammortamento bilancio + variazione fondo
            decimal fondoCorrente = UtilityCespiti.CalcolaValoreFondoFinanziario(storiciCespite);

            // In the simulation the amount is divided by the whole concession length, and a
            // concession length of zero leaves the quota at zero. Example: cost 10000, contributo
            // 0, fund 2000, concession 8 gives 1000 before rounding.
            decimal quotaAmmortamentoFinanziario = 0;
            if (durataConcessioneCorrente != 0)
            {
                quotaAmmortamentoFinanziario = (costoStorico - contributoConcedenteCorrente - fondoCorrente) / durataConcessioneCorrente;
            }

            quotaAmmortamentoFinanziario = cambioEDI.ValutaBase.Arrotonda(quotaAmmortamentoFinanziario);

            // The simulated quota is capped at the residual passed in.
            if (quotaAmmortamentoFinanziario < residuo)
            {
                returnValue.QuotaAmmortamentoFinanziario = quotaAmmortamentoFinanziario;
            }
            else
            {
                returnValue.QuotaAmmortamentoFinanziario = residuo;
            }
            
            returnValue.CostoStoricoVisualizzato = costoStorico;
            returnValue.ValoreResiduoFinanziario = residuo;

            return returnValue;
        }

        /// <summary>
        /// Simula il calcolo delle quote ammortamento fiscali inserite nella colonna Var. Q.taAmm del Modale delle QuoteAmmortamento che sono disabilitate
        /// </summary>
        /// <typeparam name="T">Tipo deal h implementa IQuoteAmmortamentoFiscali</typeparam>
        /// <param name="parametri">parametri per il calcolo</param>
        /// <param name="costoStorico">valore del costo storico del cespite</param>
        /// <param name="residuo">valore del residuo fiscale del cespite</param>
        /// <returns>classe generica T con le quote fiscali esercizio simulate</returns>
        public T SimulaQuoteAmmortamentoFiscaleEsercizio<T>(ParametriQuoteAmmortamento parametri, decimal costoStorico, decimal residuo) where T : IQuoteAmmortamentoFiscali, new()
        {
            decimal quotaCivilisticaSalvata = 0;

            // Dati da ritornare nella classe generica T
            var returnValue = new T();

            // lettura se il cespite è al primo esercizio
            bool primoEsercizio = this.PrimoEsercizio(parametri.CodCespite, parametri.Esercizio);
            Cambio cambioEDI = AlbeTorCommon.GetCambio(this.AlbeTor);

            returnValue.Cespite = parametri.CodCespite;
            returnValue.Esercizio = parametri.Esercizio;

            // Same first-exercise rule as the full calculation, but the residual and cost come
            // from the caller instead of the database.
            if (primoEsercizio && parametri.TipoCespite == TipologiaCespite.Materiale)
            {
                returnValue.PercentualeFiscale = (parametri.PercentualePrimoEsercizioFiscale == decimal.Zero ? parametri.PercentualeFiscale : parametri.PercentualePrimoEsercizioFiscale);
            }
            else
            {
                returnValue.PercentualeFiscale = parametri.PercentualeFiscale;
            }

            // Prova ad applicare la percentuale se minore di residuo (non viene applicato per il residuo zero)
            if (UtilityCespiti.PercentualeOk(returnValue.PercentualeFiscale, costoStorico, residuo, cambioEDI))
            {
                returnValue.QuotaAmmortamentoOrdinario = cambioEDI.ValutaBase.CalcolaPercentuale(costoStorico, returnValue.PercentualeFiscale);
            }
            else
            {
                returnValue.QuotaAmmortamentoOrdinario = residuo;
                returnValue.PercentualeFiscale = UtilityCespiti.CalcolaPercentuale(residuo, costoStorico);
            }

            quotaCivilisticaSalvata = this.GetQuotaCivilisticaSalvata(parametri.CodCespite, parametri.Esercizio);

            // The arguments go fiscal quota first and saved civil quota second, as in the full
            // fiscal calculation.
            if (quotaCivilisticaSalvata != decimal.Zero)
            {
                returnValue.QuotaPersa = UtilityCespiti.CalcolaQuotaPersa(returnValue.QuotaAmmortamentoOrdinario, quotaCivilisticaSalvata);
            }

            returnValue.CostoStoricoVisualizzato = costoStorico;
            returnValue.ValoreResiduoFiscale = residuo;

            return returnValue;
        }

        /// <summary>
        /// Simula il calcolo delle quote ammortamento civilistiche inserite nella colonna Var. Q.taAmm del Modale delle QuoteAmmortamento che sono disabilitate
        /// </summary>
        /// <typeparam name="T">Tipo deal h implementa IQuoteAmmortamentoCivilistiche</typeparam>
        /// <param name="parametri">parametri per il calcolo</param>
        /// <param name="costoStorico">valore del costo storico del cespite</param>
        /// <param name="residuo">valore del residuo civilistico del cespite</param>
        /// <param name="nrGGAmmortizzati">il numero di giorni ammortizzati</param>
        /// <returns>classe generica T con le quote civilistiche esercizio simulate</returns>
        public T SimulaQuoteAmmortamentoCivilisticoEsercizio<T>(ParametriQuoteAmmortamento parametri, decimal costoStorico, decimal residuo, short nrGGAmmortizzati) where T : IQuoteAmmortamentoCivilistiche, new()
        {
            decimal quotaFiscaleSalvata = 0;

            // Dati da ritornare nella classe generica T
            var returnValue = new T();

            // lettura se il cespite è al primo esercizio
            bool primoEsercizio = this.PrimoEsercizio(parametri.CodCespite, parametri.Esercizio);
            Cambio cambioEDI = AlbeTorCommon.GetCambio(this.AlbeTor);
            decimal percAmmto = 0;

            int nrGGEsercizio = 0;

            Esercizio esercizio = AlbeTorCommon.GetEsercizio(this.AlbeTor, parametri.Esercizio);

            returnValue.Cespite = parametri.CodCespite;
            returnValue.Esercizio = parametri.Esercizio;

            if (primoEsercizio && parametri.TipoCespite == TipologiaCespite.Materiale)
            {
                percAmmto = parametri.PercentualePrimoEsercizioCivilistico == decimal.Zero ? parametri.PercentualeCivilistica : parametri.PercentualePrimoEsercizioCivilistico;
            }
            else
            {
                percAmmto = parametri.PercentualeCivilistica;
            }

            // The days of this exercise are counted only for cespiti managed on useful life;
            // otherwise they stay zero.
            if (parametri.GestitoAVitaUtile)
            {
                nrGGEsercizio = UtilityCespiti.CalcolaGiorniVitaUtile(parametri.Esercizio, parametri.DateInizioVitaUtile, parametri.DurataVitaUtile, nrGGAmmortizzati, esercizio);
            }

            returnValue.PercentualeCivilistica = percAmmto;
            returnValue.NrGGEsercizio = (short)nrGGEsercizio;
            if (parametri.GestitoAVitaUtile)
            {
                // CalcolaAmmBilancioNrGG may lower NrGGEsercizio when the residual is reached. The
                // end date is therefore computed afterwards from the possibly reduced days.
                returnValue.QuotaAmmortamentoCivilistica = this.CalcolaAmmBilancioNrGG(ref returnValue, costoStorico, residuo, parametri.DurataVitaUtile, cambioEDI);
                returnValue.DataFineVitaUtileCorrente = this.CalcolaDataFineVitaUtile(parametri, returnValue.NrGGEsercizio);
            }
            else
            {
                // Prova ad applicare la percentuale se minore di residuo (non viene applicato per il residuo zero)
                if (UtilityCespiti.PercentualeOk(returnValue.PercentualeCivilistica, costoStorico, residuo, cambioEDI))
                {
                    returnValue.QuotaAmmortamentoCivilistica = cambioEDI.ValutaBase.CalcolaPercentuale(costoStorico, returnValue.PercentualeCivilistica);
                }
                else
                {
                    returnValue.QuotaAmmortamentoCivilistica = residuo;
                    returnValue.PercentualeCivilistica = UtilityCespiti.CalcolaPercentuale(residuo, costoStorico);
                }

                // For percentage-based depreciation, the end-of-life date is set to the purchase
                // date and the days to zero, so these fields carry no useful-life meaning.
                returnValue.DataFineVitaUtileCorrente = parametri.DataAcquisto;
                returnValue.NrGGEsercizio = (short)0;
            }

            quotaFiscaleSalvata = this.GetQuotaFiscaleSalvata(returnValue.Cespite, returnValue.Esercizio);

            if (quotaFiscaleSalvata != decimal.Zero)
            {
                // The arguments go saved fiscal quota first and civil quota second, the same order
                // the fiscal calculation uses.
                returnValue.QuotaPersa = UtilityCespiti.CalcolaQuotaPersa(quotaFiscaleSalvata, returnValue.QuotaAmmortamentoCivilistica);
            }

            returnValue.DatiRicalcolati = true;
            returnValue.CostoStoricoCivilistico = costoStorico;
            returnValue.ValoreResiduoCivilistico = residuo;

            return returnValue;
        }

        /// <summary>
        /// Se il cespite è nei dati storici restituisce la somma del costo storico di quelle righe 
        /// altrimenti restituisce il passametto esercizioCorrenteValore
        /// </summary>
        /// <param name="cespite">cespite da ricercare nei dati storici</param>
        /// <param name="esercizio">esercizio di riferimento</param>
        /// <param name="costoStoricoDaDatiStorici">valore del costo storico dai dati storici di un cespite</param>
        /// <returns>valore del costo storico dei dati storici o dell'esercizio corrente</returns>
        public decimal CalcolaCostoStoricoCorrenteCivilistico(string cespite, short esercizio, decimal costoStoricoDaDatiStorici)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();
            DataTable quote = new DataTable();

            parameters.Add(new DataParameter("@Codcespite", DataType.String, cespite));
            parameters.Add(new DataParameter("@Esercizio", DataType.Int, esercizio));

            db.ExecuteRead(quote, "SELECT CostoStorico FROM CSPCespitiQuote WHERE CodCespite = @Codcespite AND Esercizio = @Esercizio ", parameters);

            if (quote.Rows.Count != 0)
            {
                // This exercise's CostoStorico row is added to the history total; when the row is
                // missing, only the history total is returned.
                return costoStoricoDaDatiStorici + DataTableHelper.GetField<decimal>(quote.Rows[0], "CostoStorico");
            }
            else
            {
                return costoStoricoDaDatiStorici;
            }
        }

        /// <summary>
        /// Calcola il costo storico corrente fiscale
        /// </summary>
        /// <param name="cespite">codice cespite</param>
        /// <param name="esercizio">esercizio di riferimento</param>
        /// <returns>valore del costo storico corrente fiscale</returns>
        public decimal CalcolaCostoStoricoCorrenteFiscale(string cespite, short esercizio)
        {
            // The history here already includes the current exercise, so the current-exercise
            // arguments are passed as zero to avoid counting that exercise twice.
            DatiStoriciCespite storici = this.GetDatiStoriciCorrenti(cespite, esercizio, true);
            return UtilityCespiti.CalcolaCostoStoricoCorrenteFiscale(decimal.Zero, decimal.Zero, storici.CostoStorico, storici.CostoStoricoNonAmmortizzabile);
        }

        /// <summary>
        /// Calcola il costo storico corrente civilistico
        /// </summary>
        /// <param name="cespite">codice cespite</param>
        /// <param name="esercizio">esercizio di riferimento</param>
        /// <returns>valore del costo storico corrente civilistico</returns>
        public decimal CalcolaCostoStoricoCorrenteCivilistico(string cespite, short esercizio)
        {
            DatiStoriciCespite storici = this.GetDatiStoriciCorrenti(cespite, esercizio, true);
            return UtilityCespiti.CalcolaCostoStoricoCorrenteCivilistico(decimal.Zero, storici.CostoStorico);
        }

        /// <summary>
        /// Verifica l'esistenza dell'ammortamento sospeso di un cespite per un determinato esercizio
        /// </summary>
        /// <param name="cespite">codice del Cespite</param>
        /// <param name="esercizio">Codice dell'esercizio</param>
        /// <returns>true se l'ammortamento è sospeso altrimenti false</returns>
        public bool VerificaAmmortamentoSospeso(string cespite, short esercizio)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();
            DataTable table = new DataTable();

            parameters.Add(new DataParameter("@Codcespite", DataType.String, cespite));
            parameters.Add(new DataParameter("@Esercizio", DataType.Int, esercizio));

            db.ExecuteRead(table, "SELECT AmmortamentoSospeso FROM CSPCespitiQuote WHERE CodCespite = @Codcespite AND Esercizio = @Esercizio ", parameters);

            // A missing row means not suspended.
            if (table.Rows.Count != 0)
            {
                return DataTableHelper.GetField<bool>(table.Rows[0], "AmmortamentoSospeso");
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Calcolo delle quote di ammortamento civilistico esercizio
        /// </summary>
        /// <typeparam name="T">Tipo deal h implementa IQuoteAmmortamentoCivilistiche</typeparam>
        /// <param name="parametri">parametri per il calcolo</param>
        /// <param name="ricalcolaDatiSalvati">bool true se si vogliono ricalcolare i dati salvati</param>
        /// <returns>classe generica T con le quote civilistiche esercizio ricalcolate</returns>
        public T CalcolaQuoteAmmortamentoCivilisticoEsercizio<T>(ParametriQuoteAmmortamento parametri, bool ricalcolaDatiSalvati) where T : IQuoteAmmortamentoCivilistiche, new()
        {
            // Dati da ritornare nella classe generica T
            var returnValue = new T();

            // Salvataggio delle quote se già inserite per l'esercizio
            QuoteAmmortamentoCivilistiche quoteSalvate = this.ReadCivilistiche(parametri.CodCespite, parametri.Esercizio);

            // caricamento dati storici riferiti al cespite passato con esercizio passato
            DatiStoriciCespite storiciCespite = this.GetDatiStorici(parametri.CodCespite, parametri.Esercizio);

            // lettura se il cespite è al primo esercizio
            bool primoEsercizio = this.PrimoEsercizio(parametri.CodCespite, parametri.Esercizio);
            
            Cambio cambioEDI = AlbeTorCommon.GetCambio(this.AlbeTor);
            decimal percAmmto = 0;
            ParametriAziendaCespiti parAzCespEDI = AlbeTorCommon.GetParametriAziendaCespiti(this.AlbeTor);
            Esercizio esercizioEDI = AlbeTorCommon.GetEsercizio(this.AlbeTor, parametri.Esercizio);
            int nrGGEsercizio = 0;

            returnValue.Cespite = parametri.CodCespite;
            returnValue.Esercizio = parametri.Esercizio;

            // Controllo dell'esistenza dell'esercizio succ. che ha il sospeso effettuato
            if (esercizioEDI.IsValid && esercizioEDI.EsercizioPrecedenteDefinito && parAzCespEDI.SospensioneEsercizioSuccessivo
                && this.VerificaAmmortamentoSospeso(parametri.CodCespite, esercizioEDI.EsercizioPrecedente.CodiceEsercizio))
            {
                // Se bisogna ricalcolare una quota non salvata ed esiste un esercizio seccessivo con sospeso effettuato
                // viene impostato il valore del residuo a zero e viene lasciato il costo storico del cespite
                if (ricalcolaDatiSalvati && !parametri.DaModaleQuote)
                {
                    returnValue.TipologiaAmmortamento = TipoAmmortamento.AmmortamentoSospeso;
                    return returnValue;
                }
            }

            // cosa deve succedere se non sono state trovate quote salvate
            if (quoteSalvate == null)
            {
                quoteSalvate = new QuoteAmmortamentoCivilistiche();
                returnValue.PlusvalenzaBil = decimal.Zero;
                returnValue.MinusvalenzaBil = decimal.Zero;
                returnValue.InsussistenzaBil = decimal.Zero;
                returnValue.VariazioneFondoBil = decimal.Zero;
                returnValue.CostoStoricoCivilistico = decimal.Zero;
                returnValue.PercentualeCivilistica = decimal.Zero;
                returnValue.QuotaAmmortamentoCivilistica = decimal.Zero;

                ricalcolaDatiSalvati = true;
            }
            else
            {
                // Valori recuperati dalla cespitiQuoteBil così non vengono calcolati nel sp
                returnValue.PlusvalenzaBil = quoteSalvate.PlusvalenzaBil;
                returnValue.MinusvalenzaBil = quoteSalvate.MinusvalenzaBil;
                returnValue.InsussistenzaBil = quoteSalvate.InsussistenzaBil;
                returnValue.VariazioneFondoBil = quoteSalvate.VariazioneFondoBil;
                returnValue.PercentualeCivilistica = quoteSalvate.PercentualeCivilistica;
                returnValue.QuotaAmmortamentoCivilistica = quoteSalvate.QuotaAmmortamentoCivilistica;
                returnValue.NrGGEsercizio = quoteSalvate.NrGGEsercizio;
                returnValue.DataFineVitaUtileCorrente = quoteSalvate.DataFineVitaUtileCorrente;
                returnValue.TipologiaAmmortamento = quoteSalvate.TipologiaAmmortamento;
                returnValue.QuotaPersa = this.GetQuotaPersaSalvata(returnValue.Cespite, returnValue.Esercizio);

                if (ricalcolaDatiSalvati)
                {
                    returnValue.AmmortamentoCivilisticoSospeso = false;
                }
                else if (parametri.DaModaleQuote)
                {
                    returnValue.AmmortamentoCivilisticoSospeso = parametri.AbilitaSospensione;
                }
                else
                {
                    returnValue.AmmortamentoCivilisticoSospeso = quoteSalvate.AmmortamentoCivilisticoSospeso;

                    // obbligo di ricalcolo della quota ammortamento civilistico perchè la quota salvata è a zero e non deriva da un ammortamento sospeso
                    if (returnValue.QuotaAmmortamentoCivilistica == decimal.Zero && !quoteSalvate.AmmortamentoCivilisticoSospeso)
                    {
                        ricalcolaDatiSalvati = true;
                    }
                }
            }

            // Calcolo del costo storico corrente (dai dati storici + costo storico dell'esercizio corrente)
            decimal costoStoricoCorrente = this.CalcolaCostoStoricoCorrenteCivilistico(parametri.CodCespite, parametri.Esercizio, storiciCespite.CostoStorico);

            // Calcolo del contributo concedente corrente (dai dati storici + contributo concedente dell'esercizio corrente)
            decimal contributoConcedenteCorrente = this.CalcolaContributoConcedenteCorrente(parametri.CodCespite, parametri.Esercizio, storiciCespite.ContributoConcedente);

            // Calcolo di ammortamento bilancio + incremento del fondo - fondo dismesso
            decimal fondoCorrente = storiciCespite.AmmortamentoBilancio + storiciCespite.VariazioneFondoBil - storiciCespite.FondoDismessoBil;

            // Calcolo del valore residuo
            decimal residuoCivilistico = costoStoricoCorrente - contributoConcedenteCorrente - (fondoCorrente - quoteSalvate.FondoDismessoCivilistico + quoteSalvate.VariazioneFondoBil);

            if (ricalcolaDatiSalvati)
            {
                // Controllo per abilitazione dell'ammortamento in quote civilistiche
                if (parametri.AbilitaAmmtoCivilistico)
                {
                    // Controllo di esistenza di un ammortamento senza variazioni per l'esercizio predecente
                    if (!parametri.DaModaleQuote && parAzCespEDI.SospensioneEsercizioSuccessivo && this.VerificaAmmortamentoSospeso(parametri.CodCespite, esercizioEDI.EsercizioPrecedente.CodiceEsercizio) && parametri.AbilitaSospensione)
                    {
                        returnValue.TipologiaAmmortamento = TipoAmmortamento.AmmortamentoSospeso;

                        return returnValue;
                    }

                    // Controllo di esistenza di un ammortamento senza variazioni per l'esercizio in questione
                    if (!parametri.DaModaleQuote && this.VerificaAmmortamentoSospeso(parametri.CodCespite, esercizioEDI.CodiceEsercizio) && parametri.AbilitaSospensione)
                    {
                        returnValue.TipologiaAmmortamento = TipoAmmortamento.AmmortamentoSospeso;
                        returnValue.PercentualeCivilistica = decimal.Zero;
                        returnValue.QuotaAmmortamentoCivilistica = decimal.Zero;

                        return returnValue;
                    }

                    // Controllo per evitare valori negativi nella variabile della quota dell'ammortamento residuo
                    if (residuoCivilistico <= decimal.Zero)
                    {
                        // With no residual left there is no depreciation, and the end-of-life date
                        // falls back to the purchase date.
                        quoteSalvate.NrGGEsercizio = 0;
                        returnValue.PercentualeCivilistica = decimal.Zero;
                        returnValue.TipologiaAmmortamento = TipoAmmortamento.Nessuno;
                        returnValue.QuotaAmmortamentoCivilistica = decimal.Zero;
                        returnValue.DataFineVitaUtileCorrente = parametri.DataAcquisto;
                    }
                    else
                    {
                        quoteSalvate.NrGGEsercizio = 0;
                        if (primoEsercizio && parametri.TipoCespite == TipologiaCespite.Materiale)
                        {
                            percAmmto = (parametri.PercentualePrimoEsercizioCivilistico == decimal.Zero ? parametri.PercentualeCivilistica : parametri.PercentualePrimoEsercizioCivilistico);
                        }
                        else
                        {
                            percAmmto = parametri.PercentualeCivilistica;
                        }

                        if (quoteSalvate.NrGGEsercizio == 0)
                        {
                            if (parametri.GestitoAVitaUtile)
                            {
                                // The days for this exercise come from the useful life still left
                                // after the days booked in earlier exercises.
                                short nrGiorniAmmortizzati = this.CalcolaGiorniAmmortizzati(parametri.CodCespite, parametri.Esercizio);
                                nrGGEsercizio = UtilityCespiti.CalcolaGiorniVitaUtile(parametri.Esercizio, parametri.DateInizioVitaUtile, parametri.DurataVitaUtile, nrGiorniAmmortizzati, esercizioEDI);
                            }
                        }
                        else
                        {
                            nrGGEsercizio = quoteSalvate.NrGGEsercizio;
                        }

                        returnValue.PercentualeCivilistica = percAmmto;
                        returnValue.NrGGEsercizio = (short)nrGGEsercizio;
                        returnValue.TipologiaAmmortamento = TipoAmmortamento.Ordinario;

                        if (parametri.GestitoAVitaUtile)
                        {
                            // CalcolaAmmBilancioNrGG can cut the days when the quota hits the
                            // residual. The end date is computed after it so the cut is reflected.
                            returnValue.QuotaAmmortamentoCivilistica = this.CalcolaAmmBilancioNrGG(ref returnValue, costoStoricoCorrente, residuoCivilistico, parametri.DurataVitaUtile, cambioEDI);
                            returnValue.DataFineVitaUtileCorrente = this.CalcolaDataFineVitaUtile(parametri, returnValue.NrGGEsercizio);
                        }
                        else
                        {
                            // Prova ad applicare la percentuale se minore di residuo (non viene applicato per il residuo zero)
                            if (UtilityCespiti.PercentualeOk(returnValue.PercentualeCivilistica, costoStoricoCorrente, residuoCivilistico, cambioEDI))
                            {
                                returnValue.QuotaAmmortamentoCivilistica = cambioEDI.ValutaBase.CalcolaPercentuale(costoStoricoCorrente, returnValue.PercentualeCivilistica);
                            }
                            else
                            {
                                returnValue.QuotaAmmortamentoCivilistica = residuoCivilistico;
                                returnValue.PercentualeCivilistica = UtilityCespiti.CalcolaPercentuale(residuoCivilistico, costoStoricoCorrente);
                                returnValue.TipologiaAmmortamento = TipoAmmortamento.CompleteDeducible;
                            }

                            // Percentage-based cespiti keep the purchase date as end-of-life date
                            // and zero days.
                            returnValue.DataFineVitaUtileCorrente = parametri.DataAcquisto;
                            returnValue.NrGGEsercizio = (short)0;
                        }
                    }

                    decimal quotaFiscaleSalvata = this.GetQuotaFiscaleSalvata(returnValue.Cespite, returnValue.Esercizio);

                    // Lost quota is computed here only for the fiscal depreciation type. The
                    // arguments go saved fiscal quota first and civil quota second.
                    if (quotaFiscaleSalvata != decimal.Zero && parametri.TipoAmmortamento == TipoAmmortamentoFiscaleFinanziario.Fiscale)
                    {
                        returnValue.QuotaPersa = UtilityCespiti.CalcolaQuotaPersa(quotaFiscaleSalvata, returnValue.QuotaAmmortamentoCivilistica);
                    }
                    
                    returnValue.DatiRicalcolati = true;
                }
                else
                {
                    // simulazione del effetto che avrà sui civilistici quando andrà abilitato l'ammortamento
                    if (parametri.TipoAmmortamento == TipoAmmortamentoFiscaleFinanziario.Fiscale)
                    {
                        // Passing true forces a fresh computation in the called method, so its own
                        // checks for a suspended previous exercise apply as well.
                        var valoriFiscali = this.CalcolaQuoteAmmortamentoFiscaleEsercizio<QuoteAmmortamentoFiscali>(parametri, true);
                        returnValue.TipologiaAmmortamento = valoriFiscali.TipologiaAmmortamento;
                        returnValue.QuotaAmmortamentoCivilistica = valoriFiscali.QuotaAmmortamentoOrdinario;
                        returnValue.PercentualeCivilistica = valoriFiscali.PercentualeFiscale;
                    }
                    else
                    {
                        var valoriFinanziari = this.CalcolaQuoteAmmortamentoFinanzarioEsercizio<QuoteAmmortamentoFinanziarie>(parametri, true);
                        returnValue.TipologiaAmmortamento = valoriFinanziari.TipologiaAmmortamento;
                        returnValue.QuotaAmmortamentoCivilistica = valoriFinanziari.QuotaAmmortamentoFinanziario;
                        // The financial calculation has no percentage, so one is derived from its
                        // quota over the civil current cost.
                        returnValue.PercentualeCivilistica = UtilityCespiti.CalcolaPercentuale(valoriFinanziari.QuotaAmmortamentoFinanziario, costoStoricoCorrente);
                    }

                    // The mirrored civil quota has no useful-life data: days are zero, the end
                    // date is the purchase date, and the lost quota is zero.
                    returnValue.NrGGEsercizio = (short)0;
                    returnValue.DataFineVitaUtileCorrente = parametri.DataAcquisto;
                    returnValue.QuotaPersa = decimal.Zero;
                    returnValue.DatiRicalcolati = true;
                }
            }
            
            returnValue.CostoStoricoCivilistico = costoStoricoCorrente;
            returnValue.ValoreResiduoCivilistico = residuoCivilistico;

            return returnValue;
        }

        /// <summary>
        /// Aggiornamento delle quote ammortamento fiscali di un Cespite
        /// </summary>
        /// <param name="db">Oggetto per l'accesso alla tabella</param>
        /// <param name="quoteAmmortamento">quote Ammortamento da Salvare</param>
        /// <param name="daDeterminazioneQuote">il salvataggio deriva dal modale della determinazione quote</param>
        public void UpdateQuoteAmmortamentoFiscali(DataDB db, QuoteAmmortamentoFiscali quoteAmmortamento, bool daDeterminazioneQuote)
        {
            string cespite = quoteAmmortamento.Cespite;
            short esercizio = quoteAmmortamento.Esercizio;

            if (!string.IsNullOrWhiteSpace(cespite))
            {
                // Fiscal and financial quotas share the CSPCespitiQuote row. The row is deleted
                // and the entity re-inserted as Added, so the saved row holds exactly what the
                // entity carries.
                this.EliminaQuoteAmmortamentoFiscaliFinanziarie(db, cespite, esercizio);
                quoteAmmortamento.Cespite = cespite;
                quoteAmmortamento.Esercizio = esercizio;
                quoteAmmortamento.State = EntityState.Added;
                db.ExecuteUpdate(quoteAmmortamento, "SELECT * FROM CSPCespitiQuote");

                CespitiInAmmortamento cespiteInAmm = AlbeTorCespiti.GetCespitiInAmmortamento(this.AlbeTor, cespite);
                // A cespite with its own civil depreciation only has its suspension flag mirrored
                // into CSPCespitiQuoteBil. Otherwise the civil row takes the fiscal quota and
                // percentage.
                if (cespiteInAmm.AbilitaAmmortamentoCivilistico)
                {
                    this.GestisciSospesoInCivilistiche(db, quoteAmmortamento.Cespite, quoteAmmortamento.Esercizio, quoteAmmortamento.AmmortamentoSospeso, cespiteInAmm);
                }
                else
                {
                    // viene settata la quota dell'Ammto civilistico < quota ammto fiscale
                    this.CopiaQuoteFiscaliInQuoteCivilistiche(db, quoteAmmortamento);
                }
            }
        }

        /// <summary>
        /// Aggiornamento delle quote ammortamento finanziarie di un Cespite
        /// </summary>
        /// <param name="db">Oggetto per l'accesso alla tabella</param>
        /// <param name="quoteAmmortamento">quote Ammortamento da Salvare</param>
        /// <param name="daDeterminazioneQuote">il salvataggio deriva dal modale della determinazione quote</param>
        public void UpdateQuoteAmmortamentoFinanziarie(DataDB db, QuoteAmmortamentoFinanziarie quoteAmmortamento, bool daDeterminazioneQuote)
        {
            string cespite = quoteAmmortamento.Cespite;
            short esercizio = quoteAmmortamento.Esercizio;

            if (!string.IsNullOrWhiteSpace(cespite))
            {
                // This deletes the same CSPCespitiQuote row the fiscal save uses. Saving financial
                // quotas therefore replaces the fiscal columns of that row too.
                this.EliminaQuoteAmmortamentoFiscaliFinanziarie(db, cespite, esercizio);
                quoteAmmortamento.Cespite = cespite;
                quoteAmmortamento.Esercizio = esercizio;
                quoteAmmortamento.State = EntityState.Added;
                db.ExecuteUpdate(quoteAmmortamento, "SELECT * FROM CSPCespitiQuote");

                CespitiInAmmortamento cespiteInAmm = AlbeTorCespiti.GetCespitiInAmmortamento(this.AlbeTor, cespite);
                if (cespiteInAmm.AbilitaAmmortamentoCivilistico)
                {
                    // Same rule as the fiscal save: a cespite with civil depreciation enabled only
                    // gets the suspension mirrored; otherwise the financial quota is copied into
                    // the civil row.
                    this.GestisciSospesoInCivilistiche(db, quoteAmmortamento.Cespite, quoteAmmortamento.Esercizio, quoteAmmortamento.AmmortamentoSospeso, cespiteInAmm);
                }
                else
                {
                    // viene settata la quota dell'Ammto civilistico < quota ammto finanziaria
                    this.CopiaQuoteFinanziarieInQuoteCivilistiche(db, quoteAmmortamento);
                }
            }
        }

        /// <summary>
        /// Aggiornamento delle quote ammortamento civilistico di un Cespite
        /// </summary>
        /// <param name="db">Oggetto per l'accesso alla tabella</param>
        /// <param name="quoteAmmortamento">quote Ammortamento da Salvare</param>
        /// <param name="daDeterminazioneQuote">il salvataggio deriva dal modale della determinazione quote</param>
        public void UpdateQuoteAmmortamentoCivilistiche(DataDB db, QuoteAmmortamentoCivilistiche quoteAmmortamento, bool daDeterminazioneQuote)
        {
            string cespite = quoteAmmortamento.Cespite;
            short esercizio = quoteAmmortamento.Esercizio;

            if (!string.IsNullOrWhiteSpace(cespite))
            {
                // The civil row is deleted and re-inserted as Added, so CSPCespitiQuoteBil keeps
                // one row per cespite and exercise.
                this.EliminaQuoteAmmortamentoCivilistiche(db, cespite, esercizio);
                quoteAmmortamento.Cespite = cespite;
                quoteAmmortamento.Esercizio = esercizio;
                quoteAmmortamento.State = EntityState.Added;
                db.ExecuteUpdate(quoteAmmortamento, "SELECT * FROM CSPCespitiQuoteBil ");

                // Only saves coming from the quota determination also write the lost quota back to
                // CSPCespitiQuote.
                if (daDeterminazioneQuote)
                {
                    AggiornaQuotaPersa(db, quoteAmmortamento);
                }
            }
        }

        /// <summary>
        /// Metodo per la cancellazione delle quote Ammortamento Fiscali e Finanziarie
        /// </summary>
        /// <param name="db">Oggetto per l'accesso alla tabella</param>
        /// <param name="cespite">Codice Cespite</param>
        /// <param name="esercizio">Codice dell'Esercizio</param>
        public void EliminaQuoteAmmortamentoFiscaliFinanziarie(DataDB db, string cespite, short esercizio)
        {
            DataParameters parameters = new DataParameters();
            
            parameters.Add(new DataParameter("@CodCespite", DataType.String, cespite));
            parameters.Add(new DataParameter("@Esercizio", DataType.Int, esercizio));

            string query = @"DELETE FROM CSPCespitiQuote WHERE CodCespite = @CodCespite AND Esercizio = @Esercizio";

            db.ExecuteCommand(query, parameters);
        }

        /// <summary>
        /// Metodo per la cancellazione delle quote Ammortamento Civilistiche
        /// </summary>
        /// <param name="db">Oggetto per l'accesso alla tabella</param>
        /// <param name="cespite">Codice Cespite</param>
        /// <param name="esercizio">Codice dell'Esercizio</param>
        public void EliminaQuoteAmmortamentoCivilistiche(DataDB db, string cespite, short esercizio)
        {
            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("@CodCespite", DataType.String, cespite));
            parameters.Add(new DataParameter("@Esercizio", DataType.Int, esercizio));

            string query = @"DELETE FROM CSPCespitiQuoteBil WHERE CodCespite = @CodCespite AND Esercizio = @Esercizio";

            db.ExecuteCommand(query, parameters);
        }
        
        /// <summary>
        /// Aggiornamento del valore Quota Persa
        /// </summary>
        /// <typeparam name="T">Tipo che implementa IQuoteAmmortamentoCivilistiche e new</typeparam>
        /// <param name="db">oggetto per l'accesso al DB</param>
        /// <param name="riga">la riga da aggiornare</param>
        private static void AggiornaQuotaPersa<T>(DataDB db, T riga) where T : IQuoteAmmortamentoCivilistiche, new()
        {
            StringBuilder query = new StringBuilder();

            // The lost quota of a civil entity is stored in CSPCespitiQuote, not
            // CSPCespitiQuoteBil. If that row is missing, the UPDATE changes nothing.
            query.Append("UPDATE CSPCespitiQuote ");
            query.Append("SET QuotaPersaPost2003 = @quotaPersa ");
            query.Append("WHERE CodCespite = @codCespite AND Esercizio = @esercizio ");

            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("@codCespite", DataType.String, riga.Cespite));
            parameters.Add(new DataParameter("@esercizio", DataType.Int, riga.Esercizio));
            parameters.Add(new DataParameter("@quotaPersa", DataType.Decimal, riga.QuotaPersa));

            db.ExecuteCommand(query.ToString(), parameters);
        }

        /// <summary>
        /// Gestione del valore Ammortamento sospeso in Civilistiche
        /// </summary>
        /// <param name="db">oggetto per l'accesso al DB</param>
        /// <param name="cespite">codice cespite</param>
        /// <param name="esercizio">esercizio di riferimento</param>
        /// <param name="ammortamentoSospeso">valore del sospeso</param>
        /// <param name="cespiteInAmm">cespiti in ammortamento</param>
        private void GestisciSospesoInCivilistiche(DataDB db, string cespite, short esercizio, bool ammortamentoSospeso, CespitiInAmmortamento cespiteInAmm)
        {
            DataParameters parameters = new DataParameters();
            DataTable dt = new DataTable();
            StringBuilder query = new StringBuilder();

            parameters.Add(new DataParameter("@codCespite", DataType.String, cespite));
            parameters.Add(new DataParameter("@esercizio", DataType.Int, esercizio));

            query.Append("SELECT CodCespite FROM CSPCespitiQuoteBil WHERE CodCespite = @codCespite AND Esercizio = @esercizio");
            db.ExecuteRead(dt, query.ToString(), parameters);

            // caso in cui la CSPCespitiQuoteBil non ha il riferimento alla riga
            // se la riga non esiste deve inserirla in caso contrario deve aggiornarla
            this.ImpostaAmmortamentoSospeso(cespite, esercizio, db, ammortamentoSospeso, cespiteInAmm, dt.Rows.Count != 0);
        }

        /// <summary>
        /// Imposta l'ammortamento sospeso nelle quote Ammortamento Civilistiche
        /// </summary>
        /// <param name="cespite">il codice del cespite</param>
        /// <param name="esercizio">esercizio oggetto dell' operazione</param>
        /// <param name="db">oggetto per l'accesso al DB</param>
        /// <param name="ammortamentoSospeso">valore del sospeso</param>
        /// <param name="cespiteInAmm">cespiti in ammortamento</param>
        /// <param name="rigaCivilisticaEsistente">la CSPCespitiQuoteBil ha il riferimento alla riga</param>
        private void ImpostaAmmortamentoSospeso(string cespite, short esercizio, DataDB db, bool ammortamentoSospeso, CespitiInAmmortamento cespiteInAmm, bool rigaCivilisticaEsistente)
        {
            StringBuilder query = new StringBuilder();
            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("@codCespite", DataType.String, cespite));
            parameters.Add(new DataParameter("@esercizio", DataType.Int, esercizio));

            // Suspending writes a zero quota, a zero percentage and zero days. Lifting the
            // suspension only resets the type and leaves quota and percentage as they are.
            if (ammortamentoSospeso)
            {
                // Imposto la Quota ammortamento e la Percentuale a 0
                // DataFineVitaUtileCorrente e TipoAmmortamento sono obbligatorie alla compilazione
                parameters.Add(new DataParameter("@quotaAmmto", DataType.Decimal, 0));
                parameters.Add(new DataParameter("@percentuale", DataType.Decimal, 0));
                parameters.Add(new DataParameter("@nrGiorni", DataType.Int, 0));
                parameters.Add(new DataParameter("@tipoAmmortamento", DataType.Int, TipoAmmortamento.AmmortamentoSospeso));

                if (cespiteInAmm.CategoriaEDI.GestitoAVitaUtile)
                {
                    CespitiDataLayer dl = this.CreateDataLayer<CespitiDataLayer>("CespitiDataLayer");
                    // Zero days in this exercise means the whole remaining life starts at the next
                    // exercise. Example: life 1000 days, 400 already booked: end = next exercise
                    // start + 599 days.
                    DateTime dataFineVitaUtile = dl.CalcolaDataFineVitaUtile(cespiteInAmm.DataInizioVitaUtile, cespiteInAmm.DataFineVitaUtile, cespiteInAmm.DurataVitaUtile, cespiteInAmm.DataAcquisto, esercizio, cespite, 0);

                    parameters.Add(new DataParameter("@dataFineVitaUtile", DataType.Date, dataFineVitaUtile));
                }
                else
                {
                    // Cespiti not managed on useful life use the purchase date as end-of-life
                    // date.
                    parameters.Add(new DataParameter("@dataFineVitaUtile", DataType.Date, cespiteInAmm.DataAcquisto));
                }

                // The existing row is updated in place; otherwise a row is inserted with only the
                // key and suspension columns.
                if (rigaCivilisticaEsistente)
                {
                    query.Append("UPDATE CSPCespitiQuoteBil SET QuotaAmmortamentoBil = @quotaAmmto, ");
                    query.Append(" PercAmmtoBil = @percentuale, NrGGEsercizio = @nrGiorni, TipoAmmortamento = @tipoAmmortamento, DataFineVitaUtileCorrente = @dataFineVitaUtile ");
                    query.Append("WHERE CodCespite = @codCespite AND Esercizio = @esercizio ");
                }
                else
                {
                    query.Append("INSERT INTO CSPCespitiQuoteBil (CodCespite, Esercizio, QuotaAmmortamentoBil, PercAmmtoBil, NrGGEsercizio, TipoAmmortamento, DataFineVitaUtileCorrente) ");
                    query.Append("VALUES (@codCespite, @esercizio, @quotaAmmto, @percentuale, @nrGiorni, @tipoAmmortamento, @dataFineVitaUtile) ");
                }
            }
            else
            {
                // Setting del TipoAmmortamento a NoAmmortamento se questo è uguale ad Ammortamento sospeso
                parameters.Add(new DataParameter("@tipoAmmortamento", DataType.Int, TipoAmmortamento.Nessuno));

                if (rigaCivilisticaEsistente)
                {
                    query.Append("UPDATE CSPCespitiQuoteBil  ");
                    query.Append("SET TipoAmmortamento = CASE TipoAmmortamento WHEN 3 THEN @tipoAmmortamento ELSE TipoAmmortamento END ");
                    query.Append("WHERE CodCespite = @codCespite AND Esercizio = @esercizio ");
                }
                else
                {
                    // A missing civil row is created with only the key and the type; every other
                    // column takes its table default.
                    query.Append("INSERT INTO CSPCespitiQuoteBil (CodCespite, Esercizio, TipoAmmortamento) ");
                    query.Append("VALUES (@codCespite, @esercizio, @tipoAmmortamento) ");
                }
            }

            db.ExecuteCommand(query.ToString(), parameters);
        }

        /// <summary>
        /// Gestione del valore Ammortamento sospeso in Civilistiche quello che deriva da Fiscali
        /// </summary>
        /// <param name="db">oggetto per l'accesso al DB</param>
        /// <param name="quoteAmmortamento">le quote di ammortamento da andare a modificare</param>
        /// <param name="esercizio">esercizio di riferimento</param>
        private void GestisciSospesoInCivilisticheFiscali(DataDB db, List<QuoteAmmortamentoFiscali> quoteAmmortamento, int esercizio)
        {
            CespitiInAmmortamento cespiteInAmm = new CespitiInAmmortamento();
            DataParameters parameters;
            DataTable dt;

            foreach (QuoteAmmortamentoFiscali quota in quoteAmmortamento)
            {
                cespiteInAmm = AlbeTorCespiti.GetCespitiInAmmortamento(this.AlbeTor, quota.Cespite);
                // Only cespiti with civil depreciation enabled have their suspension mirrored; the
                // others are handled by the bulk copy of quotas.
                if (cespiteInAmm.AbilitaAmmortamentoCivilistico)
                {
                    dt = new DataTable();
                    parameters = new DataParameters();
                    parameters.Add(new DataParameter("@codCespite", DataType.String, quota.Cespite));
                    parameters.Add(new DataParameter("@esercizio", DataType.Int, esercizio));

                    StringBuilder query = new StringBuilder();
                    query.Append(@"SELECT Q.CodCespite 
                                    FROM CSPCespitiQuoteBil Q 
                                    INNER JOIN CSPCespitiInAmmortamento C ON Q.CodCespite = C.CodCespite 
                                    WHERE Q.CodCespite = @codCespite AND Esercizio = @esercizio AND C.AbilitaAmmCivilistico = 1");

                    db.ExecuteRead(dt, query.ToString(), parameters);

                    ImpostaAmmortamentoSospeso(quota.Cespite, (short)esercizio, db, quota.AmmortamentoSospeso, cespiteInAmm, dt.Rows.Count != 0);
                }
            }
        }

        /// <summary>
        /// Gestione del valore Ammortamento sospeso per Civilistica ( Effettua il salvataggio nelle Fiscali )
        /// </summary>
        /// <param name="db">oggetto per l'accesso al DB</param>
        /// <param name="quoteAmmortamento">le quote di ammortamento da andare a modificare</param>
        /// <param name="esercizio">esercizio di riferimento</param>
        private void GestisciSospesoDaCivilistiche(DataDB db, List<QuoteAmmortamentoCivilistiche> quoteAmmortamento, int esercizio)
        {
            StringBuilder query = new StringBuilder();
            foreach (QuoteAmmortamentoCivilistiche quota in quoteAmmortamento)
            {
                query.Clear();
                if (AlbeTorCespiti.GetCespitiInAmmortamento(this.AlbeTor, quota.Cespite).AbilitaAmmortamentoCivilistico)
                {
                    DataTable dt = new DataTable();
                    DataParameters para = new DataParameters();
                    para.Add(new DataParameter("@codCespite", DataType.String, quota.Cespite));
                    para.Add(new DataParameter("@esercizio", DataType.Int, esercizio));
                    DataParameters parameters = para;
                    
                    StringBuilder select = new StringBuilder();

                    select.Append(@"SELECT Q.CodCespite 
                                    FROM CSPCespitiQuote Q 
                                    INNER JOIN CSPCespitiInAmmortamento C ON Q.CodCespite = C.CodCespite 
                                    WHERE Q.CodCespite = @codCespite AND Esercizio = @esercizio AND C.AbilitaAmmCivilistico = 1");
                    db.ExecuteRead(dt, select.ToString(), parameters);
                    
                    // The existence check joins CSPCespitiInAmmortamento, so a row counts as
                    // present only for a cespite whose civil flag is set in the table.
                    bool rigaFiscExist = dt.Rows.Count >= 1;

                    // These values are used only when the fiscal row has to be created. The UPDATE
                    // sets just the suspension flag.
                    parameters.Add(new DataParameter("@quotaAmmto", DataType.Decimal, 0));
                    parameters.Add(new DataParameter("@qta", DataType.Decimal, 0));
                    parameters.Add(new DataParameter("@percentuale", DataType.Decimal, 0));
                    parameters.Add(new DataParameter("@tipoAmmortamento", DataType.Int, TipoAmmortamento.AmmortamentoSospeso));
                    parameters.Add(new DataParameter("@sospeso", DataType.Boolean, quota.AmmortamentoCivilisticoSospeso));

                    // La riga esiste già e deve essere aggiornata 
                    if (rigaFiscExist)
                    {
                        query.Append("UPDATE CSPCespitiQuote SET AmmortamentoSospeso = @sospeso ");
                        query.Append("WHERE CodCespite = @codCespite AND Esercizio = @esercizio ");
                    }
                    else
                    {
                        // A new fiscal row gets zero quota, quantity and percentage, and
                        // TipoAmmortamento AmmortamentoSospeso. Only @sospeso carries the civil
                        // row's flag.
                        query.Append("INSERT INTO CSPCespitiQuote (CodCespite, Esercizio, QuotaAmmortamento, Qta, PercAmmtoEs, TipoAmmortamento, AmmortamentoSospeso) ");
                        query.Append("VALUES (@codCespite, @esercizio, @quotaAmmto, @qta, @percentuale, @tipoAmmortamento, @sospeso) ");
                    }

                    db.ExecuteCommand(query.ToString(), parameters);
                }
            }
        }

        /// <summary>
        /// Gestione del valore Ammortamento sospeso in Civilistiche quello che deriva da Finanziarie
        /// </summary>
        /// <param name="db">oggetto per l'accesso al DB</param>
        /// <param name="quoteAmmortamento">le quote di ammortamento da andare a modificare</param>
        /// <param name="esercizio">esercizio di riferimento</param>
        private void GestisciSospesoInCivilisticheFinanziarie(DataDB db, List<QuoteAmmortamentoFinanziarie> quoteAmmortamento, int esercizio)
        {
            CespitiInAmmortamento cespiteInAmm = new CespitiInAmmortamento();
            DataParameters parameters;
            DataTable dt;

            foreach (QuoteAmmortamentoFinanziarie quota in quoteAmmortamento)
            {
                cespiteInAmm = AlbeTorCespiti.GetCespitiInAmmortamento(this.AlbeTor, quota.Cespite);
                if (cespiteInAmm.AbilitaAmmortamentoCivilistico)
                {
                    dt = new DataTable();
                    parameters = new DataParameters();
                    parameters.Add(new DataParameter("@codCespite", DataType.String, quota.Cespite));
                    parameters.Add(new DataParameter("@esercizio", DataType.Int, esercizio));

                    StringBuilder query = new StringBuilder();
                    query.Append(@"SELECT Q.CodCespite 
                                    FROM CSPCespitiQuoteBil Q 
                                    INNER JOIN CSPCespitiInAmmortamento C ON Q.CodCespite = C.CodCespite 
                                    WHERE Q.CodCespite = @codCespite AND Esercizio = @esercizio AND C.AbilitaAmmCivilistico = 1");

                    db.ExecuteRead(dt, query.ToString(), parameters);

                    ImpostaAmmortamentoSospeso(quota.Cespite, (short)esercizio, db, quota.AmmortamentoSospeso, cespiteInAmm, dt.Rows.Count != 0);
                }
            }
        }

        /// <summary>
        /// Copia le quote Finanziarie nelle quote civilistiche
        /// </summary>
        /// <typeparam name="T">Tipo deal h implementa IQuoteAmmortamentoFinanziarie</typeparam>
        /// <param name="db">oggetto per l'accesso al DB</param>
        /// <param name="riga">l'oggetto con i dati da passare al query</param>
        private void CopiaQuoteFinanziarieInQuoteCivilistiche<T>(DataDB db, T riga) where T : IQuoteAmmortamentoFinanziarie, new()
        {
            DataParameters parameters = new DataParameters();
            DataTable dt = new DataTable();
            StringBuilder query = new StringBuilder();

            parameters.Add(new DataParameter("@codCespite", DataType.String, riga.Cespite));
            parameters.Add(new DataParameter("esercizio", DataType.Int, riga.Esercizio));

            db.ExecuteRead(dt, "SELECT CodCespite FROM CSPCespitiQuoteBil WHERE CodCespite = @codCespite AND Esercizio = @esercizio", parameters);

            parameters.Add(new DataParameter("@quotaAmmto", DataType.Decimal, riga.QuotaAmmortamentoFinanziario));
            // The civil percentage is derived from the financial quota over
            // CostoStoricoVisualizzato, since the financial quota carries no percentage of its
            // own.
            var percentuale = UtilityCespiti.CalcolaPercentuale(riga.QuotaAmmortamentoFinanziario, riga.CostoStoricoVisualizzato);
            parameters.Add(new DataParameter("@percentuale", DataType.Decimal, percentuale));

            // The civil row is inserted when missing and updated in place when present, so an
            // existing civil row keeps its other columns.
            if (dt.Rows.Count == 0)
            {
                query.Append("INSERT INTO CSPCespitiQuoteBil (CodCespite, Esercizio, QuotaAmmortamentoBil, PercAmmtoBil) ");
                query.Append("VALUES (@codCespite, @esercizio, @quotaAmmto, @percentuale) ");
            }
            else
            {
                query.Append("UPDATE CSPCespitiQuoteBil SET CodCespite = @codCespite, Esercizio = @esercizio, ");
                query.Append("QuotaAmmortamentoBil = @quotaAmmto, PercAmmtoBil = @percentuale ");
                query.Append("WHERE CodCespite = @codCespite AND Esercizio = @esercizio ");
            }

            db.ExecuteCommand(query.ToString(), parameters);
        }

        /// <summary>
        /// Copia le quote fiscali nelle quote civilistiche
        /// </summary>
        /// <typeparam name="T">Tipo deal h implementa IQuoteAmmortamentoFiscali</typeparam>
        /// <param name="db">oggetto per l'accesso al DB</param>
        /// <param name="riga">l'oggetto con i dati da passare al query</param>
        private void CopiaQuoteFiscaliInQuoteCivilistiche<T>(DataDB db, T riga) where T : IQuoteAmmortamentoFiscali, new()
        {
            DataParameters parameters = new DataParameters();
            DataTable dt = new DataTable();
            StringBuilder query = new StringBuilder();

            parameters.Add(new DataParameter("@codCespite", DataType.String, riga.Cespite));
            parameters.Add(new DataParameter("esercizio", DataType.Int, riga.Esercizio));

            db.ExecuteRead(dt, "SELECT CodCespite FROM CSPCespitiQuoteBil WHERE CodCespite = @codCespite AND Esercizio = @esercizio", parameters);

            parameters.Add(new DataParameter("@quotaAmmto", DataType.Decimal, riga.QuotaAmmortamentoOrdinario));
            // The civil row takes the fiscal percentage as is.
            parameters.Add(new DataParameter("@percentuale", DataType.Decimal, riga.PercentualeFiscale));

            if (dt.Rows.Count == 0)
            {
                query.Append("INSERT INTO CSPCespitiQuoteBil (CodCespite, Esercizio, QuotaAmmortamentoBil, PercAmmtoBil) ");
                query.Append("VALUES (@codCespite, @esercizio, @quotaAmmto, @percentuale) ");
            }
            else
            {
                query.Append("UPDATE CSPCespitiQuoteBil SET CodCespite = @codCespite, Esercizio = @esercizio, ");
                query.Append("QuotaAmmortamentoBil = @quotaAmmto, PercAmmtoBil = @percentuale ");
                query.Append("WHERE CodCespite = @codCespite AND Esercizio = @esercizio ");
            }

            db.ExecuteCommand(query.ToString(), parameters);
        }

        /// <summary>
        /// Modifica le Quote Ammortamento Fiscali
        /// </summary>
        /// <param name="db">oggetto per l'accesso al DB</param>
        /// <param name="quoteAmmortamento">Quote di Ammortamento da modificare</param>
        /// <param name="tempTableName">nome della tabella temporanea</param>
        public void UpdateQuoteAmmortamentoFiscali(DataDB db, List<QuoteAmmortamentoFiscali> quoteAmmortamento, string tempTableName)
        {
            if (quoteAmmortamento.Count > 0)
            {
                // All bulk statements use one exercise, taken from the first row with a non-zero
                // exercise. The list must therefore contain at least one such row; rows with
                // exercise 0 are history rows.
                short esercizio = quoteAmmortamento.FirstOrDefault(x => x.Esercizio != 0).Esercizio;

                // trattandosi di una modifica massiva dei dati, se l'esercizio per la riga è a 0 si tratta di un cespite pregresso
                // pertanto la riga CSPCespitiQuote deve essere cancellata
                this.AggiornaCSPCespitiQuoteFiscali(db, quoteAmmortamento, tempTableName, esercizio);
                
                // Gestione dell'ammortamento sospeso
                this.GestisciSospesoInCivilisticheFiscali(db, quoteAmmortamento, esercizio);
                
                // I valori di QuotaAmmortamentoBil e Percentuale vengono modificati solo se sono NULLABLE e quindi non presenti in tabella
                this.CopiaQuoteFiscaliInQuoteCivilistiche(db, quoteAmmortamento, tempTableName, esercizio);            
            }
        }

        /// <summary>
        /// Modifica le Quote Ammortamento Finanziarie
        /// </summary>
        /// <param name="db">oggetto per l'accesso al DB</param>
        /// <param name="quoteAmmortamento">Quote di Ammortamento da modificare</param>
        /// <param name="tempTableName">nome della tabella temporanea</param>
        public void UpdateQuoteAmmortamentoFinanziarie(DataDB db, List<QuoteAmmortamentoFinanziarie> quoteAmmortamento, string tempTableName)
        {
            if (quoteAmmortamento.Count > 0)
            {
                short esercizio = quoteAmmortamento.FirstOrDefault(x => x.Esercizio != 0).Esercizio;

                // trattandosi di una modifica massiva dei dati, se l'esercizio per la riga è a 0 si tratta di un cespite pregresso
                // pertanto la riga CSPCespitiQuote deve essere cancellata
                this.AggiornaCSPCespitiQuoteFinanziarie(db, quoteAmmortamento, tempTableName, esercizio);                

                // Gestione dell'ammortamento sospeso
                this.GestisciSospesoInCivilisticheFinanziarie(db, quoteAmmortamento, esercizio);
                
                // I valori di QuotaAmmortamentoBil e Percentuale vengono modificati solo se sono NULLABLE e quindi non presenti in tabella
                this.CopiaQuoteFinanziarieInQuoteCivilistiche(db, quoteAmmortamento, tempTableName, esercizio);
            }
        }
        
        /// <summary>
        /// Modifica le Quote Ammortamento Civilistiche
        /// </summary>
        /// <param name="db">oggetto per l'accesso al DB</param>
        /// <param name="quoteAmmortamento">Quote di Ammortamento da modificare</param>
        /// <param name="tempTableName">nome della tabella temporanea</param>
        public void UpdateQuoteAmmortamentoCivilistiche(DataDB db, List<QuoteAmmortamentoCivilistiche> quoteAmmortamento, string tempTableName)
        {
            if (quoteAmmortamento.Count > 0)
            {
                short esercizio = quoteAmmortamento.FirstOrDefault(x => x.Esercizio != 0).Esercizio;

                // trattandosi di una modifica massiva dei dati, se l'esercizio per la riga è a 0 si tratta di un cespite pregresso
                // pertanto la riga CSPCespitiQuoteBil deve essere cancellata
                this.AggiornaCSPCespitiQuoteCivilistiche(db, quoteAmmortamento, tempTableName, esercizio);

                // Gestione dell'ammortamento sospeso
                this.GestisciSospesoDaCivilistiche(db, quoteAmmortamento, esercizio);

                // Aggiornamento della quota parsa dei cespiti
                AggiornaQuotaPersa<QuoteAmmortamentoCivilistiche>(db, quoteAmmortamento);
            }
        }

        /// <summary>
        /// Modifica le Quote Ammortamento Fiscali nelle tabelle
        /// 1) CSPCespitiQuote
        /// </summary>
        /// <param name="db">oggetto per l'accesso al DB</param>
        /// <param name="quoteAmmortamento">Quote di Ammortamento da modificare</param>
        private void AggiornaCSPCespitiQuoteFiscali(DataDB db, List<QuoteAmmortamentoFiscali> quoteAmmortamento, string tempTableName, short esercizio)
        {
            // The bulk save deletes the matching rows of that exercise listed in the temp table,
            // then inserts every entity. The temp table must describe the same rows as the list.
            this.EliminaQuoteAmmortamentoFiscaliFinanziarie(db, esercizio, tempTableName);
            foreach (QuoteAmmortamentoFiscali item in quoteAmmortamento)
            {
                // Every item is inserted even when it appears unchanged, because the matching rows
                // were just deleted.
                item.State = EntityState.Added; // Obbligatoria per la query di modifica massiva in CSPCespitiQuote
            }

            db.ExecuteUpdate(quoteAmmortamento, "SELECT * FROM CSPCespitiQuote");
        }

        /// <summary>
        /// Modifica le Quote Ammortamento Finanziarie nelle tabelle
        /// 1) CSPCespitiQuote
        /// </summary>
        /// <param name="db">oggetto per l'accesso al DB</param>
        /// <param name="quoteAmmortamento">Quote di Ammortamento da modificare</param>
        private void AggiornaCSPCespitiQuoteFinanziarie(DataDB db, List<QuoteAmmortamentoFinanziarie> quoteAmmortamento, string tempTableName, short esercizio)
        {
            this.EliminaQuoteAmmortamentoFiscaliFinanziarie(db, esercizio, tempTableName);
            foreach (QuoteAmmortamentoFinanziarie item in quoteAmmortamento)
            {
                item.State = EntityState.Added; // Obbligatoria per la query di modifica massiva in CSPCespitiQuote
                // Only this exercise's concession values are stored. The calculations add the
                // history sums to the stored value again, so storing the cumulative figure would
                // count it twice.
                item.DurataConcessione = item.DurataConcessioneEs;
                item.ContributoConcedente = item.ContributoConcedenteEs;
            }

            db.ExecuteUpdate(quoteAmmortamento, "SELECT * FROM CSPCespitiQuote");
        }

        /// <summary>
        /// Modifica le Quote Ammortamento Civilistiche nelle tabelle
        /// 1) CSPCespitiQuoteBil
        /// </summary>
        /// <param name="db">oggetto per l'accesso al DB</param>
        /// <param name="quoteAmmortamento">Quote di Ammortamento da modificare</param>
        private void AggiornaCSPCespitiQuoteCivilistiche(DataDB db, List<QuoteAmmortamentoCivilistiche> quoteAmmortamento, string tempTableName, short esercizio)
        {
            this.EliminaQuoteAmmortamentoCivilistiche(db, esercizio, tempTableName);
            foreach (QuoteAmmortamentoCivilistiche item in quoteAmmortamento)
            {
                item.State = EntityState.Added; // Obbligatoria per la query di modifica massiva in CSPCespitiQuoteBil
            }

            db.ExecuteUpdate(quoteAmmortamento, "SELECT * FROM CSPCespitiQuoteBil");
        }

        /// <summary>
        /// Elimina le QuoteAmmortamentoFiscaliFinanziarie di massa per la modifica massiva
        /// </summary>
        /// <param name="db">oggetto per l'accesso al DB</param>
        /// <param name="esercizio">esercizio di riferimento</param>
        /// <param name="tempTableName">nome della tabella temporanea</param>
        public void EliminaQuoteAmmortamentoFiscaliFinanziarie(DataDB db, short esercizio, string tempTableName)
        {
            DataParameter parameter1 = new DataParameter("@Esercizio", DataType.Int, esercizio);
            // The temp table name is concatenated into the SQL text, not passed as a parameter, so
            // it must be a plain table identifier.
            string query = "DELETE C FROM CSPCespitiQuote C INNER JOIN " + tempTableName + " T on C.CodCespite = T.CodCespite AND C.Esercizio = T.Esercizio" +
                " WHERE C.Esercizio = @Esercizio AND TempTableColumnState = 2";

            db.ExecuteCommand(query, parameter1);
        }

        /// <summary>
        /// Elimina le QuoteAmmortamentoCivilistiche di massa per la modifica massiva
        /// </summary>
        /// <param name="db">oggetto per l'accesso al DB</param>
        /// <param name="esercizio">esercizio di riferimento</param>
        /// <param name="tempTableName">nome della tabella temporanea</param>
        public void EliminaQuoteAmmortamentoCivilistiche(DataDB db, short esercizio, string tempTableName)
        {
            DataParameter parameter1 = new DataParameter("@Esercizio", DataType.Int, esercizio);
            string query = "DELETE C FROM CSPCespitiQuoteBil C INNER JOIN " + tempTableName + " T on C.CodCespite = T.CodCespite AND C.Esercizio = T.Esercizio" +
                " WHERE C.Esercizio = @Esercizio AND TempTableColumnState = 2";

            db.ExecuteCommand(query, parameter1);
        }

        /// <summary>
        /// Riempie la lista dei cespiti abilitati all'ammortamento civilistico
        /// </summary>
        /// <param name="quoteAmmortamento">la lista di quote da cui prendere i dati</param>
        /// <param name="cespitiInAmmortamentoCivilistico">la lista dei cespiti con abilitazione ad ammortamento civilistico</param>
        private void RiempiCespitiCivUgualeFisc(List<QuoteAmmortamentoFiscali> quoteAmmortamento, List<CespitiInAmmortamento> cespitiInAmmortamentoCivilistico)
        {
            CespitiInAmmortamento cespiteInAmm;
            foreach (QuoteAmmortamentoFiscali riga in quoteAmmortamento)
            {
                cespiteInAmm = AlbeTorCespiti.GetCespitiInAmmortamento(this.AlbeTor, riga.Cespite);
                if (cespiteInAmm.AbilitaAmmortamentoCivilistico)
                {
                    // A cespite that appears in several rows is added once per row.
                    cespitiInAmmortamentoCivilistico.Add(cespiteInAmm);
                }
            }
        }

        /// <summary>
        /// Riempie la lista dei cespiti abilitati all'ammortamento civilistico
        /// </summary>
        /// <param name="quoteAmmortamento">la lista di quote da cui prendere i dati</param>
        /// <param name="cespitiInAmmortamentoCivilistico">la lista dei cespiti con abilitazione ad ammortamento civilistico</param>
        private void RiempiCespitiCivUgualeFiscFinanziarie(List<QuoteAmmortamentoFinanziarie> quoteAmmortamento, List<CespitiInAmmortamento> cespitiInAmmortamentoCivilistico)
        {
            CespitiInAmmortamento cespiteInAmm;
            foreach (QuoteAmmortamentoFinanziarie riga in quoteAmmortamento)
            {
                cespiteInAmm = AlbeTorCespiti.GetCespitiInAmmortamento(this.AlbeTor, riga.Cespite);
                if (cespiteInAmm.AbilitaAmmortamentoCivilistico)
                {
                    // A cespite that appears in several rows is added once per row.
                    cespitiInAmmortamentoCivilistico.Add(cespiteInAmm);
                }
            }
        }

        /// <summary>
        /// Aggiornamento del valore Quota Persa per una lista di quote
        /// </summary>
        /// <typeparam name="T">Tipo che implementa IQuoteAmmortamentoCivilistiche e new</typeparam>
        /// <param name="db">oggetto per l'accesso al DB</param>
        /// <param name="quoteAmmortamento">le righe da aggiornare</param>
        private static void AggiornaQuotaPersa<T>(DataDB db, List<T> quoteAmmortamento) where T : IQuoteAmmortamentoCivilistiche, new()
        {
            StringBuilder query = new StringBuilder();

            query.Append("UPDATE CSPCespitiQuote ");
            query.Append("SET QuotaPersaPost2003 = @quotaPersa ");
            query.Append("WHERE CodCespite = @codCespite AND Esercizio = @esercizio ");

            foreach (T riga in quoteAmmortamento)
            {
                DataParameters parameters = new DataParameters();

                parameters.Add(new DataParameter("@codCespite", DataType.String, riga.Cespite));
                parameters.Add(new DataParameter("@esercizio", DataType.Int, riga.Esercizio));
                parameters.Add(new DataParameter("@quotaPersa", DataType.Decimal, riga.QuotaPersa));

                db.ExecuteCommand(query.ToString(), parameters);
            }
        }

        /// <summary>
        /// Copia le quote Finanziarie nelle quote civilistiche
        /// </summary>
        /// <typeparam name="T">Tipo deal h implementa IQuoteAmmortamentoFinanziarie</typeparam>
        /// <param name="db">oggetto per l'accesso al DB</param>
        /// <param name="quoteAmmortamento">lista di quote da salvare in civilistiche</param>
        /// <param name="tempTableName">nome della tabella temporanea</param>
        /// <param name="esercizio">esercizio di riferimento</param>
        private void CopiaQuoteFinanziarieInQuoteCivilistiche<T>(DataDB db, List<T> quoteAmmortamento, string tempTableName, int esercizio) where T : IQuoteAmmortamentoFinanziarie, new()
        {
            StringBuilder query = new StringBuilder();
            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("@Esercizio", DataType.Int, esercizio));

            // The delete runs only when at least one civil row of this exercise matches the temp
            // table.
            if (ControlloEsistenzaCespiti(db, tempTableName, parameters).Rows.Count != 0)
            {
                // With false, every matched civil row of this exercise is deleted. The insert that
                // follows re-adds only cespiti with civil depreciation disabled.
                CancellaCespitiEsistenti(db, tempTableName, query, parameters, false);
            }

            // quello che non era esistente deve essere inserito (solo se non sono state cancellate tutte le righe)
            InsertIntoCSPCespitiQuoteBilFinanziari(db, tempTableName, query, parameters);

            // va a calcolare la percentuale di ammortamento
            if (quoteAmmortamento.Count != 0)
            {
                foreach (T item in quoteAmmortamento)
                {
                    // The percentage is set after the insert because the insert does not carry
                    // PercAmmtoBil. The UPDATE filters by cespite only.
                    decimal percentuale = UtilityCespiti.CalcolaPercentuale(item.QuotaAmmortamentoFinanziario, item.CostoStoricoVisualizzato);
                    DataParameters updateParameters = new DataParameters();
                    updateParameters.Add(new DataParameter("@percentuale", DataType.Decimal, percentuale));
                    updateParameters.Add(new DataParameter("@codCespite", DataType.String, item.Cespite));
                    db.ExecuteCommand("UPDATE CSPCespitiQuoteBil SET PercAmmtoBil = @percentuale WHERE CodCespite = @codCespite", updateParameters);
                }
            }
        }

        /// <summary>
        /// Copia le quote fiscali nelle quote civilistiche
        /// </summary>
        /// <typeparam name="T">Tipo deal h implementa IQuoteAmmortamentoFiscali</typeparam>
        /// <param name="db">oggetto per l'accesso al DB</param>
        /// <param name="quoteAmmortamento">lista di quote da salvare in civilistiche</param>
        private void CopiaQuoteFiscaliInQuoteCivilistiche<T>(DataDB db, List<T> quoteAmmortamento, string tempTableName, int esercizio) where T : IQuoteAmmortamentoFiscali, new()
        {
            StringBuilder query = new StringBuilder();
            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("@Esercizio", DataType.Int, esercizio));

            if (ControlloEsistenzaCespiti(db, tempTableName, parameters).Rows.Count != 0)
            {
                // With true, only civil rows of cespiti with civil depreciation disabled are
                // deleted. Enabled cespiti keep their own civil row.
                CancellaCespitiEsistenti(db, tempTableName, query, parameters, true);
            }

            // quello che non era esistente deve essere inserito (solo se non sono state cancellate tutte le righe)
            InsertIntoCSPCespitiQuoteBilFiscali(db, tempTableName, query, parameters);
        }

        /// <summary>
        /// Inserisce i dati in CSPCespitiQuoteBil nel caso in cui il cespite non sia inserito tra i cespiti abilitati all'ammortamento civilistico
        /// </summary>
        /// <param name="db">oggetto per l'accesso al DB</param>
        /// <param name="tempTableName">nome della tabella temporanea</param>
        /// <param name="sb">Stringa composta</param>
        /// <param name="parameters">parametri aggiunti alla query</param>
        private static void InsertIntoCSPCespitiQuoteBilFiscali(DataDB db, string tempTableName, StringBuilder sb, DataParameters parameters)
        {
            sb.Clear();
            sb.Append("INSERT INTO CSPCespitiQuoteBil (CodCespite, Esercizio, QuotaAmmortamentoBil, PercAmmtoBil) ");
            // The fiscal quota and percentage of the temp table become the civil quota and
            // percentage.
            sb.Append("SELECT T.CodCespite, T.Esercizio, T.QuotaAmmortamento, T.PercAmmtoEs ");
            sb.AppendFormat("FROM {0} T ", tempTableName);
            sb.Append("INNER JOIN CSPCespitiInAmmortamento C on T.CodCespite= C.CodCespite ");
            sb.Append("WHERE TempTableColumnState = 2 AND C.AbilitaAmmCivilistico = 0");
            db.ExecuteCommand(sb.ToString(), parameters);
        }

        /// <summary>
        /// Inserisce i dati in CSPCespitiQuoteBil nel caso in cui il cespite non sia inserito tra i cespiti abilitati all'ammortamento civilistico
        /// </summary>
        /// <param name="db">oggetto per l'accesso al DB</param>
        /// <param name="tempTableName">nome della tabella temporanea</param>
        /// <param name="sb">Stringa composta</param>
        /// <param name="parameters">parametri aggiunti alla query</param>
        private static void InsertIntoCSPCespitiQuoteBilFinanziari(DataDB db, string tempTableName, StringBuilder sb, DataParameters parameters)
        {
            sb.Clear();
            sb.Append("INSERT INTO CSPCespitiQuoteBil (CodCespite, Esercizio, QuotaAmmortamentoBil) ");
            // Only the financial quota is copied; PercAmmtoBil is filled afterwards by the caller.
            sb.Append("SELECT T.CodCespite, T.Esercizio, T.QuotaAmmortamentoFin ");
            sb.AppendFormat("FROM {0} T ", tempTableName);
            sb.Append("INNER JOIN CSPCespitiInAmmortamento C on T.CodCespite= C.CodCespite ");
            sb.Append("WHERE TempTableColumnState = 2 AND C.AbilitaAmmCivilistico = 0");
            db.ExecuteCommand(sb.ToString(), parameters);
        }

        /// <summary>
        /// Cancella i cespiti esistenti dalla CSPCespitiQuoteBil per la sostituzione massiva
        /// </summary>
        /// <param name="db">oggetto per l'accesso al DB</param>
        /// <param name="tempTableName">nome della tabella temporanea</param>
        /// <param name="sb">Stringa composta</param>
        /// <param name="parameters">parametri aggiunti alla query</param>
        private static void CancellaCespitiEsistenti(DataDB db, string tempTableName, StringBuilder sb, DataParameters parameters, bool fiscaliInCivilistiche)
        {
            sb.Clear();
            sb.Append("DELETE C FROM CSPCespitiQuoteBil C ");
            sb.AppendFormat("INNER JOIN {0} T on C.CodCespite = T.CodCespite AND C.Esercizio = T.Esercizio ", tempTableName);

            // The extra join exists only to filter on the civil flag below; both conditions must
            // be added together.
            if (fiscaliInCivilistiche)
            {
                sb.Append("INNER JOIN CSPCespitiInAmmortamento CA on T.CodCespite= CA.CodCespite ");
            }

            sb.Append("WHERE C.Esercizio = @Esercizio AND T.TempTableColumnState = 2 ");

            if (fiscaliInCivilistiche)
            {
                sb.Append("AND CA.AbilitaAmmCivilistico = 0 ");
            }

            db.ExecuteCommand(sb.ToString(), parameters);
        }

        /// <summary>
        /// Riempie la query con il codCespite nel caso in cui non si è lista vuota
        /// </summary>
        /// <typeparam name="T">Tipo deal h implementa IQuoteAmmortamentoFiscali</typeparam>
        /// <param name="quoteAmmortamento">lista da cui prendo i dati</param>
        /// <param name="sqlWhereCodCespiti">query base che poi verrà riempita con i dati passati</param>
        /// <param name="parameters">parametri da aggiungere alla query</param>
        /// <returns>la query sottoforma di stringa</returns>
        private static string RiempiSqlWhereFiscali<T>(List<T> quoteAmmortamento, string sqlWhereCodCespiti, DataParameters parameters) where T : IQuoteAmmortamentoFiscali, new()
        {
            if (quoteAmmortamento.Count != 0)
            {
                // When the list is non-empty, the incoming text is replaced, not extended. When it
                // is empty, the text comes back unchanged. Example with two rows: "AND
                // (T.CodCespite = @CodCespite1 OR T.CodCespite = @CodCespite2)".
                sqlWhereCodCespiti = "AND (";
                for (int i = 1; i <= quoteAmmortamento.Count; i++)
                {
                    // Parameter names are numbered from 1, so they must not clash with other
                    // @CodCespiteN names already in parameters.
                    parameters.Add(new DataParameter(string.Format("@CodCespite{0}", i), DataType.String, quoteAmmortamento[i - 1].Cespite));
                    if (i == quoteAmmortamento.Count)
                    {
                        sqlWhereCodCespiti += string.Format("T.CodCespite = @CodCespite{0})", i);
                    }
                    else
                    {
                        sqlWhereCodCespiti += string.Format("T.CodCespite = @CodCespite{0} OR ", i);
                    }
                }
            }

            return sqlWhereCodCespiti;
        }
        
        /// <summary>
        /// Riempie la query con il codCespite nel caso in cui non si è lista vuota
        /// </summary>
        /// <typeparam name="T">Tipo deal h implementa IQuoteAmmortamentoFinanziarie</typeparam>
        /// <param name="quoteAmmortamento">lista da cui prendo i dati</param>
        /// <param name="sqlWhereCodCespiti">query base che poi verrà riempita con i dati passati</param>
        /// <param name="parameters">parametri da aggiungere alla query</param>
        /// <returns>la query sottoforma di stringa</returns>
        private static string RiempiSqlWhereFinanziarie<T>(List<T> quoteAmmortamento, string sqlWhereCodCespiti, DataParameters parameters) where T : IQuoteAmmortamentoFinanziarie, new()
        {
            if (quoteAmmortamento.Count != 0)
            {
                // Same construction as RiempiSqlWhereFiscali: the input text is replaced and
                // parameters are numbered from 1.
                sqlWhereCodCespiti = "AND (";
                for (int i = 1; i <= quoteAmmortamento.Count; i++)
                {
                    parameters.Add(new DataParameter(string.Format("@CodCespite{0}", i), DataType.String, quoteAmmortamento[i - 1].Cespite));
                    if (i == quoteAmmortamento.Count)
                    {
                        sqlWhereCodCespiti += string.Format("T.CodCespite = @CodCespite{0})", i);
                    }
                    else
                    {
                        sqlWhereCodCespiti += string.Format("T.CodCespite = @CodCespite{0} OR ", i);
                    }
                }
            }

            return sqlWhereCodCespiti;
        }

        /// <summary>
        /// Controlla se se ci sono righe in CSPCespitiQuoteBil con gli stessi cespiti del TempTableName
        /// </summary>
        /// <param name="db">oggetto per l'accesso al DB</param>
        /// <param name="tempTableName">nome della tabella temporanea</param>
        /// <param name="parameters">parametri passati alla query</param>
        /// <returns>la tabella con le righe corrispondenti</returns>
        private static DataTable ControlloEsistenzaCespiti(DataDB db, string tempTableName, DataParameters parameters)
        {
            StringBuilder sb = new StringBuilder();
            DataTable cespiti = new DataTable();

            sb.Append("SELECT C.CodCespite FROM CSPCespitiQuoteBil C ");
            sb.AppendFormat("INNER JOIN {0} T on C.CodCespite = T.CodCespite AND C.Esercizio = T.Esercizio ", tempTableName);
            sb.Append("WHERE C.Esercizio = @Esercizio AND T.TempTableColumnState = 2 ");

            db.ExecuteRead(cespiti, sb.ToString(), parameters);

            return cespiti;
        }
        #endregion

        /// <summary>
        ///  Verifica se è presente un'operazione di dismissione
        /// </summary>
        /// <param name="cespite">codice del cespite</param>
        /// <returns>true se presente, false altrimenti</returns>
        public bool EsisteDismissione(string cespite)
        {
            DataParameter param = new DataParameter("@codCespite", DataType.String, cespite);

            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT Count(*) ");
            sb.Append("FROM CSPCespitiMovRighe ");
            sb.Append("INNER JOIN CSPCespitiCausali ON CSPCespitiMovRighe.CodCausale = CSPCespitiCausali.CodCausale ");
            sb.Append("WHERE OpeValoreDismesso = 1 AND CodCespite = @codCespite");

            // Any movement line whose causale has OpeValoreDismesso counts, whatever its date.
            return DataDBFactory.DBCreate().ExecuteScalar<int>(sb.ToString(), param) != 0;
        }

        /// <summary>
        /// Legge per il codice Anagrafica le matricole non dismesse
        /// </summary>
        /// <param name="codCespite">Codice del cespite di cui cercare le matricole</param>
        /// <param name="idMovCespite">idMovCespite del documento da cui proviene la ricerca</param>
        /// <returns>La lista di tutte le matricole del cespite non dismesse</returns>
        public ObservableList<RigaMatricoleCespiti> MatricoleCespiteNoDismesse(string codCespite, int idMovCespite)
        {
            StringBuilder sb = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            DataParameters param = new DataParameters();
            
            param.Add(new DataParameter("@codCespite", DataType.String, codCespite));
            param.Add(new DataParameter("@idMovCespiteDism", DataType.Int, idMovCespite));
            // Serials disposed by this same movement are included so that editing that movement
            // still shows them.
            sb.Append("SELECT * FROM CSPMatricole WHERE CodCespite = @codCespite And (Dismesso = 0 OR (Dismesso = 1 And IdMovCespiteDism = @idMovCespiteDism))");

            return db.ExecuteRead<ObservableList<RigaMatricoleCespiti>>(sb.ToString(), param);
        }

        /// <summary>
        /// Leggi tutte le RigaMatricolaCespiti in base all'IdMovimentoCespite della dismissione
        /// </summary>
        /// <param name="idMovCespite">Id del movimento di dismissione</param>
        /// <returns>Lista di RigaMatricolaCespiti relative al movimento</returns>
        public ObservableList<RigaMatricoleCespiti> MatricoleDismesseMovimento(int idMovCespite)
        {
            StringBuilder sb = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            DataParameter param = new DataParameter("@idMovCespiteDism", DataType.Int, idMovCespite);

            sb.Append("SELECT * FROM CSPMatricole WHERE IdMovCespiteDism = @idMovCespiteDism");
            
            return db.ExecuteRead<ObservableList<RigaMatricoleCespiti>>(sb.ToString(), param);
        }

        /// <summary>
        /// Aggiorna la tabella delle Matricole
        /// </summary>
        /// <param name="righeMatricole">Righe da aggiornare</param>
        /// <param name="db">Database per l'aggiornamento</param>
        /// <param name="idMovCespite">Id del movimento della dismissione</param>
        public void UpdateDismissioneMatricole(List<RigaMatricoleCespiti> righeMatricole, DataDB db, int idMovCespite)
        {
            DataParameter param = new DataParameter("@idMovCespiteDism", DataType.Int, idMovCespite);
            // Serials linked to this movement are released first, so any serial left out of
            // righeMatricole goes back to not disposed.
            db.ExecuteCommand("UPDATE CSPMatricole SET Dismesso = 0, IdMovCespiteDism = 0, IdRigaDism = 0 WHERE IdMovCespiteDism = @idMovCespiteDism", param);
            
            righeMatricole.ToList().ForEach(a => a.IdDocumentoDismissioneCespite = idMovCespite);

            // Rows are saved as Modified, so they must already exist in CSPMatricole.
            righeMatricole.ToList().ForEach(a => a.State = EntityState.Modified);

            db.ExecuteUpdate(righeMatricole, "SELECT * FROM CSPMatricole");
        }

        /// <summary>
        /// Aggiorna la tabella delle Matricole in caso di ACQUIZIZIONE
        /// </summary>
        /// <param name="matricoleDaCreare">Righe da aggiornare</param>
        /// <param name="db">Database per l'aggiornamento</param>
        public void UpdateAcquisizioneMatricole(List<RigaMatricoleCespiti> matricoleDaCreare, DataDB db)
        {
            // AggiornaDatiMatricole deletes all stored serials of each cespite in the list. Every
            // row, including already numbered ones, is then inserted again as Added.
            AggiornaDatiMatricole(matricoleDaCreare, db);
            matricoleDaCreare.ToList().ForEach(a => a.State = EntityState.Added);
            db.ExecuteUpdate(matricoleDaCreare, "SELECT * FROM CSPMatricole");
        }

        /// <summary>
        /// Controlla se esiste un'operazione di acquisizione
        /// </summary>
        /// <param name="codCespite">Codice del cespite</param>
        /// <param name="idMovimento">Id del movimento</param>
        /// <returns>true se esiste, false altrimenti</returns>
        public bool EsisteAcquisto(string codCespite, int idMovimento)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT SUM(Acq.NrRighe) as NrRighe ");
            sb.Append("FROM ( ");
            sb.Append("SELECT Count(*) as NrRighe ");
            sb.Append("FROM CSPCespitiMovRighe ");
            sb.Append("INNER JOIN CSPCespitiCausali ON CSPCespitiMovRighe.CodCausale = CSPCespitiCausali.CodCausale ");
            // The current movement is excluded, and a history row (Esercizio 0) counts as an
            // acquisition too.
            sb.Append("WHERE QtaAcquisizione = 1 AND CodCespite = @codCespite AND IdMovCespite <> @idMovCespite ");
            // UNION drops equal counts, so the sum is not a real total; only whether it is
            // non-zero is used.
            sb.Append("UNION ");
            sb.Append("SELECT Count(*) as NrRighe ");
            sb.Append("FROM CSPCespitiQuote ");
            sb.Append("WHERE CodCespite = @codCespite AND Esercizio = 0 ");
            sb.Append(") as Acq");

            DataParameters param = new DataParameters();
            param.Add(new DataParameter("@codCespite", DataType.String, codCespite));
            param.Add(new DataParameter("@idMovCespite", DataType.Int, idMovimento));

            return DataDBFactory.DBCreate().ExecuteScalar<int>(sb.ToString(), param) != 0;
        }

        /// <summary>
        /// Verifica se è presente un'operazione di ammortamento per l'esercizio passato
        /// </summary>
        /// <param name="codCespite">Codice del cespite</param>
        /// <param name="esercizio">Esercizio da analizzare</param>
        /// <returns>vero se è presente, falso altrimenti</returns>
        public bool EsisteAmmortamentoEsercizio(string codCespite, short esercizio)
        {
            var esercizioBase = AlbeTorCommon.GetEsercizio(this.AlbeTor, esercizio);
            string query = @"SELECT Count (*) as cnt 
                            FROM CSPCespitiMovTesta T
                            INNER JOIN CSPCespitiMovRighe R ON T.IdMovCespite = R.IdMovCespite
                            INNER JOIN CSPCespitiCausali C ON R.CodCausale = C.CodCausale
                            WHERE CodCespite = @codCespite AND DataReg BETWEEN @dataInizioEsercizio AND @dataFineEsercizio AND(OpeQuotaAmmortamento = 1 OR OpeQuotaAmmortamentoFinanziario = 1)";

            DataParameters param = new DataParameters();
            param.Add(new DataParameter("@codCespite", DataType.String, codCespite));
            // BETWEEN includes both the first and the last day of the exercise.
            param.Add(new DataParameter("@dataInizioEsercizio", DataType.Date, esercizioBase.DataInizio));
            param.Add(new DataParameter("@dataFineEsercizio", DataType.Date, esercizioBase.DataFine));

            return DataDBFactory.DBCreate().ExecuteScalar<int>(query, param) != 0;
        }

        /// <summary>
        /// Genera le matricole per le righe passate sotto forma di Lista, ordinate per Cespite
        /// </summary>
        /// <param name="righeMovimentoCespiteAcquisto">Righe di Movimento relative all'acquisizione</param>
        /// <returns>la lista delle RigaMatricoleCespiti</returns>
        public List<RigaMatricoleCespiti> GeneraMatricoleMovimento(List<RigaMovimento> righeMovimentoCespiteAcquisto)
        {
            // WHERE 0 = 1 returns no rows; the read only provides an empty list of the right type.
            List<RigaMatricoleCespiti> matricole = DataDBFactory.DBCreate().ExecuteRead<List<RigaMatricoleCespiti>>("SELECT * FROM CSPMatricole WHERE 0 = 1");

            righeMovimentoCespiteAcquisto.OrderBy(a => a.CodCespite);

            foreach (RigaMovimento rigCesAcq in righeMovimentoCespiteAcquisto)
            {
                // Each movement line contributes its own serials; lines of the same cespite are
                // each compared against the serials already stored.
                matricole.AddRange(GeneraMatricoleCespite(rigCesAcq.CodCespite, rigCesAcq.Quantita, rigCesAcq.CodiceAnagrafica, rigCesAcq.Classe, rigCesAcq.SottoClasse));
            }

            return matricole;
        }

        /// <summary>
        /// Genera le matricole per il cespite e quantita passati in input
        /// Se sono già presenti per il cespite con quella quantita, le restituisce
        /// </summary>
        /// <param name="codCespite">Codice del cespite</param>
        /// <param name="qtaRiga">Quantità della riga</param>
        /// <param name="codiceAnagrafica">Codice dell'anagrafica</param>
        /// <param name="classe">Classe di riferimento</param>
        /// <param name="sottoClasse">Sottoclasse di riferimento</param>
        /// <returns>Lista di matricole assegnate</returns>
        public List<RigaMatricoleCespiti> GeneraMatricoleCespite(string codCespite, int qtaRiga, string codiceAnagrafica, string classe, string sottoClasse)
        {
            return this.GeneraMatricoleCespite(codCespite, qtaRiga, codiceAnagrafica, classe, sottoClasse, true);
        }

        /// <summary>
        /// Genera le matricole per il cespite e quantita passati in input
        /// Se sono già presenti per il cespite con quella quantita, le restituisce
        /// </summary>
        /// <param name="codCespite">Codice del cespite</param>
        /// <param name="qtaRiga">Quantità della riga</param>
        /// <param name="codiceAnagrafica">Codice dell'anagrafica</param>
        /// <param name="classe">Classe di riferimento</param>
        /// <param name="sottoClasse">Sottoclasse di riferimento</param>
        /// <param name="leggiDatiPresentiDb">Se attivo legge le righe presente in Db</param>
        /// <returns>Lista di matricole assegnate</returns>
        public List<RigaMatricoleCespiti> GeneraMatricoleCespite(string codCespite, int qtaRiga, string codiceAnagrafica, string classe, string sottoClasse, bool leggiDatiPresentiDb)
        {
            bool numeroMatricolaGenerale = false;

            string matricola = this.ComponiPrefissoMatricola(codiceAnagrafica, classe, sottoClasse);

            List<RigaMatricoleCespiti> matricoleRiba = new List<RigaMatricoleCespiti>();

            if (leggiDatiPresentiDb)
            {
                // numeroMatricolaGenerale is always false here, so stored serials come ordered by
                // NrSerie.
                matricoleRiba = this.RecuperaMatricoleGiaPresenti(codCespite, numeroMatricolaGenerale);
            }

            if (matricoleRiba == null)
            {
                matricoleRiba = new List<RigaMatricoleCespiti>();
            }

            // A matching count returns the stored serials unchanged. With no stored serials and
            // zero quantity, this returns an empty list.
            if (matricoleRiba.Count() == qtaRiga)
            {
                return matricoleRiba;
            }

            int nrMatricoleDaCreare = 0;
            if (matricoleRiba.Count() < qtaRiga)
            {
                // New serials get idMatricola 0 and only the prefix. AggiornaDatiMatricole later
                // assigns their numbers and completes the code.
                nrMatricoleDaCreare = qtaRiga - matricoleRiba.Count();
                for (int i = 0; i < nrMatricoleDaCreare; i++)
                {
                    RigaMatricoleCespiti matr = new RigaMatricoleCespiti();
                    matr.Cespite = codCespite;
                    matr.idMatricola = 0;
                    matr.NumeroSerieGenerale = 0;
                    matr.NumeroSerie = 0;
                    matr.Matricola = matricola;

                    // The anagrafica is read once per new serial. Every new serial takes its
                    // Ubicazione only when the anagrafica is valid.
                    AnagraficaCespiti anagraficaCespite = AlbeTorCespiti.GetAnagraficaCespiti(this.AlbeTor, codiceAnagrafica);
                    if (anagraficaCespite.IsValid)
                    {
                        matr.Ubicazione = anagraficaCespite.Ubicazione;
                    }

                    matricoleRiba.Add(matr);
                }
            }
            else
            {
                // Surplus serials are dropped from the top of the descending order, so those with
                // the highest idMatricola go. Example: 5 stored, quantity 3: ids 5 and 4 are
                // dropped and 3, 2, 1 are returned in that order.
                nrMatricoleDaCreare = matricoleRiba.Count() - qtaRiga;
                List<RigaMatricoleCespiti> matricoleDaNonEliminare = matricoleRiba
                                                                    .OrderByDescending(a => a.idMatricola)
                                                                    .ToList();
                for (int i = 0; i < nrMatricoleDaCreare; i++)
                {
                    matricoleDaNonEliminare.RemoveAt(0);
                }

                return matricoleDaNonEliminare;
            }

            return matricoleRiba;
        }

        /// <summary>
        /// Nel caso in cui una matricola sia mal acquisita, questa metodo permette di rimuoverla
        /// </summary>
        /// <param name="codCespite">Codice del cespite di cui rimuovere le matricole</param>
        /// <param name="qtaRiga">Quantità inerente alla riga</param>
        /// <param name="idMovCespite">Id del movimento di dismissione che le rimuove</param>
        /// <param name="idRiga">Id della riga di dimissione che le rimuove</param>
        /// <returns>Tutte le matricole del cespite non dismesse</returns>
        public ObservableList<RigaMatricoleCespiti> DismettiMatricoleAutomaticamente(string codCespite, int qtaRiga, int idMovCespite, int idRiga)
        {
            // This list also holds serials already disposed by this same movement, so re-running
            // the disposal can pick them again.
            ObservableList<RigaMatricoleCespiti> matricole = this.MatricoleCespiteNoDismesse(codCespite, idMovCespite);

            // Flags are cleared in memory only; nothing is written here.
            matricole.ToList().ForEach(a => a.Dismesso = false);
            matricole.ToList().ForEach(a => a.IdDocumentoDismissioneCespite = 0);
            matricole.ToList().ForEach(a => a.IdRigaDismissioneCespite = 0);

            // The quantity is capped at the available serials. Example: 4 serials and quantity 6
            // disposes all 4.
            if (qtaRiga > matricole.Count)
            {
                qtaRiga = matricole.Count;
            }

            // Serials are disposed in the order the query returned them.
            for (int i = 0; i < qtaRiga; i++)
            {
                matricole.ElementAt(i).Dismesso = true;
                matricole.ElementAt(i).IdDocumentoDismissioneCespite = idMovCespite;
                matricole.ElementAt(i).IdRigaDismissioneCespite = idRiga;
            }

            // Only the serials marked in this call are returned; the caller saves them.
            return new ObservableList<RigaMatricoleCespiti>(matricole.Where(a => a.Dismesso).ToList());
        }

        /// <summary>
        /// Verifica se esistono righe di matricole cespiti
        /// </summary>
        /// <returns>true se ci sono matricole cespiti, altrimenti false</returns>
        public bool EsistonoMatricoleCespiti()
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();

            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT TOP 1 CodCespite FROM CSPMatricole ");
            db.ExecuteRead(dt, sb.ToString());

            return dt.Rows.Count != 0;
        }

        /// <summary>
        /// Si ritorna true se la matricola è esistente
        /// </summary>
        /// <param name="matricola">Codice della matricola</param>
        /// <returns>si ritorna true se la matricola è esistente</returns>
        public bool EsisteMatricolaCespite(string matricola)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT Matricola FROM CSPMatricole WHERE Matricola = @Matricola");
            db.ExecuteRead(dt, sb.ToString(), new DataParameters(new DataParameter("@Matricola", DataType.String, matricola)));

            return dt.Rows.Count != 0;
        }

        /// <summary>
        /// Metodo che torna true se la categoria indicata è movimentata (è stata usata) per uno o più cespiti
        /// </summary>
        /// <param name="categoria">codice della categoria</param>
        /// <returns>ritorna true se la categoria indicata è movimentata (è stata usata) per uno o più cespiti</returns>
        public bool CategoriaMovimentata(string categoria)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();
            StringBuilder sb = new StringBuilder();

            sb.Append("SELECT TOP 1 CodCategoria FROM CSPCespitiInAmmortamento WHERE CodCategoria = @CodCategoria ");

            db.ExecuteRead(dt, sb.ToString(), new DataParameters(new DataParameter("@CodCategoria", DataType.String, categoria)));

            return dt.Rows.Count != 0;
        }

        /// <summary>
        /// Aggiorna i dati delle matricole da creare assegnando i numeri di serie
        /// </summary>
        /// <param name="matricole">le matricole da aggiornare</param>
        /// <param name="db">oggetto per l'accesso al DB</param>
        public void AggiornaDatiMatricole(List<RigaMatricoleCespiti> matricole, DataDB db)
        {
            string cespiteAttuale = string.Empty;
            string anagrafica = string.Empty;
            DataParameters datiKey = new DataParameters();
            int nrNuovaMatricola = 0;
            int nrNuovaMatricola2 = 0;
            int idMatricola = 0;
            bool numeroMatricolaGenerale = false;

            DataTable dtCntrUpdate;

            ParametriAziendaCespiti par = AlbeTorCommon.GetParametriAziendaCespiti(this.AlbeTor);
            if (par.IsValid)
            {
                numeroMatricolaGenerale = par.NumeroMatricoleGenerale;
            }

            foreach (RigaMatricoleCespiti item in matricole)
            {
                //// se ho cambiato cespite devo eliminare le matricole esistenti per il cespite
                if (item.Cespite != cespiteAttuale)
                {
                    cespiteAttuale = item.Cespite;

                    DataParameter datiCancellaMatricole = new DataParameter("@codCespite", DataType.String, cespiteAttuale);
                    db.ExecuteCommand("DELETE CSPMatricole WHERE CodCespite = @codCespite", datiCancellaMatricole);

                    CespitiInAmmortamento cespiteInAmm = AlbeTorCespiti.GetCespitiInAmmortamento(this.AlbeTor, item.Cespite);
                    idMatricola = 0;
                    if (cespiteInAmm.IsValid)
                    {
                        anagrafica = cespiteInAmm.CodiceAnagrafica;
                    }
                    else
                    {
                        // The code is assumed to end with a dot and a five-digit progressive.
                        // Example: "A.00001" gives "A". Codes shorter than six characters make
                        // Substring throw.
                        anagrafica = item.Cespite.Substring(0, item.Cespite.Length - (5 + 1)); ////prendo la sottoparte che parte da 0 e finisce a -6 che è la dimensione del progressivo + il punto
                    }
                }

                // Rows already numbered keep their numbers; only rows with idMatricola 0 get new
                // ones.
                if (item.idMatricola == 0)
                {
                    datiKey = new DataParameters();
                    datiKey.Add(new DataParameter("@CespiteAnagrafica", DataType.String, anagrafica));
                    datiKey.Add(new DataParameter("@CercaValoreInAnagrafica", DataType.Boolean, 1));
                    // Both counters are requested for every new serial, so NumeroSerie and
                    // NumeroSerieGenerale are always filled together. If the procedure returns no
                    // row, the number of the previous item (initially zero) stays in use.
                    db.ExecuteStoredProc(dtCntrUpdate = new DataTable(), "CSPMatricoleAggiornaCounter", datiKey);
                    if (dtCntrUpdate.Rows.Count != 0)
                    {
                        nrNuovaMatricola = DataTableHelper.GetField<int>(dtCntrUpdate.Rows[0], "NuovaMatricola");
                    }

                    datiKey.FindByName("CercaValoreInAnagrafica").Value = 0;
                    db.ExecuteStoredProc(dtCntrUpdate = new DataTable(), "CSPMatricoleAggiornaCounter", datiKey);
                    if (dtCntrUpdate.Rows.Count != 0)
                    {
                        nrNuovaMatricola2 = DataTableHelper.GetField<int>(dtCntrUpdate.Rows[0], "NuovaMatricola");
                    }

                    // New ids continue from the highest id seen so far for this cespite. Numbered
                    // rows should therefore come before new ones, or a new row can get an id that
                    // a later row already has.
                    item.idMatricola = ++idMatricola;
                    item.NumeroSerie = nrNuovaMatricola;
                    item.NumeroSerieGenerale = nrNuovaMatricola2;
                    if (numeroMatricolaGenerale)
                    {
                        // The number is left-padded to five digits: 42 gives "00042". PadLeft
                        // never truncates, so 123456 stays six digits.
                        item.Matricola = item.Matricola + nrNuovaMatricola2.ToString().PadLeft(5, '0');
                    }
                    else
                    {
                        item.Matricola = item.Matricola + nrNuovaMatricola.ToString().PadLeft(5, '0');
                    }
                }
                else
                {
                    if (idMatricola < item.idMatricola)
                    {
                        idMatricola = item.idMatricola;
                    }
                }
            }
        }

        /// <summary>
        /// Metodo per il riempimento di CespitiInAmmortamento raggruppando i parametri utilizzati per quest'ultima
        /// </summary>
        /// <param name="nuovoCespite">oggetto da riempire</param>
        /// <param name="datiCespitiRiga">valori forniti dall'operazione da cui riempire l'oggetto</param>
        /// <param name="idPrimaNota">riferimento alla prima nota</param>
        /// <param name="idDocAcquisto">riferimento al documento di acquisto</param>
        public void FillCespiteInAmmortamento(CespitiInAmmortamentoEntity nuovoCespite, DatiCespitiResult datiCespitiRiga, int idPrimaNota, int idDocAcquisto)
        {
            FillCespiteInAmmortamento(nuovoCespite, datiCespitiRiga.AnagraficaCespite, datiCespitiRiga.Descrizione, datiCespitiRiga.AbilitaAmmCivilistico, datiCespitiRiga.Categoria, datiCespitiRiga.Classe,
                datiCespitiRiga.SottoClasse, datiCespitiRiga.ManutenzioneOrdinaria, datiCespitiRiga.DataInizioVitaUtile, datiCespitiRiga.DataFineVitaUtile, datiCespitiRiga.DurataVitaUtile,
                datiCespitiRiga.PercentualeCivilistica, datiCespitiRiga.PercentualeFiscale, datiCespitiRiga.PercentualeDeducibile, idPrimaNota, datiCespitiRiga.IdRigaPrimaNota, idDocAcquisto,
                datiCespitiRiga.IdRigaDocAcq, datiCespitiRiga.TipoAmmortamento, datiCespitiRiga.CentroDiCosto, datiCespitiRiga.Sottocentro);
        }

        /// <summary>
        /// Metodo per il riempimento CespitiInAmmortamento raggruppando i parametri utilizzati per quest'ultima
        /// </summary>
        /// <param name="nuovoCespite">oggetto da riempire</param>
        /// <param name="anagraficaCespite">codice dell'anagrafica cespiti</param>
        /// <param name="descrizione">descrizione del cespite</param>
        /// <param name="abilitaAmmCivilistico">flag che determina se il codice è abilitato o meno l'ammortamento civilistico</param>
        /// <param name="categoria">categoria generale del cespite</param>
        /// <param name="classe">classe del cespite</param>
        /// <param name="sottoClasse">sottoClasse del cespite</param>
        /// <param name="manutenzioneOrdinaria">flag che determina la manutenzione ordinaria</param>
        /// <param name="dataInizioVitaUtile">data di inizio vita utile del cespite</param>
        /// <param name="dataFineVitaUtile">data di fine vita utile del cespite</param>
        /// <param name="durataVitaUtile">durata del cespite</param>
        /// <param name="percentualeCivilistica">la percentuale civilistica del cespite</param>
        /// <param name="percentualeFiscale">la percentuale fiscale del cespite</param>
        /// <param name="percentualeDeducibile">la percentuale deducibile del cespite</param>
        /// <param name="idPrimaNota">riferimento alla prima nota</param>
        /// <param name="idRigaPrimaNota">riferimento alla riga di prima nota</param>
        /// <param name="idDocAcquisto">riferimento al documento di acquisto</param>
        /// <param name="idRigaDocAcq">riferimento alla riga di documento di acquisto</param>
        /// <param name="tipoAmmortamento">tipo di ammortamento se è fiscale o finanziario</param>
        /// <param name="centroDiCosto">eventuale centro di costo</param>
        /// <param name="sottocentro">evenutale sottocentro</param>
        public virtual void FillCespiteInAmmortamento(CespitiInAmmortamentoEntity nuovoCespite, string anagraficaCespite, string descrizione, bool abilitaAmmCivilistico, string categoria, string classe, string sottoClasse, bool manutenzioneOrdinaria,
            DateTime dataInizioVitaUtile, DateTime dataFineVitaUtile, short durataVitaUtile, decimal percentualeCivilistica, decimal percentualeFiscale, decimal percentualeDeducibile, int idPrimaNota, int idRigaPrimaNota, int idDocAcquisto, int idRigaDocAcq, TipoAmmortamentoFiscaleFinanziario tipoAmmortamento,
            string centroDiCosto, string sottocentro)
        {
            CategorieCespiti categoriaCespite = AlbeTorCommon.GetCategorieCespiti(this.AlbeTor, categoria);
            nuovoCespite.AnagraficaCespite = anagraficaCespite;
            // The description is cut to 1024 characters and must not be null.
            nuovoCespite.Descrizione = descrizione.Length > 1024 ? descrizione.Substring(0, 1024) : descrizione;
            if (string.IsNullOrWhiteSpace(nuovoCespite.CodiceCespite))
            {
                // Called without a DataDB, so the anagrafica counter is not saved here.
                nuovoCespite.CodiceCespite = this.CreaProgressivoCespite(anagraficaCespite);
            }

            nuovoCespite.AbilitaAmmortamentoCivilistico = abilitaAmmCivilistico;
            nuovoCespite.Categoria = categoria;
            nuovoCespite.SetCategoriaCespite(categoriaCespite, false);
            nuovoCespite.Classe = classe;
            nuovoCespite.Sottoclasse = sottoClasse;
            nuovoCespite.ManutenzioneOrdinaria = manutenzioneOrdinaria;
            nuovoCespite.DataInizioVitaUtile = dataInizioVitaUtile;
            nuovoCespite.DataFineVitaUtile = dataFineVitaUtile;
            nuovoCespite.DurataVitaUtile = durataVitaUtile;
            // A zero percentage means none was given, and the category's percentage is used
            // instead.
            nuovoCespite.PercentualeCivilistica = percentualeCivilistica != decimal.Zero ? percentualeCivilistica : categoriaCespite.PercentualeCivilistica;
            nuovoCespite.PercentualeFiscale = percentualeFiscale != decimal.Zero ? percentualeFiscale : categoriaCespite.PercentualeFiscale;
            nuovoCespite.PercentualeDeducibile = percentualeDeducibile != decimal.Zero ? percentualeDeducibile : categoriaCespite.PercentualeDeducibile;
            nuovoCespite.IdPrimaNota = idPrimaNota;
            nuovoCespite.IdRigaPrimaNota = idRigaPrimaNota;
            nuovoCespite.IdDocAcq = idDocAcquisto;
            nuovoCespite.IdRigaAcq = idRigaDocAcq;
            nuovoCespite.TipoAmmortamento = tipoAmmortamento;
            nuovoCespite.CentroDiCosto = centroDiCosto;
            nuovoCespite.Sottocentro = sottocentro;
            // Any quotas already attached are replaced by an empty result.
            QuoteAmmortamentoResult quoteAmmComplete = new QuoteAmmortamentoResult();
            nuovoCespite.SetQuoteAmmortamentoCespiti(quoteAmmComplete);
        }

        /// <summary>
        /// Metodo per il riempimento CespitiInAmmortamento raggruppando i parametri utilizzati per quest'ultima
        /// </summary>
        /// <param name="nuovoCespite">oggetto da riempire</param>
        /// <param name="rigaPregressoCespiti">oggetto da cui ricavare le info per riempire l'oggetto</param>
        public virtual void FillCespiteInAmmortamento(CespitiInAmmortamentoEntity nuovoCespite, RigaPregressoCespiti rigaPregressoCespiti)
        {
            // The history row passes its civil-differs-from-fiscal flag as the civil enablement,
            // with no prima nota or purchase document ids and no cost centre.
            this.FillCespiteInAmmortamento(nuovoCespite, rigaPregressoCespiti.AnagraficaCespite, rigaPregressoCespiti.Descrizione, rigaPregressoCespiti.AmmCivilisticoDiversoDaFiscale, rigaPregressoCespiti.Categoria, rigaPregressoCespiti.ClasseCespite,
                rigaPregressoCespiti.SottoClasseCespite, rigaPregressoCespiti.ManutenzioneOrdinaria, rigaPregressoCespiti.DataInizioVitaUtile, rigaPregressoCespiti.DataFineVitaUtile, rigaPregressoCespiti.DurataVitaUtile,
                rigaPregressoCespiti.PercentualeCivilistica, rigaPregressoCespiti.PercentualeFiscale, rigaPregressoCespiti.PercentualeDeducibilita,
                0, 0, 0, 0, rigaPregressoCespiti.TipoAmmortamento, string.Empty, string.Empty);            
        }

        /// <summary>
        /// Crea le righe del cespite per registrazzioni che non deriveranno da documento ma che comunque necessitano di un cespite es. le spese manutenzione
        /// </summary>
        /// <param name="nuovoCespite">la riga del cespite in ammortamento</param>
        /// <param name="esercizio">esercizio di riferimento</param>
        /// <param name="codCespite">codice cespite comprensivo di progressivo da utilizzare</param>
        /// <returns>la riga del cespite appena riempita</returns>
        public CespitiInAmmortamentoEntity CreaCespiteInAmmortamentoManutenzioneStraordinaria(CespitiInAmmortamentoEntity nuovoCespite, short esercizio, string codCespite)
        {
            nuovoCespite.Categoria = "SPND";
            nuovoCespite.SetCategoriaCespite(AlbeTorCommon.GetCategorieCespiti(this.AlbeTor, "SPND")); 
            nuovoCespite.Esercizio = esercizio;

            if (nuovoCespite.CategorieCespitiEDI.IsValid)
            {
                // && binds tighter than ||: civil depreciation is enabled for useful-life
                // categories, or when the civil percentage is non-zero and differs from the fiscal
                // one. Example: fiscal 20 and civil 10 enables it; civil 0 does not.
                nuovoCespite.AbilitaAmmortamentoCivilistico = nuovoCespite.CategorieCespitiEDI.GestitoAVitaUtile || nuovoCespite.CategorieCespitiEDI.PercentualeCivilistica != decimal.Zero && nuovoCespite.CategorieCespitiEDI.PercentualeFiscale != nuovoCespite.CategorieCespitiEDI.PercentualeCivilistica;

                if (nuovoCespite.CategorieCespitiEDI.GestitoAVitaUtile)
                {
                    // Useful life starts on 31 December of the exercise, while the end date counts
                    // the category's days from the purchase date.
                    nuovoCespite.DataInizioVitaUtile = new DateTime(esercizio, 12, 31);
                    nuovoCespite.DurataVitaUtile = nuovoCespite.CategorieCespitiEDI.DurataVitaUtile;
                    nuovoCespite.DataFineVitaUtile = nuovoCespite.DataAcquisto.AddDays(nuovoCespite.CategorieCespitiEDI.DurataVitaUtile);
                }

                nuovoCespite.PercentualeCivilistica = nuovoCespite.CategorieCespitiEDI.PercentualeCivilistica;
                nuovoCespite.PercentualeFiscale = nuovoCespite.CategorieCespitiEDI.PercentualeFiscale;
                // Deductible percentage is always zero for these cespiti.
                nuovoCespite.PercentualeDeducibile = decimal.Zero;
            }

            nuovoCespite.Descrizione = new TextItem("Spese non deducibili nell'esercizio {0}", -1, new string[] { esercizio.ToString() }).ToString();
            nuovoCespite.CodiceCespite = codCespite;
            nuovoCespite.DaPregressoSpeseManutenzione = true;
            nuovoCespite.TipoAmmortamento = TipoAmmortamentoFiscaleFinanziario.Fiscale;

            return nuovoCespite;
        }

        /// <summary>
        /// Crea Movimento Cespiti per le spese di manutenzione
        /// </summary>
        /// <param name="movimentoCespiteEntity">Entity a cui bisogna addarre elementi</param>
        /// <param name="esercizio">Esercizio a cui bisogna aggiungere i dati</param>
        /// <param name="codCespite">Codice cespite buono per creare la riga</param>
        /// <param name="quotaIndeducibile">Valore dell'indeducibile</param>
        /// <param name="classeCespite">Classe cespite</param>
        public void CreaMovimentoCespiteManutenzioneStraordinaria(MovimentiCespitiEntity movimentoCespiteEntity, int esercizio, string codCespite, decimal quotaIndeducibile, string classeCespite)
        {
            this.PreparaTestaMovimentoCespite(movimentoCespiteEntity, esercizio, classeCespite);
            this.PreparaRighe(movimentoCespiteEntity, codCespite, quotaIndeducibile);
        }

        /// <summary>
        /// Crea il progressivo del cespite
        /// </summary>
        /// <param name="anagraficaCespite">codice dell'anagrafica del cespite</param>
        /// <param name="db">oggetto per l'accesso al DB</param>
        /// <returns>il codice con il progressivo corretto</returns>
        public string CreaProgressivoCespite(string anagraficaCespite, DataDB db)
        {
            AnagraficaCespiti anagrafica = AlbeTorCespiti.GetAnagraficaCespiti(this.AlbeTor, anagraficaCespite);
            int progressivo = 1;
            if (anagrafica.IsValid)
            {
                // The new progressive is the stored one plus one, or 1 for an unknown anagrafica.
                // Example: stored 6 gives "code.00007".
                progressivo = anagrafica.ProgressivoCespite + 1;
            }

            // Without a DataDB the counter is not advanced, so repeated calls return the same
            // code.
            if (db != null)
            {
                DataParameters parameters = new DataParameters();
                parameters.Add(new DataParameter("@CodCespite", DataType.String, anagraficaCespite));
                parameters.Add(new DataParameter("@ProgressivoCespite", DataType.Int, progressivo));

                db.ExecuteCommand("UPDATE MAGAnagraficaArticoli SET ProgressivoCespite = @ProgressivoCespite WHERE CodArt = @CodCespite", parameters);
            }

            return anagrafica.CodiceCespite + "." + progressivo.ToString().PadLeft(5, '0');
        }

        /// <summary>
        /// Cancella i dati storici del cespite
        /// </summary>
        /// <param name="cespite">codice cespite</param>
        /// <param name="db">oggetto per l'accesso al DB</param>
        public void CancellaDatiStoriciCespite(string cespite, DataDB db)
        {
            if (db != null)
            {
                DataParameters parameters = new DataParameters();
                parameters.Add(new DataParameter("@CodCespite", DataType.String, cespite));

                // Every exercise of the cespite is deleted, history row (Esercizio 0) included, in
                // both quota tables.
                db.ExecuteCommand("DELETE CSPCespitiQuote WHERE CodCespite = @CodCespite", parameters);
                db.ExecuteCommand("DELETE CSPCespitiQuoteBil WHERE CodCespite = @CodCespite", parameters);
            }
        }

        /// <summary>
        /// Crea il progressivo del cespite
        /// </summary>
        /// <param name="anagraficaCespite">codice dell'anagrafica del cespite</param>
        /// <returns>il codice con il progressivo corretto</returns>
        public string CreaProgressivoCespite(string anagraficaCespite)
        {
            return this.CreaProgressivoCespite(anagraficaCespite, null);
        }

        /// <summary>
        /// Calcolo della data di fine vita utile del cespite dai dati dell'ammortamento
        /// </summary>
        /// <param name="parametri">parametri della query</param>
        /// <param name="nrGiorniEsercizio">#giorni da ammortizzare per quel esercizio</param>
        /// <returns>la data fine vita utile </returns>
        public DateTime CalcolaDataFineVitaUtile(ParametriQuoteAmmortamento parametri, short nrGiorniEsercizio)
        {
            // Without any useful-life dates the purchase date is returned as end-of-life date.
            if (DBHelper.IsNullDate(parametri.DateInizioVitaUtile) && DBHelper.IsNullDate(parametri.DateFineVitaUtile))
            {
                return parametri.DataAcquisto;
            }

            var esercizioCorrente = AlbeTorCommon.GetEsercizio(this.AlbeTor, parametri.Esercizio);
            int nrGiorniAmmortizzatiStorico = this.CalcolaGiorniAmmortizzati(parametri.CodCespite, parametri.Esercizio);
            // Remaining days are the useful life minus the days booked in earlier exercises.
            int giorniRimanenti = parametri.DurataVitaUtile - nrGiorniAmmortizzatiStorico;

            // The life ends within this exercise; counting is inclusive, so one day is subtracted.
            // Example: start 1 March and 100 days left ends on 8 June.
            if (giorniRimanenti == nrGiorniEsercizio)
            {
                if (this.PrimoEsercizio(parametri.CodCespite, parametri.Esercizio) && !DBHelper.IsNullDate(parametri.DateInizioVitaUtile))
                {
                    return parametri.DateInizioVitaUtile.AddDays(giorniRimanenti - 1);
                }
                else
                {
                    return esercizioCorrente.DataInizio.AddDays(giorniRimanenti - 1);
                }
            }
            
            // The next exercise start is taken from the defined successor, else one year after
            // this exercise's start, else from DateUtility.PrimoGiornoMese one year later.
            DateTime dataInizioSuccessivo = DBHelper.NullDateValue;
            if (esercizioCorrente.EsercizioSuccessivoDefinito)
            {
                dataInizioSuccessivo = esercizioCorrente.EsercizioSuccessivo.DataInizio;
            }
            else
            {
                if (esercizioCorrente.IsValid)
                {
                    dataInizioSuccessivo = esercizioCorrente.DataInizio.AddYears(1);
                }
                else
                {
                    dataInizioSuccessivo = DateUtility.PrimoGiornoMese(1, parametri.Esercizio).AddYears(1);
                }
            }

            // The days left after this exercise are counted from the next exercise start. Example:
            // life 1000, 300 booked, 365 this year: next start + 334 days.
            giorniRimanenti = giorniRimanenti - nrGiorniEsercizio;
            return dataInizioSuccessivo.AddDays(giorniRimanenti - 1);
        }

        /// <summary>
        /// Calcolo della data di fine vita utile del cespite
        /// </summary>
        /// <param name="esercizio">esercizio da analizzare</param>
        /// <param name="cespite">cespite da cui ricavare le date</param>
        /// <param name="nrGiorniEsercizio">#giorni da ammortizzare per quel esercizio</param>
        /// <returns>la data fine vita utile</returns>
        public DateTime CalcolaDataFineVitaUtile(short esercizio, string cespite, short nrGiorniEsercizio)
        {
            CespitiInAmmortamento cespite2 = AlbeTorCespiti.GetCespitiInAmmortamento(this.AlbeTor, cespite);
            if (cespite2.IsValid)
            {
                return this.CalcolaDataFineVitaUtile(cespite2.DataInizioVitaUtile, cespite2.DataFineVitaUtile, cespite2.DurataVitaUtile, cespite2.DataAcquisto, esercizio, cespite, nrGiorniEsercizio);
            }

            return DBHelper.NullDateValue;
        }

        /// <summary>
        /// Calcolo della data di fine vita utile del cespite
        /// </summary>
        /// <param name="dateInizioVitaUtile">data inizio vita utile</param>
        /// <param name="dateFineVitaUtile">data fine vita utile</param>
        /// <param name="durataVitaUtile">durata vita utile</param>
        /// <param name="dataAcquisto">data di acquisto</param>
        /// <param name="esercizio">esercizio da analizzare</param>
        /// <param name="cespite">cespite da cui ricavare le date</param>
        /// <param name="nrGiorniEsercizio">#giorni da ammortizzare per quel esercizio</param>
        /// <returns>la data fine vita utile</returns>
        public DateTime CalcolaDataFineVitaUtile(DateTime dateInizioVitaUtile, DateTime dateFineVitaUtile, short durataVitaUtile, DateTime dataAcquisto, short esercizio, string cespite, short nrGiorniEsercizio)
        {
            if (DBHelper.IsNullDate(dateInizioVitaUtile) && DBHelper.IsNullDate(dateFineVitaUtile))
            {
                return dataAcquisto;
            }
            
            var esercizioCorrente = AlbeTorCommon.GetEsercizio(this.AlbeTor, esercizio);
            int nrGiorniAmmortizzatiStorico = this.CalcolaGiorniAmmortizzati(cespite, esercizio);
            int giorniRimanenti = durataVitaUtile - nrGiorniAmmortizzatiStorico;

            // Same inclusive counting as the overload above; an unknown exercise falls back to
            // DateUtility.PrimoGiornoMese for the exercise number.
            if (giorniRimanenti == nrGiorniEsercizio)
            {
                if (this.PrimoEsercizio(cespite, esercizio) && !DBHelper.IsNullDate(dateInizioVitaUtile))
                {
                    return dateInizioVitaUtile.AddDays(giorniRimanenti - 1);
                }
                else
                {                    
                    if (esercizioCorrente.IsValid)
                    {
                        return esercizioCorrente.DataInizio.AddDays(giorniRimanenti - 1);
                    }
                    else
                    {
                        return DateUtility.PrimoGiornoMese(1, esercizio).AddDays(giorniRimanenti - 1);
                    }
                }
            }
            
            DateTime dataInizioSuccessivo = DBHelper.NullDateValue;
            if (esercizioCorrente.EsercizioSuccessivoDefinito)
            {
                dataInizioSuccessivo = esercizioCorrente.EsercizioSuccessivo.DataInizio;
            }
            else
            {
                if (esercizioCorrente.IsValid)
                {
                    dataInizioSuccessivo = esercizioCorrente.DataInizio.AddYears(1);
                }
                else
                {
                    dataInizioSuccessivo = DateUtility.PrimoGiornoMese(1, esercizio).AddYears(1);
                }
            }

            giorniRimanenti = giorniRimanenti - nrGiorniEsercizio;
            return dataInizioSuccessivo.AddDays(giorniRimanenti - 1);
        }

        /// <summary>
        /// Ottengo la quota civilistica salvata se presente, altrimenti zero
        /// </summary>
        /// <param name="codCespite">cespite a cui recuperare il valore salvato</param>
        /// <param name="esercizio">esercizio di riferimento</param>
        /// <returns>la quota civilistica se esistente</returns>
        public decimal GetQuotaCivilisticaSalvata(string codCespite, short esercizio)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable table = new DataTable();
            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("@CodCespite", DataType.String, codCespite));
            parameters.Add(new DataParameter("@Esercizio", DataType.Int, esercizio));

            db.ExecuteRead(table, "SELECT QuotaAmmortamentoBil FROM CSPCespitiQuoteBil WHERE CodCespite = @CodCespite AND Esercizio = @Esercizio", parameters);

            // A missing row and a saved zero both return zero, and callers treat zero as nothing
            // saved.
            if (table.Rows.Count > 0)
            {
                return DataTableHelper.GetField<decimal>(table.Rows[0], "QuotaAmmortamentoBil");
            }

            return decimal.Zero;
        }

        /// <summary>
        /// Ottengo la quota fiscale salvata se presente, altrimenti zero
        /// </summary>
        /// <param name="codCespite">cespite a cui recuperare il valore salvato</param>
        /// <param name="esercizio">esercizio di riferimento</param>
        /// <returns>la quota fiscale se esistente</returns>
        public decimal GetQuotaFiscaleSalvata(string codCespite, short esercizio)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable table = new DataTable();
            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("@CodCespite", DataType.String, codCespite));
            parameters.Add(new DataParameter("@Esercizio", DataType.Int, esercizio));

            db.ExecuteRead(table, "SELECT QuotaAmmortamento FROM CSPCespitiQuote WHERE CodCespite = @CodCespite AND Esercizio = @Esercizio", parameters);

            // A missing row and a saved zero both return zero, and callers treat zero as nothing
            // saved.
            if (table.Rows.Count > 0)
            {
                return DataTableHelper.GetField<decimal>(table.Rows[0], "QuotaAmmortamento");
            }

            return decimal.Zero;
        }

        /// <summary>
        /// Ottengo la quota persa se salvata, altrimenti zero
        /// </summary>
        /// <param name="codCespite">cespite a cui recuperare il valore salvato</param>
        /// <param name="esercizio">esercizio di riferimento</param>
        /// <returns>la quota persa se esistente</returns>
        private decimal GetQuotaPersaSalvata(string codCespite, short esercizio)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable table = new DataTable();
            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("@CodCespite", DataType.String, codCespite));
            parameters.Add(new DataParameter("@Esercizio", DataType.Int, esercizio));

            db.ExecuteRead(table, "SELECT QuotaPersa FROM CSPCespitiQuote WHERE CodCespite = @CodCespite AND Esercizio = @Esercizio", parameters);

            // A missing row returns zero.
            if (table.Rows.Count > 0)
            {
                return DataTableHelper.GetField<decimal>(table.Rows[0], "QuotaPersa");
            }

            return decimal.Zero;
        }

        /// <summary>
        /// Metodo per il calcolo del limiteResiduo in base al limite % impostato su indicatori impresa
        /// </summary>
        /// <returns>il valore del limite % del valore residuo per ammortizzazione integrale</returns>
        public decimal CalcolaLimiteResiduo()
        {
            var parAzEDI = AlbeTorCommon.GetParametriAziendaCespiti(this.AlbeTor);
            var cambioEDI = AlbeTorCommon.GetCambio(this.AlbeTor);

            decimal limiteResiduo = cambioEDI.ValutaBase.CalcolaPercentuale(parAzEDI.ImportoAmmtoIntegrale, decimal.One);

            return limiteResiduo;
        }

        /// <summary>
        /// Calcola i giorni da usare per calcolare l'ammortamento dell'esercizio in corso nel caso di vita utile a giorni
        /// i gg all'esercizio 1° anno ammortamento = (Data fine vita utile - data di acquisto)
        /// i gg all'esercizio 2° anno ammortamento = (Data fine vita utile - primo giorno esercizio 2°anno ammortamento)
        /// </summary>
        /// <param name="cespite">il cespite da cui calcolare l'ammtorizzato finora</param>
        /// <param name="esercizio">esercizio da analizzare</param>
        /// <returns>Numero di gg totali ammortizzati dell'esercizio per quel cespite</returns>
        public short CalcolaGiorniAmmortizzati(string cespite, short esercizio)
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder query = new StringBuilder();

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@CodCespite", DataType.String, cespite));
            parameters.Add(new DataParameter("@Esercizio", DataType.Int, esercizio));
            
            // Only earlier exercises are summed, and ISNULL turns no rows into 0. The sum must fit
            // in a short for the cast below.
            query.Append("SELECT IsNull(Sum(NrGGEsercizio),0)as NrGGEsercizio ");
            query.Append("FROM CSPCespitiQuoteBil ");
            query.Append("WHERE CodCespite = @CodCespite AND Esercizio < @Esercizio ");

            return (short)db.ExecuteScalar<int>(query.ToString(), parameters);
        }

        /// <summary>
        /// Controlli sulla DataInizioVitaUtile
        /// </summary>
        /// <param name="dataAcquisto">la data di acquisto</param>
        /// <param name="dataInizioVitaUtile">la data di inizio vita utile</param>
        /// <returns>true se sono valide</returns>
        public bool CheckDatiVitaUtile(DateTime dataAcquisto, DateTime dataInizioVitaUtile)
        {
            if (!DBHelper.IsNullDate(dataAcquisto) && !DBHelper.IsNullDate(dataInizioVitaUtile))
            {
                // A useful-life start before the purchase date is accepted only within the same
                // exercise.
                if (dataInizioVitaUtile < dataAcquisto)
                {
                    var esercizioCorrente = AlbeTorCommon.GetEsercizio(this.AlbeTor, dataAcquisto);
                    var esercizioPrecedente = AlbeTorCommon.GetEsercizio(this.AlbeTor, dataInizioVitaUtile);

                    if (esercizioCorrente.IsValid && esercizioPrecedente.IsValid)
                    {
                        if (esercizioPrecedente.CodiceEsercizio != esercizioCorrente.CodiceEsercizio)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        // When either exercise cannot be found, the calendar years are compared
                        // instead.
                        if (dataInizioVitaUtile.Year != dataAcquisto.Year)
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Verifica l'esistenza di cespiti già ammortizzati
        /// </summary>
        /// <returns>true se esistenti</returns>
        public bool EsisteAmmortamentoEffettuato()
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder query = new StringBuilder();

            query.Append("SELECT Top 1 AmmortamentoEffettuato ");
            query.Append("FROM STDEsercizi ");
            query.Append("Where AmmortamentoEffettuato = 1 ");

            DataTable data = new DataTable();
            db.ExecuteRead(data, query.ToString());

            return data.Rows.Count != 0;
        }

        /// <summary>
        /// Compone un prefisso per il codice della matricola
        /// seguente le regole inserite nei parametri dell' azienda per la simbologia dei cespiti
        /// </summary>
        /// <param name="codiceAnagrafica">Codice Anagrafica del cespite di cui generare le matricole</param>
        /// <param name="classe">Classe del cespite</param>
        /// <param name="sottoClasse">Sottoclasse del cespite</param>
        /// <returns>Il prefisso calcolato</returns>
        public string ComponiPrefissoMatricola(string codiceAnagrafica, string classe, string sottoClasse)
        {
            ParametriAziendaCespiti par = AlbeTorCommon.GetParametriAziendaCespiti(this.AlbeTor);

            if (!par.IsValid)
            {
                // Without company parameters the bare anagrafica code is the prefix, without the
                // trailing dot.
                return codiceAnagrafica;
            }

            string strTest = string.Empty;
            switch (par.TipoGestioneMatricolaCespiti)
            {
                case TipoGenerazioneMatricola.Cespite:
                    strTest = codiceAnagrafica;
                    break;
                case TipoGenerazioneMatricola.CespiteClasse:
                    strTest = codiceAnagrafica + "." + classe;
                    break;
                case TipoGenerazioneMatricola.CespiteClasseSottoClasse:
                    strTest = codiceAnagrafica + "." + classe + "." + sottoClasse;
                    break;
            }

            // Every prefix ends with a dot, plus "S" when SiglaMatricolaCespiti is set. Example:
            // anagrafica A, class B, subclass C at sub-category level gives "A.B.C.S".
            strTest += ".";

            if (par.SiglaMatricolaCespiti)
            {
                strTest += "S";
            }

            return strTest;
        }

        /// <summary>
        /// Verifica se il cespite è stato creato da pregresso
        /// </summary>
        /// <param name="cespite">il codice del cespite</param>
        /// <returns>true se cespite da pregresso</returns>
        public bool CespiteInseritoDaPregresso(string cespite)
        {
            DataDB db = DataDBFactory.DBCreate();
            
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@Codcespite", DataType.String, cespite));

            DataTable table = new DataTable();
            // Exercise 0 identifies the row of history entered by hand.
            db.ExecuteRead(table, "SELECT TOP 1 CodCespite From CSPCespitiQuote WHERE Esercizio = 0 AND CodCespite = @Codcespite ", parameters);

            return table.Rows.Count != 0;
        }

        /// <summary>
        /// Recupera il codice cespite da idPrimaNota e idDocAcq
        /// </summary>
        /// <param name="idPrimaNota">idPrimaNota del cespite da esaminare</param>
        /// <param name="idRiga">idRiga del cespite da eleminare</param>
        /// <returns>codice cespite relativo alla riga</returns>
        public string RecuperaCodiceCespite(int idPrimaNota, int idRiga)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("@idPrimaNota", DataType.Int, idPrimaNota));
            parameters.Add(new DataParameter("@idRiga", DataType.Int, idRiga));            

            DataTable dt = new DataTable();
            StringBuilder query = new StringBuilder();

            query.Append("SELECT CodCespite ");
            query.Append("FROM CSPCespitiInAmmortamento ");
            query.Append("WHERE IdPrimaNota = @idPrimaNota AND IdRigaPrimaNota = @idRiga ");

            db.ExecuteRead(dt, query.ToString(), parameters);
            if (dt.Rows.Count == 0)
            {
                return string.Empty;
            }

            // When several rows match, only the first one is used.
            return dt.Rows[0].Field<string>("CodCespite");
        }

        /// <summary>
        /// Metodo per recupero di vari dati storici e delle loro somme
        /// </summary>
        /// <param name="codCespite">codice cespite</param>
        /// <param name="esercizio">esercizio di riferimento</param>
        /// <param name="ancheEsCorrente">se vero, ritorna anche i valori dell'anno corrente</param>
        /// <returns>vari datin utili per il calcolo delle diverse quote di ammortamento</returns>
        private DatiStoriciCespite GetDatiStoriciCorrenti(string codCespite, short esercizio, bool ancheEsCorrente)
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder strbBuilder = new StringBuilder();

            strbBuilder.Append("SELECT SUM(ISNULL(Qta,0)) as Quantita,SUM(ISNULL(QuotaAmmortamentoBil,0)) as AmmBilancio, ");
            strbBuilder.Append("SUM(ISNULL(QuotaAmmortamento,0)) as AmmOrdinario, SUM(ISNULL(QuotaAmmortamentoFin,0)) as AmmFinanziario,");
            strbBuilder.Append("SUM(ISNULL(ContributoConcedente,0)) as ContributoConcedente, SUM(ISNULL(DurataConcessione,0)) as DurataConcessione,");
            strbBuilder.Append("SUM(ISNULL(Rivalutazioni,0)) as Rivalutaz,SUM(ISNULL(Svalutazioni,0)) as Svalutaz, ");
            strbBuilder.Append("SUM(ISNULL(ManutenzioneStraordinaria,0)) as ManStra,SUM(ISNULL(AmmodernamentoTrasformazione,0)) as AmmTrasf, ");
            strbBuilder.Append("SUM(ISNULL(ValoreDismesso,0)) as Dismissioni,SUM(ISNULL(FondoDismesso,0)) as FdoDismesso, SUM(ISNULL(FondoDismessoBil,0)) as FdoDismessoBil, ");
            strbBuilder.Append("SUM(ISNULL(RicavoVendita,0)) as RicVendita, ");
            strbBuilder.Append("SUM(ISNULL(Plusvalenza,0)) as Plusv,SUM(ISNULL(Minusvalenza,0)) as Minusv, SUM(ISNULL(Insussistenza,0)) as Insuss, ");
            strbBuilder.Append("SUM(ISNULL(PlusvalenzaBil,0)) as PlusvBil,SUM(ISNULL(MinusvalenzaBil,0)) as MinusvBil, ");
            strbBuilder.Append("SUM(ISNULL(InsussistenzaBil,0)) as InsussBil,SUM(ISNULL(VariazioneFondo,0)) as VariazioneFondo, ");
            strbBuilder.Append("SUM(ISNULL(VariazioneFondoBil,0)) as VariazioneFondoBil, SUM(ISNULL(CostoStorico,0)) as CostoSt, ");
            strbBuilder.Append("SUM(ISNULL(CSNonAmmortizzabile,0)) as CSNonAmm ");
            strbBuilder.Append("FROM CSPCespitiQuote ");
            // The INNER JOIN keeps only exercises that have both a CSPCespitiQuote and a
            // CSPCespitiQuoteBil row. An exercise present in only one of the two tables adds
            // nothing to any of these sums.
            strbBuilder.Append("INNER JOIN CSPCespitiQuoteBil ON (CSPCespitiQuote.CodCespite = CSPCespitiQuoteBil.CodCespite ");
            strbBuilder.Append("AND CSPCespitiQuote.Esercizio = CSPCespitiQuoteBil.Esercizio) ");

            // With ancheEsCorrente the requested exercise is included (<=); otherwise only earlier
            // exercises are summed. The history row at Esercizio 0 is below any positive exercise,
            // so it is always part of the sums.
            if (ancheEsCorrente)
            {
                strbBuilder.Append("WHERE ((CSPCespitiQuote.CodCespite = @CodCespite AND CSPCespitiQuote.Esercizio <= @Esercizio))  ");
            }
            else
            {
                strbBuilder.Append("WHERE ((CSPCespitiQuote.CodCespite = @CodCespite AND CSPCespitiQuote.Esercizio < @Esercizio))  ");
            }

            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("@CodCespite", DataType.String, codCespite));
            parameters.Add(new DataParameter("@Esercizio", DataType.Int, esercizio));

            return db.ExecuteRead<DatiStoriciCespite>(strbBuilder.ToString(), parameters);
        }

        /// <summary>
        /// Prepara la riga del movimento cespite per le spese non deducibili
        /// </summary>
        /// <param name="movimentoCespite">il movimento a cui aggiungere la riga</param>
        /// <param name="codCespite">codice del cespite</param>
        /// <param name="quotaIndeducibile">valore dell'indeducibile</param>
        private void PreparaRighe(MovimentiCespitiEntity movimentoCespite, string codCespite, decimal quotaIndeducibile)
        {
            RigaMovimento riga;
            // The first existing row is reused, so calling this twice still leaves a single
            // movement row.
            if (movimentoCespite.RigheMovimento.Count == 0)
            {
                riga = movimentoCespite.RigheMovimento.CreateRow();
                movimentoCespite.RigheMovimento.Add(riga);
            }
            else
            {
                riga = movimentoCespite.RigheMovimento[0];
            }

            riga.IdMovCespite = movimentoCespite.IdMovCespite;
            riga.Causale = "SPND";
            riga.CodCespite = codCespite;
            riga.Quantita = 1;
            riga.ValoreCivilistico = quotaIndeducibile;
            // The same non-deductible amount is used for both civil and fiscal value.
            riga.ValoreFiscale = quotaIndeducibile;
            riga.CategoriaEDI = AlbeTorCommon.GetCategorieCespiti(this.AlbeTor, "SPND");
            riga.TipoCespite = riga.CategoriaEDI.TipoCespite;
            riga.IdRiga = 1;
            riga.NrRiga = 1;
            riga.RigaAcquisto = true;
        }

        /// <summary>
        /// Prepara la testata del movimento cespite per le spese non deducibili
        /// </summary>
        /// <param name="movimentoCespite">il movimento da preparare</param>
        /// <param name="esercizio">esercizio di riferimento</param>
        /// <param name="classeCespite">classe del cespite</param>
        private void PreparaTestaMovimentoCespite(MovimentiCespitiEntity movimentoCespite, int esercizio, string classeCespite)
        {
            // Both the registration and document dates are 31 December of the exercise, and the
            // exercise is looked up from that date.
            movimentoCespite.DataRegistrazione = new DateTime(esercizio, 12, 31);
            movimentoCespite.DataDocumento = new DateTime(esercizio, 12, 31);
            movimentoCespite.SetEsercizioEDI(AlbeTorCommon.GetEsercizio(this.AlbeTor, movimentoCespite.DataRegistrazione));
            movimentoCespite.Classe = classeCespite;

            if (!string.IsNullOrWhiteSpace(movimentoCespite.Classe))
            {
                // A protocol number is set only when a class is given and the numbering is found.
                NumerazioneDocumento numerazione = AlbeTorCommon.GetNumerazioneDocumento(this.AlbeTor, TipologiaDocumento.MovimentoCespite, movimentoCespite.DataRegistrazione, TipoFamigliaDocumento.Nessuno, TipoRegistro.Nessuno, movimentoCespite.Classe);
                if (numerazione.IsValid)
                {
                    movimentoCespite.Protocollo = numerazione.UltimoNumero;
                }
            }

            movimentoCespite.Commento = new TextItem("Spese non deducibili nell'esercizio", -1).ToString();
        }

        /// <summary>
        /// Recupera le matricole già presenti per il cespite
        /// </summary>
        /// <param name="codCespite">codice del cespite</param>
        /// <param name="numeroMatricolaGenerale">ordina per numero di serie generale</param>
        /// <returns>la lista delle matricole presenti</returns>
        private List<RigaMatricoleCespiti> RecuperaMatricoleGiaPresenti(string codCespite, bool numeroMatricolaGenerale)
        {
            StringBuilder sb = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            DataParameter param = new DataParameter("@codCespite", DataType.String, codCespite);

            sb.Append("SELECT * FROM CSPMatricole WHERE CodCespite = @codCespite ");
            if (numeroMatricolaGenerale)
            {
                // NrSerieGenerale is the company-wide number; NrSerie is the number within the
                // anagrafica.
                sb.Append("ORDER BY NrSerieGenerale ");
            }
            else
            {
                sb.Append("ORDER BY NrSerie ");
            }

            return db.ExecuteRead<List<RigaMatricoleCespiti>>(sb.ToString(), param);
        }

        /// <summary>
        /// Calcola la quota di ammortamento civilistico in base ai giorni di vita utile
        /// </summary>
        /// <typeparam name="T">Tipo che implementa IQuoteAmmortamentoCivilistiche</typeparam>
        /// <param name="quoteCivilistiche">le quote civilistiche da aggiornare</param>
        /// <param name="costoStoricoCorrente">costo storico corrente</param>
        /// <param name="valoreResiduo">valore residuo</param>
        /// <param name="durataVitaUtile">durata vita utile in giorni</param>
        /// <param name="cambio">cambio per l'arrotondamento</param>
        /// <returns>la quota di ammortamento civilistico</returns>
        private decimal CalcolaAmmBilancioNrGG<T>(ref T quoteCivilistiche, decimal costoStoricoCorrente, decimal valoreResiduo, short durataVitaUtile, Cambio cambio) where T : IQuoteAmmortamentoCivilistiche
        {
            decimal quota = decimal.Zero;
            if (durataVitaUtile != 0)
            {
                // The daily amount times the days of this exercise. Example: cost 10000, life 1000
                // days, 365 days gives 3650 before rounding. A life of zero leaves the quota at
                // zero.
                quota = cambio.ValutaBase.Arrotonda(costoStoricoCorrente / durataVitaUtile * quoteCivilistiche.NrGGEsercizio);
            }

            // Capped at the residual, with the days recomputed from the capped quota so days and
            // amount stay consistent.
            if (quota > valoreResiduo)
            {
                quota = valoreResiduo;
                quoteCivilistiche.NrGGEsercizio = UtilityCespiti.CalcolaGiorniVitaUtile(quota, costoStoricoCorrente, durataVitaUtile);
            }

            // The percentage is always derived from the final quota, not taken from the
            // parameters.
            quoteCivilistiche.PercentualeCivilistica = UtilityCespiti.CalcolaPercentuale(quota, costoStoricoCorrente);
            return quota;
        }

        /// <summary>
        /// Verifica se il cespite è al primo esercizio di ammortamento
        /// </summary>
        /// <param name="cespite">codice del cespite</param>
        /// <param name="esercizio">esercizio di riferimento</param>
        /// <returns>true se primo esercizio</returns>
        private bool PrimoEsercizio(string cespite, short esercizio)
        {
            return this.NumeroEserciziAmmortizzati(cespite, esercizio) == 0;
        }

        /// <summary>
        /// Calcola il numero di esercizi ammortizzati prima dell'esercizio indicato
        /// </summary>
        /// <param name="cespite">codice del cespite</param>
        /// <param name="esercizio">esercizio di riferimento</param>
        /// <returns>numero di esercizi ammortizzati</returns>
        private int NumeroEserciziAmmortizzati(string cespite, short esercizio)
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder query = new StringBuilder();

            query.Append("IF EXISTS(SELECT COUNT(Esercizio) from CSPCespitiQuote where Esercizio = 0 and CodCespite = @CodCespite) ");
            // The row at Esercizio 0 holds the history entered by hand. Its PercAmmtoEs is read as
            // a number of exercises, minus one because COUNT already counts that row. Example: a
            // history row with PercAmmtoEs 3, plus two yearly rows before @Esercizio, gives COUNT
            // 3 + (3 - 1) = 5. The CAST to Int truncates, so 2.9 counts as 2.
            query.Append("( SELECT COUNT(CSPCespitiQuote.Esercizio) + ISNULL((SELECT CAST(PercAmmtoEs as Int) - 1 FROM CSPCespitiQuote ");
            query.Append("WHERE (CSPCespitiQuote.CodCespite = @CodCespite AND CSPCespitiQuote.Esercizio = 0)),0) ");
            query.Append("FROM CSPCespitiQuote ");
            query.Append("WHERE (CSPCespitiQuote.CodCespite = @CodCespite AND CSPCespitiQuote.Esercizio < @Esercizio )) ");
            query.Append("ELSE (SELECT COUNT(CSPCEspitiQuote.Esercizio) FROM CSPCespitiQuote WHERE CodCespite = @CodCespite AND AmmortamentoSospeso <> 0 ");
            query.Append("AND CSPCespitiQuote.Esercizio < @Esercizio)");

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@CodCespite", DataType.String, cespite));
            parameters.Add(new DataParameter("@Esercizio", DataType.Int, esercizio));

            return db.ExecuteScalar<int>(query.ToString(), parameters);
        }

        /// <summary>
        /// Somma la durata della concessione dei dati storici a quella dell'esercizio corrente
        /// </summary>
        /// <param name="cespite">codice del cespite</param>
        /// <param name="esercizio">esercizio di riferimento</param>
        /// <param name="durataConcessioneDaDatiStorici">durata della concessione dai dati storici</param>
        /// <returns>la durata della concessione corrente</returns>
        private short CalcolaDurataConcessioneCorrente(string cespite, short esercizio, short durataConcessioneDaDatiStorici)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable quote = new DataTable();
            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("@Codcespite", DataType.String, cespite));
            parameters.Add(new DataParameter("@Esercizio", DataType.Int, esercizio));

            db.ExecuteRead(quote, "SELECT DurataConcessione FROM CSPCespitiQuote WHERE CodCespite = @Codcespite AND Esercizio = @Esercizio ", parameters);

            if (quote.Rows.Count != 0)
            {
                // Exercise and history lengths are added as short; the sum must fit in a short.
                return (short)(durataConcessioneDaDatiStorici + DataTableHelper.GetField<short>(quote.Rows[0], "DurataConcessione"));
            }

            return durataConcessioneDaDatiStorici;
        }

        /// <summary>
        /// Somma il contributo concedente dei dati storici a quello dell'esercizio corrente
        /// </summary>
        /// <param name="cespite">codice del cespite</param>
        /// <param name="esercizio">esercizio di riferimento</param>
        /// <param name="contributoConcedenteDaDatiStorici">contributo concedente dai dati storici</param>
        /// <returns>il contributo concedente corrente</returns>
        private decimal CalcolaContributoConcedenteCorrente(string cespite, short esercizio, decimal contributoConcedenteDaDatiStorici)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable quote = new DataTable();
            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("@Codcespite", DataType.String, cespite));
            parameters.Add(new DataParameter("@Esercizio", DataType.Int, esercizio));

            db.ExecuteRead(quote, "SELECT ContributoConcedente FROM CSPCespitiQuote WHERE CodCespite = @Codcespite AND Esercizio = @Esercizio ", parameters);

            if (quote.Rows.Count != 0)
            {
                return contributoConcedenteDaDatiStorici + DataTableHelper.GetField<decimal>(quote.Rows[0], "ContributoConcedente");
            }

            return contributoConcedenteDaDatiStorici;
        }
    }
}
