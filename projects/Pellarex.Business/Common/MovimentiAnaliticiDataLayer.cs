/*
 * Works out default analytic accounts and default cost-centre and job data for analytic movements,
 * and reports whether a causal, sub-job or sub-centre code already appears in stored movements.
 * Each account lookup walks a fixed chain of company-configured priority slots (five for accounts,
 * three for cost centres) and stops at the first slot whose result is valid. The public chain
 * methods dispatch each slot to a private switch, which calls protected virtual lookups; those
 * return empty results here, so derived data layers supply the real account data. The cost-centre
 * path loads the chart-of-accounts entry and the analytic causal, derives the generate flags,
 * tries each configured slot, then drops a centre whose cost/revenue type conflicts with the
 * causal. The three check methods run COUNT queries against several tables and stop at the first
 * match.
 */
using System;
using Pellarex.Analitica;


namespace Pellarex.Common
{
    /// <summary>
    /// Base for analytic movement data layers; its account lookups only work when a derived class
    /// overrides the protected virtual GetContoAnalitico overloads, because every one of them here
    /// returns a new empty DefaultContoAnalitico.
    /// </summary>
    public class MovimentiAnaliticiDataLayer : EstroAF.Engines.DataLayerBase
    {
        #region Proprieta

        /// <summary>
        /// Backing field for the analytic company parameters; the getter below overwrites it on
        /// every read instead of reusing it.
        /// </summary>
        private ParametriAziendaAnalitica mParametriAziendaAnalitica;
        /// <summary>
        /// Reloads the parameters through AlbeTorCommon on each access, so one GetContoAnalitico
        /// chain can fetch them up to five times and always sees the current values.
        /// </summary>
        protected ParametriAziendaAnalitica ParametriAziendaAnalitica
        {
            get
            {
                mParametriAziendaAnalitica =  AlbeTorCommon.GetParametriAziendaAnalitica(AlbeTor);

                return mParametriAziendaAnalitica;
            }
        }

        /// <summary>
        /// Cached only after the first non-null load; a null result makes the next read try again.
        /// </summary>
        private ParametriAziendaTimesheet mParametriAziendaTimeSheet;
        protected ParametriAziendaTimesheet ParametriAziendaTimeSheet
        {
            get
            {
                if (mParametriAziendaTimeSheet == null)
                {
                    mParametriAziendaTimeSheet =  AlbeTorCommon.GetParametriAziendaTimesheet(AlbeTor);
                }

                return mParametriAziendaTimeSheet;
            }
        }

        /// <summary>
        /// Defaults to IncoroporatoDaFattura; derived layers override it to report a different
        /// movement kind.
        /// </summary>
        protected virtual Enum.TipoMovimentazioneAnalitica TipoMovimentazioneAnalitica
        {
            get
            {
                return Enum.TipoMovimentazioneAnalitica.IncoroporatoDaFattura; 
            }
        }

        #endregion

        #region Costruttori

        /// <summary>
        /// Protected, so only derived data layers can create an instance; the item name goes
        /// unchanged to DataLayerBase.
        /// </summary>
        protected MovimentiAnaliticiDataLayer(string itemName)
            : base(itemName)
        {
        }

        #endregion

        #region Metodi

        /// <summary>
        /// Ignores all its arguments and returns an empty account; a derived layer has to override
        /// it for prima nota lookups to yield anything.
        /// </summary>
        public virtual DefaultContoAnalitico GetContoAnaliticoPrimaNota(string codContoContabile, Enum.TipoAnagraficaOperativa tipoAnagrafica, Enum.TipoRegistro tipoRegistro, int idAnagrafica, string categoria)
        {

            return new DefaultContoAnalitico();
    
        }
        /// <summary>
        /// Same lookup without a causal: passes string.Empty as codCausale to the full overload.
        /// </summary>
        public virtual DefaultContoAnalitico GetContoAnalitico(string codContoContabile, Enum.TipoAnagraficaOperativa tipoAnagrafica, Enum.TipoRegistro tipoRegistro, string codCategoriaCliFor, int idAnagrafica, string codCategoriaProd, Enum.TipoArticolo tipoArticolo, string codProd)
        {
            return this.GetContoAnalitico(codContoContabile, tipoAnagrafica, tipoRegistro, codCategoriaCliFor, idAnagrafica, codCategoriaProd, tipoArticolo, codProd, string.Empty);
        }

