/*
 * Fills in the rows of an imported document according to the source and destination document
 * types. Quantities are converted from the source row's outstanding quantity, warehouse movement
 * reasons are copied from the header, and the warehouse is redirected to a quality acceptance
 * warehouse where the quality module applies. VAT, ledger account, analytics and price lists are
 * then set through other engine methods. CalcolaConsuntivoPF gives a unit cost for a work-order
 * finished-product row, either from one cost source or by summing its linked component rows
 * weighted per finished unit. EliminaCoordinateOrdineFornitore applies the same acceptance test as
 * ImpostaRigaOrdineFornitore to blank the location coordinates of the matching movement details.
 * The methods share the engine's Entity, AlbeTor, mSource/mDestination and
 * mDocumentoOperativoEntity.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Pellarex.Agenti;
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.DistintaBase;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using Pellarex.Fido;
using Pellarex.Magazzino;
using Pellarex.Operativi;
using Pellarex.Qualita;
using Pellarex.Terzisti;
using Pellarex.Vendite;
using Pellarex.Acquisti;
using AlbeTorCommon = Pellarex.Common.AlbeTorCommon;

namespace Pellarex.Importatore
{
	/// <summary>
	/// Engine per la gestione delle funzioni di trattamento dei dati
	/// </summary>
	public partial class ImportatoreEngine : ModalEngineBase
    {
        #region Metodi privati
        /// <summary>
        /// Both the row and, in the component branch, each linked row are cast to
        /// RigaDocumentoOrdineDiLavorazione, so rows of another type raise InvalidCastException.
        /// The result is a cost per unit of the finished product's quantity.
        /// </summary>
        private decimal CalcolaConsuntivoPF(IEnumerable<RigaDocumentoOperativo> righe, RigaDocumentoOperativo riga)
        {
            decimal retVal = 0;
            TipoValorizzazioneProdottoFinitoSemilavorati tipoValorizzazione = ((RigaDocumentoOrdineDiLavorazione)riga).TipoValorizzazioneCosto;
            // For CostoOrdine the method returns 0 straight away, so the order-cost value never
            // comes from this method.
            if (tipoValorizzazione == TipoValorizzazioneProdottoFinitoSemilavorati.CostoOrdine)
            {
                return 0;
            }
            decimal qtaPf = riga.Quantita;

            // The valuation date is the parent's registration date when the parent document date
            // is set, and otherwise the user's application date. Every cost lookup below uses it.
            DateTime dataValorizzazione = DBHelper.NullDateValue;
            if (!DBHelper.IsNullDate(Entity.DataDocumentoPadre))
                dataValorizzazione = Entity.DataRegistrazionePadre;
            else
                dataValorizzazione = UserContext.Current.DataApplicazione;

            // The product is read as of the valuation date. In the single-source branch only its
            // CostoAcquisto is used, for UltimoCostoAcquisto.
            ProdottiOperativi prodotto = Common.AlbeTorCommon.GetProdottiArticoli(AlbeTor, riga.Articolo, dataValorizzazione);
            ArticoloMagazzinoDataLayer md = CreateDataLayer<ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer");
            // This relies on enum order. Values below Esplosione price the article itself from one
            // source. Esplosione and every higher value build the cost from the component rows
            // linked to this row.
            if (tipoValorizzazione < TipoValorizzazioneProdottoFinitoSemilavorati.Esplosione && tipoValorizzazione != TipoValorizzazioneProdottoFinitoSemilavorati.CostoOrdine)
            {
                switch (tipoValorizzazione)
                {
                    case TipoValorizzazioneProdottoFinitoSemilavorati.CostoOrdine:
                        retVal = riga.ValoreUnitario;
                        break;
                    case TipoValorizzazioneProdottoFinitoSemilavorati.CostoStandard:
                        retVal = md.CostoStandard(riga.Articolo);
                        break;
                    case TipoValorizzazioneProdottoFinitoSemilavorati.CostoMedio:
                        // Average and last cost are looked up in the warehouse (Magazzino) that
                        // owns the row's Deposito1.
                        retVal = md.CostoMedio(riga.Articolo, AlbeTorCommon.GetDeposito(AlbeTor, riga.Deposito1).Magazzino, dataValorizzazione);
                        break;
                    case TipoValorizzazioneProdottoFinitoSemilavorati.UltimoCostoAcquisto:
                        retVal = prodotto.CostoAcquisto;
                        break;
                    case TipoValorizzazioneProdottoFinitoSemilavorati.UltimoCosto:
                        retVal = md.UltimoCosto(riga.Articolo, AlbeTorCommon.GetDeposito(AlbeTor, riga.Deposito1).Magazzino, dataValorizzazione);
                        break;
                }
            }
            else
            {
                List<RigaDocumentoOperativo> listRighePF = null;

                bool finded = false;
                if (tipoValorizzazione == TipoValorizzazioneProdottoFinitoSemilavorati.Esplosione)
                {
                    // Esplosione drops progress rows (Avanzamento) and RigaNonMiaAbilitata rows.
                    // For ordinals 8 to 13 only progress rows are dropped, so RigaNonMiaAbilitata
                    // rows stay in and are valued at their stored price below. Any other value
                    // keeps all rows.
                    listRighePF = righe.Where(a => a.TipoRiga != TipoRigaDocumento.Avanzamento && a.TipoRiga != TipoRigaDocumento.RigaNonMiaAbilitata).ToList();
                    finded = true;
                }
                else if ((int)tipoValorizzazione >= 8 && (int)tipoValorizzazione <= 13)
                {
                    listRighePF = righe.Where(a => a.TipoRiga != TipoRigaDocumento.Avanzamento).ToList();
                    finded = true;
                }
                // Narrows the list to rows of the same document whose RigaCollegata points at this
                // row's IdRiga, that is, the components of this finished product.
                if (finded)
                    listRighePF = listRighePF.Where(a => a.IdDocumento == riga.IdDocumento && a.RigaCollegata == riga.IdRiga).ToList();
                else
                    listRighePF = righe.Where(a => a.IdDocumento == riga.IdDocumento && a.RigaCollegata == riga.IdRiga).ToList();
                foreach (RigaDocumentoOperativo righaCoinvolta in listRighePF)
                {
                    decimal qtaConm = righaCoinvolta.Quantita;
                    decimal costoConsunt = 0;
                    // A component with zero quantity adds nothing and is not valued at all.
                    if (qtaConm != 0)
                    {
                        if (righaCoinvolta.TipoRiga != TipoRigaDocumento.RigaNonMiaAbilitata)
                        {
                            // Each component is priced by its own TipoValorizzazioneCosto, not by
                            // the finished product's.
                            switch (((RigaDocumentoOrdineDiLavorazione)righaCoinvolta).TipoValorizzazioneCosto)
                            {
                                case TipoValorizzazioneProdottoFinitoSemilavorati.CostoOrdine:
                                    costoConsunt = righaCoinvolta.ValoreUnitario;
                                    break;
                                case TipoValorizzazioneProdottoFinitoSemilavorati.CostoStandard:
                                    costoConsunt = md.CostoStandard(righaCoinvolta.Articolo);
                                    break;
                                case TipoValorizzazioneProdottoFinitoSemilavorati.CostoMedio:
                                    // Components take the warehouse of Deposito2, while the
                                    // single-source branch above uses Deposito1.
                                    costoConsunt = md.CostoMedio(righaCoinvolta.Articolo, AlbeTorCommon.GetDeposito(AlbeTor, righaCoinvolta.Deposito2).Magazzino, dataValorizzazione);
                                    break;
                                case TipoValorizzazioneProdottoFinitoSemilavorati.UltimoCostoAcquisto:
                                    ProdottiOperativi ultCosto = Common.AlbeTorCommon.GetProdottiArticoli(AlbeTor, righaCoinvolta.Articolo, dataValorizzazione);
                                    // The last purchase cost is per purchase unit. When the row
                                    // unit differs, it is multiplied by the conversion factor
                                    // (cost 10 with factor 0.5 gives 5), and the converted value
                                    // is also written back into the component's ValoreUnitario.
                                    if (ultCosto.UnitaMisuraAcquisto != righaCoinvolta.UnitaMisura)
                                    {
                                        decimal fatt = md.FattConvUnMis(righaCoinvolta.Articolo, ultCosto.UnitaMisuraAcquisto, righaCoinvolta.UnitaMisura);
                                        costoConsunt = ultCosto.CostoAcquisto * fatt;
                                        righaCoinvolta.ValoreUnitario = costoConsunt;
                                    }
                                    else
                                        costoConsunt = ultCosto.CostoAcquisto;
                                    break;
                                case TipoValorizzazioneProdottoFinitoSemilavorati.UltimoCosto:
                                    costoConsunt = md.UltimoCosto(righaCoinvolta.Articolo, AlbeTorCommon.GetDeposito(AlbeTor, righaCoinvolta.Deposito2).Magazzino, dataValorizzazione);
                                    break;
                                // Any remaining valuation type is priced through the
                                // bill-of-materials layer. It uses the explosion parameters of the
                                // "ORDP" production family, the component's revision and its
                                // Deposito2.
                                default:
                                    DistintaBaseDataLayer distintaDL = CreateDataLayer<DistintaBaseDataLayer>("DistintaBaseDataLayer");
                                    ParametriEsplosioneDistintaBase parametriEsplosione = AlbeTorDistintaBase.GetParametriEsplosioneDistintaBase(AlbeTor, "ORDP", TipoFamigliaDocumento.Produzione);
                                    costoConsunt = distintaDL.GetValoreSemilavorato(righaCoinvolta.Articolo, righaCoinvolta.IdRevisioneSemilavorato, dataValorizzazione, ((RigaDocumentoOrdineDiLavorazione)righaCoinvolta).TipoValorizzazioneCosto, parametriEsplosione.ConsideraDateValidita, parametriEsplosione.ConsideraPercentualiDiScarto, righaCoinvolta.Deposito2);
                                    break;
                            }
                            // Costs from the other cases are converted from the base unit to the
                            // row unit when the two differ. UltimoCostoAcquisto is excluded
                            // because its case has already converted to the row unit.
                            if (righaCoinvolta.UnitaMisuraBase != righaCoinvolta.UnitaMisura && ((RigaDocumentoOrdineDiLavorazione)righaCoinvolta).TipoValorizzazioneCosto != TipoValorizzazioneProdottoFinitoSemilavorati.UltimoCostoAcquisto)
                            {
                                decimal fatt = md.FattConvUnMis(righaCoinvolta.Articolo, righaCoinvolta.UnitaMisura);
                                costoConsunt *= fatt;
                            }
                            // Adds the component cost scaled by component quantity per finished
                            // unit. For example, qtaPf 10, component quantity 20 and cost 3 add 3
                            // × 2 = 6. A finished-product quantity of 0 makes the decimal division
                            // throw DivideByZeroException.
                            retVal += costoConsunt * (qtaConm / qtaPf);
                        }
                        else
                        {
                            // RigaNonMiaAbilitata components count at their stored unit value,
                            // with no lookup and no unit conversion.
                            costoConsunt = righaCoinvolta.ValoreUnitario;
                            retVal += costoConsunt * (qtaConm / qtaPf);
                        }
                    }
                }
            }
            return retVal;
        }


        /// <summary>
        /// Note rows are left untouched. SemiLavoratoStessaCodificaPF rows are turned into plain
        /// Articolo rows before the rest of the setup.
        /// </summary>
        protected virtual void ImpostaRigaDDTRicevutoDaCliente(RigaDocumentoOperativo riga, DataRow r)
        {
            if (riga.TipoRiga != TipoRigaDocumento.Nota)
            {
                decimal fatKgUnMis;
                ProdottiOperativi prodotto = Common.AlbeTorCommon.GetProdottiArticoli(AlbeTor, riga.Articolo);
                if (riga.TipoRiga == TipoRigaDocumento.SemiLavoratoStessaCodificaPF)
                {
                    riga.TipoRiga = TipoRigaDocumento.Articolo;
                }
                if (prodotto.IsValid)
                {
                    ArticoloMagazzinoDataLayer md = CreateDataLayer<ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer");
                    // fatKgUnMis is 1 when the row already uses the purchase unit. Otherwise it is
                    // the factor between the purchase unit and the row unit.
                    if (prodotto.UnitaMisuraAcquisto == riga.UnitaMisura)
                    {
                        fatKgUnMis = 1;
                    }
                    else
                    {
                        fatKgUnMis = md.FattConvUnMis(riga.Articolo, prodotto.UnitaMisuraAcquisto, riga.UnitaMisura);
                    }

                    // fatKgMagUnMis stays 0 unless the purchase and base units match, and only
                    // then does the guard below let the quantities be rewritten.
                    decimal fatKgMagUnMis = 0;
                    if (prodotto.UnitaMisuraAcquisto == prodotto.UnitaMisuraBase)
                    {
                        if (prodotto.UnitaMisuraAcquisto == prodotto.UnitaMisuraBase)
                        {
                            fatKgMagUnMis = 1;
                        }
                        else
                        {
                            fatKgMagUnMis = md.FattConvUnMis(riga.Articolo, prodotto.UnitaMisuraAcquisto);
                        }
                    }

                    if (fatKgUnMis > 0 && fatKgMagUnMis > 0)
                    {
                        // QtaDaEvadere must be a non-null decimal in the source row, or the cast
                        // throws. For example, 5 outstanding with factor 1 gives Quantita 5 and
                        // QuantitaBase 5 / 1 = 5, both rounded by ArrotondaQuantita. The row then
                        // switches to the purchase unit.
                        riga.Quantita = ProdottiBase.ArrotondaQuantita((decimal)r["QtaDaEvadere"] * fatKgUnMis);
                        riga.QuantitaBase = ProdottiBase.ArrotondaQuantita(riga.Quantita / fatKgMagUnMis);
                        riga.UnitaMisura = prodotto.UnitaMisuraAcquisto;
                        riga.FattoreConversione = fatKgMagUnMis;
                    }
                }

                // Movement reasons are copied from the header's first warehouse reason. When that
                // reason is not a warehouse-to-warehouse transfer, the second reason is blanked
                // with a neutral sign so that no second movement is implied.
                if (riga.TipoRiga != TipoRigaDocumento.RigaNonMiaAbilitata && !string.IsNullOrWhiteSpace(Entity.CausaleMagazzino1))
                {
                    CausaliMagazzino c = Common.AlbeTorCommon.GetCausaliMagazzino(AlbeTor, Entity.CausaleMagazzino1);
                    riga.Causale1 = c.Causale;
                    riga.Causale1_FlagQtaDisponibile = c.FlagQtaDisponibile;
                    riga.Causale1_MovimentoDaDepositoADeposito = c.MovimentoDaDepositoADeposito;
                    if (!riga.Causale1_MovimentoDaDepositoADeposito)
                    {
                        riga.Causale2 = "";
                        riga.Causale2_FlagQtaDisponibile = Segno.PositivoInUscita;
                        riga.Causale2_MovimentoDaDepositoADeposito = false;
                    }
                }
                // The ledger account comes from the article, and the sales price lists are applied
                // last, after quantity and unit are settled.
                riga.ContoContabile = ImpostaContropartita(riga.Articolo);
                ImpostaListiniVendite(riga);
            }
        }

        /// <summary>
        /// When quality is licensed and the row's inspection class is valid, has an
        /// incoming-inspection step and the first reason's sign is Positivo, the row is redirected
        /// to the class's acceptance warehouse. That warehouse's location settings and quality type
        /// are copied onto the row.
        /// </summary>
        protected void ImpostaRigaOrdineFornitore(RigaDocumentoOperativo riga, DataRow r)
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Qualita) && riga.IdClasseCollaudo != 0)
            {
                ClasseCollaudi cdq = AlbeTorGestioneQualita.GetClasseCollaudo(AlbeTor, riga.IdClasseCollaudo);
                if (cdq.IsValid && riga.Causale1_FlagQtaDisponibile == Segno.Positivo)
                {
                    if (cdq.RigheCicliCollaudo.Any(a => a.ControlloIngresso))
                    {
                        riga.Deposito1 = cdq.DepositoAccettazione;
                        Common.Deposito d = Common.AlbeTorCommon.GetDeposito(AlbeTor, riga.Deposito1);
                        riga.Deposito1_GestisceUbicazioni = d.GestisceUbicazioni;
                        riga.Deposito1_NumeroCoordinate = d.NumeroCoordinate;
                        riga.Deposito1_UbicazioniFacoltative = d.UbicazioniFacoltative;
                        riga.Deposito1_TipoDepositoQualita = d.TipologiaDepositoQualita;
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same conditions as ImpostaRigaOrdineFornitore, row by row over
        /// mDocumentoOperativoEntity. For each matching row, the location coordinates (ids and
        /// texts) of every movement detail with the same IdDocumento and IdRiga are cleared.
        /// </summary>
        protected void EliminaCoordinateOrdineFornitore(List<RigaDettaglioMovimentazioneBase> dettaglioMovimentazione)
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Qualita))
            {
                foreach (RigaDocumentoOperativo riga in mDocumentoOperativoEntity.GetRigheDocumento())
                {
                    if (riga.IdClasseCollaudo != 0)
                    {
                        ClasseCollaudi cdq = AlbeTorGestioneQualita.GetClasseCollaudo(AlbeTor, riga.IdClasseCollaudo);
                        if (cdq.IsValid && riga.Causale1_FlagQtaDisponibile == Segno.Positivo)
                        {
                            if (cdq.RigheCicliCollaudo.Any(a => a.ControlloIngresso))
                            {
                                // The query is lazy, but the loop only changes properties of the
                                // detail items and never the list, so iterating it is valid.
                                IEnumerable<RigaDettaglioMovimentazioneBase> toDelete = dettaglioMovimentazione.Where(a => a.IdDocumento == riga.IdDocumento && a.IdRiga == riga.IdRiga);
                                foreach (RigaDettaglioMovimentazioneBase r in toDelete)
                                {
                                    r.IdCoordinataX = 0;
                                    r.IdCoordinataY = 0;
                                    r.IdCoordinataZ = 0;
                                    r.IdCoordinataW = 0;
                                    r.CoordinataX = string.Empty;
                                    r.CoordinataY = string.Empty;
                                    r.CoordinataZ = string.Empty;
                                    r.CoordinataW = string.Empty;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// RigaNonMiaAbilitata and Note rows are skipped. The quantity and reason steps match
        /// ImpostaRigaDDTRicevutoDaCliente, and the warehouse, VAT, analytics and purchase price
        /// lists are then set.
        /// </summary>
        protected virtual void ImpostaRigaOrdineCliente(RigaDocumentoOperativo riga, DataRow r)
        {
            if (riga.TipoRiga != TipoRigaDocumento.RigaNonMiaAbilitata && riga.TipoRiga != TipoRigaDocumento.Nota)
            {
                decimal fatKgUnMis;
                ProdottiOperativi prodotto = AlbeTorCommon.GetProdottiArticoli(AlbeTor, riga.Articolo);
                if (prodotto.IsValid)
                {
                    ArticoloMagazzinoDataLayer md = CreateDataLayer<ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer");
                    if (prodotto.UnitaMisuraAcquisto == riga.UnitaMisura)
                    {
                        fatKgUnMis = 1;
                    }
                    else
                    {
                        fatKgUnMis = md.FattConvUnMis(riga.Articolo, prodotto.UnitaMisuraAcquisto, riga.UnitaMisura);
                    }

                    decimal fatKgMagUnMis = 0;
                    if (prodotto.UnitaMisuraAcquisto == prodotto.UnitaMisuraBase)
                    {
                        if (prodotto.UnitaMisuraAcquisto == prodotto.UnitaMisuraBase)
                        {
                            fatKgMagUnMis = 1;
                        }
                        else
                        {
                            fatKgMagUnMis = md.FattConvUnMis(riga.Articolo, prodotto.UnitaMisuraAcquisto);
                        }
                    }

                    if (fatKgUnMis > 0 && fatKgMagUnMis > 0)
                    {
                        // Same conversion as in the delivery-note case: outstanding quantity times
                        // the row-to-purchase factor, rounded, with the base quantity derived by
                        // dividing by fatKgMagUnMis.
                        riga.Quantita = ProdottiBase.ArrotondaQuantita((decimal)r["QtaDaEvadere"] * fatKgUnMis);
                        riga.QuantitaBase = ProdottiBase.ArrotondaQuantita(riga.Quantita / fatKgMagUnMis);
                        riga.UnitaMisura = prodotto.UnitaMisuraAcquisto;
                        riga.FattoreConversione = fatKgMagUnMis;
                    }
                }

                if (!string.IsNullOrWhiteSpace(Entity.CausaleMagazzino1))
                {
                    CausaliMagazzino c = Common.AlbeTorCommon.GetCausaliMagazzino(AlbeTor, Entity.CausaleMagazzino1);
                    riga.Causale1 = c.Causale;
                    riga.Causale1_FlagQtaDisponibile = c.FlagQtaDisponibile;
                    riga.Causale1_MovimentoDaDepositoADeposito = c.MovimentoDaDepositoADeposito;
                    if (!riga.Causale1_MovimentoDaDepositoADeposito)
                    {
                        riga.Causale2 = "";
                        riga.Causale2_FlagQtaDisponibile = Segno.PositivoInUscita;
                        riga.Causale2_MovimentoDaDepositoADeposito = false;
                    }
                }

                // Only a customer order turned into a supplier order takes the quality path. Here
                // the inspection class is read from the source DataRow, not from the row, and no
                // incoming-inspection step is required.
                if (mSource == TipologiaDocumento.OrdineDaCliente && mDestination == TipologiaDocumento.OrdineAFornitore)
                {
                    if (LicenseHelper.IsEnabled(ModuliGestionali.Qualita) && DataTableHelper.GetField<int>(r, "IdClasseCollaudo") != 0)
                    {
                        ClasseCollaudi cdq = AlbeTorGestioneQualita.GetClasseCollaudo(AlbeTor, DataTableHelper.GetField<int>(r, "IdClasseCollaudo"));
                        if (cdq.IsValid)
                        {
                            ((RigaDocumentoOrdineDaCliente)riga).DepositoDefault = riga.Deposito1;
                            riga.Deposito1 = cdq.DepositoAccettazione;
                            Common.Deposito d = AlbeTorCommon.GetDeposito(AlbeTor, riga.Deposito1);
                            riga.Deposito1 = d.CodiceDeposito;
                            riga.Deposito1_GestisceUbicazioni = d.GestisceUbicazioni;
                            riga.Deposito1_NumeroCoordinate = d.NumeroCoordinate;
                            riga.Deposito1_UbicazioniFacoltative = d.UbicazioniFacoltative;
                        }
                    }
                }
                else if (!string.IsNullOrWhiteSpace(Entity.Deposito1))
                {
                    Common.Deposito d = AlbeTorCommon.GetDeposito(AlbeTor, Entity.Deposito1);
                    riga.Deposito1 = d.CodiceDeposito;
                    riga.Deposito1_GestisceUbicazioni = d.GestisceUbicazioni;
                    riga.Deposito1_NumeroCoordinate = d.NumeroCoordinate;
                    riga.Deposito1_UbicazioniFacoltative = d.UbicazioniFacoltative;
                }
                // Finished-product rows become plain Articolo rows in the resulting order.
                if (riga.TipoRiga == TipoRigaDocumento.ProdottoFinito)
                {
                    riga.TipoRiga = TipoRigaDocumento.Articolo;
                }
                // VAT follows the product read above. Analytics are taken from the source DataRow
                // before the price lists are applied.
                riga.Iva = GetCodiceIva(prodotto);
                riga.ContoContabile = ImpostaContropartita(riga.Articolo);
                ImpostaAnalitica(riga, r);
                ImpostaListini(riga);
            }
        }

        /// <summary>
        /// RigaNonMiaAbilitata and Note rows are skipped. Quantities and warehouse are left as
        /// imported, and only row type, VAT, account, analytics and price lists are set.
        /// </summary>
        protected virtual void ImpostaRigaRichiestaDiAcquisto(RigaDocumentoOperativo riga, DataRow r)
        {
            if (riga.TipoRiga != TipoRigaDocumento.RigaNonMiaAbilitata && riga.TipoRiga != TipoRigaDocumento.Nota)
            {
                ProdottiOperativi prodotto = AlbeTorCommon.GetProdottiArticoli(AlbeTor, riga.Articolo);
                // When the destination is a finished-product work order, Articolo rows are marked
                // as semi-finished items with the same code as the finished product.
                if (Entity.Destination == TipologiaDocumento.OrdineDiLavorazionePF && riga.TipoRiga == TipoRigaDocumento.Articolo)
                {
                    riga.TipoRiga = TipoRigaDocumento.SemiLavoratoStessaCodificaPF;
                }
                riga.Iva = GetCodiceIva(prodotto);
                riga.ContoContabile = ImpostaContropartita(riga.Articolo);
                // Analytics come from the purchase request row, except when the destination is
                // Classefor.
                if (mDestination != TipologiaDocumento.Classefor)
                {
                    ImpostaAnaliticaDaRDA(riga, r);
                }
                // Price lists are applied only when the destination document has a counterparty
                // (ControparteDestination not 0).
                if (Entity.ControparteDestination != 0)
                {
                    ImpostaListini(riga);
                }
            }
        }
        #endregion
    }
}
