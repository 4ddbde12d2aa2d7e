/*
 * Holds one set of management parameters as column-tagged properties: codes such as CodDep and
 * CodMag, price list and template ids, enum-typed valuation and availability choices, order and
 * offer settings, and extra-information fields. Several properties carry a name different from
 * their column, so the attribute name, not the property name, must be matched when tracing a value
 * to its column. The class implements IUpdatableEntity only through the untagged State property.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;


namespace Pellarex.Servizi
{
    public class ParametriGestionaliServiziOnline : IUpdatableEntity
    {
        [Column(Name = "IdParametri")]
        public int IdParametri { get; set; }

        [Column(Name = "TipoClassificazioneArticoli")]
        public TipoClassificazioneArticoli TipoClassificazioneArticoli { get; set; }

        /// <summary>
        /// Declared against CodDep, and the next property against CodMag; the C# names differ from
        /// the column names.
        /// </summary>
        [Column(Name = "CodDep")]
        public string Deposito { get; set; }

        [Column(Name = "CodMag")]
        public string Magazzino { get; set; }

        [Column(Name = "CodProprieta")]
        public string ProprietaOrdini { get; set; }

        /// <summary>
        /// The column name ConsideraListinoLavEspDistinta shares little with this property's name,
        /// so search by the column when tracing where the value comes from.
        /// </summary>
        [Column(Name = "ConsideraListinoLavEspDistinta")]
        public bool ConsideraProprietaDocLavorazioniEsplosioneDistinta { get; set; }

        [Column(Name = "IdListinoDefault")]
        public int IdListino { get; set; }

        [Column(Name = "TipoValCostoPF")]
        public TipoValorizzazioneProdottoFinitoSemilavorati TipoValorizzazioneProdottoFinito { get; set; }

        [Column(Name = "TipoValCostoMPSL")]
        public TipoValorizzazioneMateriePrime TipoValorizzazioneMateriePrime { get; set; }

        [Column(Name = "TipoCalcoloDisponibile")]
        public TipologiaCalcoloDisponibile TipoCalcoloDisponibile { get; set; }

        /// <summary>
        /// A short paired with column StatoOrdineCloud. ProfiliServiziOnline keeps a StatoOrdine of
        /// type int under column StatoOrdine, and both classes also declare NumeraOrdine and
        /// RegistraOrdine flags.
        /// </summary>
        [Column(Name = "StatoOrdineCloud")]
        public short StatoOrdine { get; set; }

        [Column(Name = "NumeraOrdine")]
        public bool NumeraOrdine { get; set; }

        [Column(Name = "RegistraOrdine")]
        public bool RegistraOrdine { get; set; }

        [Column(Name = "UnitaMisuraFiltrata")]
        public bool UnitaMisuraFiltrata { get; set; }

        [Column(Name = "CodDivisaBase")]
        public string DivisaBase { get; set; }

        [Column(Name = "UtenteImportazione")]
        public string UtenteImportazione { get; set; }

        [Column(Name = "IdTemplate")]
        public int IdTemplate { get; set; }

        [Column(Name = "FincatoOrdine")]
        public string FincatoOrdine { get; set; }

        [Column(Name = "InviaReportOrdine")]
        public bool InviaReportOrdine { get; set; }

        #region IUpdatableEntity Members

        public EntityState State { get; set; }

        #endregion

        /// <summary>
        /// Declared after the IUpdatableEntity region, so that region does not mark the end of the
        /// mapped members; everything below is still column-tagged.
        /// </summary>
        [Column(Name = "NrAnniBI")]
        public short NrAnniBI { get; set; }

        /// <summary>
        /// Paired with column CodOperaio; OperatoreDefualt is the name code must use to reference
        /// it.
        /// </summary>
        [Column(Name = "CodOperaio")]
        public string OperatoreDefualt { get; set; }


        [Column(Name = "InvioOrdineAgente")]
        public bool InvioOrdineAgente { get; set; }

        [Column(Name = "TipoInformazioniAggiuntive")]
        public TipoInformazioniAggiuntiveCatalogoSOL TipoInformazioniAggiuntive { get; set; }

        [Column(Name = "CampiInformazioniAggiuntive")]
        public string CampiInformazioniAggiuntive { get; set; }

        [Column(Name = "DescrizioneCampiInformazioniAggiuntive")]
        public string DescrizioneCampiInformazioniAggiuntive { get; set; }

        [Column(Name = "ControlloPartitaIvaAnagraficheBloccante")]
        public bool ControlloPartitaIvaAnagraficheBloccante { get; set; }

        [Column(Name = "DurataAttivita")]
        public DurataAttivita DurataAttivitaDefault { get; set; }

        [Column(Name = "TipoDocumentoDefaultCarrello")]
        public TipologiaDocumento TipoDocumentoDefaultCarrello { get; set; }


        /// <summary>
        /// Offer counterparts of ProprietaOrdini, IdTemplate and FincatoOrdine, each declared
        /// against an Offerta-suffixed column.
        /// </summary>
        [Column(Name ="CodProprietaOfferta")]
        public String ProprietaOfferte { get; set; }

        [Column(Name ="IdTemplateOfferta")]
        public int IdTemplateOfferta { get; set; }

        [Column(Name ="FincatoOfferta")]
        public string FincatoOfferta { get; set; }

        [Column(Name ="DurataOpportunita")]
        public int DurataOpportunitaDefault { get; set; }

        /// <summary>
        /// Same three column names as in FiltriAvanzatiCatalogoServiziOnline, typed string there as
        /// well.
        /// </summary>
        [Column(Name ="CampoFiltroMAGAnagArt")]
        public string CampoFiltroMAGAnagArt { get; set; }

        [Column(Name = "CampoFiltroTabVista")]
        public string CampoFiltroTabVista { get; set; }
        [Column(Name = "NomeTabellaVista")]
        public string NomeTabellaVista { get; set; }
        [Column(Name ="CampiCustomInfo")]
        public string CampiCustomInfo { get; set; }
    }
}
