/*
 * Reacts to edits on the rows of an analytic preventive movement by filling defaults and keeping
 * unit value, quantity or hours, and amount consistent with one another. Most handlers look up
 * master data through mServerCommand.AlbeTor or AlbeTorAnagrafica, set CostoUnitario (usually
 * through ApplicaImposta with an article type fitting the row), and then call
 * OnDataSlaveChanged_CostoUnitario so that the amount and the header totals follow. Many also end
 * with GetDefaultContoAnalitico, so the analytic account is re-derived after the fields it may
 * depend on have changed. OnDataSlaveChanged_Importo works the other way round, deriving the unit
 * value from the amount. Ore is handled in seconds: 3600 stands for one hour.
 */
using Pellarex.Anagrafiche;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Magazzino;
using Pellarex.Tabelle;
using System;

namespace Pellarex.Analitica
{
    public partial class PreventivazioneManagerBase : UIManagerBase
    {
        #region RigaMovimentoAnaliticoPreventivo

        /// <summary>
        /// On a supplier change, only rows valued at last cost get a new cost for that supplier.
        /// PROD_MAT and PROD_SERV rows read the article's product data and use its purchase unit
        /// with that unit's conversion factor. Every other type reads the processing master and
        /// uses its base unit with a factor of 1. With any other valuation criterion CostoUnitario
        /// is left as it is.
        /// </summary>
        protected virtual void OnDataSlaveChanged_IdFornitore(RigaMovimentoAnaliticoPreventivo currentRow)
        {
            if (currentRow.TipologiaMovimento == Pellarex.Enum.TipoMovimentoAnalitico.PROD_MAT || currentRow.TipologiaMovimento == Pellarex.Enum.TipoMovimentoAnalitico.PROD_SERV)
            {
                if (currentRow.CriterioValorizzazione == (Int16)Pellarex.Enum.TipoValoreUnitario.ULTIMO_COSTO)
                {
                    var prodottoOperativo = this.mServerCommand.AlbeTor.GetProdottiArticoli(currentRow.Articolo);
                    var fattoreConversone = mServerCommand.AlbeTor.GetFattoreConversioneResult(currentRow.Articolo, prodottoOperativo.UnitaMisuraAcquisto);
                    currentRow.CostoUnitario = GetDefaultValoreUnitarioCosto(prodottoOperativo.CategoriaMerceologica, GetDataValutazione(currentRow), prodottoOperativo.CodiceProdotto, currentRow.Quantita, prodottoOperativo.UnitaMisuraAcquisto, fattoreConversone.FattoreConversione, Entity.CambioEDI, currentRow.CriterioValorizzazione, currentRow.IdFornitore, Pellarex.Enum.TipoArticolo.Articolo, (decimal)currentRow.IdRiga);
                }
            }
            else
            {
                if (currentRow.CriterioValorizzazione == (Int16)Pellarex.Enum.TipoValoreUnitario.ULTIMO_COSTO)
                {
                    var lavorazioni = this.mServerCommand.AlbeTor.GetProdottiLavorazioni(currentRow.AnagraficaLavorazioni);
                    if (lavorazioni.IsValid)
                    {
                        currentRow.CostoUnitario = GetDefaultValoreUnitarioCosto(lavorazioni.CategoriaLavorazione, GetDataValutazione(currentRow), lavorazioni.CodiceProdotto, currentRow.Quantita, lavorazioni.UnitaMisuraBase, 1, Entity.CambioEDI, currentRow.CriterioValorizzazione, currentRow.IdFornitore, Pellarex.Enum.TipoArticolo.Servizio, (decimal)currentRow.IdRiga);
                    }
                }
            }
            // This runs even when no new cost was set, so the amount and totals are always rebuilt
            // from the current unit value.
            OnDataSlaveChanged_CostoUnitario(currentRow);
        }

        /// <summary>
        /// Supplies the date passed to the cost lookups. This base version always returns the
        /// header registration date.
        /// </summary>
        protected virtual DateTime GetDataValutazione(RigaMovimentoAnaliticoPreventivo currentRow)
        {
            return Entity.DataRegistrazione;
        }