        /// <summary>
        /// Tries the five slots ContoAnalitico1 to ContoAnalitico5 in that order and returns the
        /// first result flagged IsValid. The fifth result comes back whether valid or not, so
        /// callers must test IsValid themselves. Example: if slot 1 is PianoDeiConti and
        /// codContoContabile is blank, slot 1 yields an empty account and slot 2 is tried next.
        /// Validity here comes only from the virtual lookup each slot reaches.
        /// </summary>
        public virtual DefaultContoAnalitico GetContoAnalitico(string codContoContabile, Enum.TipoAnagraficaOperativa tipoAnagrafica, Enum.TipoRegistro tipoRegistro, string codCategoriaCliFor, int idAnagrafica, string codCategoriaProd, Enum.TipoArticolo tipoArticolo, string codProd, string codCausale)
        {
            DefaultContoAnalitico contoAnalitico = new DefaultContoAnalitico();

            contoAnalitico = GetContoAnalitico(ParametriAziendaAnalitica.ContoAnalitico1, codContoContabile, tipoAnagrafica, codCategoriaCliFor, idAnagrafica, tipoRegistro, codCategoriaProd, tipoArticolo, codProd, codCausale);
            if (contoAnalitico.IsValid)
            {
                return contoAnalitico;
            }

            contoAnalitico = GetContoAnalitico(ParametriAziendaAnalitica.ContoAnalitico2, codContoContabile, tipoAnagrafica, codCategoriaCliFor, idAnagrafica, tipoRegistro, codCategoriaProd, tipoArticolo, codProd, codCausale);
            if (contoAnalitico.IsValid)
            {
                return contoAnalitico;
            }

            contoAnalitico = GetContoAnalitico(ParametriAziendaAnalitica.ContoAnalitico3, codContoContabile, tipoAnagrafica, codCategoriaCliFor, idAnagrafica, tipoRegistro, codCategoriaProd, tipoArticolo, codProd, codCausale);
            if (contoAnalitico.IsValid)
            {
                return contoAnalitico;
            }

            contoAnalitico = GetContoAnalitico(ParametriAziendaAnalitica.ContoAnalitico4, codContoContabile, tipoAnagrafica, codCategoriaCliFor, idAnagrafica, tipoRegistro, codCategoriaProd, tipoArticolo, codProd, codCausale);
            if (contoAnalitico.IsValid)
            {
                return contoAnalitico;
            }

            contoAnalitico = GetContoAnalitico(ParametriAziendaAnalitica.ContoAnalitico5, codContoContabile, tipoAnagrafica, codCategoriaCliFor, idAnagrafica, tipoRegistro, codCategoriaProd, tipoArticolo, codProd, codCausale);

            return contoAnalitico;
        }

        /// <summary>
        /// Labour and machine variant of the chain: tries ContoAnaliticoManLav1 to
        /// ContoAnaliticoManLav5 in order, returns the first valid result, and returns the fifth as
        /// it is when none of the first four is valid.
        /// </summary>
        public DefaultContoAnalitico GetContoAnalitico(string centroDiLavoro, string codCateogiraLav, Enum.TipoMovimentoAnalitico tipoMovimentoAnalitico, string codLav, string macchinario, string personale, string ruolo, Enum.TipoRipartoAnalitico tipoRiparto)
        {
            DefaultContoAnalitico contoAnalitico = new DefaultContoAnalitico();

            contoAnalitico = GetContoAnalitico(ParametriAziendaAnalitica.ContoAnaliticoManLav1, centroDiLavoro, codCateogiraLav, tipoMovimentoAnalitico, codLav, macchinario, personale,ruolo, tipoRiparto);
            if (contoAnalitico.IsValid)
            {
                return contoAnalitico;
            }

            contoAnalitico = GetContoAnalitico(ParametriAziendaAnalitica.ContoAnaliticoManLav2, centroDiLavoro, codCateogiraLav, tipoMovimentoAnalitico, codLav, macchinario, personale, ruolo, tipoRiparto);
            if (contoAnalitico.IsValid)
            {
                return contoAnalitico;
            }

            contoAnalitico = GetContoAnalitico(ParametriAziendaAnalitica.ContoAnaliticoManLav3, centroDiLavoro, codCateogiraLav, tipoMovimentoAnalitico, codLav, macchinario, personale, ruolo, tipoRiparto);
            if (contoAnalitico.IsValid)
            {
                return contoAnalitico;
            }

            contoAnalitico = GetContoAnalitico(ParametriAziendaAnalitica.ContoAnaliticoManLav4, centroDiLavoro, codCateogiraLav, tipoMovimentoAnalitico, codLav, macchinario, personale, ruolo, tipoRiparto);
            if (contoAnalitico.IsValid)
            {
                return contoAnalitico;
            }

            contoAnalitico = GetContoAnalitico(ParametriAziendaAnalitica.ContoAnaliticoManLav5, centroDiLavoro, codCateogiraLav, tipoMovimentoAnalitico, codLav, macchinario, personale, ruolo, tipoRiparto);

            return contoAnalitico;
        }

