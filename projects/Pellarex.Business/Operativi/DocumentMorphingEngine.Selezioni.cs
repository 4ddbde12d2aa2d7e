/*
 * Copies a document transformation's working data into persistent SST tables and prepares the
 * selection rows before that copy. SalvaSelezioni builds one INSERT ... SELECT from
 * Entity.TabellaSelezioni into SSTTrasformazioneDocumentiRighe, then calls
 * AggiornaStatoTrasformazioneRigheDocumenti. Its column list depends on the origin document's
 * family, and it adds extra fields returned by dbo.FUNCampiNCP. SalvaSimulazione copies the
 * simulation's head, row and link tables, using break-criterion columns supplied by
 * UtilityCriteriTrasformazione. UpdateRigheSelezioni works on the selection table: it flags rows
 * with manual details, numbers the selected rows in groups, and selects note rows attached to
 * selected rows. The LeggiCriteriTraformazione overloads only fetch the criterion SQL fragments.
 */
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace Pellarex.Operativi
{
    /// <summary>
    /// Engine per la metamorfosi documentale
    /// </summary>
    public partial class DocumentMorphingEngine : CategorieArticoliWizardEngine
    {
        /// <summary>
        /// Salva le righe selezionate per la trasformazione
        /// </summary>
        /// <param name="db">Database</param>
        /// <param name="idTrasformazione">Identificativo della trasformazione</param>
        /// <param name="entity">Entità</param>
        protected virtual void SalvaSelezioni(DataDB db, int idTrasformazione, AbstractWizardEntity entity)
        {
            // One StringBuilder is reused for every statement and cleared before each new one. dp
            // binds idTrasformazione into the insert's SELECT list further down.
            StringBuilder sb = new StringBuilder();
            DataParameter dp = new DataParameter("@IdTrasformazioneDocumenti", DataType.Int, idTrasformazione);

            //Sviluppo NCP
            string campiNCP = string.Empty;
            // campiNCP collects extra column names, each group prefixed with ", ", so it can be
            // appended after the last fixed column of both the INSERT list and the SELECT list. If
            // the function returns nothing for either table, campiNCP stays empty and nothing is
            // appended.
            DataTable dt = new DataTable();
            // Reads a single scalar column holding the extra field list for ATTDocTeste.
            sb.Append("SELECT CampiNCP = dbo.FUNCampiNCP('ATTDocTeste') ");
            db.ExecuteRead(dt, sb.ToString());

            // No row, or a blank value, leaves campiNCP empty. For example, a result of "A, B"
            // makes campiNCP ", A, B".
            if (dt.Rows.Count > 0 && !string.IsNullOrWhiteSpace(DataTableHelper.GetField<string>(dt.Rows[0], "CampiNCP")))
            {
                campiNCP = ", " + DataTableHelper.GetField<string>(dt.Rows[0], "CampiNCP");
            }

            // A fresh DataTable is needed so that row 0 holds the ATTDocRighe result, not the
            // earlier ATTDocTeste one.
            dt = new DataTable();
            sb.Clear();
            sb.Append("SELECT CampiNCP = dbo.FUNCampiNCP('ATTDocRighe') ");
            db.ExecuteRead(dt, sb.ToString());

            if (dt.Rows.Count > 0 && !string.IsNullOrWhiteSpace(DataTableHelper.GetField<string>(dt.Rows[0], "CampiNCP")))
            {
                // Appends to the head fields. For example, ", A, B" followed by a row result of
                // "C" gives ", A, B, C". The same string is used in both lists, so each name must
                // exist under the same name in the target table and in the selection table.
                campiNCP += ", " + DataTableHelper.GetField<string>(dt.Rows[0], "CampiNCP");
            }

            sb.Clear();
            // The INSERT column list and the SELECT list that starts below are matched by
            // position. Every fixed or conditional block here has a twin in the SELECT with the
            // same condition and the same order. Changing one without the other shifts values into
            // the wrong columns.
            sb.Append("INSERT INTO SSTTrasformazioneDocumentiRighe ");
            sb.Append("( IdTrasformazioneDocumenti, IdRigaElaborazione, IdDoc, TipoRiga, IdRiga, NrRiga, CodArt, Deposito, CodUnMis, ");
            sb.Append(" RagioneSociale, QtaRichiesta, QtaDisponibile, QtaDisponibileResiduo, QtaEvadibile, QtaNonEvadibile, Descrizione, CodCausale1, ValoreUnitario, ");
            sb.Append(" PercSconto1, PercSconto2, PercSconto3, PercSconto4, Imponibile, Imposta, Totale, NrColli, PesoNetto, PesoLordo, Cubaggio, ImportoScontoRiga, ");
            sb.Append(" IdListino, IdListinoAcquisto, IdAnagraficaFornitore, LinkCodArtPadre, ");
            sb.Append(" DataPresuntaConsegna, TipoDocumento, ");
            sb.Append(" CodProprieta, TipoAnagrafica, IdAnagrafica, DataDocumento, DataRegistrazione, DataCompetenza, DataIva, NumeroDocumento, SezionaleIva, NostroRif, VostroRif, IdBanca, ");
            sb.Append(" IdBancaDitta, IdScadenza, CodPagamento, CodArea, CodBollettario, CodDivisa, Fixing, TotMerce, TotOmaggi, TotImponibile, TotNonImp, TotImposta, TotDocumento, ");
            sb.Append(" Acconto, Abbuono, Contrassegno, TotDaPagare, TotMerceVB, TotOmaggiVB, TotImponibileVB, TotNonImpVB, TotImpostaVB, TotDocumentoVB, AccontoVB, AbbuonoVB, ContrassegnoVB, TotDaPagareVB, ");
            sb.Append(" Intra, CodCausaleIntra, InSospensione, Emesso, Registrato, Magazzino, Stampato, SegueFattura, DataEvasione, StatoChiusura, Partita, CalcoliSuImponibile, ValoreUnitarioIvato, Commento, ");
            sb.Append(" ScadenzeInFattura, CodClasse, AccontoInCassa, CodDep, CodCausale, IdAgente, ImportoProvvigione, ImportoProvvigioneVB, ImportoScontoAgenti, ");
            sb.Append(" ImportoScontoAgentiVB, ProvvigioneFatturata, Utente, UltimaModifica, IdMemoNote, ScadenzeModificate, ScadenzeManuali, Riferimento, QuadraImpostaInValuta, ");
            sb.Append(" CodTipologiaFat, TotImportoConai, TotImportoConaiVB, Priorita, CodClasseOfferta, ");
            sb.Append(" DataEvasioneRichiesta, StatoOrdine,  TotImpOmaggi, TotImpOmaggiVB, ");
            sb.Append(" TotImpSpeseCoda, TotImpSpeseCodaVb, RicValRigheImp, Inviato, DocInEsenzione, NoIntraBis, EsenzioneSpeseCoda, ");
            sb.Append(" UtenteInserimento, DataInserimento, NoIntraQuater, FiscalitaBL, CodiceCIG, CodiceCUP, ");
            sb.Append(" CodIva, percEsenzConai, ImportoContributoConaiTONEURO, ");
            sb.Append(" PercSconto, ImportoSconto, ImportoScontoVB, PercMagg, ImportoMagg, ImpMaggVB, AddebitaBolli, AddebitaSpeseIncasso, SpeseBolli, SpeseIncasso, SpeseSped, SpeseImballo, ");
            sb.Append(" SpeseAcc, SpeseVarie, SpeseBolliVB, SpeseIncassoVB, SpeseSpedVB, SpeseImballoVB, SpeseAccVB, SpeseVarieVB, Aspetto, CausaleTrasporto, CodPorto, idIndirizzoFattura, IdIndirizzoMerce, IdVettore1, IdVettore2, IdVettore3, TotNumColli, ");
            sb.Append(" TotPesoNetto, TotPesoLordo, TotCubaggio, DataTrasporto, OraTrasporto, CodTrasporto, CodIva1, Aliquota1, Imponibile1, Imposta1, Totale1, ImponibileVB1, ImpostaVB1, TotaleVB1, CodIva2, Aliquota2, Imponibile2, Imposta2, Totale2, ImponibileVB2, ");
            sb.Append(" ImpostaVB2, TotaleVB2, CodIva3, Aliquota3, Imponibile3, Imposta3, Totale3, ImponibileVB3, ImpostaVB3, TotaleVB3, CodIva4, Aliquota4, Imponibile4, Imposta4, Totale4, ImponibileVB4, ImpostaVB4, TotaleVB4, CodIva5, Aliquota5, Imponibile5, Imposta5, ");
            sb.Append(" Totale5, ImponibileVB5, ImpostaVB5, TotaleVB5, ImballaggioAutomatico, CastellettoManuale, RagSocSped, IndirizzoSped, CittaSped, CapSped, ProvSped, NazioneSped, AbilitaSchedaDiTrasporto, DatiVettore, TipoCommittente, IdCommittente, DatiCommittente, TipoCaricatore, ");
            sb.Append(" IdCaricatore, DatiCaricatore, TipoProprietarioMerce, IdProprietarioMerce, DatiProprietarioMerce, Dichiarazioni, TipologiaMerce, QuantitaMerce, PesoMerce, LuogoCarico, LuogoScarico, Osservazioni, Istruzioni, ");
            sb.Append(" IdVettoreSchedaTrasporto, Ordinamento, RigheAgenti, IdInterno, Selezione , DataManualeCalcoloScadenze, ");
            sb.Append(" NonConsiderareAncheSeSopraLaSoglia, DataInizioRateiRisconti, DataFineRateiRisconti, NrGiorniRateiRisconti, IdMovCdcManuale, IdMovComManuale, ");
            sb.Append(" GestitoDettagliOrUbicazioni, GestitoVarianti, NrVarianti, DettagliManuali, CodCausaleAnaCom, IdMovCdcDettagliManuale, ANADettaglio, CodConto, ScontoAValore ");
            // For the CicloAttivo and OrdVendita families of Entity.TipoDocumentoOrigine, this
            // adds the job-order, document-reference and CodiceDestinatario columns. The same
            // family test appears six times in this method and must give the same answer each
            // time.
            if (UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine) == TipoFamigliaDocumento.CicloAttivo || UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine) == TipoFamigliaDocumento.OrdVendita)
            {
                sb.Append(", CodCommessa, CodSottocommessa, TipoOrdine, RiferimentoTipoDocumento, RiferimentoNumeroDocumento, RiferimentoDataDocumento, RiferimentoCommessaConvenzione ");
                sb.Append(", RiferimentoTipoDocumento2, RiferimentoNumeroDocumento2, RiferimentoDataDocumento2, RiferimentoCommessaConvenzione2, RiferimentoTipoDocumento3, RiferimentoNumeroDocumento3 ");
                sb.Append(", RiferimentoDataDocumento3, RiferimentoCommessaConvenzione3, RiferimentoTipoDocumento4, RiferimentoNumeroDocumento4, RiferimentoDataDocumento4, RiferimentoCommessaConvenzione4 ");
                sb.Append(", CodiceDestinatario");
            }
            // These columns are written for every family, so they sit between the conditional
            // blocks in both lists.
            sb.Append(", IdDichiarazione, IdDichiarazione2 ");
            if (UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine) == TipoFamigliaDocumento.CicloAttivo || UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine) == TipoFamigliaDocumento.OrdVendita)
            {
                sb.Append(", SoggettoARitenutaAccontoAttiva, PercentualeRitenutaAccontoAttiva, RitenutaAccontoManuale, SoggettoARitenutaAccontoAttivaRighe, ForzaChiusuraRiga, CodCDC, CodSottoCDC, IdAnagraficaRiferimento, IdAnagraficaSpedizione, NumeroOrdineCliente, DataNumeroOrdineCliente, Qta, ServizioPrepagato, SoggettoSuperBonus ");
            }
            sb.Append(", NrProgressivoRiga, IdAgente2, IdCapoArea1, IdCapoArea2, GestioneAgentiinTesta ");
            sb.Append(", AddebitaSpeseSpedizione, UsaCategorieCostoTrasporto, CodTipoTariffario, CodNetwork ");
            if (UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine) == TipoFamigliaDocumento.CicloAttivo || UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine) == TipoFamigliaDocumento.OrdVendita)
            {
                sb.Append(", DataConsegnaVettore, OraConsegnaVettore, CodTipoConsegna ");
            }
            sb.Append(", SpeseSpedizioneManuali ");
            // The NCP fields are always the last columns, in the same position in both lists.
            if (campiNCP.Length > 0)
            {
                sb.Append(campiNCP);
            }
            sb.Append(") ");
            // IdTrasformazioneDocumenti comes from the @IdTrasformazioneDocumenti parameter, so
            // every copied row is tagged with the current transformation.
            sb.Append(" SELECT IdTrasformazioneDocumenti = @IdTrasformazioneDocumenti, IdRigaElaborazione, IdDoc, TipoRiga, IdRiga, NrRiga, CodArt, Deposito, CodUnMis, ");
            sb.Append(" RagioneSociale, QtaRichiesta, QtaDisponibile, QtaDisponibileResiduo, QtaEvadibile, QtaNonEvadibile, Descrizione, CodCausale1, ValoreUnitario, ");
            sb.Append(" PercSconto1, PercSconto2, PercSconto3, PercSconto4, Imponibile, Imposta, Totale, NrColli, PesoNetto, PesoLordo, Cubaggio, ImportoScontoRiga, ");
            sb.Append(" IdListino, IdListinoAcquisto, IdAnagraficaFornitore, LinkCodArtPadre, ");
            sb.Append(" DataPresuntaConsegna, TipoDocumento, ");
            sb.Append(" CodProprieta, TipoAnagrafica, IdAnagrafica, DataDocumento, DataRegistrazione, DataCompetenza, DataIva, NumeroDocumento, SezionaleIva, NostroRif, VostroRif, IdBanca, ");
            sb.Append(" IdBancaDitta, IdScadenza, CodPagamento, CodArea, CodBollettario, CodDivisa, Fixing, TotMerce, TotOmaggi, TotImponibile, TotNonImp, TotImposta, TotDocumento, ");
            sb.Append(" Acconto, Abbuono, Contrassegno, TotDaPagare, TotMerceVB, TotOmaggiVB, TotImponibileVB, TotNonImpVB, TotImpostaVB, TotDocumentoVB, AccontoVB, AbbuonoVB, ContrassegnoVB, TotDaPagareVB, ");
            sb.Append(" Intra, CodCausaleIntra, InSospensione, Emesso, Registrato, Magazzino, Stampato, SegueFattura, DataEvasione, StatoChiusura, Partita, CalcoliSuImponibile, ValoreUnitarioIvato, Commento, ");
            sb.Append(" ScadenzeInFattura, CodClasse, AccontoInCassa, CodDep, CodCausale, IdAgente, ImportoProvvigione, ImportoProvvigioneVB, ImportoScontoAgenti, ");
            sb.Append(" ImportoScontoAgentiVB, ProvvigioneFatturata, Utente, UltimaModifica, IdMemoNote, ScadenzeModificate, ScadenzeManuali, Riferimento, QuadraImpostaInValuta, ");
            sb.Append(" CodTipologiaFat, TotImportoConai, TotImportoConaiVB, Priorita, CodClasseOfferta, ");
            sb.Append(" DataEvasioneRichiesta, StatoOrdine,  TotImpOmaggi, TotImpOmaggiVB, ");
            sb.Append(" TotImpSpeseCoda, TotImpSpeseCodaVb, RicValRigheImp, Inviato, DocInEsenzione, NoIntraBis, EsenzioneSpeseCoda, ");
            sb.Append(" UtenteInserimento, DataInserimento, NoIntraQuater, FiscalitaBL, CodiceCIG, CodiceCUP, ");
            sb.Append(" CodIva, percEsenzConai, ImportoContributoConaiTONEURO, ");
            sb.Append(" PercSconto, ImportoSconto, ImportoScontoVB, PercMagg, ImportoMagg, ImpMaggVB, AddebitaBolli, AddebitaSpeseIncasso, SpeseBolli, SpeseIncasso, SpeseSped, SpeseImballo, ");
            sb.Append(" SpeseAcc, SpeseVarie, SpeseBolliVB, SpeseIncassoVB, SpeseSpedVB, SpeseImballoVB, SpeseAccVB, SpeseVarieVB, Aspetto, CausaleTrasporto, CodPorto, idIndirizzoFattura, IdIndirizzoMerce, IdVettore1, IdVettore2, IdVettore3, TotNumColli, ");
            sb.Append(" TotPesoNetto, TotPesoLordo, TotCubaggio, DataTrasporto, OraTrasporto, CodTrasporto, CodIva1, Aliquota1, Imponibile1, Imposta1, Totale1, ImponibileVB1, ImpostaVB1, TotaleVB1, CodIva2, Aliquota2, Imponibile2, Imposta2, Totale2, ImponibileVB2, ");
            sb.Append(" ImpostaVB2, TotaleVB2, CodIva3, Aliquota3, Imponibile3, Imposta3, Totale3, ImponibileVB3, ImpostaVB3, TotaleVB3, CodIva4, Aliquota4, Imponibile4, Imposta4, Totale4, ImponibileVB4, ImpostaVB4, TotaleVB4, CodIva5, Aliquota5, Imponibile5, Imposta5, ");
            sb.Append(" Totale5, ImponibileVB5, ImpostaVB5, TotaleVB5, ImballaggioAutomatico, CastellettoManuale, RagSocSped, IndirizzoSped, CittaSped, CapSped, ProvSped, NazioneSped, AbilitaSchedaDiTrasporto, DatiVettore, TipoCommittente, IdCommittente, DatiCommittente, TipoCaricatore, ");
            sb.Append(" IdCaricatore, DatiCaricatore, TipoProprietarioMerce, IdProprietarioMerce, DatiProprietarioMerce, Dichiarazioni, TipologiaMerce, QuantitaMerce, PesoMerce, LuogoCarico, LuogoScarico, Osservazioni, Istruzioni, ");
            // Selezione is filled from the IsSelected column of the selection table. There is no
            // filter on it, so both selected and unselected rows are copied with their flag.
            sb.Append(" IdVettoreSchedaTrasporto, Ordinamento, RigheAgenti, IdInterno, Selezione = IsSelected , DataManualeCalcoloScadenze, ");
            // ISNULL writes 0 instead of NULL for these manual movement ids, and likewise for
            // GestitoVarianti, NrVarianti and IdMovCdcDettagliManuale below.
            sb.Append(" NonConsiderareAncheSeSopraLaSoglia, DataInizioRateiRisconti, DataFineRateiRisconti, NrGiorniRateiRisconti, ISNULL(IdMovCdcManuale,0), ISNULL(IdMovComManuale,0), ");
            sb.Append(" GestitoDettagliOrUbicazioni, ISNULL(GestitoVarianti,0), ISNULL(NrVarianti,0), DettagliManuali, CodCausaleAnaCom, ISNULL(IdMovCdcDettagliManuale,0), ANADettaglio, CodConto, ScontoAValore ");
            if (UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine) == TipoFamigliaDocumento.CicloAttivo || UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine) == TipoFamigliaDocumento.OrdVendita)
            {
                sb.Append(", CodCommessa, CodSottocommessa, TipoOrdine, RiferimentoTipoDocumento, RiferimentoNumeroDocumento, RiferimentoDataDocumento, RiferimentoCommessaConvenzione ");
                sb.Append(", RiferimentoTipoDocumento2, RiferimentoNumeroDocumento2, RiferimentoDataDocumento2, RiferimentoCommessaConvenzione2, RiferimentoTipoDocumento3, RiferimentoNumeroDocumento3 ");
                sb.Append(", RiferimentoDataDocumento3, RiferimentoCommessaConvenzione3, RiferimentoTipoDocumento4, RiferimentoNumeroDocumento4, RiferimentoDataDocumento4, RiferimentoCommessaConvenzione4 ");
                sb.Append(", CodiceDestinatario");
            }
            sb.Append(", IdDichiarazione, IdDichiarazione2 ");
            if (UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine) == TipoFamigliaDocumento.CicloAttivo || UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine) == TipoFamigliaDocumento.OrdVendita)
            {
                sb.Append(", SoggettoARitenutaAccontoAttiva, PercentualeRitenutaAccontoAttiva, RitenutaAccontoManuale, SoggettoARitenutaAccontoAttivaRighe, ForzaChiusuraRiga, CodCDC, CodSottoCDC, IdAnagraficaRiferimento, IdAnagraficaSpedizione, NumeroOrdineCliente, DataNumeroOrdineCliente, Qta, ServizioPrepagato, SoggettoSuperBonus  ");
            }
            sb.Append(", NrProgressivoRiga, IdAgente2, IdCapoArea1, IdCapoArea2, GestioneAgentiinTesta ");
            sb.Append(", AddebitaSpeseSpedizione, UsaCategorieCostoTrasporto, CodTipoTariffario, CodNetwork ");
            if (UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine) == TipoFamigliaDocumento.CicloAttivo || UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine) == TipoFamigliaDocumento.OrdVendita)
            {
                sb.Append(", DataConsegnaVettore, OraConsegnaVettore, CodTipoConsegna ");
            }
            sb.Append(", SpeseSpedizioneManuali ");
            if (campiNCP.Length > 0)
            {
                sb.Append(campiNCP);
            }
            // The source table name comes from Entity.TabellaSelezioni. The statement has no WHERE
            // clause, so every row of that table is inserted.
            sb.AppendFormat("  FROM {0} ", Entity.TabellaSelezioni);
            // The insert runs as a single command. Only after it does the method call
            // AggiornaStatoTrasformazioneRigheDocumenti with true, for the same transformation.
            db.ExecuteCommand(sb.ToString(), dp);

            //Aggiorno il campo relativo allo stato di trasformazione dalle righe dei documenti
            AggiornaStatoTrasformazioneRigheDocumenti(db, idTrasformazione, true);
        }

        /// <summary>
        /// Popola le tabelle di appoggio per la simulazione di trasformazione
        /// </summary>
        /// <param name="db">Database</param>
        /// <param name="idTrasformazione">Identificativo della trasformazione</param>
        /// <param name="entity">Entità</param>
        protected virtual void SalvaSimulazione(DataDB db, int idTrasformazione, AbstractWizardEntity entity)
        {
            // Copies the simulation in three steps, in this order: heads, rows, and document
            // links. All three use the same parameter collection.
            StringBuilder sb = new StringBuilder();
            DataParameters dpSimulazioni = new DataParameters();
            string criteriRotturaSelect = string.Empty;
            string criteriRotturaInsertInto = string.Empty;
            // The Select and InsertInto fragments come from the same criterion, so the break
            // columns line up by position in the head insert. They are spliced into the middle of
            // both lists, between RagioneSociale and ClasseNumerazione.
            criteriRotturaSelect = UtilityCriteriTrasformazione.GetCriterioTrasformazione(Entity.CriterioTrasformazione, TipoCriterio.Select, TipoTabellaCriterio.Tutte);
            criteriRotturaInsertInto = UtilityCriteriTrasformazione.GetCriterioTrasformazione(Entity.CriterioTrasformazione, TipoCriterio.InsertInto, TipoTabellaCriterio.Tutte);
            // The single @IdTrasformazioneDocumenti parameter is shared by all three commands, so
            // heads, rows and links carry the same transformation id.
            dpSimulazioni.Add(new DataParameter("@IdTrasformazioneDocumenti", DataType.Int, idTrasformazione));

            // Each simulated head is keyed by IdDocRelationInfo. The rows and links copied below
            // carry the same key.
            sb.Append("INSERT INTO SSTTrasformazioneDocumentiSimulazioneTeste (IdTrasformazioneDocumenti, IdDocRelationInfo, RagioneSociale, " + criteriRotturaInsertInto + ", ");
            sb.Append(" ClasseNumerazione, DataDocumentoInput, TotaleNrColli, TotalePesoNetto, TotalePesoLordo, TotaleCubaggio, TipoDocumento) ");
            // The only format argument is the master table name. The actual FROM clause, with
            // alias TS, is added by the next call.
            sb.AppendFormat(" SELECT IdTrasformazioneDocumenti = @IdTrasformazioneDocumenti, IdDocRelationInfo, RagioneSociale, " + criteriRotturaSelect + ", ", Entity.Simulazione.Master.TableName);
            sb.AppendFormat(" ClasseNumerazione, DataDocumentoInput, TotaleNrColli, TotalePesoNetto, TotalePesoLordo, TotaleCubaggio, TipoDocumento FROM {0} TS", Entity.Simulazione.Master.TableName);
            db.ExecuteCommand(sb.ToString(), dpSimulazioni);

            sb.Clear();
            // The row columns are also matched by position. ChiudiRigaLinkDoc is added to both
            // lists only for the active-cycle and sales-order families, using the same test as the
            // head.
            sb.Append("INSERT INTO SSTTrasformazioneDocumentiSimulazioneRighe ");
            sb.Append("(IdTrasformazioneDocumenti, IdDocRelationInfo, IdRigaElaborazione, IdDoc, IdRiga, NrRiga, TipoRiga, CodArt, Descrizione, Deposito, CodCausale, ");
            sb.Append("CodUnMis, Qta, ValoreUnitario, PercSconto1, PercSconto2, PercSconto3, PercSconto4, ScontoAValore, Imponibile, Imposta, Totale, NrColli, PesoNetto, PesoLordo, Cubaggio, DataPresuntaConsegna, ");
            sb.Append("IdRigaLinkDoc, RigaAccorpata, ImportoSconto, IdMovCdcManuale, IdMovComManuale, IdMovCdcDettagliManuale, QtaNonFatturata ");
            if (UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine) == TipoFamigliaDocumento.CicloAttivo || UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine) == TipoFamigliaDocumento.OrdVendita)
            {
                sb.Append(", ChiudiRigaLinkDoc ");
            }
            sb.Append(") ");
            sb.Append(" SELECT IdTrasformazioneDocumenti = @IdTrasformazioneDocumenti, IdDocRelationInfo, IdRigaElaborazione, IdDoc, IdRiga, NrRiga,  TipoRiga, CodArt, Descrizione, ");
            sb.Append(" Deposito, CodCausale, CodUnMis, Qta, ValoreUnitario, PercSconto1, PercSconto2, PercSconto3, PercSconto4, ScontoAValore, Imponibile, Imposta, Totale, NrColli, PesoNetto, PesoLordo, Cubaggio, ");
            sb.Append(" DataPresuntaConsegna, IdRigaLinkDoc, RigaAccorpata, ImportoSconto, IdMovCdcManuale, IdMovComManuale, IdMovCdcDettagliManuale, QtaNonFatturata ");
            if (UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine) == TipoFamigliaDocumento.CicloAttivo || UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine) == TipoFamigliaDocumento.OrdVendita)
            {
                sb.Append(", ChiudiRigaLinkDoc ");
            }
            // The source is the simulation's Slave table, and all of its rows are copied.
            sb.AppendFormat(" FROM {0} ", Entity.Simulazione.Slave.TableName);
            db.ExecuteCommand(sb.ToString(), dpSimulazioni);

            sb.Clear();
            // The INSERT has no column list, so the five selected values fill the table's columns
            // in their declared order. Those columns must be IdTrasformazioneDocumenti,
            // IdDocRelationInfo, IdDoc, IdRiga and IdRigaElaborazione, in that order.
            sb.Append("INSERT INTO SSTTrasformazioneDocumentiLinkDocumenti ");
            sb.Append("SELECT IdTrasformazioneDocumenti = @IdTrasformazioneDocumenti, IdDocRelationInfo, IdDoc, IdRiga, IdRigaElaborazione ");
            sb.AppendFormat("FROM {0} ", Entity.TabelleLinkEvasioneDocumenti.TableName);
            db.ExecuteCommand(sb.ToString(), dpSimulazioni);
        }

        #region Aggiornamento delle selezzioni della trasformazione

        /// <summary>
        /// Aggiorna le righe di selezione in base alle regole di movimentazione dei dettagli
        /// </summary>
        protected virtual void UpdateRigheSelezioni()
        {
            // Opens its own DataDB from the factory instead of receiving one. The three steps
            // below run as separate commands on that connection.
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sb;

            // The manual-details step runs only when a detail movement table is present.
            if (Entity.TabellaDettagliMovimentazione != null)
            {
                sb = new StringBuilder();
                // Sets DettagliManuali = 1 on selection rows that have a matching detail row on
                // both IdDoc and IdRiga and that meet the WHERE clause. SalvaSelezioni later
                // copies this column.
                sb.Append("UPDATE S SET DettagliManuali =1 ");
                sb.AppendFormat("FROM {0} S ", Entity.TabellaSelezioni);
                sb.AppendFormat("INNER JOIN {0} D ON S.IdDoc = D.IdDoc AND S.IdRiga = D.IdRiga ", Entity.TabellaDettagliMovimentazione.TableName);
                sb.AppendFormat("WHERE D.DettaglioSostituzione <> 0 OR D.DettaglioFittizioDaImportazione = 1 AND S.IsSelected <> 0  ");
                db.ExecuteCommand(sb.ToString());
            }

            // Numbering runs only when NumeroRigheOrdine is not zero, so zero also avoids a
            // division by zero in the query below.
            if (Entity.NumeroRigheOrdine != 0)
            {
                // The parameter is Decimal, so ROW_NUMBER()/@NrRighe is a decimal division and
                // CEILING can round it up. With @NrRighe = 3, rows 1–3 give 0.33, 0.67 and 1, so
                // they get 1. Rows 4–6 get 2, and row 7 gets 3.
                DataParameter dpNrRighe = new DataParameter("@NrRighe", DataType.Decimal, Entity.NumeroRigheOrdine);
                sb = new StringBuilder();
                // Rows are numbered in the order returned by Ordinamento(), which by default is
                // IdAnagrafica and then IdColumn. IdColumnLink keeps each row's IdColumn so the
                // number can be joined back.
                sb.Append("SELECT NumeroRiga = CEILING(ROW_NUMBER() OVER(ORDER BY " + Ordinamento() + ") / @NrRighe), IdColumnLink = IdColumn ");
                sb.AppendFormat("INTO {0} ", TempTablePlaceHolder);
                sb.AppendFormat("FROM {0} ", Entity.TabellaSelezioni);
                // When ConsideraNoteDocumento is set, type 3 rows take part in the numbering even
                // with no evadable quantity. Otherwise only selected rows with QtaEvadibile > 0
                // are counted.
                if (Entity.ConsideraNoteDocumento)
                {
                    sb.Append("WHERE IsSelected <> 0 AND (QtaEvadibile > 0 Or TipoRiga = 3)");
                }
                else
                {
                    sb.Append("WHERE IsSelected <> 0 AND QtaEvadibile > 0 ");
                }
                // The query that fills the temporary table runs with the @NrRighe parameter. Its
                // result is read back through the returned TempTable's TableName.
                TempTable wTempTableNumerazione = CreateTempTable<NumerazioneRigheSelezione>("TabellaNumerazione", sb.ToString(), dpNrRighe);

                sb.Clear();
                // Copies each group number into NrProgressivoRiga, joining IdColumn to
                // IdColumnLink. Rows left out of the numbering keep whatever NrProgressivoRiga
                // they already had.
                sb.Append("UPDATE T SET NrProgressivoRiga = NumeroRiga ");
                sb.AppendFormat("FROM {0} T ", Entity.TabellaSelezioni);
                sb.AppendFormat("INNER JOIN {0} N ON T.IdColumn = N.IdColumnLink ", wTempTableNumerazione.TableName);
                db.ExecuteCommand(sb.ToString(), dpNrRighe);
            }
            // When CollegaNote is set, note rows follow the selection of the row they belong to.
            if (Entity.CollegaNote)
            {
                sb = new StringBuilder();
                // A self-join on the selection table. For every selected row that is not type 3,
                // each type 3 row in the same document whose LinkCodArtPadre equals that row's
                // IdRiga gets IsSelected = 1. This runs after the numbering, so notes selected
                // here get no NrProgressivoRiga in this call.
                sb.Append("UPDATE T1 SET IsSelected = 1 ");
                sb.AppendFormat("FROM {0} T ", Entity.TabellaSelezioni);
                sb.AppendFormat("INNER JOIN {0} T1 ON T.IdDoc = T1.IdDoc AND T.IdRiga = T1.LinkCodArtPadre ", Entity.TabellaSelezioni);
                sb.Append("WHERE T.IsSelected = 1 AND T.TipoRiga <> 3 AND T1.TipoRiga = 3");
                db.ExecuteCommand(sb.ToString());
            }
        }

        /// <summary>
        /// Ordinamento
        /// </summary>
        protected virtual string Ordinamento()
        {
            // Default ORDER BY for the row numbering in UpdateRigheSelezioni. An override must
            // return valid ORDER BY text over the selection table's columns. Changing it changes
            // which rows fall into each group.
            return "IdAnagrafica, IdColumn";
        }
        #endregion

        #region Utility

        /// <summary>
        /// Legge i criteri di trasformazione
        /// </summary>
        /// <param name="criterioTrasformazione">Criterio di trasfromazione</param>
        /// <param name="criteriRotturaInsertInto">Criteri di rottura insert into</param>
        /// <param name="criteriRotturaSelect">Criteri di rottura select</param>
        /// <param name="criteriRotturaGroupBy">Criteri di rottura group by</param>
        protected virtual void LeggiCriteriTraformazione(int criterioTrasformazione, ref string criteriRotturaInsertInto,
            ref string criteriRotturaSelect, ref string criteriRotturaGroupBy)
        {
            // Fetches the three fragments (InsertInto, Select and GroupBy) for the same criterion
            // id, all with table scope Tutte. The ref arguments are overwritten, and their
            // incoming values are not read.
            criteriRotturaInsertInto = UtilityCriteriTrasformazione.GetCriterioTrasformazione(criterioTrasformazione, TipoCriterio.InsertInto, TipoTabellaCriterio.Tutte);
            criteriRotturaSelect = UtilityCriteriTrasformazione.GetCriterioTrasformazione(criterioTrasformazione, TipoCriterio.Select, TipoTabellaCriterio.Tutte);
            criteriRotturaGroupBy = UtilityCriteriTrasformazione.GetCriterioTrasformazione(criterioTrasformazione, TipoCriterio.GroupBy, TipoTabellaCriterio.Tutte);
        }

        /// <summary>
        /// Legge i criteri di trasformazione
        /// </summary>
        /// <param name="criteriTrasformazione">Criterio di trasfromazione</param>
        /// <param name="criteriRotturaSelect">Criteri di rottura select</param>
        /// <param name="criteriRotturaGroupBy">Criteri di rottura group by</param>
        protected virtual void LeggiCriteriTraformazione(List<CriterioTrasformazioneInfo> criteriTrasformazione, ref string criteriRotturaSelect, ref string criteriRotturaGroupBy)
        {
            // The list-based overload returns only the Select and GroupBy fragments. There is no
            // InsertInto fragment, and the incoming ref values are replaced.
            criteriRotturaSelect = UtilityCriteriTrasformazione.GetCriterioTrasformazione(criteriTrasformazione, TipoCriterio.Select, TipoTabellaCriterio.Tutte);
            criteriRotturaGroupBy = UtilityCriteriTrasformazione.GetCriterioTrasformazione(criteriTrasformazione, TipoCriterio.GroupBy, TipoTabellaCriterio.Tutte);
        }

        #endregion
    }
}
