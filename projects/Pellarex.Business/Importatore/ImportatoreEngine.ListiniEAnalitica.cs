/*
 * Fills in the fields of an operative document row that is being imported: the header comment,
 * price list and prices, VAT code, counter-account, analytic accounting data, CONAI quantities,
 * weights and packages. The methods share the engine's state (Entity, mSource, mDestination,
 * mFamiglia, mImportaTestaCoda and mDocumentoOperativoEntity) and use the AlbeTor lookup helpers.
 * The pricing methods build a throwaway purchase or sales document that copies the parent's
 * counterparty, date, currency, exchange rate and properties. They ask that document for the row's
 * prices, then apply those prices through mDocumentoOperativoEntity. Row-level methods read their
 * source values from a DataRow whose columns include CodArt, quantities, weights and CONAI flags.
 */
using System;
using System.Data;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.Operativi;
using Pellarex.Vendite;
using Pellarex.Acquisti;
using Pellarex.Analitica;
using Pellarex.Terzisti;

namespace Pellarex.Importatore
{
	public partial class ImportatoreEngine : ModalEngineBase
    {
        /// <summary>
        /// Sets the document's Commento to the reference text built from the type, number, date and
        /// numbering code, with the two flags choosing whether numbering code and date appear in
        /// the text.
        /// </summary>
        private void AggiornaCommentoTesta(DocumentoOperativoEntity documentoOperativoEntity, bool codiceNumerazioneInRiferimento, bool dataDocumentoInRiferimento)
        {
            string CommentoDocumentoRiferimento = UtilityGestionale.ComponiRiferimentoDocumento(documentoOperativoEntity.TipoDocumento, documentoOperativoEntity.NumeroDocumento, documentoOperativoEntity.DataDocumento, documentoOperativoEntity.CodiceNumerazione, codiceNumerazioneInRiferimento, dataDocumentoInRiferimento);
            // The comment is capped at 50 characters: a 62-character reference keeps only its
            // first 50, and a shorter one is stored whole.
            if (CommentoDocumentoRiferimento.Length > 50)
            {
                documentoOperativoEntity.Commento = CommentoDocumentoRiferimento.Substring(0, 50);
            }
            else
            {
                documentoOperativoEntity.Commento = CommentoDocumentoRiferimento;
            }
        }