        /// <summary>
        /// Resolves one labour slot. A blank key for the chosen slot leaves the empty account.
        /// Unlike the accounting dispatcher below, this method sets IsValid itself, purely from
        /// whether Conto ended up non-null.
        /// </summary>
        private DefaultContoAnalitico GetContoAnalitico(Enum.TipoDefaultContoAnaliticoManLav tipoContoAnaliticoManLav, string centroDiLavoro, string codCateogiraLav, Enum.TipoMovimentoAnalitico tipoMovimentoAnalitico, string codLav, string macchinario, string personale, string ruolo, Enum.TipoRipartoAnalitico tipoRiparto)
        {
            DefaultContoAnalitico contoAnalitico = new DefaultContoAnalitico();

            switch (tipoContoAnaliticoManLav)
            {
                // Work centre key is looked up as Centri consumption, keeping the caller's
                // movement type.
                case Enum.TipoDefaultContoAnaliticoManLav.CentroDiLavoro:
                    if (!string.IsNullOrWhiteSpace(centroDiLavoro))
                    {
                        contoAnalitico = GetContoAnalitico(centroDiLavoro, Enum.TipoConsuntivazioneProduzione.Centri, tipoMovimentoAnalitico, tipoRiparto);
                    }
                    break;
                // Category lookups are done per movement type; any movement type not listed leaves
                // the account empty.
                case Enum.TipoDefaultContoAnaliticoManLav.CategoriaLavorazione:
                    if (!string.IsNullOrWhiteSpace(codCateogiraLav))
                    {
                        switch (tipoMovimentoAnalitico)
                        {
                            case Enum.TipoMovimentoAnalitico.Materiale:
                                contoAnalitico = GetContoAnaliticoLavorazione(codCateogiraLav, tipoMovimentoAnalitico, tipoRiparto);
                                break;
                            // Labour revenue is passed through as RicavoManodopera, whatever the
                            // caller's value object.
                            case Enum.TipoMovimentoAnalitico.RicavoManodopera:
                                contoAnalitico = GetContoAnaliticoLavorazione(codCateogiraLav, Enum.TipoMovimentoAnalitico.RicavoManodopera, tipoRiparto);
                                break;
                            // Maintenance cost and maintenance revenue both map to the
                            // CostiManutenzione account, so a revenue movement here still receives
                            // the cost-side category account.
                            case Enum.TipoMovimentoAnalitico.CostiManutenzione:
                            case Enum.TipoMovimentoAnalitico.RicaviManutenzione:
                                contoAnalitico = GetContoAnaliticoLavorazione(codCateogiraLav, Enum.TipoMovimentoAnalitico.CostiManutenzione, tipoRiparto);
                                break;
                        }

                    }
                    break;
                case Enum.TipoDefaultContoAnaliticoManLav.AnagraficaLavorazione:
                    if (!string.IsNullOrWhiteSpace(codLav))
                    {
                        // Phase lookup keyed by the work code, keeping the movement type.
                        contoAnalitico = GetContoAnalitico(codLav, Enum.TipoConsuntivazioneProduzione.Fasi, tipoMovimentoAnalitico, tipoRiparto);
                    }
                    break;
                // The machine takes precedence: personnel is only used when macchinario is blank.
                // Both use the overload without a movement type.
                case Enum.TipoDefaultContoAnaliticoManLav.PersonaleMacchinari:
                    if (!string.IsNullOrWhiteSpace(macchinario))
                    {
                        contoAnalitico = GetContoAnalitico(macchinario, Enum.TipoConsuntivazioneProduzione.Macchinari, tipoRiparto);
                    }
                    else if (!string.IsNullOrWhiteSpace(personale))
                    {
                        contoAnalitico = GetContoAnalitico(personale, Enum.TipoConsuntivazioneProduzione.Operai, tipoRiparto);
                    }
                    break;
                case Enum.TipoDefaultContoAnaliticoManLav.Ruolo:
                    if (!string.IsNullOrWhiteSpace(ruolo))
                    {
                        contoAnalitico = GetContoAnalitico(ruolo, Enum.TipoConsuntivazioneProduzione.Ruoli, tipoRiparto);
                    }
                    break;
            }

            // The only point where a labour slot result becomes valid; the later slots in the
            // chain depend on this flag being false.
            if (contoAnalitico.Conto != null)
            {
                contoAnalitico.IsValid = true;
            }

            return contoAnalitico;
        }
        
        /// <summary>
        /// Resolves one accounting slot by returning the matching virtual lookup's result directly,
        /// so validity is whatever the override sets. A blank key, idAnagrafica of 0, or an
        /// unlisted article type falls through to a new empty account.
        /// </summary>
        private DefaultContoAnalitico GetContoAnalitico(Enum.TipoDefaultContoAnalitico tipoContoAnalitico, string codContoContabile, Enum.TipoAnagraficaOperativa tipoAnagrafica, string codCategoriaCliFor, int idAnagrafica, Enum.TipoRegistro tipoRegistro, string codCategoriaProd, Enum.TipoArticolo tipoArticolo, string codProd, string codCausale)
        {
            switch (tipoContoAnalitico)
            {
                case Enum.TipoDefaultContoAnalitico.PianoDeiConti:

                    if (!string.IsNullOrWhiteSpace(codContoContabile))
                    {
                        // The chart-of-accounts record is loaded first and the account is then
                        // derived from that entity rather than from the code.
                        return this.GetContoAnalitico(AlbeTorCommon.GetPianoDeiConti(AlbeTor, codContoContabile));
                    }
                    break;


                case Enum.TipoDefaultContoAnalitico.CategoriaCliFor:
                    if (!string.IsNullOrWhiteSpace(codCategoriaCliFor))
                    {
                        return GetContoAnalitico(codCategoriaCliFor, tipoAnagrafica);
                    }
                    break;
                case Enum.TipoDefaultContoAnalitico.AnagraficaArticolo:

                    if (!string.IsNullOrWhiteSpace(codProd))
                    {
                        // Only this slot receives the causal code, which is string.Empty when the
                        // eight-argument public overload was used.
                        return GetContoAnalitico(codProd, tipoArticolo, tipoRegistro, codCausale);
                    }
                    break;
                case Enum.TipoDefaultContoAnalitico.CategoriaArticolo:
                    if (!string.IsNullOrWhiteSpace(codCategoriaProd))
                    {
                        // Category accounts depend on the article type: plain articles are looked
                        // up by register, work items as Materiale movements; other article types
                        // give no account.
                        switch (tipoArticolo)
                        {
                            case Enum.TipoArticolo.Articolo:
                                return GetContoAnalitico(codCategoriaProd, tipoRegistro);
                            case Enum.TipoArticolo.Lavorazione:
                                return GetContoAnalitico(codCategoriaProd, Enum.TipoMovimentoAnalitico.Materiale);
                        }
                    }
                    break;
                case Enum.TipoDefaultContoAnalitico.AnagraficaCliFor:
                    // Zero is the "no registry entry" value; any other id, negative included, is
                    // looked up.
                    if (idAnagrafica != 0)
                    {
                        return GetContoAnalitico(idAnagrafica, tipoAnagrafica);
                    }
                    break;
            }

            return new DefaultContoAnalitico();
        }

