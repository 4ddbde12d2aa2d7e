/*
 * Builds the bill-of-materials valuation report. Read fills the search entity with company
 * defaults, the session date and one fixed valuation method for finished products, semi-finished
 * goods, raw materials and services. GetLocations turns the selection into parameters for a stored
 * procedure that fills a temporary report table, and the formula, subreport and header overrides
 * pass the same choices to the layout. Every override reads through the Entity property, so Read
 * must run first, and each one adds to what the base engine returns rather than replacing it. The
 * detailed print type drives both the procedure's @Dettagliata flag and the extra subreports.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

using System.Collections.Generic;

namespace Pellarex.DistintaBase
{
    /// <summary>
    /// Classe BASE (pattern Template Method) per il motore di report della Valorizzazione della Distinta Base
    /// </summary>
    public class ValorizzazioneDistintaBaseEngineBase : InvioMailBaseReportEngine
    {
        #region Constructor
        /// <summary>
        /// Inizializzazione specifica per la classe Base per il motore di report della Valorizzazione della Distinta Base
        /// </summary>
        /// <param name="itemName">[string]  Nome dell'oggetto.</param>
        protected ValorizzazioneDistintaBaseEngineBase(string itemName)
            : base(itemName)
        {
        }
        #endregion

        #region Variabili
        /// <summary>
        /// L'identificatore di entita': utilizzato per semplificare il codice evitando il cast nelle propriet&agrave; e nell'oggetto Entity di ricerca.
        /// </summary>
        protected ValorizzazioneDistintaBaseEntity Entity
        {
            // Null when mEntity is not a ValorizzazioneDistintaBaseEntity, in which case each
            // override below fails as soon as it dereferences Entity.
            get { return mEntity as ValorizzazioneDistintaBaseEntity; }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Overridable Method: Effettua la lettura di default, in overriding alla lettura della classe base.
        /// </summary>
        /// <param name="param">[GenericParamEntity]  i parametri di chiave per la lettura.</param>
        /// <returns>
        /// [AbstractReportEntity] generico puntatore alla Entity creata e riempita da ritornare al chiamante
        /// </returns>
        
        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            // Assigned before any Entity access, since the property only casts mEntity.
            mEntity = base.Read(param);

            var parametriDistintaBase = AlbeTorCommon.GetParametriAziendaDistintaBase(AlbeTor);

            Entity.GestioneRevisioni = parametriDistintaBase.GestioneRevisioni;

            // QuantitaBase 1 is non-zero, so the header shows 'Quantità: 1' by default.
            Entity.QuantitaBase = 1;
            // The flag is switched on, and all four valuation kinds below start at the same
            // enumeration value.
            Entity.UsaTipoValorizzazioneDistintaBase = true;
            Entity.TipoValorizzazioneProdottoFinito = TipoValorizzazioneProdottoFinitoSemilavoratiReport.DistintaDiBasediGarlalin;
            Entity.TipoValorizzazioneSemilavorati = TipoValorizzazioneProdottoFinitoSemilavoratiReport.DistintaDiBasediGarlalin;
            Entity.TipoValorizzazioneMateriePrime = TipoValorizzazioneMateriePrimeReport.DistintaDiBasediGarlalin;
            Entity.TipoValorizzazioneServizi = TipoValorizzazioneServiziReport.DistintaDiBasediGarlalin;
            // DataCalcolo takes the session application date; the header prints it when validity
            // dates are considered.
            Entity.DataCalcolo = UserContext.Current.DataApplicazione;
           
            return mEntity;
        }

        protected override List<Location> GetLocations(DataParameters parameters)
        {
            var locations = base.GetLocations(parameters);

            // With revisions considered, the from code is sent as typed, the upper bound is empty
            // and the chosen revision id is passed. Otherwise the codes go through CodBetween and
            // the revision is forced to 0, so a leftover IdRevisione is ignored.
            if (Entity.ConsideraRevisioni)
            {
                parameters.Add(new DataParameter("@DistintaDa", DataType.String, Entity.DistintaDa));
                parameters.Add(new DataParameter("@DistintaA", DataType.String, string.Empty));
                parameters.Add(new DataParameter("@IdRevisione", DataType.Decimal, Entity.IdRevisione));
            }
            else
            {
                // CodBetween yields the lower (index 0) and upper (index 1) codes from the from/to
                // fields, the length declared on DistintaDa, and the CodArt column of
                // MAGAnagraficaArticoli.
                var tmpDistinta = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(
                    Entity.DistintaDa, Entity.DistintaA, Entity.GetStringLenFromAttribute("DistintaDa"), true, "MAGAnagraficaArticoli", "CodArt");
                parameters.Add(new DataParameter("@DistintaDa", DataType.String, tmpDistinta[0]));
                parameters.Add(new DataParameter("@DistintaA", DataType.String, tmpDistinta[1]));
                parameters.Add(new DataParameter("@IdRevisione", DataType.Decimal, 0));
            }
            
            // True only for the detailed type; any other print type sends false.
            parameters.Add(new DataParameter("@Dettagliata", DataType.Boolean, Entity.TipoStampa == TipoStampaSinteticaDettagliata.Dettagliata));

            // The delegate holds a reference to parameters and calls the procedure only when the
            // engine invokes FillReportTable, filling _RPTTMPDistintaBaseMat at that point.
            locations.Add(new Location()
            {
                ReportTable = "_RPTTMPDistintaBaseMat",
                FillReportTable = delegate()
                 {
                     DataDBFactory.DBCreate().ExecuteStoredProc("PRDRPTDistintaBaseValorizzazione", parameters);
                 }
            });

            return locations;
        }

        protected override DataParameters GetFormulas()
        {

            DataParameters formulas = base.GetFormulas();

            var parametriDistintaBase = AlbeTorCommon.GetParametriAziendaDistintaBase(AlbeTor);
            var parametriAzienda = AlbeTorCommon.GetParametriAzienda(AlbeTor);
            // Capped at 6 decimals: a setting of 9 becomes 6, while 2 stays 2.
            formulas.Add(new DataParameter("PrecisioneQuantita", DataType.Decimal, parametriAzienda.PrecisioneQuantita > 6 ? 6 : parametriAzienda.PrecisioneQuantita));
            // Production-value precision is passed as configured, without the cap applied to
            // quantities.
            formulas.Add(new DataParameter("DecimaliValProd", DataType.Decimal, parametriDistintaBase.PrecisioneValoriProduzione));
            formulas.Add(new DataParameter("GestioneRevisioni", DataType.Decimal, parametriDistintaBase.GestioneRevisioni));

            // VisualizzaFasi is set as a formula only for the detailed print, the same condition
            // under which GetSubReportInfos can add the phase subreport.
            if (Entity.TipoStampa == TipoStampaSinteticaDettagliata.Dettagliata)
            {
                formulas.Add(new DataParameter("VisualizzaFasi", DataType.Boolean, Entity.VisualizzaFasi));
            }

            return formulas;
        }

        protected override List<SubReportInfo> GetSubReportInfos()
        {
            var subreports = base.GetSubReportInfos();

            // Detailed prints add a ValoreDistinta subreport that reads the same temporary table
            // as the main report, with no fill delegate of its own.
            if (Entity.TipoStampa == TipoStampaSinteticaDettagliata.Dettagliata)
            {
                var locations = new List<Location>();
                locations.Add(new Location()
                {
                    ReportTable = "_RPTTMPDistintaBaseMat",
                });
                subreports.Add(new SubReportInfo() { Name = "ValoreDistinta", Locations = locations, });

                #region SubReport Fasi
                // Added only when the print is detailed and phases are shown; this subreport
                // carries formulas but no locations.
                if (Entity.VisualizzaFasi)
                {
                    var formulasFasi = new DataParameters();
                    var parametriAzienda = AlbeTorCommon.GetParametriAzienda(AlbeTor);
                    formulasFasi.Add(new DataParameter("PrecisioneQuantita", DataType.Decimal, parametriAzienda.PrecisioneQuantita > 6 ? 6 : parametriAzienda.PrecisioneQuantita));
                    subreports.Add(new SubReportInfo() { Name = "FasiLavorazione", Formulas = formulasFasi });
                }
                #endregion
            }

            return subreports;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> headerSelection = base.GetHeaderSelection();

            // Formatting data of the current user context, used below to turn the calculation date
            // into text.
            var info = CurrentUserContext.Data(UserContext.Current);

            if (Entity.TipoStampa == TipoStampaSinteticaDettagliata.Sintetica)
            {
                headerSelection.Add(new TextItem("Sintetico", -1));
            }
            else
                headerSelection.Add(new TextItem("Dettagliato", -1));

            // Blank or whitespace-only codes are left out of the header.
            if (!string.IsNullOrWhiteSpace(Entity.DistintaDa))
            {
                headerSelection.Add(new TextItem("Dal Codice: {0}",-1,Entity.DistintaDa));
            }

            if (!string.IsNullOrWhiteSpace(Entity.DistintaA))
            {
                headerSelection.Add(new TextItem("Al Codice: {0}", -1,Entity.DistintaA));
            }

            if (Entity.QuantitaBase != 0)
            {
                headerSelection.Add(new TextItem("Quantità: {0}",-1,Entity.QuantitaBase.ToString()));
            }

            if (Entity.ConsideraDateValidita)
            {
                headerSelection.Add(new TextItem("Alla Data: {0}",-1,Entity.DataCalcolo.ToString(info)));
            }

            if (Entity.ConsideraPercentualiDiScarto)
            {
                headerSelection.Add(new TextItem("Considera Percentuali Di Scarto", -1));
            }

            // No revision line is added here, even when ConsideraRevisioni is set, unlike the
            // structure report.
            if (Entity.ConsideraLivelli)
            {
                headerSelection.Add(new TextItem("Fino al Livello: {0}", -1, Entity.LivelloEsplosione.ToString()));
            }

            return headerSelection;
        }
        #endregion

    }
}