        /// <summary>
        /// Works out purchase-side prices for a row by reading a fresh purchase document of the
        /// destination type, aligning it with the imported header, and then asking for the row's
        /// price and discounts.
        /// </summary>
        private void ImpostaListini(Pellarex.Operativi.RigaDocumentoOperativo riga)
        {
            PrezziScontiProdottoRigaDocumento prezzoRiga = null;

            // When the source is a sales document, the row must be a RigaDocumentoVendita, or the
            // casts throw; its purchase price list type, id and description become the row's
            // generic list fields before the price lookup.
            if (Entity.Source == TipologiaDocumento.DocumentoVendita)
            {
                riga.TipoListino = ((RigaDocumentoVendita)riga).TipoListinoAcquisto;
                riga.IdListino = ((RigaDocumentoVendita)riga).IdListinoAcquisto;
                riga.DescrizioneListino = ((RigaDocumentoVendita)riga).DescrizioneListinoAcquisto;
            }
            var DocumentoAcquistoEngine = CreateEngine<DocumentoAcquistoEngine>(ItemName.GetItemName(mDestination));
            DocumentoAcquistoEntity DocumentoAcquistoEntity = null;
            // Only supplier orders, processing orders and supplier quote requests produce an
            // entity here; the steps below need one of these destinations, because any other
            // leaves the variable null.
            switch (mDestination)
            {
                case TipologiaDocumento.OrdineAFornitore:
                    DocumentoAcquistoEntity = DocumentoAcquistoEngine
                        .ExecuteRead<OrdineAFornitoreEntity>();
                    break;
                case TipologiaDocumento.OrdineLavorazione:
                    DocumentoAcquistoEntity = DocumentoAcquistoEngine
                        .ExecuteRead<OrdineDiLavorazioneEntity>();
                    break;
                case TipologiaDocumento.RichiestaDiOffertaFornitore:
                    DocumentoAcquistoEntity = DocumentoAcquistoEngine
                        .ExecuteRead<RichiestaDiOffertaFornitoreEntity>();
                    break;
            }

            // The temporary document mirrors the parent's counterparty, date, currency and
            // exchange rate, so the price lookup sees the same conditions as the imported
            // document.
            DocumentoAcquistoEntity.IdAnagrafica = Entity.IdAnagraficaPadre;
            DocumentoAcquistoEntity.DataDocumento = Entity.DataDocumentoPadre;
            DocumentoAcquistoEntity.Divisa = Entity.Divisa;
            DocumentoAcquistoEntity.SetCambio(Entity.CambioDocumentoEDI, true);
            ControparteResult controparteResult;
            // The counterparty is resolved from the anagrafica and date set just above, so those
            // assignments must come first.
            controparteResult = AlbeTorOperativo.GetControparteResult(AlbeTor, DocumentoAcquistoEntity, true);
            DocumentoAcquistoEntity.SetControparte(controparteResult, false);

            // Properties are loaded by the imported property code and kept in a local variable,
            // because the internal-document check below reads its four price slots.
            ProprietaDocumentoAcquisto proprieta = AlbeTorCommon.GetProprietaDocumentoAcquisto(AlbeTor, Entity.CodiceProprieta);
            DocumentoAcquistoEntity.CodiceProprieta = Entity.CodiceProprieta;
            DocumentoAcquistoEntity.SetProprieta(proprieta, true);
            // The price lookup needs the counterparty and properties already applied to the
            // temporary document, since both can change which list and discounts apply.
            prezzoRiga = AlbeTorOperativo.GetPrezziScontiProdottoRigaDocumento(AlbeTor, DocumentoAcquistoEntity, riga);
            // For internal documents, prices are written only when at least one of the four
            // property price slots is not Nessuno; otherwise the row keeps the prices it was
            // imported with. Every other source always gets the looked-up prices.
            if (mSource == TipologiaDocumento.DocumentoInterno)
            {
                if (proprieta.Prezzo1 != TipoPrezzoProdotto.Nessuno ||
                proprieta.Prezzo2 != TipoPrezzoProdotto.Nessuno ||
                proprieta.Prezzo3 != TipoPrezzoProdotto.Nessuno ||
                proprieta.Prezzo4 != TipoPrezzoProdotto.Nessuno)
                {
                    mDocumentoOperativoEntity.SetPrezziArticolo(riga, prezzoRiga);
                }
            }
            else
            {
                mDocumentoOperativoEntity.SetPrezziArticolo(riga, prezzoRiga);
            }
        }

        /// <summary>
        /// Sales-side counterpart of ImpostaListini: same row preparation and lookup order, but on
        /// a sales document, and the prices are always applied.
        /// </summary>
        private void ImpostaListiniVendite(Pellarex.Operativi.RigaDocumentoOperativo riga)
        {
            PrezziScontiProdottoRigaDocumento prezzoRiga = null;

            if (Entity.Source == TipologiaDocumento.DocumentoVendita)
            {
                riga.TipoListino = ((RigaDocumentoVendita)riga).TipoListinoAcquisto;
                riga.IdListino = ((RigaDocumentoVendita)riga).IdListinoAcquisto;
                riga.DescrizioneListino = ((RigaDocumentoVendita)riga).DescrizioneListinoAcquisto;
            }
            var DocumentoVenditaEngine = CreateEngine<DocumentoVenditaEngine>(ItemName.GetItemName(mDestination));
            Pellarex.Vendite.DocumentoVenditaEntity DocumentoVenditaEntity = null;
            // A sales entity is read only when the destination is DocumentoVendita; it is read as
            // a customer order and used through its base sales type.
            if (mDestination == TipologiaDocumento.DocumentoVendita)
            {
                DocumentoVenditaEntity = (Pellarex.Vendite.DocumentoVenditaEntity)DocumentoVenditaEngine
                    .ExecuteRead<OrdineDaClienteEntity>();
            }

            DocumentoVenditaEntity.IdAnagrafica = Entity.IdAnagraficaPadre;
            // If the parent supplies no anagrafica (id 0), the operative document's own
            // counterparty is used so that the counterparty lookup below has a subject.
            if (DocumentoVenditaEntity.IdAnagrafica == 0)
            {
                DocumentoVenditaEntity.IdAnagrafica = mDocumentoOperativoEntity.IdAnagrafica;
            }
            DocumentoVenditaEntity.DataDocumento = Entity.DataDocumentoPadre;
            DocumentoVenditaEntity.Divisa = Entity.Divisa;
            DocumentoVenditaEntity.SetCambio(Entity.CambioDocumentoEDI, true);

            ControparteResult controparteResult;
            controparteResult = AlbeTorVendite.GetControparteResult(AlbeTor, DocumentoVenditaEntity, true);
            DocumentoVenditaEntity.SetControparte(controparteResult, false);

            DocumentoVenditaEntity.SetProprieta(AlbeTorCommon.GetProprietaDocumentoVendita(AlbeTor, Entity.CodiceProprieta), true);

            prezzoRiga = AlbeTorOperativo.GetPrezziScontiProdottoRigaDocumento(AlbeTor, DocumentoVenditaEntity, riga);
            mDocumentoOperativoEntity.SetPrezziArticolo(riga, prezzoRiga);
        }