        /// <summary>
        /// Overridable lookup by consumption key without a movement type, reached from the machine,
        /// personnel and role slots; empty here.
        /// </summary>
        protected virtual DefaultContoAnalitico GetContoAnalitico(string key, Enum.TipoConsuntivazioneProduzione tipoCosuntivazioneProduzione, Enum.TipoRipartoAnalitico tipoRiparto)
        {
            return new DefaultContoAnalitico();   
        }

        /// <summary>
        /// Overridable lookup by consumption key with a movement type, reached from the work-centre
        /// and phase slots; empty here.
        /// </summary>
        protected virtual DefaultContoAnalitico GetContoAnalitico(string key, Enum.TipoConsuntivazioneProduzione tipoCosuntivazioneProduzione, Enum.TipoMovimentoAnalitico tipoMovimentoAnalitico, Enum.TipoRipartoAnalitico tipoRiparto)
        {
            return new DefaultContoAnalitico();
        }

        /// <summary>
        /// Overridable article-category lookup by register; empty here.
        /// </summary>
        protected virtual DefaultContoAnalitico GetContoAnalitico(string codCategoriaProd, Enum.TipoRegistro tipoRegistro)
        {
            return new DefaultContoAnalitico(); 
        }

        /// <summary>
        /// Overridable article lookup by product, article type, register and causal; empty here.
        /// </summary>
        protected virtual DefaultContoAnalitico GetContoAnalitico(string codProdotto, Enum.TipoArticolo tipoArticolo, Enum.TipoRegistro tipoRegistro, string codCausale)
        {
            return new DefaultContoAnalitico();
        }

        /// <summary>
        /// Overridable lookup by registry id; empty here.
        /// </summary>
        protected virtual DefaultContoAnalitico GetContoAnalitico(int idAnagrafica,  Enum.TipoAnagraficaOperativa tipoAnagrafica)
        {
            return new DefaultContoAnalitico();
        }

        /// <summary>
        /// Overridable customer/supplier category lookup; empty here.
        /// </summary>
        protected virtual DefaultContoAnalitico GetContoAnalitico(string codCategoriaCliFor, Enum.TipoAnagraficaOperativa tipoAnagrafica)
        {
            return new DefaultContoAnalitico();
              
        }

        /// <summary>
        /// Overridable lookup from a loaded chart-of-accounts entry; empty here.
        /// </summary>
        protected virtual DefaultContoAnalitico GetContoAnalitico(PianoDeiConti pianoDeiConti)
        {
            return new DefaultContoAnalitico();

        }

        /// <summary>
        /// Overridable article-category lookup by movement type, reached for work items with
        /// Materiale; empty here.
        /// </summary>
        protected virtual DefaultContoAnalitico GetContoAnalitico(string codCategoriaProd, Enum.TipoMovimentoAnalitico tipoMovimentoAnalitico)
        {
            return new DefaultContoAnalitico();

        }

        /// <summary>
        /// Overridable work-category lookup, reached from the CategoriaLavorazione labour slot;
        /// empty here.
        /// </summary>
        protected virtual DefaultContoAnalitico GetContoAnaliticoLavorazione(string key, Enum.TipoMovimentoAnalitico tipoMovimentoAnalitico, Enum.TipoRipartoAnalitico tipoRiparto)
        {
            return new DefaultContoAnalitico();

           
        }