        /// <summary>
        /// Empty hook; nothing reacts to a SAL change at this level.
        /// </summary>
        protected virtual void OnDataSlaveChanged_IdSAL(RigaMovimentoAnaliticoPreventivo currentRow, Object oldValue)
        {

        }

        /// <summary>
        /// Reverse direction of OnDataSlaveChanged_CostoUnitario: the amount typed by the user
        /// drives the unit value. The derivation runs inside the RunWithoutNotification callback,
        /// and totals are recalculated once it is done.
        /// </summary>
        protected virtual void OnDataSlaveChanged_Importo(RigaMovimentoAnaliticoPreventivo currentRow)
        {
            this.RunWithoutNotification(() =>
            {
                AggiornaValoreUnitario(currentRow);
            });

            Entity.CalcolaTotali();
        }

        /// <summary>
        /// Divides the amount CostoVB + RicavoVB by the row's measure. MDOI, Manodopera and LAVC
        /// rows divide by hours, which is Ore / 3600. For example, an amount of 100 with Ore 7200
        /// gives 2 hours and a unit value of 50. All other types divide by Quantita, so 100 with
        /// Quantita 4 gives 25. A time-based row with Ore 0 but a nonzero Quantita enters the first
        /// branch and keeps its CostoUnitario unchanged.
        /// </summary>
        protected void AggiornaValoreUnitario(RigaMovimentoAnaliticoPreventivo currentRow)
        {
            if (currentRow.Quantita != decimal.Zero || currentRow.Ore != 0)
            {
                var importo = (currentRow.CostoVB + currentRow.RicavoVB);
                if (currentRow.TipologiaMovimento == Pellarex.Enum.TipoMovimentoAnalitico.MDOI || currentRow.TipologiaMovimento == Pellarex.Enum.TipoMovimentoAnalitico.Manodopera || currentRow.TipologiaMovimento == Pellarex.Enum.TipoMovimentoAnalitico.LAVC)
                {
                    if (currentRow.Ore != 0)
                    {
                        currentRow.CostoUnitario = importo / (((decimal)currentRow.Ore) / (decimal)3600);
                    }
                }
                else
                {
                    if (currentRow.Quantita != decimal.Zero)
                        currentRow.CostoUnitario = (importo) / currentRow.Quantita;
                }
            }
            else
            {
                // With neither quantity nor hours, the whole amount becomes the unit value. The
                // measure is then set to one unit, either 3600 seconds or Quantita 1, so unit
                // value times measure gives back the amount.
                currentRow.CostoUnitario = (currentRow.CostoVB + currentRow.RicavoVB);
                if (currentRow.TipologiaMovimento == Pellarex.Enum.TipoMovimentoAnalitico.MDOI || currentRow.TipologiaMovimento == Pellarex.Enum.TipoMovimentoAnalitico.Manodopera || currentRow.TipologiaMovimento == Pellarex.Enum.TipoMovimentoAnalitico.LAVC)
                {
                    currentRow.Ore = 3600;
                }
                else
                {
                    currentRow.Quantita = decimal.One;
                }
            }
        }

        /// <summary>
        /// Fallback handler for properties without a dedicated handler. A null row is ignored.
        /// </summary>
        protected virtual void OnDataSlaveChanged_Default(RigaMovimentoAnaliticoPreventivo currentRow, string property)
        {
            if (currentRow != null)
            {
                // The default product line is filled only on rows still in the Added state that
                // have a defined movement type, and only when product lines are managed and the
                // field is blank. It is skipped when the edited property is Commento or
                // CodLineaProdotto itself, so a line the user has just blanked is not refilled
                // immediately.
                if (property != "Commento" && currentRow.State == EntityState.Added && currentRow.TipologiaMovimento != Pellarex.Enum.TipoMovimentoAnalitico.NonDefinito && property != nameof(currentRow.CodLineaProdotto) && this.Entity.ParametriAnaliticaEDI.GestisciLineaProdotto && string.IsNullOrWhiteSpace(currentRow.CodLineaProdotto))
                {
                    currentRow.CodLineaProdotto = Entity.ParametriAnaliticaEDI.CodLineaProdotto;
                }
                this.RunWithoutNotification(() =>
                {
                    // While Quantita or Ore is being edited, a zero just typed there is left
                    // alone. For any other edit, a zero measure is defaulted to one unit.
                    if (property != "Quantita" && property != "Ore")
                    {
                        // These quantity-based types get Quantita 1. Every other type, labour
                        // included, falls to the else branch and gets one hour (Ore 3600).
                        if (currentRow.TipologiaMovimento == Pellarex.Enum.TipoMovimentoAnalitico.LavorazioneEsterna || currentRow.TipologiaMovimento == Pellarex.Enum.TipoMovimentoAnalitico.LAV ||
                            currentRow.TipologiaMovimento == Pellarex.Enum.TipoMovimentoAnalitico.LAVC || currentRow.TipologiaMovimento == Pellarex.Enum.TipoMovimentoAnalitico.PROD_MAT ||
                            currentRow.TipologiaMovimento == Pellarex.Enum.TipoMovimentoAnalitico.PROD_SERV || currentRow.TipologiaMovimento == Pellarex.Enum.TipoMovimentoAnalitico.MATI)
                        {
                            if (currentRow.Quantita == decimal.Zero)
                            {
                                currentRow.Quantita = decimal.One;
                            }
                        }
                        else
                        {
                            if (currentRow.Ore == 0)
                            {
                                currentRow.Ore = 3600;
                            }
                        }
                    }
                });
            }
        }

