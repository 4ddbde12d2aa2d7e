/*
 * Sales version of the e-mail sending manager, which points each lookup control at the sales view
 * that fits the document type chosen on the entity. OnInit wires the browser filters for the
 * area-manager agent, the document type and the numbering, and sets the starting view names. The
 * overrides of the base manager's ImpostaViewName methods then choose the numbering, counterpart,
 * category and property views, and hide the grid columns that do not apply.
 * Numerazione_BrowserFilter depends on the view name set by ImpostaViewNameNumerazione. Opening
 * the default layout chooser asks the server for the PDF attachment entity that matches the
 * current document type and family.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Operativi;
using System;
using System.Collections.Generic;
using Pellarex.EstroAF.Core;

namespace Pellarex.Vendite
{
    /// <summary>
    /// Page manager for sending sales documents by e-mail; everything it shares with the other
    /// operational mail managers comes from InvioMailOperativiManager.
    /// </summary>
    public class InvioMailVenditeManager : InvioMailOperativiManager
    {
        /// <summary>
        /// Entity del Manager
        /// </summary>
        public new InvioMailVenditeEntity Entity
        {
            // Hides the base Entity with the sales type; the cast throws InvalidCastException if
            // mEntity holds any other entity type.
            get { return (InvioMailVenditeEntity)mEntity; }
        }
        /// <summary>
        /// Costruttore
        /// </summary>
        public InvioMailVenditeManager()
        {
        }

        /// <summary>
        /// Descrittore del controllo IdAgenteCapoArea
        /// </summary>
        public CodeControlDescriptor IdAgenteCapoArea { get; protected set; }

        /// <summary>
        /// Inizializzatore del manager
        /// </summary>
        public override void OnInit()
        {
            // The base setup runs first, so the view names and filters assigned below are the ones
            // that remain in force.
            base.OnInit();

            IdAgenteCapoArea.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            // The agent lookup is filtered by IdAgenteCapoArea_BrowserFilter, which limits it to
            // agents that are still valid only when validity dates are enabled.
            IdAgenteCapoArea.BrowserFilter = IdAgenteCapoArea_BrowserFilter;

            IdAgenteCapoArea.ViewName = "AnagraficaAgenti";
            // Starting value only; ImpostaViewNameCategoriaAnagrafica switches it to supplier
            // categories for incoming documents.
            CategoriaControparte.ViewName = "CategorieClienti";
            // Same item name that SceltaFincatoDefault_BeforeOpen passes to the server command.
            FincatoDefault.ItemName = "AllegaDocumentoPDFVendite";

            // Limits the document types that can be chosen to those of the entity's family,
            // through TipoDocumento_BrowserFilter.
            TipoDocumento.BrowserFilter = TipoDocumento_BrowserFilter;
        }
        /// <summary>
        /// Azione da eseguire al termine della lettura dei dati
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // In the active cycle the area-manager agent cannot be edited, and the default
            // template is read only once a real document type has been chosen.
            if (Entity.TipoFamiglia == (TipoFamigliaDocumento.CicloAttivo))
            {
                IdAgenteCapoArea.IsReadOnly = true;
                if(Entity.TipoDocumento != TipologiaDocumento.Nessuno)
                {
                    LeggiModelloDefault();
                }
            }
        }
        /// <summary>
        /// Imposta il viewname della numerazione in base al documento scelto
        /// </summary>
        protected override void ImpostaViewNameNumerazione()
        {
            base.ImpostaViewNameNumerazione();
            // Hidden for every document type; only the RapportoIntervento branch removes it again.
            Documenti.HiddenColumns.Add("CondizioneGeneraleFornitura");

            // Each case picks the numbering view and hides the numbering columns the document does
            // not use. For example, an invoice uses VAT sections, so Classe and Bollettario are
            // hidden and SezionaleIva stays visible.
            switch (Entity.TipoDocumento)
            {
                case TipologiaDocumento.Preventivo:
                    Numerazione.ViewName = "CodClasseOfferteVendita";
                    Documenti.HiddenColumns.Add("Bollettario");
                    Documenti.HiddenColumns.Add("SezionaleIva");
                    break;
                case TipologiaDocumento.OrdineDaCliente:
                    Numerazione.ViewName = "CodClasseOrdiniAttivi";
                    Documenti.HiddenColumns.Add("Bollettario");
                    Documenti.HiddenColumns.Add("SezionaleIva");
                    break;
                case TipologiaDocumento.DocumentoEmesso:
                    Numerazione.ViewName = "CodBollettariVendita";
                    Documenti.HiddenColumns.Add("Classe");
                    Documenti.HiddenColumns.Add("SezionaleIva");
                    break;
                case TipologiaDocumento.FatturaEmessa:
                    Numerazione.ViewName = "SezionaliIvaAttivi";
                    Documenti.HiddenColumns.Add("Classe");
                    Documenti.HiddenColumns.Add("Bollettario");
                    break;
                case TipologiaDocumento.NotaDiCreditoEmessa:
                    Numerazione.ViewName = "SezionaliIvaAttivi";
                    Documenti.HiddenColumns.Add("Classe");
                    Documenti.HiddenColumns.Add("Bollettario");
                    break;
                case TipologiaDocumento.RicevutaFiscale:
                    Numerazione.ViewName = "SezionaliIvaAttivi";
                    Documenti.HiddenColumns.Add("Classe");
                    Documenti.HiddenColumns.Add("Bollettario");
                    break;
                case TipologiaDocumento.DocumentoEntrata:
                    Numerazione.ViewName = "CodBollettariVendita";
                    Documenti.HiddenColumns.Add("Classe");
                    Documenti.HiddenColumns.Add("SezionaleIva");
                    break;
                // All three commission documents share the commission accounting sections and hide
                // the same columns.
                case TipologiaDocumento.FatturaProvvigioni:
                case TipologiaDocumento.NotaDiCreditoProvvigione:
                case TipologiaDocumento.RicevutaFiscaleProvvigione:
                    Numerazione.ViewName = "SezionaliContabiliProvv";
                    Documenti.HiddenColumns.Add("Classe");
                    Documenti.HiddenColumns.Add("Bollettario");
                    break;
                // Intervention reports also hide payment terms, comment and Partita, but they show
                // the general supply condition.
                case TipologiaDocumento.RapportoIntervento:
                    Numerazione.ViewName = "CodClasseInterventi";
                    Documenti.HiddenColumns.Add("Bollettario");
                    Documenti.HiddenColumns.Add("SezionaleIva");
                    Documenti.HiddenColumns.Add("CondizionePagamento");
                    Documenti.HiddenColumns.Add("Commento");
                    Documenti.HiddenColumns.Add("Partita");
                    // Undoes the Add made before the switch.
                    Documenti.HiddenColumns.Remove("CondizioneGeneraleFornitura");
                    break;
                // Reached for Nessuno and for any type not listed; only the view is set and no
                // extra column is hidden.
                default:
                    Numerazione.ViewName = "SezionaliIvaAttivi";
                    break;
            }
        }
        /// <summary>
        /// Imposta il viewname dell'anagrafica in base al tipo documento e al tipo anagrafica scelti
        /// </summary>
        protected override void ImpostaViewNameAnagrafica()
        {
            base.ImpostaViewNameAnagrafica();
            // Incoming documents are the only type that works with suppliers. The entity's
            // TipoAnagrafica is set here as well, so it always matches the lookup view.
            if (Entity.TipoDocumento == TipologiaDocumento.DocumentoEntrata)
            {
                IdAnagrafica.ViewName = "AnagraficaFornitori";
                Entity.TipoAnagrafica = TipoAnagrafica.Fornitore;
            }
            else
            {
                IdAnagrafica.ViewName = "AnagraficaClienti";
                Entity.TipoAnagrafica = TipoAnagrafica.Cliente;
            }
        }
        /// <summary>
        /// Imposta il viewname della categoria anagrafica in base al documento scelto
        /// </summary>
        protected override void ImpostaViewNameCategoriaAnagrafica()
        {
            base.ImpostaViewNameCategoriaAnagrafica();
            // Follows the same supplier/customer split as ImpostaViewNameAnagrafica.
            if (Entity.TipoDocumento == TipologiaDocumento.DocumentoEntrata)
            {
                CategoriaControparte.ViewName = "CategorieFornitori";
            }
            else
            {
                CategoriaControparte.ViewName = "CategorieClienti";
            }
        }
        /// <summary>
        /// Imposta il viewname delle proprietà in base al documento scelto
        /// </summary>
        protected override void ImpostaViewNameProprieta()
        {
            base.ImpostaViewNameProprieta();
            // Each document type has its own property view; any type not listed falls back to the
            // customer-order properties.
            switch (Entity.TipoDocumento)
            {
                case TipologiaDocumento.Preventivo:
                    Proprieta.ViewName = "ProprietaOfferteDiVendita";
                    break;
                case TipologiaDocumento.OrdineDaCliente:
                    Proprieta.ViewName = "ProprietaOrdineDaCliente";
                    break;
                case TipologiaDocumento.DocumentoEmesso:
                    Proprieta.ViewName = "ProprietaDdtEmessi";
                    break;
                case TipologiaDocumento.FatturaEmessa:
                    Proprieta.ViewName = "ProprietaFattureEmesse";
                    break;
                case TipologiaDocumento.FatturaProvvigioni:
                    Proprieta.ViewName = "ProprietaFattureEmesseProvv";
                    break;
                case TipologiaDocumento.NotaDiCreditoEmessa:
                    Proprieta.ViewName = "ProprietaNoteDiCreditoEmesse";
                    break;
                case TipologiaDocumento.NotaDiCreditoProvvigione:
                    Proprieta.ViewName = "ProprietaNoteDiCreditoEmeProvv";
                    break;
                case TipologiaDocumento.RicevutaFiscale:
                    Proprieta.ViewName = "ProprietaRicevuteFiscali";
                    break;
                case TipologiaDocumento.RicevutaFiscaleProvvigione:
                    Proprieta.ViewName = "ProprietaRicevuteFiscaliProvv";
                    break;
                case TipologiaDocumento.DocumentoEntrata:
                    Proprieta.ViewName = "ProprietaDdtEmessiAFornitore";
                    break;
                case TipologiaDocumento.RapportoIntervento:
                    Proprieta.ViewName = "ProprietaInterventi";
                    break;
                default:
                    Proprieta.ViewName = "ProprietaOrdineDaCliente";
                    break;
            }

        }
        /// <summary>
        /// Imposta il filtro per il controllo numerazione passato come parametro
        /// </summary>
        protected override void Numerazione_BrowserFilter(BrowserFilterArg arg)
        {
            // A null DaData gives 0, and then no year filter is added at all.
            int anno = DBHelper.IsNullDate(Entity.DaData) ? 0 : Entity.DaData.Year;
            if(anno != 0)
            {                
                // Types that are not listed, such as Nessuno, get no filter even when a year is
                // present.
                switch (Entity.TipoDocumento)
                {
                    case TipologiaDocumento.Preventivo:
                        
                        arg.Filters.Add(new DataParameter("Anno", "Anno",
                                                    null, DataType.Decimal,
                                                    Operator.Equal, anno));
                        break;
                    case TipologiaDocumento.OrdineDaCliente:                    
                        arg.Filters.Add(new DataParameter("Anno", "Anno",
                                                    null, DataType.Decimal,
                                                    Operator.Equal, anno));
                        break;
                    case TipologiaDocumento.DocumentoEmesso:                    
                    case TipologiaDocumento.DocumentoEntrata:                    
                    case TipologiaDocumento.RapportoIntervento:                    
                        arg.Filters.Add(new DataParameter("Anno", "Anno",
                                                    null, DataType.Decimal,
                                                    Operator.Equal, anno));
                        break;
                    case TipologiaDocumento.FatturaEmessa:                    
                    case TipologiaDocumento.NotaDiCreditoEmessa:                    
                    case TipologiaDocumento.RicevutaFiscale:                    
                    case TipologiaDocumento.FatturaProvvigioni:
                    case TipologiaDocumento.NotaDiCreditoProvvigione:
                    case TipologiaDocumento.RicevutaFiscaleProvvigione:
                        // The check reads the view currently set by ImpostaViewNameNumerazione.
                        // Accounting sections store the year in CodEsercizio; every other
                        // numbering view stores it in Anno.
                        if (Numerazione.ViewName == "SezionaliContabili"
                            || Numerazione.ViewName == "SezionaliContabiliProvv")
                        {
                            arg.Filters.Add(new DataParameter("CodEsercizio", "CodEsercizio",
                                                    null, DataType.Decimal,
                                                    Operator.Equal, anno));
                        }
                        else
                        {
                            arg.Filters.Add(new DataParameter("Anno", "Anno",
                                                    null, DataType.Decimal,
                                                    Operator.Equal, anno));
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Evento di azione del controllo IdAgenteCapoArea
        /// </summary>
        private void IdAgenteCapoArea_BrowserFilter(BrowserFilterArg arg)
        {
            // With validity dates disabled, no filter is added and every agent is listed.
            if (Entity.AbilitaGestioneDateValidita)
            {
                #region Imposta filtri per considerare l'agente capo area in base alla data di validita la quale abilita l'anagrafica
                // The pattern joins the two parameters below by their names with OR. An agent
                // therefore passes if its end date is on or after the application date, or if it
                // has no end date.
                arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";
                arg.Filters.Add(new DataParameter(
                                    "FineValidita", "FineValidita",
                                            "STDAnagraficaAgenti",
                                            DataType.Date,
                                            Operator.GreatEqual,
                                            UserContext.Current.DataApplicazione));

                // A null end date means the agent never expires.
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita",
                                        "STDAnagraficaAgenti",
                                    DataType.Date,
                                    Operator.Equal, null));
                #endregion
            }

        }

        /// <summary>
        /// Evento di azione del controllo TipoDocumento
        /// </summary>
        private void TipoDocumento_BrowserFilter(BrowserFilterArg arg)
        {
            // Keeps the type lookup within the document family currently set on the entity.
            arg.Filters.Add(new DataParameter("Famiglia", "Famiglia", "STDTipologieDocumento",
                DataType.Decimal, Operator.Equal, Entity.TipoFamiglia));
        }

        /// <summary>
        /// Before the default layout chooser opens, the server returns the PDF attachment entity
        /// for the current type and family, with the name requested through RestituisciNome. That
        /// entity becomes the chooser's input.
        /// </summary>
        protected override void SceltaFincatoDefault_BeforeOpen(BeforeOpenArg arg)
        {
            AllegatoPDFParamEntity param = new AllegatoPDFParamEntity();
            param.TipoDocumento = Entity.TipoDocumento;
            param.TipoFamigliaDocumento = Entity.TipoFamiglia;
            param.RestituisciNome = true;
            AllegatoPDFEntity item = mServerCommand.GetEntity<AllegatoPDFEntity>("AllegaDocumentoPDFVendite", param);
            arg.InputEntity = item;
        }
    }
}