        /// <summary>
        /// Chooses a VAT code through a chain of fallbacks, where each later source is tried only
        /// while the code is still null, empty or whitespace.
        /// </summary>
        private string GetCodiceIva(ProdottiOperativi prodottiOperativi)
        {
            var codiceIva = string.Empty;

            // The company's exempt VAT code comes first, except for statistical sales documents,
            // which skip it.
            if (mDestination != TipologiaDocumento.DocumentoVenditaStatistico)
            {
                codiceIva = AlbeTorCommon.GetParametriAziendaConti(AlbeTor).IvaEsente;
            }

            // For supplier orders, a valid intent declaration for the destination counterparty at
            // the parent date supplies the code.
            if (string.IsNullOrWhiteSpace(codiceIva) && mDestination == TipologiaDocumento.OrdineAFornitore)
            {
                var dichiarazioneIntento =
                    AlbeTorCommon.GetDichiarazioneIntento(AlbeTor, TipoAnagrafica.Fornitore,
                        Entity.ControparteDestination, Entity.DataDocumentoPadre);
                if (dichiarazioneIntento.IsValid)
                {
                    codiceIva = dichiarazioneIntento.Iva;
                }
            }
            // The supplier's own rate is consulted only when the operative document has a
            // counterparty (IdAnagrafica not 0), and it is looked up by the destination
            // counterparty. Example: a supplier order with blank exempt code, an invalid
            // declaration and a supplier with a blank rate falls through to the product's rate if
            // the product is valid.
            if (string.IsNullOrWhiteSpace(codiceIva) && mDocumentoOperativoEntity.IdAnagrafica != 0)
            {
                var anagraficaFornitore =
                    AlbeTorCommon.GetAnagraficaFornitore(AlbeTor, Entity.ControparteDestination);
                if (anagraficaFornitore.IsValid)
                {
                    codiceIva = anagraficaFornitore.AliquotaIva;
                }
            }
            if (string.IsNullOrWhiteSpace(codiceIva) && prodottiOperativi.IsValid)
            {
                codiceIva = prodottiOperativi.AliquotaIva;
            }
            // Final fallback is the company's analytic default VAT code, so a code is returned
            // whenever that parameter is set.
            if (string.IsNullOrWhiteSpace(codiceIva))
            {
                codiceIva = AlbeTorCommon.GetParametriAziendaAnalitica(AlbeTor).IvaDefault;
            }
            return codiceIva;
        }

        /// <summary>
        /// Resolves the row's counter-account from the four contropartita slots of the document
        /// properties, in order 1 to 4. The first slot that resolves to a non-blank account wins,
        /// and if none do the result is empty.
        /// </summary>
        private string ImpostaContropartita(string articolo)
        {
            ProprietaDocumentoOperativo proprieta =
                AlbeTorCommon.GetProprietaDocumentoOperativo(AlbeTor, mFamiglia, Entity.CodiceProprieta);
            var contropartita = string.Empty;
            if (string.IsNullOrWhiteSpace(contropartita))
            {
                contropartita = DefaultContropartita(proprieta.Contropartita1, articolo);
            }
            if (string.IsNullOrWhiteSpace(contropartita))
            {
                contropartita = DefaultContropartita(proprieta.Contropartita2, articolo);
            }
            if (string.IsNullOrWhiteSpace(contropartita))
            {
                contropartita = DefaultContropartita(proprieta.Contropartita3, articolo);
            }
            if (string.IsNullOrWhiteSpace(contropartita))
            {
                contropartita = DefaultContropartita(proprieta.Contropartita4, articolo);
            }
            return contropartita;
        }