        /// <summary>
        /// A work-centre change only re-derives the analytic account.
        /// </summary>
        protected virtual void OnDataSlaveChanged_CentroLavoro(RigaMovimentoAnaliticoPreventivo currentRow)
        {
            GetDefaultContoAnalitico(currentRow);
        }

        /// <summary>
        /// A valid machine sets the cost from its processing cost, taxed as MACCHINARIO, and the
        /// amount is rebuilt before the machine's work centre is copied onto the row. The account
        /// is re-derived even when the machine is not valid.
        /// </summary>
        protected virtual void OnDataSlaveChanged_Macchina(RigaMovimentoAnaliticoPreventivo currentRow, Macchinario macchinario)
        {
            if (macchinario.IsValid)
            {
                currentRow.CostoUnitario = ApplicaImposta(macchinario.CostoLavorazione, Pellarex.Enum.TipoArticolo.MACCHINARIO, (decimal)currentRow.IdRiga);
                OnDataSlaveChanged_CostoUnitario(currentRow);
                currentRow.CentroLavoro = macchinario.CentroLavoro;
            }
            GetDefaultContoAnalitico(currentRow);
        }

        /// <summary>
        /// Only a valid category re-derives the account; an invalid one leaves the row unchanged.
        /// </summary>
        protected virtual void OnDataSlaveChanged_CategoriaMerceologica(RigaMovimentoAnaliticoPreventivo currentRow, CategoriaMerceologica categoriaMerceologica)
        {
            if (categoriaMerceologica.IsValid)
            {
                GetDefaultContoAnalitico(currentRow);
            }
        }