        /// <summary>
        /// Builds the cost-centre and job defaults for a document row. Both generate flags come out
        /// true for PrimaNotaDefinitiva; for any other document type they are the chart-of-accounts
        /// flags, AND-ed with the causal's flags when the causal is valid. Example: account
        /// generates cost-centre movements but the valid causal does not, so
        /// GeneraMovimentoAnaliticoCDC is false and no centre is resolved.
        /// </summary>
        public DefaultAnaliticaCdcCom GetDefaultCDC(ParametriDefaultAnaliticaEntity parametriDefaultAnaliticaEntity)
        {
            DefaultAnaliticaCdcCom analiticaCdcComDefault = new DefaultAnaliticaCdcCom();
            DefaultCentroDiCosto cdcDefault = new DefaultCentroDiCosto();

            // Loaded once here and passed to every slot call, so all slots see the same
            // chart-of-accounts entry.
            PianoDeiConti pianodeiContiEDI = AlbeTorCommon.GetPianoDeiConti(this.AlbeTor, parametriDefaultAnaliticaEntity.ContoContabile);
            Analitica.CausaleMovimentoAnalitico causaleAnalitica = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(AlbeTor, parametriDefaultAnaliticaEntity.CausaleAnalitica);
            if (causaleAnalitica.IsValid)
            {
                if (parametriDefaultAnaliticaEntity.TipoDocumento != Enum.TipologiaDocumento.PrimaNotaDefinitiva)
                {
                    analiticaCdcComDefault.GeneraMovimentoAnaliticoCDC = pianodeiContiEDI.GeneraMovimentoAnaliticoCDC && causaleAnalitica.GeneraMovimentoCentroDiCosto;
                }
                else 
                {
                    analiticaCdcComDefault.GeneraMovimentoAnaliticoCDC = true;
                }

                if (parametriDefaultAnaliticaEntity.TipoDocumento != Enum.TipologiaDocumento.PrimaNotaDefinitiva)
                {
                    analiticaCdcComDefault.GeneraMovimentoAnaliticoCom = pianodeiContiEDI.GeneraMovimentoAnaliticoCom && causaleAnalitica.GeneraMovimentoCommessa;
                }
                else
                {
                    analiticaCdcComDefault.GeneraMovimentoAnaliticoCom = true;
                }             
            }
            else
            {
                if (parametriDefaultAnaliticaEntity.TipoDocumento != Enum.TipologiaDocumento.PrimaNotaDefinitiva)
                {
                    analiticaCdcComDefault.GeneraMovimentoAnaliticoCDC = pianodeiContiEDI.GeneraMovimentoAnaliticoCDC;
                }
                else
                {
                    analiticaCdcComDefault.GeneraMovimentoAnaliticoCDC = true;
                }

                if (parametriDefaultAnaliticaEntity.TipoDocumento != Enum.TipologiaDocumento.PrimaNotaDefinitiva)
                {
                    analiticaCdcComDefault.GeneraMovimentoAnaliticoCom = pianodeiContiEDI.GeneraMovimentoAnaliticoCom;
                }
                else
                {
                    analiticaCdcComDefault.GeneraMovimentoAnaliticoCom = true;
                }

            }
            // The distribution model is copied whatever the flags came to.
            analiticaCdcComDefault.ModelloRiparto = pianodeiContiEDI.ModelloRiparto;

            // Job codes are copied from the parameters only when job movements are generated;
            // otherwise they keep the DefaultAnaliticaCdcCom values.
            if (analiticaCdcComDefault.GeneraMovimentoAnaliticoCom)
            {
                analiticaCdcComDefault.Commessa = parametriDefaultAnaliticaEntity.Commessa;
                analiticaCdcComDefault.Sottocommessa = parametriDefaultAnaliticaEntity.SottoCommessa;
            }

            // Centres are resolved only when cost-centre movements are generated and the caller
            // asks for them through DettagliCdc.
            if (analiticaCdcComDefault.GeneraMovimentoAnaliticoCDC && parametriDefaultAnaliticaEntity.DettagliCdc)
            {
                // Slots CentroDiCosto1 to 3 are tried in order until one is IsValid. A slot can be
                // valid yet have had its centre cleared by the type check, which still stops the
                // chain and copies empty codes.
                cdcDefault = this.GetDefaultCDC(ParametriAziendaAnalitica.CentroDiCosto1, parametriDefaultAnaliticaEntity, pianodeiContiEDI);

                if (!cdcDefault.IsValid)
                {
                    cdcDefault = this.GetDefaultCDC(ParametriAziendaAnalitica.CentroDiCosto2, parametriDefaultAnaliticaEntity, pianodeiContiEDI);
                }

                if (!cdcDefault.IsValid)
                {
                    cdcDefault = this.GetDefaultCDC(ParametriAziendaAnalitica.CentroDiCosto3, parametriDefaultAnaliticaEntity, pianodeiContiEDI);
                }

                // When no slot is valid, the third attempt's result is copied as it stands.
                analiticaCdcComDefault.CentroDiCosto = cdcDefault.CentroDiCosto;
                analiticaCdcComDefault.Sottocentro = cdcDefault.Sottocentro;
            }

            return analiticaCdcComDefault;
           
        }