        /// <summary>
        /// Runs only when the Analitica module is licensed. It overwrites the row's analytic reason
        /// with the imported header's one before deriving everything else.
        /// </summary>
        private void ImpostaAnalitica(Pellarex.Operativi.RigaDocumentoOperativo riga, DataRow r)
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                riga.CausaleAnalitica = Entity.CausaleAnalitica;
                // The reason's settings decide whether cost-centre and job movements are
                // generated; with no reason, both flags are cleared.
                if (!string.IsNullOrEmpty(riga.CausaleAnalitica))
                {
                    CausaleMovimentoAnalitico oCausaleMovimentoAnalitico =
                        AlbeTorAnalitica.GetCausaleMovimentoAnalitico(AlbeTor, riga.CausaleAnalitica);
                    riga.GeneraMovimentoAnaliticoCDC = oCausaleMovimentoAnalitico.GeneraMovimentoCentroDiCosto;
                    riga.GeneraMovimentoAnaliticoCom = oCausaleMovimentoAnalitico.GeneraMovimentoCommessa;
                }
                else
                {
                    riga.GeneraMovimentoAnaliticoCDC = false;
                    riga.GeneraMovimentoAnaliticoCom = false;
                }

                // The allocation model comes from the chart-of-accounts entry and is left
                // untouched when the row has no accounting account.
                if (!string.IsNullOrWhiteSpace(riga.ContoContabile))
                {
                    PianoDeiConti articoloContoContabile = AlbeTorCommon.GetPianoDeiConti(AlbeTor, riga.ContoContabile);
                    riga.ModelloRiparto = articoloContoContabile.ModelloRiparto;
                }

                // The article is looked up by the row's CodArt column; its product type feeds both
                // default analytic account lookups.
                ProdottiArticoli articolo = AlbeTorCommon.GetProdottiArticoli(AlbeTor, r.GetField<string>("CodArt"));