        /// <summary>
        /// Fills the row from the chosen processing. External processings take their data from the
        /// product-processing record. LAVC, MDOI and Manodopera rows take it from the
        /// internal-phase record. In both cases a nonzero CostoUnitario already on the row is kept.
        /// </summary>
        protected virtual void OnDataSlaveChanged_AnagraficaLavorazioni(RigaMovimentoAnaliticoPreventivo currentRow)
        {
            if (currentRow.TipologiaMovimento == Pellarex.Enum.TipoMovimentoAnalitico.LavorazioneEsterna)
            {
                var lavorazioni = this.mServerCommand.AlbeTor.GetProdottiLavorazioni(currentRow.AnagraficaLavorazioni);
                if (lavorazioni.IsValid)
                {
                    currentRow.DescrizioneMatServLav = lavorazioni.Descrizione;
                    // Cost rows take the purchase unit, a supplier and the cost-side valuation
                    // criterion. Revenue rows take the sale unit and the revenue-side criterion,
                    // and pass supplier 0 to the revenue lookup.
                    if (currentRow.TipoRipartizione == Pellarex.Enum.TipoRipartoAnalitico.Costo)
                    {
                        currentRow.CodUnitaMisura = lavorazioni.UnitaMisuraAcquisto;
                        // The preferred supplier wins unless it is 0. For example, preferred 0
                        // with last 42 gives 42, and preferred 7 gives 7. The supplier name is
                        // read only for a positive id.
                        currentRow.IdFornitore = lavorazioni.FornitorePreferenziale != 0 ? lavorazioni.FornitorePreferenziale : lavorazioni.FornitoreUltimo;
                        if (currentRow.IdFornitore > 0)
                        {
                            var fornitore = mServerCommand.AlbeTor.GetAnagraficaFornitore(currentRow.IdFornitore);
                            currentRow.RagioneSociale = fornitore.RagioneSociale;
                        }
                        currentRow.CriterioValorizzazione = (Int16)Entity.ParametriAnaliticaEDI.TipoDefaultValoreUnitarioLavorazioni;
                        // The conversion factor is looked up for the row's Articolo against the
                        // processing's purchase unit.
                        var fattoreConversone = mServerCommand.AlbeTor.GetFattoreConversioneResult(currentRow.Articolo, lavorazioni.UnitaMisuraAcquisto);
                        if (currentRow.CostoUnitario == decimal.Zero)
                        {
                            currentRow.CostoUnitario = this.GetDefaultValoreUnitarioCosto(lavorazioni.CategoriaLavorazione, GetDataValutazione(currentRow), lavorazioni.CodiceProdotto, currentRow.Quantita, currentRow.CodUnitaMisura, fattoreConversone.FattoreConversione, Entity.CambioEDI, currentRow.CriterioValorizzazione, currentRow.IdFornitore, Pellarex.Enum.TipoArticolo.Servizio, (decimal)currentRow.IdRiga);
                        }
                    }
                    else
                    {
                        currentRow.CriterioValorizzazione = (Int16)Entity.ParametriAnaliticaEDI.TipoDefaultValoreUnitarioLavorazioniRicavo;
                        currentRow.CodUnitaMisura = lavorazioni.UnitaMisuraVendita;
                        var fattoreConversone = mServerCommand.AlbeTor.GetFattoreConversioneResult(currentRow.Articolo, lavorazioni.UnitaMisuraVendita);
                        if (currentRow.CostoUnitario == decimal.Zero)
                        {
                            currentRow.CostoUnitario = this.GetDefaultValoreUnitarioRicavo(lavorazioni.CategoriaLavorazione, GetDataValutazione(currentRow), lavorazioni.CodiceProdotto, currentRow.Quantita, currentRow.CodUnitaMisura, fattoreConversone.FattoreConversione, Entity.CambioEDI, currentRow.CriterioValorizzazione, 0, Pellarex.Enum.TipoArticolo.Servizio, (decimal)currentRow.IdRiga);
                        }
                    }
                    // Set for every valid external processing, whether the row is a cost or a
                    // revenue row.
                    currentRow.LavorazioneEsterna = lavorazioni.CategoriaLavorazione;
                }
            }
            else if (currentRow.TipologiaMovimento == Pellarex.Enum.TipoMovimentoAnalitico.LAVC || currentRow.TipologiaMovimento == Pellarex.Enum.TipoMovimentoAnalitico.MDOI
                || currentRow.TipologiaMovimento == Pellarex.Enum.TipoMovimentoAnalitico.Manodopera)
            {
                // The internal-phase record supplies the work centre, machine, worker and costs.
                // The product-processing record is used only for the description.
                var lavorazioni = AlbeTorAnagrafica.GetAnagraficaFasiInterne(mServerCommand.AlbeTor, currentRow.AnagraficaLavorazioni);
                var prodotto = this.mServerCommand.AlbeTor.GetProdottiLavorazioni(currentRow.AnagraficaLavorazioni);
                if (prodotto.IsValid)
                {
                    currentRow.DescrizioneMatServLav = prodotto.Descrizione;
                }
                // LAVC rows fill the work centre and machine, while labour rows fill the work
                // centre and worker. Only blank fields are filled, so values the user already
                // chose are kept.
                if (currentRow.TipologiaMovimento == Pellarex.Enum.TipoMovimentoAnalitico.LAVC)
                {
                    if (string.IsNullOrWhiteSpace(currentRow.CentroLavoro))
                    {
                        currentRow.CentroLavoro = lavorazioni.CentroLavoro;
                    }

                    if (string.IsNullOrWhiteSpace(currentRow.Macchina))
                    {
                        currentRow.Macchina = lavorazioni.Macchina;
                    }
                }
                else
                {
                    if (string.IsNullOrWhiteSpace(currentRow.CentroLavoro))
                    {
                        currentRow.CentroLavoro = lavorazioni.CentroLavoro;
                    }

                    if (string.IsNullOrWhiteSpace(currentRow.Operaio))
                    {
                        currentRow.Operaio = lavorazioni.Personale;

                        // A newly defaulted worker is handled as if the user had picked it: the
                        // row gets the worker's role, time regime and hourly value. If that leaves
                        // a nonzero CostoUnitario, the phase cost below is not applied.
                        if (!string.IsNullOrWhiteSpace(currentRow.Operaio))
                        {
                            var personale = AlbeTorAnagrafica.GetPersonale(mServerCommand.AlbeTor, currentRow.Operaio);
                            OnDataSlaveChanged_Operaio(currentRow, personale);
                        }
                    }
                }

                // The labour rows use the phase's labour cost, taxed as Manodopera. LAVC uses the
                // machine work cost, taxed as MACCHINARIO.
                if (currentRow.CostoUnitario == decimal.Zero)
                {
                    if (currentRow.TipologiaMovimento == Pellarex.Enum.TipoMovimentoAnalitico.MDOI || currentRow.TipologiaMovimento == Pellarex.Enum.TipoMovimentoAnalitico.Manodopera)
                    {
                        currentRow.CostoUnitario = ApplicaImposta(lavorazioni.CostoManodopera, Pellarex.Enum.TipoArticolo.Manodopera, (decimal)currentRow.IdRiga);
                    }
                    else
                    {
                        currentRow.CostoUnitario = ApplicaImposta(lavorazioni.CostoLavoroMacchina, Pellarex.Enum.TipoArticolo.MACCHINARIO, (decimal)currentRow.IdRiga);
                    }
                }
                currentRow.LavorazioneInterna = lavorazioni.LavorazioneInterna;
            }
            // Runs for every movement type, including types matched by neither branch, so amount,
            // totals and account always follow the current row.
            OnDataSlaveChanged_CostoUnitario(currentRow);
            GetDefaultContoAnalitico(currentRow);
        }