        /// <summary>
        /// Prima nota variant: only the cost-centre flag is computed (no PrimaNotaDefinitiva
        /// override, no job codes, no distribution model), and slots set to ProdottiImpegnista are
        /// skipped.
        /// </summary>
        public DefaultAnaliticaCdcCom GetDefaultCDCPrimaNota(ParametriDefaultAnaliticaEntity parametriDefaultAnaliticaEntity)
        {
            DefaultAnaliticaCdcCom analiticaCdcComDefault = new DefaultAnaliticaCdcCom();
            DefaultCentroDiCosto cdcDefault = new DefaultCentroDiCosto();

            PianoDeiConti pianodeiContiEDI = AlbeTorCommon.GetPianoDeiConti(this.AlbeTor, parametriDefaultAnaliticaEntity.ContoContabile);
            Analitica.CausaleMovimentoAnalitico causaleAnalitica = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(AlbeTor, parametriDefaultAnaliticaEntity.CausaleAnalitica);
            if (causaleAnalitica.IsValid)
            {
                analiticaCdcComDefault.GeneraMovimentoAnaliticoCDC = pianodeiContiEDI.GeneraMovimentoAnaliticoCDC && causaleAnalitica.GeneraMovimentoCentroDiCosto;
            }
            else
            {
                analiticaCdcComDefault.GeneraMovimentoAnaliticoCDC = pianodeiContiEDI.GeneraMovimentoAnaliticoCDC;
            }

            if (analiticaCdcComDefault.GeneraMovimentoAnaliticoCDC &&parametriDefaultAnaliticaEntity.DettagliCdc)
            {
                // Each slot is called only when it is not ProdottiImpegnista and no earlier slot
                // gave a valid centre. If all three are skipped, the initial empty
                // DefaultCentroDiCosto is copied.
                if (ParametriAziendaAnalitica.CentroDiCosto1 != Enum.TipoDefaultCDC.ProdottiImpegnista)
                {
                    cdcDefault = this.GetDefaultCDC(ParametriAziendaAnalitica.CentroDiCosto1, parametriDefaultAnaliticaEntity, pianodeiContiEDI);
                }

                if (ParametriAziendaAnalitica.CentroDiCosto2 != Enum.TipoDefaultCDC.ProdottiImpegnista
                    && !cdcDefault.IsValid)
                {
                    cdcDefault = this.GetDefaultCDC(ParametriAziendaAnalitica.CentroDiCosto2, parametriDefaultAnaliticaEntity, pianodeiContiEDI);
                }

                if (ParametriAziendaAnalitica.CentroDiCosto3 != Enum.TipoDefaultCDC.ProdottiImpegnista 
                    && !cdcDefault.IsValid)
                {
                    cdcDefault = this.GetDefaultCDC(ParametriAziendaAnalitica.CentroDiCosto3, parametriDefaultAnaliticaEntity, pianodeiContiEDI);
                }

                analiticaCdcComDefault.CentroDiCosto = cdcDefault.CentroDiCosto;
                analiticaCdcComDefault.Sottocentro = cdcDefault.Sottocentro;
            }

            return analiticaCdcComDefault;
        }