                // Both default analytic accounts are resolved as for a supplier invoice, with
                // empty strings and zero for the remaining lookup arguments, so only account,
                // product type and article vary.
                riga.ContoAnaliticoCOM = AlbeTorCommon.GetDefaultContoAnaliticoCOM(AlbeTor, riga.ContoContabile,
                    TipoAnagraficaOperativa.Fornitore,
                    TipoRegistro.FornitoreFattura, string.Empty, 0, string.Empty, articolo.TipoProdotto,
                    r.GetField<string>("CodArt")).Conto;
                riga.ContoAnaliticoCDC = AlbeTorCommon.GetDefaultContoAnaliticoCDC(AlbeTor, riga.ContoContabile,
                    TipoAnagraficaOperativa.Fornitore,
                    TipoRegistro.FornitoreFattura, string.Empty, 0, string.Empty, articolo.TipoProdotto,
                    r.GetField<string>("CodArt")).Conto;
            }
        }    
         /// <summary>
         /// Variant for rows that come from purchase requests: nothing is set unless the row has an
         /// accounting account. An analytic reason already on the row is kept, and the header's one
         /// is used only when the row's is blank.
         /// </summary>
         private void ImpostaAnaliticaDaRDA(Pellarex.Operativi.RigaDocumentoOperativo riga, DataRow r)
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                if (!string.IsNullOrWhiteSpace(riga.ContoContabile))
                {
                    var articoloContoContabile = AlbeTorCommon.GetPianoDeiConti(AlbeTor, riga.ContoContabile);
                    riga.ModelloRiparto = articoloContoContabile.ModelloRiparto;
                    if (string.IsNullOrWhiteSpace(riga.CausaleAnalitica))
                    {
                        riga.CausaleAnalitica = Entity.CausaleAnalitica;
                    }

                    if (!string.IsNullOrEmpty(riga.CausaleAnalitica))
                    {
                        var causaleMovimentoAnalitico =
                            AlbeTorAnalitica.GetCausaleMovimentoAnalitico(AlbeTor, riga.CausaleAnalitica);
                        riga.GeneraMovimentoAnaliticoCDC = causaleMovimentoAnalitico.GeneraMovimentoCentroDiCosto;
                        riga.GeneraMovimentoAnaliticoCom = causaleMovimentoAnalitico.GeneraMovimentoCommessa;
                    }
                    else
                    {
                        riga.GeneraMovimentoAnaliticoCDC = false;
                        riga.GeneraMovimentoAnaliticoCom = false;
                    }

                    ProdottiArticoli articolo = AlbeTorCommon.GetProdottiArticoli(AlbeTor, r.GetField<string>("CodArt"));

                    riga.ContoAnaliticoCOM = AlbeTorCommon.GetDefaultContoAnaliticoCOM(AlbeTor, riga.ContoContabile,
                        TipoAnagraficaOperativa.Fornitore,
                        TipoRegistro.FornitoreFattura, string.Empty, 0, string.Empty, articolo.TipoProdotto,
                        r.GetField<string>("CodArt")).Conto;
                    riga.ContoAnaliticoCDC = AlbeTorCommon.GetDefaultContoAnaliticoCDC(AlbeTor, riga.ContoContabile,
                        TipoAnagraficaOperativa.Fornitore,
                        TipoRegistro.FornitoreFattura, string.Empty, 0, string.Empty, articolo.TipoProdotto,
                        r.GetField<string>("CodArt")).Conto;
                }
            }
        }

        /// <summary>
        /// Maps one TipoDefaultContropartita to an account. Nessuno, and any value without a case,
        /// gives an empty string, which lets ImpostaContropartita move on to the next slot.
        /// </summary>
        private string DefaultContropartita(TipoDefaultContropartita tipoContropartita, string articolo)
        {
            string contropartita = string.Empty; ;
            switch (tipoContropartita)
            {
                case TipoDefaultContropartita.Nessuno:
                    contropartita = string.Empty;
                    break;
                // Uses the destination counterparty's supplier record; an invalid record leaves
                // the result empty.
                case TipoDefaultContropartita.FornitoreCliente:
                    AnagraficaOperativa oAnagraficaFornitore =
                        AlbeTorCommon.GetAnagraficaFornitore(AlbeTor, Entity.ControparteDestination);
                    if (oAnagraficaFornitore.IsValid)
                    {
                        contropartita = oAnagraficaFornitore.Contropartita;
                    }
                    break;
                case TipoDefaultContropartita.Articolo:
                    // For an article source, the article's purchase counter-account is used.
                    ProdottiOperativi prodotto = AlbeTorCommon.GetProdottiArticoli(AlbeTor, articolo);
                    contropartita = prodotto.ContropartitaAcquisto;
                    break;
                case TipoDefaultContropartita.Azienda:
                    contropartita = AlbeTorCommon.GetParametriAziendaConti(AlbeTor).ContropartitaFornitori;
                    break;
                case TipoDefaultContropartita.Proprieta:
                    ProprietaDocumentoOperativo proprietaDocumento =
                        AlbeTorCommon.GetProprietaDocumentoOperativo(AlbeTor, mFamiglia, Entity.CodiceProprieta);
                    contropartita = proprietaDocumento.Contropartita;
                    break;
            }
            return contropartita;
        }

        /// <summary>
        /// Computes the row's CONAI quantity as net weight minus the exemption percentage whenever
        /// the registry flag or the article flag is false. Example: PesoNetto 200 with a 25%
        /// exemption gives 200 / 100 * 75 = 150.
        /// </summary>
        private void ImpostaCONAI(Pellarex.Operativi.RigaDocumentoOperativo riga, DataRow r)
        {
            if (!r.GetField<bool>("FlagSoggettoConaiAnagrafico") || !r.GetField<bool>("FlagSoggettoConai"))
            {
                riga.QuantitaConai = riga.PesoNetto / 100m *
                                     (100m - riga.PercentualeEsenzioneConai);
            }
            // When header and footer are imported and an exemption is present, the same flag
            // condition resets the exemption, quantity and contribution to zero, replacing the
            // quantity computed above.
            if (mImportaTestaCoda && riga.PercentualeEsenzioneConai != 0)
            {
                if (!r.GetField<bool>("FlagSoggettoConaiAnagrafico") ||
                    !r.GetField<bool>("FlagSoggettoConai"))
                {
                    riga.PercentualeEsenzioneConai = 0;
                    riga.QuantitaConai = 0;
                    riga.ImportoContributoConaiTONEURO = 0;
                }
            }
         }

        /// <summary>
        /// Weights, cubage and packages are computed only for goods rows; notes, DDT blocks,
        /// direction rows and rows of type Nessuno are left unchanged.
        /// </summary>
        private void ImpostaPesiColliArticoloDaImportazione(Pellarex.Operativi.RigaDocumentoOperativo riga, DataRow r)
        {
            if (riga.TipoRiga != TipoRigaDocumento.Nota && riga.TipoRiga != TipoRigaDocumento.BloccoDDT &&
                riga.TipoRiga != TipoRigaDocumento.Nessuno &&
                riga.TipoRiga != TipoRigaDocumento.Direzionale)
            {
                // Both branches use the same test: the article data counts as unset when package
                // count, gross weight, cubage and net weight in the row are all zero.
                var datiSchedaArticoloNonImpostati = false;

                if (!r.GetField<bool>("FlagSoggettoConai"))
                {
                    datiSchedaArticoloNonImpostati =
                        r.GetField<int>("NrColli") == 0 &&
                        r.GetField<decimal>("PesoLordo") == 0m &&
                        r.GetField<decimal>("Cubaggio") == 0m &&
                        r.GetField<decimal>("PesoNetto") == 0m;
                }
                else
                {
                    datiSchedaArticoloNonImpostati =
                        r.GetField<int>("NrColli") == 0 &&
                        r.GetField<decimal>("PesoLordo") == 0m &&
                        r.GetField<decimal>("Cubaggio") == 0m &&
                        r.GetField<decimal>("PesoNetto") == 0m;
                }

                // Quantity to ship in base units, for example 10 to ship with conversion factor 12
                // gives 120.
                var qtaStampaBase = r.GetField<decimal>("QtaDaEvadere") * r.GetField<decimal>("FattoreConversione");

                // With no article data, the per-unit import weights and the cubage column are
                // multiplied by the base quantity.
                if (datiSchedaArticoloNonImpostati)
                {
                    riga.PesoNetto = r.GetField<decimal>("PesoNettoImp") * qtaStampaBase;
                    riga.PesoLordo = r.GetField<decimal>("PesoLordoImp") * qtaStampaBase;
                    riga.Cubaggio = r.GetField<decimal>("Cubaggio") * qtaStampaBase;

                    // Packages are rounded up: 120 pieces at 50 per package gives floor 2 with a
                    // remainder of 0.4, so 3 packages.
                    if (r.GetField<decimal>("NrPezziPerCollo") != 0)
                    {
                        var colli = Convert.ToInt32(Math.Floor(qtaStampaBase / r.GetField<decimal>("NrPezziPerCollo")));
                        if (qtaStampaBase / r.GetField<decimal>("NrPezziPerCollo") - colli != 0)
                        {
                            colli = colli + 1;
                        }

                        riga.NumeroColli = colli;
                    }
                    else
                    {
                        if (r.GetField<int>("NrColli") != 0)
                        {
                            riga.NumeroColli =
                                Convert.ToInt32(Math.Floor(r.GetField<decimal>("NrPezziPerCollo") * qtaStampaBase));
                        }
                    }
                }
                else if (r.GetField<decimal>("QtaBase") != 0)
                {
                    // Otherwise the row's totals are stated for QtaBase units and are scaled to
                    // the shipped quantity; the zero check on QtaBase prevents division by zero.
                    // Example: net weight 30 for QtaBase 60 and 120 to ship gives 60.
                    riga.PesoNetto =
                        r.GetField<decimal>("PesoNetto") / r.GetField<decimal>("QtaBase") * qtaStampaBase;
                    riga.PesoLordo =
                        r.GetField<decimal>("PesoLordo") / r.GetField<decimal>("QtaBase") * qtaStampaBase;
                    riga.Cubaggio =
                        r.GetField<decimal>("Cubaggio") / r.GetField<decimal>("QtaBase") * qtaStampaBase;
                    // Packages scale the same way but are rounded down: 4 packages for 60 units
                    // with 90 to ship gives floor(6.0) = 6, and with 100 to ship floor(6.67) = 6.
                    riga.NumeroColli = Convert.ToInt32(Math.Floor(r.GetField<int>("NrColli") * qtaStampaBase /
                                                                  r.GetField<decimal>("QtaBase")));
                }
            }
        }
	}
}