        /// <summary>
        /// Ignores an invalid processing; otherwise the shared default logic runs with the external
        /// kind.
        /// </summary>
        protected virtual void OnDataSlaveChanged_LavorazioneEsterna(RigaMovimentoAnaliticoPreventivo currentRow, LavorazioniAnalitiche lavorazioniAnalitiche)
        {
            if (lavorazioniAnalitiche.IsValid)
            {
                AssegnaDefaultLavorazioni(currentRow, lavorazioniAnalitiche, Pellarex.Enum.TipoLavorazionePreventivo.LavorazioneEsterna);
            }
        }

        /// <summary>
        /// Sets the cost only when it is still zero. The preventive processing kind picks the
        /// article type given to ApplicaImposta: internal uses MACCHINARIO, external uses Servizio
        /// and labour uses Manodopera. Any other kind leaves the cost at zero.
        /// </summary>
        protected virtual void AssegnaDefaultLavorazioni(RigaMovimentoAnaliticoPreventivo currentRow, LavorazioniAnalitiche lavorazioni, Pellarex.Enum.TipoLavorazionePreventivo tipoLavorazionePreventivo)
        {
            if (currentRow.CostoUnitario == decimal.Zero)
            {
                switch (tipoLavorazionePreventivo)
                {
                    case Pellarex.Enum.TipoLavorazionePreventivo.LavorazioneInterna:
                        currentRow.CostoUnitario = ApplicaImposta(lavorazioni.CostoUnitario, Pellarex.Enum.TipoArticolo.MACCHINARIO, (decimal)currentRow.IdRiga);
                        break;
                    case Pellarex.Enum.TipoLavorazionePreventivo.LavorazioneEsterna:
                        currentRow.CostoUnitario = ApplicaImposta(lavorazioni.CostoUnitario, Pellarex.Enum.TipoArticolo.Servizio, (decimal)currentRow.IdRiga);
                        break;
                    case Pellarex.Enum.TipoLavorazionePreventivo.Manodopera:
                        currentRow.CostoUnitario = ApplicaImposta(lavorazioni.CostoUnitario, Pellarex.Enum.TipoArticolo.Manodopera, (decimal)currentRow.IdRiga);
                        break;
                }
            }
            OnDataSlaveChanged_CostoUnitario(currentRow);
            // For service processings the unit and valuation criterion are written after the
            // amount has already been rebuilt from the unit value.
            if (lavorazioni.TipologiaArticolo == Pellarex.Enum.TipoArticolo.Servizio)
            {
                currentRow.CodUnitaMisura = lavorazioni.UnitaMisura;
                currentRow.CriterioValorizzazione = (Int16)Entity.ParametriAnaliticaEDI.TipoDefaultValoreUnitarioLavorazioni;
            }

            GetDefaultContoAnalitico(currentRow);
        }