        /// <summary>
        /// Resolves one cost-centre slot, then clears the centre when its cost/revenue type
        /// conflicts with the causal's distribution type. The causal is loaded again on every call,
        /// once per slot tried.
        /// </summary>
        private DefaultCentroDiCosto GetDefaultCDC(Enum.TipoDefaultCDC tipoCentroDiCosto, ParametriDefaultAnaliticaEntity parametriDefaultAnaliticaEntity, PianoDeiConti pianodeiContiEDI)
        {
            DefaultCentroDiCosto centroDiCostoDefault = new DefaultCentroDiCosto();

            Analitica.CausaleMovimentoAnalitico causaleAnalitica = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(AlbeTor, parametriDefaultAnaliticaEntity.CausaleAnalitica);

            switch (tipoCentroDiCosto)
            {
                // Uses the account's centre and sub-centre only when the account has a non-blank
                // centre code.
                case Enum.TipoDefaultCDC.PianoDeiConti:
                    if (!string.IsNullOrWhiteSpace(pianodeiContiEDI.CodCdc))
                    {
                        centroDiCostoDefault.IsValid = true;
                        centroDiCostoDefault.CentroDiCosto = pianodeiContiEDI.CodCdc;
                        centroDiCostoDefault.Sottocentro = pianodeiContiEDI.CodSottoCdc;
                    }
                    break;
                // Uses the centre set on the document row.
                case Enum.TipoDefaultCDC.AnagraficaArticolo:
                    if (!string.IsNullOrWhiteSpace(parametriDefaultAnaliticaEntity.CdcRiga))
                    {
                        centroDiCostoDefault.IsValid = true;
                        centroDiCostoDefault.CentroDiCosto = parametriDefaultAnaliticaEntity.CdcRiga;
                        centroDiCostoDefault.Sottocentro = parametriDefaultAnaliticaEntity.SottoCdcRiga;
                    }
                    break;
                case Enum.TipoDefaultCDC.ProdottiImpegnista:
                    // With no causal, the row's centre is taken and marked valid even if CdcRiga
                    // is blank; with a causal, the product data decides and header rows get
                    // nothing.
                    if (!string.IsNullOrWhiteSpace(parametriDefaultAnaliticaEntity.CausaleAnalitica))
                    {
                        if (parametriDefaultAnaliticaEntity.TipoRiga != Enum.TipoRigaDocumento.Testata)
                        {
                            // The loaded product is stored on the caller's parameter object, so
                            // later slots and later calls with the same object reuse it without
                            // another lookup.
                            if (parametriDefaultAnaliticaEntity.ProdottiBase == null)
                            {
                                parametriDefaultAnaliticaEntity.ProdottiBase = GetAnaliticaProdotto(parametriDefaultAnaliticaEntity.TipoRiga, parametriDefaultAnaliticaEntity.Articolo, parametriDefaultAnaliticaEntity.DataDocumento);
                            }

                            // The casts below assume the product object matches the row:
                            // ProdottiOperativi for non-asset rows, ProdottiCespiti for asset
                            // rows.
                            if (parametriDefaultAnaliticaEntity.TipoRiga != Enum.TipoRigaDocumento.Cespite)
                            {
                                // A cost causal takes the purchase centre and a revenue causal the
                                // sales centre; any other distribution type leaves the slot
                                // invalid.
                                if(causaleAnalitica.TipoRipartizione == Enum.TipoRipartoAnalitico.Costo)
                                {
                                    if (!string.IsNullOrWhiteSpace(((ProdottiOperativi)parametriDefaultAnaliticaEntity.ProdottiBase).CentroDiCostoAcq))
                                    {
                                        centroDiCostoDefault.IsValid = true;
                                        centroDiCostoDefault.CentroDiCosto = ((ProdottiOperativi)parametriDefaultAnaliticaEntity.ProdottiBase).CentroDiCostoAcq;
                                        centroDiCostoDefault.Sottocentro = ((ProdottiOperativi)parametriDefaultAnaliticaEntity.ProdottiBase).SottoCentroDiCostoAcq;
                                    }
                                }
                                else if(causaleAnalitica.TipoRipartizione ==Enum.TipoRipartoAnalitico.Ricavo)
                                {
                                    if (!string.IsNullOrWhiteSpace(((ProdottiOperativi)parametriDefaultAnaliticaEntity.ProdottiBase).CentroDiCostoVen))
                                    {
                                        centroDiCostoDefault.IsValid = true;
                                        centroDiCostoDefault.CentroDiCosto = ((ProdottiOperativi)parametriDefaultAnaliticaEntity.ProdottiBase).CentroDiCostoVen;
                                        centroDiCostoDefault.Sottocentro = ((ProdottiOperativi)parametriDefaultAnaliticaEntity.ProdottiBase).SottoCentroDiCostoVen;
                                    }
                                }
                               
                            }
                            else
                            {
                                if (!string.IsNullOrWhiteSpace(((ProdottiCespiti)parametriDefaultAnaliticaEntity.ProdottiBase).CentroDiCosto))
                                {
                                    centroDiCostoDefault.IsValid = true;
                                    centroDiCostoDefault.CentroDiCosto = ((ProdottiCespiti)parametriDefaultAnaliticaEntity.ProdottiBase).CentroDiCosto;
                                    centroDiCostoDefault.Sottocentro = ((ProdottiCespiti)parametriDefaultAnaliticaEntity.ProdottiBase).Sottocentro;
                                }
                            }
                        }
                    }
                    else
                    {
                        centroDiCostoDefault.IsValid = true;
                        centroDiCostoDefault.CentroDiCosto = parametriDefaultAnaliticaEntity.CdcRiga;
                        centroDiCostoDefault.Sottocentro = parametriDefaultAnaliticaEntity.SottoCdcRiga;
                    }
                    break;
            }

            // Type check on the chosen centre: a centre limited to Costi is cleared for a non-cost
            // causal, one limited to Ricavi for a non-revenue causal; Entrambi or an invalid
            // centre keeps it. Example: sales centre marked Costi with a Ricavo causal gives empty
            // codes. IsValid is not reset here.
            if (!string.IsNullOrWhiteSpace(centroDiCostoDefault.CentroDiCosto))
            {
                Analitica.CentroDiCosto centroDiCosto = AlbeTorAnalitica.GetCentroDiCosto(AlbeTor, centroDiCostoDefault.CentroDiCosto);
                if (centroDiCosto.IsValid)
                {
                    if (centroDiCosto.TipoRiparto != Enum.TipoRipartoCdcCom.Entrambi)
                    {
                        if ((centroDiCosto.TipoRiparto == Enum.TipoRipartoCdcCom.Costi && causaleAnalitica.TipoRipartizione != Enum.TipoRipartoAnalitico.Costo) || 
                            (centroDiCosto.TipoRiparto == Enum.TipoRipartoCdcCom.Ricavi && causaleAnalitica.TipoRipartizione != Enum.TipoRipartoAnalitico.Ricavo))
                        {
                            centroDiCostoDefault.CentroDiCosto = string.Empty;
                            centroDiCostoDefault.Sottocentro = string.Empty;
                        }
                    }
                }
            }
            
            return centroDiCostoDefault;   
        }

        /// <summary>
        /// Loads the analytic product data for a row type as of the document date; article-like
        /// rows share one lookup, and unlisted row types get a plain ProdottiBase.
        /// </summary>
        private ProdottiBase GetAnaliticaProdotto(Enum.TipoRigaDocumento tipoRiga, string articolo, DateTime dataDocumento)
        {
            ProdottiBase prodotto = null;
            switch (tipoRiga)
            {
                case Enum.TipoRigaDocumento.Articolo:
                case Enum.TipoRigaDocumento.ParzializzazioneArticolo:
                case Enum.TipoRigaDocumento.ArticoloDaCommessa:
                    prodotto = AlbeTorCommon.GetProdottiArticoli(AlbeTor, articolo, dataDocumento);
                    break;

                case Enum.TipoRigaDocumento.Servizio:
                    // A service row without a code gets a ProdottiServizi built with true instead
                    // of a database lookup.
                    if (string.IsNullOrWhiteSpace(articolo))
                    {
                        prodotto = new ProdottiServizi(true);
                    }
                    else
                    {
                        prodotto = AlbeTorCommon.GetProdottiServizi(AlbeTor, articolo, dataDocumento);
                    }
                    break;

                case Enum.TipoRigaDocumento.Lavorazione:
                    prodotto = AlbeTorCommon.GetProdottiLavorazioni(AlbeTor, articolo, dataDocumento);
                    break;
                case Enum.TipoRigaDocumento.Cespite:
                    prodotto = AlbeTorCommon.GetProdottiCespiti(AlbeTor, articolo, dataDocumento);
                    break;
                default:
                    prodotto = new ProdottiBase();
                    break;
            }

            return prodotto;
        }

