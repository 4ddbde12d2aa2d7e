/*
 * Builds receipt (scontrino) document rows on top of the movement-row provider. The base class's
 * factory hooks are overridden so that it creates RigaScontrinoResult entities and reads
 * RigaScontrinoParamEntity parameters. FillRigaMovimentoResult fills one row: it settles the row
 * type, then either hands stock-managed articles to the base fill or sets quantity, description,
 * units, conversion factor and prices itself. GetCodiceIva and ImpostaPrezzi share the cached VAT
 * rate, so a code resolved first is reused when prices are looked up. The purchase value is set
 * only when the fiscal receipt module is licensed, using the warehouse picked by
 * DeterminaMagazzino.
 */
namespace Pellarex.Magazzino
{
	using Pellarex.Common;
	using Pellarex.Enum;
	using Pellarex.EstroAF;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Data;
	using System.Linq;
	using System.Text;

    public class RigaScontrinoResultDataInfoProvider : RigaMovimentoResultDataInfoProvider
    {

        /// <summary>
        /// The entity name is ignored; every entity this provider describes is a
        /// RigaScontrinoResult.
        /// </summary>
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(RigaScontrinoResult);
        }

        /// <summary>
        /// The name is ignored here too, so the parameter object is always expected to be a
        /// RigaScontrinoParamEntity.
        /// </summary>
        protected override Type GetGenericParameterType(string ediName)
        {
            return typeof(RigaScontrinoParamEntity);
        }