        /// <summary>
        /// Same as the external handler, except that the caller chooses the processing kind.
        /// </summary>
        protected virtual void OnDataSlaveChanged_LavorazioneInterna(RigaMovimentoAnaliticoPreventivo currentRow, LavorazioniAnalitiche lavorazioniAnalitiche, Pellarex.Enum.TipoLavorazionePreventivo tipoLavorazionePreventivo)
        {
            if (lavorazioniAnalitiche.IsValid)
            {
                AssegnaDefaultLavorazioni(currentRow, lavorazioniAnalitiche, tipoLavorazionePreventivo);
            }
        }

        /// <summary>
        /// A valid role sets the hourly cost from the role, taxed as Manodopera, and clears
        /// Operaio. The amount is then rebuilt. The account is re-derived in every case.
        /// </summary>
        protected virtual void OnDataSlaveChanged_Ruolo(RigaMovimentoAnaliticoPreventivo currentRow, RuoloPersonaleResult ruoloPersonale)
        {
            if (ruoloPersonale.IsValid)
            {
                currentRow.CostoUnitario = this.ApplicaImposta(ruoloPersonale.CostoOrario, Pellarex.Enum.TipoArticolo.Manodopera, (decimal)currentRow.IdRiga);
                currentRow.Operaio = string.Empty;
                OnDataSlaveChanged_CostoUnitario(currentRow);
            }
            GetDefaultContoAnalitico(currentRow);
        }

        /// <summary>
        /// Recomputes hourly cost and revenue for the chosen time regime of the worker as of the
        /// registration date. Nothing happens for a null row or a worker that is not valid, and
        /// then totals are not recalculated either.
        /// </summary>
        protected virtual void OnDataSlaveChanged_RegimeOrario(RigaMovimentoAnaliticoPreventivo currentRow)
        {
            if (currentRow != null)
            {
                var personale = AlbeTorAnagrafica.GetPersonale(mServerCommand.AlbeTor, currentRow.Operaio, Entity.DataRegistrazione);
                if (personale.IsValid)
                {
                    if (!string.IsNullOrWhiteSpace(currentRow.RegimeOrario))
                    {
                        var regime = personale.GetRegimeCostoOrario(currentRow.RegimeOrario);
                        if (regime != null)
                        {
                            // A regime with zero hourly cost is derived from the worker's default
                            // regime, raised by Moltiplicatore percent. For example, a base of 20
                            // and Moltiplicatore 50 give 20 / 100 × 50 + 20 = 30 before
                            // ApplicaImposta. The revenue below is handled the same way,
                            // independently of the cost.
                            if (regime.CostoOrario == decimal.Zero && !String.IsNullOrWhiteSpace(personale.RegimeOrarioDefault))
                            {
                                var costoBase = personale.GetRegimeCostoOrario(personale.RegimeOrarioDefault).CostoOrario;
                                currentRow.CostoUnitario = ApplicaImposta(((costoBase / (decimal)100) * regime.Moltiplicatore) + costoBase, Pellarex.Enum.TipoArticolo.Manodopera, (decimal)currentRow.IdRiga);
                            }
                            else
                            {
                                currentRow.CostoUnitario = ApplicaImposta(regime.CostoOrario, Pellarex.Enum.TipoArticolo.Manodopera, (decimal)currentRow.IdRiga);
                            }
                            if (regime.RicavoOrario == decimal.Zero && !String.IsNullOrWhiteSpace(personale.RegimeOrarioDefault))
                            {
                                var ricavoBase = personale.GetRegimeCostoOrario(personale.RegimeOrarioDefault).RicavoOrario;
                                currentRow.RicavoOrario = ApplicaImposta(((ricavoBase / (decimal)100) * regime.Moltiplicatore) + ricavoBase, Pellarex.Enum.TipoArticolo.Manodopera, (decimal)currentRow.IdRiga);
                            }
                            else
                            {
                                currentRow.RicavoOrario = ApplicaImposta(regime.RicavoOrario, Pellarex.Enum.TipoArticolo.Manodopera, (decimal)currentRow.IdRiga);
                            }
                        }
                        else
                        {
                            // If the regime is not found, or none is set, both cost and revenue
                            // are reset to zero.
                            currentRow.CostoUnitario = 0;
                            currentRow.RicavoOrario = 0;
                        }
                    }
                    else
                    {
                        currentRow.CostoUnitario = 0;
                        currentRow.RicavoOrario = 0;
                    }
                    OnDataSlaveChanged_CostoUnitario(currentRow);
                    SetRigaRicavoGenerico(currentRow, personale);
                    Entity.CalcolaTotali();
                }
            }
        }

