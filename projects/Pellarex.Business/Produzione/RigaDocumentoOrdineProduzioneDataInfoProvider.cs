/*
 * Builds the result entity for one production-order row from the input parameters held in
 * EDIParam. CreateEDI allocates a fresh result, casts the input and calls
 * FillRigaOrdineProduzioneResult. That method branches on the child row type. It copies and
 * derives fields from the article master, warehouse causals, deposits, lot and serial-number
 * classes, conversion factors and a computed unit value. For semi-finished and other stock rows it
 * first overwrites fields of EDIInput (deposit, revision, provenance, valuation) and only then
 * copies them into EDI, so the order of steps matters. LeggiTipoValorizzazione chooses a valuation
 * type from a bill-of-materials header row or from company defaults. GetDistintaBaseTesta reads
 * that header for a given revision, or for the latest one.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.Common;
using Pellarex.DistintaBase;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Produzione
{
    /// <summary>
    /// Supplies the production-order row result through the base provider's EDI hooks, keeping the
    /// current input and result in the two protected fields while a build runs.
    /// </summary>
    public class RigaDocumentoOrdineProduzioneDataInfoProvider : EntityDataInfoProviderBase
    {
        /// <summary>
        /// Risultato in uscita dall'elaborazione.
        /// </summary>
        protected RigaDocumentoOrdineProduzioneLegamiResult EDI = null;
        /// <summary>
        /// Parametri in ingresso all'elaborazione.
        /// </summary>
        protected RigaOrdineProduzioneParamEntity EDIInput = null;

        #region Gestione EDI

        /// <summary>
        /// Implementazione per la creazione del tipo di oggetto per l'EDI
        /// </summary>
        /// <param name="EDIName">Nome dell'EntityDataInfo che deve essere implementato</param>
        protected override Type GetEDIType(string EDIName)
        {
            // The EDI name is ignored, so every request maps to the same result type.
            return typeof(RigaDocumentoOrdineProduzioneLegamiResult);
        }

        /// <summary>
        /// Implementazione per ritornare il tipo del parametro generico
        /// </summary>
        /// <param name="ediName">Nome dell'oggetto EDI</param>
        protected override Type GetGenericParameterType(string ediName)
        {
            // Returning null declares that this provider has no generic parameter type.
            return null;
        }

        /// <summary>
        /// Crea l'Entity di tipo EntityDataInfoBase e ne valorizza i campi.
        /// </summary>
        /// <param name="entityName">Nome del EntityDataInfo che deve essere compatibile</param>
        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            // Each call replaces the result, so a provider instance only holds the last row it
            // built.
            EDI = new RigaDocumentoOrdineProduzioneLegamiResult();
            // The cast throws InvalidCastException if EDIParam holds any other type. A null
            // EDIParam passes the cast and then fails when the fill method reads TipoFiglio.
            EDIInput = (RigaOrdineProduzioneParamEntity)EDIParam;

            // Must run after both fields are set, because it reads EDIInput and writes EDI.
            FillRigaOrdineProduzioneResult();

            return EDI;
        }

        #region Crea riga DB

        /// <summary>
        /// Metodo per la valorizzazione delle informazioni dell'entity EDI per il legami riga ordine produzione 
        /// </summary>
        private void FillRigaOrdineProduzioneResult()
        {
            // Fasi and Note rows, and any value not listed, leave the result with its default
            // values.
            switch (EDIInput.TipoFiglio)
            {
                case TipoRigaLegameDistintaBase.Articolo:
                case TipoRigaLegameDistintaBase.Semilavorato:
                case TipoRigaLegameDistintaBase.MateriaPrima:
                    ProdottiArticoli pa = AlbeTorCommon.GetProdottiArticoli(AlbeTor, EDIInput.Articolo);
                    // An article missing from the master ends the fill early. CreateEDI still
                    // returns the partly empty result.
                    if (!pa.IsValid)
                    {
                        return;
                    }

                    // A row sent as a generic Articolo is reclassified from the master. For
                    // example, an input Articolo whose TipoArticoloProduzione is MateriaPrima
                    // comes out with EDI.TipoFiglio = MateriaPrima. Rows already sent as
                    // Semilavorato or MateriaPrima keep the type they were given.
                    if (EDIInput.TipoFiglio == TipoRigaLegameDistintaBase.Articolo)
                    {
                        switch (pa.TipoArticoloProduzione)
                        {
                            case TipoArticoloProduzione.Semilavorato:
                                EDI.TipoFiglio = TipoRigaLegameDistintaBase.Semilavorato;
                                break;
                            case TipoArticoloProduzione.MateriaPrima:
                                EDI.TipoFiglio = TipoRigaLegameDistintaBase.MateriaPrima;
                                break;
                            default:
                                EDI.TipoFiglio = EDIInput.TipoFiglio;
                                break;
                        }
                    }
                    else
                    {
                        EDI.TipoFiglio = EDIInput.TipoFiglio;
                    }

                    // Notes are appended only when the article asks for automatic expansion.
                    // NonStampareNoteEsplose is set only in that case too, so otherwise it keeps
                    // its default.
                    if (pa.EsplodiNoteInAutomatico)
                    {
                        List<Nota> noteEsplose = AlbeTorCommon.GetNotaArray(AlbeTor, TipoNote.DocumentoCommerciale, TipologiaDocumento.OrdineProduzione, EDIInput.Articolo);
                        if (noteEsplose.Count > 0)
                        {
                            EDI.Note.AddRange(noteEsplose);
                        }
                        EDI.NonStampareNoteEsplose = pa.NonStampareNoteEsplose;
                    }


                    // With no BOM explosion, the deposit, provenance and valuation come from
                    // master data. With an explosion, the values supplied in the input are kept.
                    if (!EDIInput.EsplosioneDistintaBase)
                    {
                        if (EDI.TipoFiglio == TipoRigaLegameDistintaBase.Semilavorato)
                        {
                            //Se è un semilavorato recupero il deposito della revisione della distinta
                            DistintaBaseInfo dbInfo = AlbeTorDistintaBase.GetRevisioneDistintaBase(AlbeTor, EDIInput.Articolo, EDIInput.IdRevisioneSemilavorato);
                            // These writes change EDIInput itself. The deposit lookups below and
                            // the copies into EDI read the values set here, so this block must
                            // come before them.
                            EDIInput.Deposito = dbInfo.Deposito;
                            EDIInput.IdDistintaSemilavorato = dbInfo.IdDistinta;
                            EDIInput.IdRevisioneSemilavorato = dbInfo.IdRevisione;
                            EDIInput.Provenienza = dbInfo.Provenienza;
                            EDIInput.TipoValorizzazione = dbInfo.TipoValorizzazioneProdottoFinito;
                        }
                        else if(!EDIInput.EsplosioneDistintaBase)
                        {
                            // Rows that are not semi-finished take the deposit, provenance and
                            // valuation straight from the article master.
                            EDIInput.Deposito = pa.DepositoProvenienza;
                            EDIInput.Provenienza = pa.Provenienza;
                            EDIInput.TipoValorizzazione = pa.TipoValorizzazione;
                        }
                    }


                    // A WIP pickup fills two movements. Movement 1 pairs the WIP load causal with
                    // the WIP deposit. Movement 2 pairs the WIP unload causal with the row's
                    // deposit. Each lookup writes only when the record is valid, so a missing
                    // causal or deposit leaves those fields at their defaults.
                    if (EDIInput.PrelievoWIP)
                    {
                        CausaliMagazzino causaleWIPC = AlbeTorCommon.GetCausaliMagazzino(AlbeTor, EDIInput.CausaleCaricoMPPrelievoWIP);
                        if (causaleWIPC.IsValid)
                        {
                            EDI.Causale1 = causaleWIPC.Causale;
                            EDI.Causale1_MovimentoDaDepositoADeposito = causaleWIPC.MovimentoDaDepositoADeposito;
                            EDI.Causale1_FlagQtaDisponibile = causaleWIPC.FlagQtaDisponibile;
                        }

                        Deposito depositoWIPC = AlbeTorCommon.GetDeposito(AlbeTor, EDIInput.DepositoWIP);
                        if (depositoWIPC.IsValid)
                        {
                            EDI.Deposito1 = depositoWIPC.CodiceDeposito;
                            EDI.Deposito1_GestisceUbicazioni = depositoWIPC.GestisceUbicazioni;
                            EDI.Deposito1_NumeroCoordinate = depositoWIPC.NumeroCoordinate;
                            EDI.Deposito1_UbicazioniFacoltative = depositoWIPC.UbicazioniFacoltative;
                        }

                        CausaliMagazzino causaleWIPS = AlbeTorCommon.GetCausaliMagazzino(AlbeTor, EDIInput.CausaleScaricoMPPrelievoWIP);
                        if (causaleWIPS.IsValid)
                        {
                            EDI.Causale2 = causaleWIPS.Causale;
                            EDI.Causale2_MovimentoDaDepositoADeposito = causaleWIPS.MovimentoDaDepositoADeposito;
                            EDI.Causale2_FlagQtaDisponibile = causaleWIPS.FlagQtaDisponibile;
                        }
                        Deposito depositoWIPS = AlbeTorCommon.GetDeposito(AlbeTor, EDIInput.Deposito);
                        if (depositoWIPS.IsValid)
                        {
                            EDI.Deposito2 = depositoWIPS.CodiceDeposito;
                            EDI.Deposito2_GestisceUbicazioni = depositoWIPS.GestisceUbicazioni;
                            EDI.Deposito2_NumeroCoordinate = depositoWIPS.NumeroCoordinate;
                            EDI.Deposito2_UbicazioniFacoltative = depositoWIPS.UbicazioniFacoltative;
                        }
                    }
                    else
                    {
                        // Without WIP there is a single movement: the raw-material unload causal
                        // from the row's deposit, with Causale2 and Deposito2 left unset.
                        CausaliMagazzino causale = AlbeTorCommon.GetCausaliMagazzino(AlbeTor, EDIInput.CausaleScaricoMateriePrime);
                        if (causale.IsValid)
                        {
                            EDI.Causale1 = causale.Causale;
                            EDI.Causale1_MovimentoDaDepositoADeposito = causale.MovimentoDaDepositoADeposito;
                            EDI.Causale1_FlagQtaDisponibile = causale.FlagQtaDisponibile;
                        }
                        Deposito deposito = AlbeTorCommon.GetDeposito(AlbeTor, EDIInput.Deposito);

                        if (deposito.IsValid)
                        {
                            EDI.Deposito1 = deposito.CodiceDeposito;
                            EDI.Deposito1_GestisceUbicazioni = deposito.GestisceUbicazioni;
                            EDI.Deposito1_NumeroCoordinate = deposito.NumeroCoordinate;
                            EDI.Deposito1_UbicazioniFacoltative = deposito.UbicazioniFacoltative;
                        }
                    }

                    // The raw-material unload causal is also stored separately in every case.
                    // Without WIP it therefore appears both as Causale1 and here.
                    CausaliMagazzino cmTotale = AlbeTorCommon.GetCausaliMagazzino(AlbeTor, EDIInput.CausaleScaricoMateriePrime);
                    if (cmTotale.IsValid)
                    {
                        EDI.CausaleScaricoMateriePrime = cmTotale.Causale;
                        EDI.CausaleScaricoMateriePrime_MovimentoDaDepositoADeposito = cmTotale.MovimentoDaDepositoADeposito;
                        EDI.CausaleScaricoMateriePrime_FlagQtaDisponibile = cmTotale.FlagQtaDisponibile;
                    }

                    EDI.IdDistintaSemilavorato = EDIInput.IdDistintaSemilavorato;
                    EDI.IdRevisioneSemilavorato = EDIInput.IdRevisioneSemilavorato;
                    EDI.Provenienza = EDIInput.Provenienza;


                    EDI.Articolo = EDIInput.Articolo;
                    // An empty or whitespace input description falls back to the master
                    // description.
                    EDI.Descrizione = !string.IsNullOrWhiteSpace(EDIInput.Descrizione) ? EDIInput.Descrizione : pa.Descrizione;


                    EDI.DataPresuntoInizioProduzione = EDIInput.DataPresuntoInizioProduzione;
                    EDI.TipoValorizzazione = EDIInput.TipoValorizzazione;

                    // Info fase
                    EDI.IdDistintaFase = EDIInput.IdDistintaFase;
                    EDI.IdRigaFase = EDIInput.IdRigaFase;
                    EDI.SequenzaFase = EDIInput.SequenzaFase;
                    EDI.CodiceFase = EDIInput.CodiceFase;

                    EDI.Nota = EDIInput.Nota;

                    // lotti
                    EDI.GestitoLotti = pa.GestitoLotti;
                    EDI.LottiAutomatici = pa.LottiAutomatici;
                    EDI.ClasseNumerazioneLotti = pa.ClasseNumerazioneLotti;
                    // The lot numbering class is read only when lots are managed, automatic and a
                    // class code is present. Otherwise the automatic load and unload lot flags
                    // keep their defaults.
                    if (EDI.GestitoLotti && EDI.LottiAutomatici && !string.IsNullOrWhiteSpace(EDI.ClasseNumerazioneLotti))
                    {
                        ClasseNumerazioneLotti classeNumerazioneLotti = AlbeTorDettagliMovimentazione.GetClasseNumerazioneLotti(AlbeTor, EDI.ClasseNumerazioneLotti);
                        EDI.LottiCaricoAutomatico = classeNumerazioneLotti.CaricoAutomatico;
                        EDI.LottiScaricoAutomatico = classeNumerazioneLotti.ScaricoAutomatico;
                    }

                    // matricole
                    EDI.GestitoMatricole = pa.GestitoMatricole;
                    EDI.MatricoleAutomatiche = pa.MatricoleAutomatiche;
                    EDI.ClasseNumerazioneMatricole = pa.ClasseNumerazioneMatricole;
                    // When serial numbers are managed, the class is read and the external-serial
                    // flags are copied. These fields are not set when serial numbers are not
                    // managed.
                    if (EDI.GestitoMatricole)
                    {
                        ClasseNumerazioneMatricole classeNumerazioneMatricole = AlbeTorDettagliMovimentazione.GetClasseNumerazioneMatricole(AlbeTor, EDI.ClasseNumerazioneMatricole);

                        EDI.MatricoleCaricoAutomatico = classeNumerazioneMatricole.CaricoAutomatico;
                        EDI.MatricoleScaricoAutomatico = classeNumerazioneMatricole.ScaricoAutomatico;
                        EDI.MatricolaEsterna = pa.MatricolaEsterna;
                        EDI.MatricolaEsternaObbligatoria = pa.MatricolaEsternaObbligatoria;
                    }

                    // varianti
                    EDI.GestitoVarianti = pa.GestitoVarianti;
                    EDI.NumeroVarianti = pa.NumeroVarianti;

                    ParametriAziendaProduzione parametriAziendaProduzione = AlbeTorCommon.GetParametriAziendaProduzione(AlbeTor);
                    // Scrap percentage is copied only when the company production parameters
                    // enable scrap handling.
                    if (parametriAziendaProduzione.GestisciSfrido)
                    {
                        EDI.PercentualeSfrido = pa.PercentualeSfrido;
                    }


                    // A blank input unit falls back to the article's base unit. UnitaMisuraBase
                    // always keeps the base unit, so the two can differ.
                    if (string.IsNullOrWhiteSpace(EDIInput.UnitaMisura))
                    {
                        EDI.UnitaMisura = pa.UnitaMisuraBase;
                    }
                    else
                    {
                        EDI.UnitaMisura = EDIInput.UnitaMisura;
                    }

                    EDI.UnitaMisuraBase = pa.UnitaMisuraBase;

                    // When zero-quantity rows are allowed, the input quantity is kept as is, zero
                    // included. Otherwise a zero quantity becomes 1; for example, an input of 0
                    // yields Quantita = 1.
                    if (parametriAziendaProduzione.NuovaRigaQtaZeroProduzione)
                    {
                        if (EDIInput.Quantita == decimal.Zero)
                        {
                            EDI.Quantita = 0;
                        }
                        else
                        {
                            EDI.Quantita = EDIInput.Quantita;
                        }
                    }
                    else
                    {
                        EDI.Quantita = EDIInput.Quantita != decimal.Zero ? EDIInput.Quantita : decimal.One;
                    }

                    // The factor is looked up for the chosen unit. If it is found and differs from
                    // 1, for example 12, then Quantita 3 gives QuantitaBase = rounded 36.
                    FattoreConversioneResult fc = AlbeTorCommon.GetFattoreConversioneResult(AlbeTor, pa.CodiceProdotto, EDI.UnitaMisura);
                    if (fc != null && (fc.FattoreConversione != decimal.One))
                    {
                        EDI.FattoreConversione = fc.FattoreConversione;
                        EDI.QuantitaBase = ProdottiBase.ArrotondaQuantita(EDI.Quantita * fc.FattoreConversione);

                    }
                    else
                    {
                        // Here the base quantity comes from the input quantity with zero turned
                        // into 1, whatever the zero-quantity setting says. So with zero rows
                        // allowed and input 0, Quantita is 0 while QuantitaBase is 1.
                        EDI.QuantitaBase = EDIInput.Quantita != decimal.Zero ? EDIInput.Quantita : decimal.One;
                        EDI.FattoreConversione = decimal.One;
                    }

                    EDI.FattoreConversioneVariabile = pa.FattoreConversioneVariabile;

                    // The unit value is computed from the data layer only when no BOM explosion is
                    // running. During an explosion the value passed in the input is used as is.
                    if (!EDIInput.EsplosioneDistintaBase) 
                    {
                        DistintaBaseDataLayer dbDataLayer = CreateDataLayer<DistintaBaseDataLayer>("DistintaBaseDataLayer");

                        ParametriEsplosioneDistintaBase parEspDistBase = AlbeTorDistintaBase.GetParametriEsplosioneDistintaBase(AlbeTor, "ORDP", TipoFamigliaDocumento.Produzione);


                        // This test uses the input type, not the reclassified EDI.TipoFiglio. Only
                        // rows sent as MateriaPrima take the raw-material valuation; every other
                        // row goes through the semi-finished valuation.
                        if (EDIInput.TipoFiglio == TipoRigaLegameDistintaBase.MateriaPrima)
                        {
                            EDI.ValoreUnitario = dbDataLayer.GetValoreMateriaPrima(EDIInput.Articolo, EDIInput.DepositoWIP, EDIInput.DataRegistrazione, EDI.TipoValorizzazione);
                        }
                        else
                        {
                            // The semi-finished value uses the revision resolved above, the
                            // registration date and the explosion settings for validity dates and
                            // scrap percentages.
                            EDI.ValoreUnitario = dbDataLayer.GetValoreSemilavorato(EDIInput.Articolo, EDI.IdRevisioneSemilavorato, EDIInput.DataRegistrazione, EDI.TipoValorizzazione, parEspDistBase.ConsideraDateValidita, parEspDistBase.ConsideraPercentualiDiScarto, EDIInput.DepositoWIP);
                        }

                    }
                    else
                    {
                        EDI.ValoreUnitario = EDIInput.ValoreUnitario;
                    }

                    break;
                case TipoRigaLegameDistintaBase.Costo:
                    // For cost rows the looked-up record's validity is not checked before its
                    // description and unit value are used.
                    ProdottiCosti pc = AlbeTorCommon.GetProdottiCosti(AlbeTor, EDIInput.Articolo);

                    EDI.TipoFiglio = EDIInput.TipoFiglio;

                    EDI.Articolo = EDIInput.Articolo;
                    EDI.Descrizione = !string.IsNullOrWhiteSpace(EDIInput.Descrizione) ? EDIInput.Descrizione : pc.Descrizione;
                    // A cost row keeps its quantity unchanged, zero included, with a conversion
                    // factor of 1, so the base quantity equals the quantity.
                    EDI.Quantita = EDIInput.Quantita;
                    EDI.QuantitaBase = EDIInput.Quantita;
                    EDI.FattoreConversione = decimal.One;

                    EDI.ValoreUnitario = pc.ValoreUnitario;

                    break;
                case TipoRigaLegameDistintaBase.Fasi:
                case TipoRigaLegameDistintaBase.Note:
                    break;
                case TipoRigaLegameDistintaBase.Nota:
                    // A note row carries only its type and text. The other result fields keep
                    // their defaults.
                    EDI.TipoFiglio = EDIInput.TipoFiglio;
                    EDI.Descrizione = EDIInput.Descrizione;
                    break;
            }
        }
        #endregion

        /// <summary>
        /// For a semi-finished article, the valuation is read from the first row's TipoValCostoPF
        /// column and falls back to the company default when the table is empty. A raw material
        /// always uses the company raw-material default, and any other article type gets 0.
        /// </summary>
        private TipoValorizzazioneProdottoFinitoSemilavorati LeggiTipoValorizzazione(TipoRigaLegameDistintaBase tipoFiglio, ProdottiArticoli prodottoArticolo, DataTable dtDistintaBase)
        {
            TipoValorizzazioneProdottoFinitoSemilavorati tipValor;
            ParametriAziendaDistintaBase parAziendaDb = AlbeTorCommon.GetParametriAziendaDistintaBase(AlbeTor);

            switch (prodottoArticolo.TipoArticoloProduzione)
            {
                case TipoArticoloProduzione.Semilavorato:
                    if (dtDistintaBase.Rows.Count > 0)
                    {
                        // The column is read as a short and cast to the enum, so the stored number
                        // must match one of the enum's values.
                        tipValor = (TipoValorizzazioneProdottoFinitoSemilavorati)DataTableHelper.GetField<short>(dtDistintaBase.Rows[0], "TipoValCostoPF");
                    }
                    else
                    {
                        tipValor = parAziendaDb.TipoValorizzazioneSemilavorati;
                    }
                    break;
                case TipoArticoloProduzione.MateriaPrima:
                    tipValor = (Pellarex.Enum.TipoValorizzazioneProdottoFinitoSemilavorati)parAziendaDb.TipoValorizzazioneMateriePrime;
                    break;
                default:
                    tipValor = 0;
                    break;
            }

            return tipValor;
        }

        /// <summary>
        /// Returns at most one BOM header row for the article, with the article's production type
        /// added as TipoFiglio through a left join. The table is empty when no header matches.
        /// </summary>
        private DataTable GetDistintaBaseTesta(ProdottiArticoli prodottoArticolo)
        {

            StringBuilder query = new StringBuilder();
            DataParameters dp = new DataParameters();

            DataDB database = DataDBFactory.DBCreate();

            // A revision of 0 selects the latest revision: the rows are sorted by IdRevisione
            // descending and TOP 1 is taken. Any other value selects that exact revision.
            if (prodottoArticolo.IdRevisione == 0)
            {
                query.Append("SELECT TOP 1 AA.TipoArticoloProduzione AS TipoFiglio, DT.* ");
                query.Append("FROM PRDDistintaTesta DT ");
                query.Append("LEFT OUTER JOIN MAGAnagraficaArticoli AA ");
                query.Append("ON DT.CodDistinta = AA.CodArt ");
                query.Append("WHERE DT.CodDistinta = @Figlio ");
                query.Append("ORDER BY DT.IdRevisione DESC ");
            }
            else
            {
                query.Append("SELECT TOP 1 AA.TipoArticoloProduzione AS TipoFiglio, DT.* ");
                query.Append("FROM PRDDistintaTesta DT ");
                query.Append("LEFT OUTER JOIN MAGAnagraficaArticoli AA ");
                query.Append("ON DT.CodDistinta = AA.CodArt ");
                query.Append("WHERE DT.CodDistinta = @Figlio AND DT.IdRevisione = @IdRevisione ");
                // The revision parameter is added only in the branch whose query references
                // @IdRevisione.
                dp.Add(new DataParameter("IdRevisione", DataType.Decimal, prodottoArticolo.IdRevisione));
            }

            // Both query forms filter on @Figlio, so the product code is always bound as a
            // parameter rather than concatenated into the SQL.
            dp.Add(new DataParameter("Figlio", DataType.String, prodottoArticolo.CodiceProdotto));

            var dtResult = new DataTable();

            // ExecuteRead fills dtResult in place with the rows from the query.
            database.ExecuteRead(dtResult, query.ToString(), dp);

            return dtResult;
        }
        #endregion



    }
}