        /// <summary>
        /// Cached VAT rate. GetCodiceIva reloads it whenever the resolved code changes, and
        /// ImpostaPrezzi reloads it when it is null or differs from the row's code.
        /// </summary>
        protected AliquotaIva mAliquotaIva;

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            return base.CreateEDI(entityName);
        }

        /// <summary>
        /// The shared builder is always called with the receipts document type. The parameter is
        /// read with an "as" cast, so it arrives as null when EDIParam is another type.
        /// Cast&lt;RigaScontrinoResult&gt;() throws InvalidCastException if any built element is
        /// not a receipt row.
        /// </summary>
        protected override EntityDataInfoBase[] CreateEDIArray(string entityName)
        {
            RigaScontrinoParamEntity paramt = this.EDIParam as RigaScontrinoParamEntity;
            EntityDataInfoBase[] returnValue = (from e in CreateEDIArrayPrivate(entityName, paramt, TipologiaDocumento.Scontrini)
                                                select e).Cast<RigaScontrinoResult>().ToArray();
            return returnValue;
        }

        /// <summary>
        /// Overriding these two factories makes the base class build receipt rows and receipt
        /// lists, which EntityInstanceScontrino depends on.
        /// </summary>
        protected override RigaMovimentoResult CreateEntityInstance()
        {
            return new RigaScontrinoResult();
        }

        protected override System.Collections.IList CreateEntityList()
        {
            return new List<RigaScontrinoResult>();
        }

        /// <summary>
        /// Returns null when mEntityInstance is not a RigaScontrinoResult. The fill code below
        /// assumes CreateEntityInstance produced the instance.
        /// </summary>
        public RigaScontrinoResult EntityInstanceScontrino
        {
            get { return this.mEntityInstance as RigaScontrinoResult; }
        }

        /// <summary>
        /// Fills the current receipt row from the row parameters, in two main paths. Articles are
        /// filled by the base class, or locally when they are not managed in stock. Every other row
        /// type is filled from a services/products lookup.
        /// </summary>
        protected override void FillRigaMovimentoResult()
        {
            #region parametri documento e tipo documento
            // With no explicit row type, the type comes from the article master table. An unknown
            // article gives Nessuno, which sends the row down the non-article path.
            RigaScontrinoParamEntity riga = this.mParametriRigaMovimento as RigaScontrinoParamEntity;
            if (riga.TipoRiga == TipoRigaDocumento.Nessuno)
            {
                EntityInstanceScontrino.TipoRiga = GetTipoProdotto(riga.Articolo);
            }
            else            
            {
                EntityInstanceScontrino.TipoRiga = riga.TipoRiga;
            }
            #endregion parametri documento e tipo documento

            if (EntityInstanceScontrino.TipoRiga == TipoRigaDocumento.Articolo) 
            {
                #region TipoRigaDocumento.Articolo
                // For receipts the department comes from the article. The VAT code on the row
                // wins; otherwise it is derived, which also refreshes the cached rate.
                if (this.mParametriRigaMovimento.TipoDocumento == TipologiaDocumento.Scontrini) 
                {
                    EntityInstanceScontrino.Reparto = this.mProdottoArticolo.Reparto;
                    if (!string.IsNullOrEmpty(riga.Iva))
                    {
                        EntityInstanceScontrino.Iva = riga.Iva;
                    }
                    else
                    {
                        EntityInstanceScontrino.Iva = GetCodiceIva(this.mProdottoArticolo);
                    }
                }



                // Articles not managed in stock skip the base fill, so quantity, units and prices
                // have to be set here.
                if (mProdottoArticolo.NoMagazzino)// se noMagazzino non vado a determinare la quantità nel deposito
                {
                    EntityInstanceScontrino.Articolo = this.mParametriRigaMovimento.Articolo;
                    // Repeats the VAT choice made above for receipts, so the row keeps the row's
                    // code or the derived one.
                    if (this.mParametriRigaMovimento.TipoDocumento == TipologiaDocumento.Scontrini)
                    {
                        if (!string.IsNullOrEmpty(riga.Iva))
                        {
                            EntityInstanceScontrino.Iva = riga.Iva;
                        }
                        else
                        {
                            EntityInstanceScontrino.Iva = GetCodiceIva(this.mProdottoArticolo);
                        }
                    }
                    // A zero quantity is treated as one unit.
                    if (riga.Quantita != 0.0M)
                    {
                        EntityInstanceScontrino.Quantita = riga.Quantita;
                    }
                    else
                    {
                        EntityInstanceScontrino.Quantita = 1M;
                    }
                    // A blank or whitespace description falls back to the article's own
                    // description.
                    if (riga.Descrizione != null && !string.IsNullOrWhiteSpace(riga.Descrizione))
                    {
                        EntityInstanceScontrino.Descrizione = riga.Descrizione;
                    }
                    else
                    {
                        EntityInstanceScontrino.Descrizione = mProdottoArticolo.Descrizione;
                    }
                    // A blank unit falls back to the article's sales unit. A unit given on the row
                    // is always kept.
                    if (string.IsNullOrWhiteSpace(riga.UnitaMisura))
                    {
                        if (EntityInstanceScontrino.TipoRiga != TipoRigaDocumento.Pedaggio)
                        {
                            EntityInstanceScontrino.UnitaMisura = mProdottoArticolo.UnitaMisuraVendita;
                        }
                    }
                    else
                    {
                        EntityInstanceScontrino.UnitaMisura = riga.UnitaMisura;
                    }
                    EntityInstanceScontrino.UnitaMisuraBase = mProdottoArticolo.UnitaMisuraBase;
                    // The variable-factor flag comes from the article. The condition below reads
                    // this value, so it has to be copied first.
                    mEntityInstance.FattoreConversioneVariabile = mProdottoArticolo.FattoreConversioneVariabile;
                    // A factor given on the row is used only if it is nonzero and the article
                    // allows a variable factor. Example: quantity 3 with factor 2.5 gives
                    // QuantitaBase 7.5 before ArrotondaQuantita rounds it.
                    if (riga.FattoreConversione != 0 && mEntityInstance.FattoreConversioneVariabile)
                    {
                        EntityInstanceScontrino.FattoreConversione = riga.FattoreConversione;
                        EntityInstanceScontrino.QuantitaBase = ProdottiBase.ArrotondaQuantita(mEntityInstance.Quantita * mEntityInstance.FattoreConversione);
                    }
                    else
                    {
                        #region fattore conversione
                        // Selling in the base unit means a factor of 1 and a base quantity equal
                        // to the quantity. Any other unit reads the factor for that article and
                        // unit from the data layer.
                        if (EntityInstanceScontrino.UnitaMisura == mProdottoArticolo.UnitaMisuraBase)
                        {
                            EntityInstanceScontrino.FattoreConversione = 1;
                            EntityInstanceScontrino.QuantitaBase = mEntityInstance.Quantita;
                        }
                        else
                        {
                            // The data layer is created lazily and kept for later rows and for
                            // ImpostaValoreAcquisto.
                            if (this.mArticoloMagazzinoDAL == null)
                            {
                                mArticoloMagazzinoDAL = CreateDataLayer<ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer");
                            }
                            EntityInstanceScontrino.FattoreConversione = mArticoloMagazzinoDAL.FattConvUnMis(riga.Articolo, EntityInstanceScontrino.UnitaMisura);
                            EntityInstanceScontrino.QuantitaBase = ProdottiBase.ArrotondaQuantita(EntityInstanceScontrino.Quantita * EntityInstanceScontrino.FattoreConversione);
                        }
                        #endregion fattore conversione
                    }
                    // Runs after Iva and Quantita are set, because ImpostaPrezzi reads the row's
                    // VAT code and passes the filled entity to the price lookup.
                    ImpostaPrezzi();
                }
                else
                {
                    // Stock-managed articles are filled by the base class, which handles deposit
                    // quantities.
                    base.FillRigaMovimentoResult();
                }

                // Set after either article path, so the barcode-variant flag is always copied for
                // articles.
                EntityInstanceScontrino.GestitoneBarCodeVarianti = mProdottoArticolo.GestioneBarCodeVarianti;

				// The purchase value is computed only with the fiscal receipt module licensed.
				// Otherwise ValoreAcquisto keeps whatever it had.
				if (Pellarex.EstroAF.LicenseHelper.IsEnabled(ModuliGestionali.ScontrinoFiscale)) 
				{
					this.ImpostaValoreAcquisto(riga, this.mProdottoArticolo); 
				}
                #endregion TipoRigaDocumento.Articolo
            }
            else 
            {
                #region altri TipoRigaDocumento
                // The article code is copied as given, even when blank.
                EntityInstanceScontrino.Articolo = this.mParametriRigaMovimento.Articolo;
                ProdottiServizi serviziProdotto;
                // A blank article code uses a ProdottiServizi built with true instead of a lookup.
                // Otherwise the item is read for the document date.
                if (string.IsNullOrWhiteSpace(riga.Articolo))
                {
                    serviziProdotto = new ProdottiServizi(true);
                }
                else
                {
                    serviziProdotto = Pellarex.Common.AlbeTorCommon.GetProdottiServizi(this.AlbeTor, riga.Articolo, riga.DataDocumento);
                }
                // Same rule as for articles: the row's VAT code wins over the derived one, and
                // only for receipts.
                if (this.mParametriRigaMovimento.TipoDocumento == TipologiaDocumento.Scontrini)
                {
                    EntityInstanceScontrino.Reparto = serviziProdotto.Reparto;
                    if (!string.IsNullOrEmpty(riga.Iva))
                    {
                        EntityInstanceScontrino.Iva = riga.Iva;
                    }
                    else
                    {
                        EntityInstanceScontrino.Iva = GetCodiceIva(serviziProdotto);
                    }
                }
                if (riga.Quantita != 0.0M)
                {
                    EntityInstanceScontrino.Quantita = riga.Quantita;
                }
                else
                {
                    EntityInstanceScontrino.Quantita = 1M;
                }
                // A service that is not catalogued always takes the row's description, even a
                // blank one, because there is no catalogue text to fall back on.
                if (EntityInstanceScontrino.TipoRiga == TipoRigaDocumento.Servizio && serviziProdotto.ServizioNonCensito)
                {
                    EntityInstanceScontrino.Descrizione = riga.Descrizione;
                }
                else if (riga.Descrizione != null && !string.IsNullOrWhiteSpace(riga.Descrizione))
                {
                    EntityInstanceScontrino.Descrizione = riga.Descrizione;
                }
                else
                {
                    EntityInstanceScontrino.Descrizione = serviziProdotto.Descrizione;
                }
                // As for articles, a blank unit becomes the sales unit, except for toll rows,
                // which are left without a unit.
                if (string.IsNullOrWhiteSpace(riga.UnitaMisura))
                {
                    if (EntityInstanceScontrino.TipoRiga != TipoRigaDocumento.Pedaggio)
                    {
                        EntityInstanceScontrino.UnitaMisura = serviziProdotto.UnitaMisuraVendita;
                    }
                }
                else
                {
                    EntityInstanceScontrino.UnitaMisura = riga.UnitaMisura;
                }
                EntityInstanceScontrino.UnitaMisuraBase = serviziProdotto.UnitaMisuraBase;
                // Same conversion rules as the article path, but using the units of the
                // services/products lookup.
                if (riga.FattoreConversione != 0 && mEntityInstance.FattoreConversioneVariabile)
                {
                    EntityInstanceScontrino.FattoreConversione = riga.FattoreConversione;
                    EntityInstanceScontrino.QuantitaBase = ProdottiBase.ArrotondaQuantita(mEntityInstance.Quantita * mEntityInstance.FattoreConversione);
                }
                else
                {
                    #region fattore conversione
                    if (EntityInstanceScontrino.UnitaMisura == serviziProdotto.UnitaMisuraBase)
                    {
                        EntityInstanceScontrino.FattoreConversione = 1;
                        EntityInstanceScontrino.QuantitaBase = mEntityInstance.Quantita;
                    }
                    else
                    {
                        // Lazy creation, as above. For a blank article code the factor lookup
                        // receives the blank code.
                        if (this.mArticoloMagazzinoDAL == null)
                        {
                            mArticoloMagazzinoDAL = CreateDataLayer<ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer");
                        }
                        EntityInstanceScontrino.FattoreConversione = mArticoloMagazzinoDAL.FattConvUnMis(riga.Articolo, EntityInstanceScontrino.UnitaMisura);
                        EntityInstanceScontrino.QuantitaBase = ProdottiBase.ArrotondaQuantita(EntityInstanceScontrino.Quantita * EntityInstanceScontrino.FattoreConversione);
                    }
                    #endregion fattore conversione
                }

                // Catalogued items go through the normal price lookup and, if licensed, get a
                // purchase value. Items not catalogued get neither a lookup nor a purchase value.
                if (!serviziProdotto.ServizioNonCensito)
                {
                    ImpostaPrezzi();

					if (Pellarex.EstroAF.LicenseHelper.IsEnabled(ModuliGestionali.ScontrinoFiscale))
					{
						this.ImpostaValoreAcquisto(riga, serviziProdotto);
					}
                }
                else
                {
                    //creo i prezzi perchè nella funzione base non li creo in questo caso
                    PrezziScontiProdottoRigaDocumento prezziProdotto = new PrezziScontiProdottoRigaDocumento(this.mParametriRigaMovimento.ValoreUnitario,
                        this.mParametriRigaMovimento.Sconto1,
                        this.mParametriRigaMovimento.Sconto2,
                        this.mParametriRigaMovimento.Sconto3,
                        this.mParametriRigaMovimento.Sconto4,
                        this.mParametriRigaMovimento.ScontoAValore,
                        this.mParametriRigaMovimento.ImportoSconto
                    );											 
                    // The prices are taken exactly from the row values, zeros included.
                    EntityInstanceScontrino.PrezziProdotto = prezziProdotto;
                }
                #endregion altri TipoRigaDocumento
            }
        }

        /// <summary>
        /// Asks the data layer for the purchase value using the receipt parameters, the row date,
        /// type and article, the sales, base and purchase units, the conversion factor and the
        /// warehouse. The product is cast to ProdottiOperativi to read the purchase unit, which
        /// throws if it is another ProdottiBase type.
        /// </summary>
        private void ImpostaValoreAcquisto(RigaScontrinoParamEntity rigaScontrinoParamEntity, ProdottiBase mProdottiOperativi)
        {
            if (this.mArticoloMagazzinoDAL == null)
            {
                mArticoloMagazzinoDAL = CreateDataLayer<ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer");
            }

            // Called after the unit and FattoreConversione are set on the entity, because both are
            // passed from there.
            ParametriScontrini parametriScontrini = Pellarex.Common.AlbeTorCommon.GetParametriScontrini(this.AlbeTor);
            string codiceMagazzino = DeterminaMagazzino();
            EntityInstanceScontrino.ValoreAcquisto = mArticoloMagazzinoDAL.ImpostaValoreAcquistoScontrino(parametriScontrini,
                rigaScontrinoParamEntity.DataDocumento,
                rigaScontrinoParamEntity.TipoRiga,
                rigaScontrinoParamEntity.Articolo,
                mProdottiOperativi.UnitaMisuraBase,
                EntityInstanceScontrino.UnitaMisura,
                ((ProdottiOperativi)mProdottiOperativi).UnitaMisuraAcquisto,
                EntityInstanceScontrino.FattoreConversione,	 
                codiceMagazzino
                );	 
        }

        /// <summary>
        /// Builds the row's prices. If the unit value or the first discount is missing (zero),
        /// prices come from the lookup, and any nonzero row values are laid over them. If both are
        /// given, the prices are built only from the row values.
        /// </summary>
        protected override void ImpostaPrezzi()
        {
            // The counterpart record is loaded once and reused while mAnagrafica stays set.
            if (this.mAnagrafica == null)
            {
                //Carico l'anagrafica
                mAnagrafica = Pellarex.Common.AlbeTorCommon.GetAnagraficaOperativa(this.AlbeTor, mParametriRigaMovimento.TipoControparte, mParametriRigaMovimento.IdAnagrafica);
            }

            PrezziScontiProdottoRigaDocumento prezziProdotto;
            // Example: ValoreUnitario 10 and Sconto1 0 take this path. The lookup runs, its unit
            // value is replaced by 10, and its Sconto1 is kept because the row gives zero.
            if (this.mParametriRigaMovimento.ValoreUnitario == 0M ||
                this.mParametriRigaMovimento.Sconto1 == 0M)
            {

                //impostazioni prezzo per il dettaglio movimentazione
                Cambio cambio = Pellarex.Common.AlbeTorCommon.GetCambio(this.AlbeTor);
                // The VAT rate is read when the row has a code and no rate for that code is cached.
                // With no rate available, 0 is passed to the price lookup.
                if (!string.IsNullOrWhiteSpace(EntityInstanceScontrino.Iva) && (this.mAliquotaIva == null || this.mAliquotaIva.Iva != EntityInstanceScontrino.Iva))
                {
                    mAliquotaIva = Pellarex.Common.AlbeTorCommon.GetAliquotaIva(this.AlbeTor, EntityInstanceScontrino.Iva);
                }
                // Takes the exchange rate, the row parameters and the partly filled entity. The
                // entity's units and quantities must already be set.
                prezziProdotto = AlbeTorCommon.GetPrezziScontiProdottoRigaDocumentoScontrino(this.AlbeTor, this.mParametriRigaMovimento, this.mEntityInstance, cambio, mAliquotaIva != null ? mAliquotaIva.Aliquota : 0M);
                // Marked valid whatever the lookup returned, so the result is treated as usable.
                prezziProdotto.IsValid = true;
                // A zero on the row means "not given", so a looked-up value is never replaced by
                // zero.
                if (this.mParametriRigaMovimento.ValoreUnitario != 0M)
                    prezziProdotto.ValoreUnitario = this.mParametriRigaMovimento.ValoreUnitario;

                if (this.mParametriRigaMovimento.Sconto1 != 0M)
                    prezziProdotto.Sconto1 = this.mParametriRigaMovimento.Sconto1;

                if (this.mParametriRigaMovimento.Sconto2 != 0M)
                    prezziProdotto.Sconto2 = this.mParametriRigaMovimento.Sconto2;

                if (this.mParametriRigaMovimento.Sconto3 != 0M)
                    prezziProdotto.Sconto3 = this.mParametriRigaMovimento.Sconto3;

                if (this.mParametriRigaMovimento.Sconto4 != 0M)
                    prezziProdotto.Sconto4 = this.mParametriRigaMovimento.Sconto4;

                if (this.mParametriRigaMovimento.ScontoAValore != 0M)
                    prezziProdotto.ScontoAValore = this.mParametriRigaMovimento.ScontoAValore;

                if (this.mParametriRigaMovimento.ImportoSconto != 0M)
                    prezziProdotto.ImportoSconto = this.mParametriRigaMovimento.ImportoSconto;
            }
            else
            {
                // Both key values are present, so no lookup or VAT rate is needed and the row
                // values, zeros included, are used as given.
                prezziProdotto = new PrezziScontiProdottoRigaDocumento(this.mParametriRigaMovimento.ValoreUnitario,
                    this.mParametriRigaMovimento.Sconto1,
                    this.mParametriRigaMovimento.Sconto2,
                    this.mParametriRigaMovimento.Sconto3,
                    this.mParametriRigaMovimento.Sconto4,
                    this.mParametriRigaMovimento.ScontoAValore,
                    this.mParametriRigaMovimento.ImportoSconto
                );
            }

            EntityInstanceScontrino.PrezziProdotto = prezziProdotto;
        }

        /// <summary>
        /// Starts from the company's default warehouse and replaces it with the warehouse of the
        /// chosen deposit, when that deposit exists and names one. For deposit-to-deposit
        /// movements, deposit 1 is used when the first causal lowers its availability (Negativo),
        /// otherwise deposit 2.
        /// </summary>
        private string DeterminaMagazzino()
        {
            // Company warehouse parameters are loaded lazily and cached in the field.
            if (this.mParametriAziendaMagazzino == null)
            {
                mParametriAziendaMagazzino = Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(this.AlbeTor);
            }

            string returnValue = mParametriAziendaMagazzino.MagazzinoDefault;

            string deposito = string.Empty;

            // For other movements deposit 1 is always used.
            if (this.mParametriRigaMovimento.Causale1_MovimentoDaDepositoADeposito)
            {
                if (mParametriRigaMovimento.Causale1_FlagQtaDisponibile == Segno.Negativo)
                {
                    deposito = mParametriRigaMovimento.Deposito1;
                }
                else
                {
                    deposito = mParametriRigaMovimento.Deposito2;
                }
            }
            else
            {
                deposito = mParametriRigaMovimento.Deposito1;
            }

            // A blank deposit, a deposit that is not found or one with no warehouse keeps the
            // company default.
            if (!string.IsNullOrWhiteSpace(deposito))
            {
                Deposito depositoEntity = Pellarex.Common.AlbeTorCommon.GetDeposito(this.AlbeTor, deposito);
                if (depositoEntity != null && !string.IsNullOrWhiteSpace(depositoEntity.Magazzino))
                {
                    returnValue = depositoEntity.Magazzino;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Chooses the VAT code in order: the department's code, then the product's own rate code.
        /// A margin-scheme product overrides both with its sales margin code whenever either margin
        /// code is set. It also keeps mAliquotaIva in step with the code, and only then falls back
        /// to the row's default code.
        /// </summary>
        private string GetCodiceIva(ProdottiOperativi prodottoArticolo)
        {
            string returnValue = string.Empty;
            // The department is read only for a valid product with a department. An invalid
            // department leaves the code empty for the next step.
            if (prodottoArticolo.IsValid && prodottoArticolo.Reparto != null)
            {
                RepartoArticolo articoloReparto = AlbeTorCommon.GetRepartoArticolo(this.AlbeTor, prodottoArticolo.Reparto);
                if (articoloReparto.IsValid)
                {
                    returnValue = articoloReparto.Iva;
                }
            }
            if (string.IsNullOrWhiteSpace(returnValue))
            {
                if (prodottoArticolo.IsValid)
                {
                    returnValue = prodottoArticolo.AliquotaIva;
                }
            }
            if (prodottoArticolo.IvaAlMargine)
            {
                // If only the purchase margin code is set, the sales code here is blank. The
                // result is then cleared and later replaced by IvaDefault.
                if (!string.IsNullOrWhiteSpace(prodottoArticolo.CodIvaAlMargineAcq) || !string.IsNullOrWhiteSpace(prodottoArticolo.CodIvaAlMargineVen))
                {
                    returnValue = prodottoArticolo.CodIvaAlMargineVen;
                }
            }
            // With no cached rate and no code, an empty AliquotaIva is cached, so later calls take
            // the comparison branch below.
            if (mAliquotaIva == null)
            {
                if (!string.IsNullOrWhiteSpace(returnValue))
                {
                    mAliquotaIva = Pellarex.Common.AlbeTorCommon.GetAliquotaIva(this.AlbeTor, returnValue);
                }
                else
                {
                    mAliquotaIva = new AliquotaIva();
                }
            }
            else if (returnValue != mAliquotaIva.Iva)
            {
                mAliquotaIva = Pellarex.Common.AlbeTorCommon.GetAliquotaIva(this.AlbeTor, returnValue);
            }
            // The default is applied after the cache update, so the cached rate reflects the
            // derived code, not IvaDefault. ImpostaPrezzi reloads it when the row's code differs.
            if (string.IsNullOrWhiteSpace(returnValue))
            {
                // This cast assumes the row parameters are RigaScontrinoParamEntity and throws
                // otherwise.
                returnValue = ((RigaScontrinoParamEntity)this.mParametriRigaMovimento).IvaDefault;
            }
            return returnValue;
        }

        /// <summary>
        /// Reads the article type from the article master table with a parameterised query on the
        /// article code. Only the first row returned is used.
        /// </summary>
        private TipoRigaDocumento GetTipoProdotto(string Prodotto)
        {
            StringBuilder theSelect = new StringBuilder();
            EstroAF.DataParameters parameters = new EstroAF.DataParameters();
            parameters.Add(new EstroAF.DataParameter("@CodArt", EstroAF.DataType.String, Prodotto));

            theSelect.Append("SELECT TipoArticolo ");
            theSelect.Append("FROM MagAnagraficaArticoli ");
            theSelect.Append("WHERE CodArt = @CodArt ");

            DataTable theTable = new DataTable();
            DataDBFactory.DBCreate().ExecuteRead(theTable, theSelect.ToString(), parameters);

            // Article types without a case here, and a missing article, both give Nessuno. The
            // caller then treats the row as a non-article row.
            if (theTable.Rows.Count > 0)
            {
                switch (DataTableHelper.GetField<TipoArticolo>(theTable.Rows[0], "TipoArticolo"))
                {
                    case TipoArticolo.Prodotto:
                        return TipoRigaDocumento.Articolo;

                    case TipoArticolo.Servizio:
                        return TipoRigaDocumento.Servizio;

                    case TipoArticolo.Abbuoni:
                        return TipoRigaDocumento.Abbuono;

                    case TipoArticolo.Pedaggio_autostradale:
                        return TipoRigaDocumento.Pedaggio;

                    case TipoArticolo.Imballo_reso:
                        return TipoRigaDocumento.Imballo_reso;
                }
            }
            return TipoRigaDocumento.Nessuno;
        }
    }
}