        /// <summary>
        /// A valid worker sets the row's role and default time regime. Cost rows take CostoOrario
        /// and fall back to CostoManodopera when it is zero. Revenue rows take RicavoOrario and
        /// fall back to RicavoManodopera. The account is re-derived even for a worker that is not
        /// valid.
        /// </summary>
        protected virtual void OnDataSlaveChanged_Operaio(RigaMovimentoAnaliticoPreventivo currentRow, Personale personale)
        {
            if (personale.IsValid)
            {
                currentRow.Ruolo = personale.Ruolo;
                currentRow.RegimeOrario = personale.RegimeOrarioDefault;
                if (currentRow.TipoRipartizione == Pellarex.Enum.TipoRipartoAnalitico.Costo)
                {
                    currentRow.CostoUnitario = ApplicaImposta(personale.CostoOrario == 0 ? personale.CostoManodopera : personale.CostoOrario, Pellarex.Enum.TipoArticolo.Manodopera, (decimal)currentRow.IdRiga);
                }
                else
                {
                    currentRow.CostoUnitario = ApplicaImposta(personale.RicavoOrario == 0 ? personale.RicavoManodopera : personale.RicavoOrario, Pellarex.Enum.TipoArticolo.Manodopera, (decimal)currentRow.IdRiga);
                }
                // RicavoOrario takes the worker's hourly revenue, even when the unit value above
                // came from the labour fallback.
                currentRow.RicavoOrario = ApplicaImposta(personale.RicavoOrario, Pellarex.Enum.TipoArticolo.Manodopera, (decimal)currentRow.IdRiga);
                OnDataSlaveChanged_CostoUnitario(currentRow);
                SetRigaRicavoGenerico(currentRow, personale);
                Entity.CalcolaTotali();
            }
            GetDefaultContoAnalitico(currentRow);
        }

        /// <summary>
        /// Empty hook, called after a worker's or regime's values are applied. The personale
        /// argument may be omitted.
        /// </summary>
        protected virtual void SetRigaRicavoGenerico(RigaMovimentoAnaliticoPreventivo currentRow, Personale personale = null)
        {

        }

        protected virtual void OnDataSlaveChanged_CostoUnitario(RigaMovimentoAnaliticoPreventivo currentRow)
        {
            // Every path that changes the unit cost or hourly revenue ends here. ApplicaImposta is
            // applied by the callers where they read a value, with their own article type, and not
            // here, so a value already taxed is not taxed again and a typed value stays as typed.
            // The amount is rebuilt from the unit value. Totals are recalculated only after that,
            // so they see the new amount.
            AggiornaImportoDaValoreUnitario(currentRow);

            Entity.CalcolaTotali();
        }

        /// <summary>
        /// An hours change rebuilds only the amount from the hours. Unlike the unit-value path,
        /// this handler does not itself call CalcolaTotali.
        /// </summary>
        protected virtual void OnDataSlaveChanged_Ore(RigaMovimentoAnaliticoPreventivo currentRow)
        {
            AggiornaImportoDaOre(currentRow);
        }

        #endregion //RigaMovimentoAnaliticoPreventivo

    }
}