        /// <summary>
        /// True when the causal code appears in any of five tables: analytic cost-centre and job
        /// headers, then the AnaCom causal column of three document and movement header tables. The
        /// queries run in that order and stop at the first non-zero count.
        /// </summary>
        public bool CheckCausaleMovimentata(string codiceCausale)
        {
            // A new database object is created on every call; each query below builds its own
            // parameter.
            var db = EstroAF.DataDBFactory.DBCreate();
            if (db.ExecuteScalar<int>("SELECT Count(CodCausale) FROM ANAMovCdcTesta WHERE CodCausale = @codcausale", new EstroAF.DataParameter("@codcausale", EstroAF.DataType.String, codiceCausale)) != 0) return true;
            if (db.ExecuteScalar<int>("SELECT Count(CodCausale) FROM ANAMovCommessaTeste WHERE CodCausale = @codcausale", new EstroAF.DataParameter("@codcausale", EstroAF.DataType.String, codiceCausale)) != 0) return true;
            if (db.ExecuteScalar<int>("SELECT Count(CodCausaleAnaCom) FROM ATTDocTeste WHERE CodCausaleAnaCom = @codcausale", new EstroAF.DataParameter("@codcausale", EstroAF.DataType.String, codiceCausale)) != 0) return true;
            if (db.ExecuteScalar<int>("SELECT Count(CodCausaleAnaCom) FROM PASDocTeste WHERE CodCausaleAnaCom = @codcausale", new EstroAF.DataParameter("@codcausale", EstroAF.DataType.String, codiceCausale)) != 0) return true;
            if (db.ExecuteScalar<int>("SELECT Count(CodCausaleAnaCom) FROM MAGMovTeste WHERE CodCausaleAnaCom = @codcausale", new EstroAF.DataParameter("@codcausale", EstroAF.DataType.String, codiceCausale)) != 0) return true;

            return false;
        }

        /// <summary>
        /// True when the sub-job is used for that job in analytic job rows, timesheet hour rows or
        /// expense note rows; both codes must match. One parameter set is shared by the three
        /// queries, which stop at the first count above zero.
        /// </summary>
        public bool CheckSottocommessaMovimentata(string sottocommessa,string commessa)
        {
            var db = EstroAF.DataDBFactory.DBCreate();
            var parametri = new EstroAF.DataParameters();
            parametri.Add(new EstroAF.DataParameter("@sottocommessa", EstroAF.DataType.String, sottocommessa));
            parametri.Add(new EstroAF.DataParameter("@commessa", EstroAF.DataType.String, commessa));

            if (db.ExecuteScalar<int>("SELECT Count(CodSottocommessa) FROM ANAMovCommessaRighe WHERE CodSottocommessa= @sottocommessa AND CodCommessa = @commessa", parametri) > 0) return true;
            if (db.ExecuteScalar<int>("SELECT Count(CodSottocommessa) FROM TSHTimesheetRigheOre WHERE CodSottocommessa = @sottocommessa AND CodCommessa = @commessa", parametri) > 0) return true;
            if (db.ExecuteScalar<int>("SELECT Count(CodSottocommessa) FROM TSHNotaSpeseRighe WHERE CodSottocommessa = @sottocommessa AND CodCommessa = @commessa", parametri) > 0) return true;

            return false;
        }

        /// <summary>
        /// Same check for a sub-centre within its cost centre, across analytic cost-centre rows,
        /// timesheet hour rows and expense note rows, stopping at the first count above zero.
        /// </summary>
        public bool CheckSottocentroMovimentato(string sottocentro, string centroDiCosto)
        {
            var db = EstroAF.DataDBFactory.DBCreate();
            var parametri = new EstroAF.DataParameters();
            parametri.Add(new EstroAF.DataParameter("@sottocentro", EstroAF.DataType.String, sottocentro));
            parametri.Add(new EstroAF.DataParameter("@centroDiCosto", EstroAF.DataType.String, centroDiCosto));
            if (db.ExecuteScalar<int>("SELECT COUNT(CodSottoCdc) FROM ANAMovCdcRighe WHERE CodSottocdc= @sottocentro AND CodCdc = @centroDiCosto", parametri) > 0) return true;
            if (db.ExecuteScalar<int>("SELECT COUNT(CodSottoCdc) FROM TSHTimesheetRigheOre WHERE CodSottocdc= @sottocentro AND CodCdc = @centroDiCosto", parametri) > 0) return true;
            if (db.ExecuteScalar<int>("SELECT COUNT(CodSottoCdc) FROM TSHNotaSpeseRighe WHERE CodSottocdc= @sottocentro AND CodCdc = @centroDiCosto", parametri) > 0) return true;

            return false;
        }

        #endregion

    }
}
