/*
 * Builds the report of a bill-of-materials structure. Read fills the search entity with company
 * and session defaults, and GetLocations turns its code range into parameters for a stored
 * procedure that fills a temporary report table. The formula, subreport and header-selection
 * overrides pass the same choices to the report layout. Every override reads the entity through
 * the Entity property, so Read must have assigned mEntity before the others run. The overrides
 * extend what the base engine returns, except GetSubReportInfos, which replaces it when phases are
 * requested.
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
    /// Classe BASE (pattern Template Method) per il motore di report della Struttura della Distinta Base
    /// </summary>
    public class DistintaBaseStrutturaReportEngineBase : InvioMailBaseReportEngine
    {
        #region Constructor
        /// <summary>
        /// Inizializzazione specifica per la classe Base per il motore di report della Struttura della Distinta Base
        /// </summary>
        /// <param name="itemName">[string]  Nome dell'oggetto.</param>
        protected DistintaBaseStrutturaReportEngineBase(string itemName)
            : base(itemName)
        {
        }
        #endregion

        #region Variabili
        /// <summary>
        /// L'identificatore di entita': utilizzato per semplificare il codice evitando il cast nelle propriet&agrave; e nell'oggetto Entity di ricerca.
        /// </summary>
        protected DistintaBaseStrutturaReportEntity Entity
        {
            // The 'as' cast yields null instead of throwing when mEntity holds another entity
            // type, so every member below that dereferences Entity depends on base.Read having
            // produced a DistintaBaseStrutturaReportEntity.
            get { return mEntity as DistintaBaseStrutturaReportEntity; }
        }
        #endregion

        #region Protected Methods
        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            // mEntity is assigned first because the Entity property only casts it; the defaults
            // below overwrite whatever base.Read put in these fields.
            mEntity = base.Read(param);
            var parametriDistintaBase = AlbeTorCommon.GetParametriAziendaDistintaBase(AlbeTor);
            Entity.GestioneRevisioni = parametriDistintaBase.GestioneRevisioni;
            // A base quantity of 1 passes the header's non-zero check, so 'Quantità: 1' is printed
            // by default.
            Entity.QuantitaBase = 1;
            Entity.Semilavorati = true;
            Entity.MateriePrime = true;
            Entity.Costi = true;
            Entity.DataElaborazione = UserContext.Current.DataApplicazione;
            return mEntity;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> headerSelection = base.GetHeaderSelection();

            var info = CurrentUserContext.Data(UserContext.Current);

            if (Entity.TipoStampa == TipoStampaSinteticaDettagliata.Sintetica)
            {
                headerSelection.Add(new TextItem("Sintetico", -1));
            }
            else
                headerSelection.Add(new TextItem("Dettagliato", -1));

            if (!string.IsNullOrWhiteSpace(Entity.DistintaBaseDa))
            {
                headerSelection.Add(new TextItem("Dal Codice: {0}", -1, Entity.DistintaBaseDa));
            }

            if (!string.IsNullOrWhiteSpace(Entity.DistintaBaseA))
            {
                headerSelection.Add(new TextItem("Al Codice: {0}", -1, Entity.DistintaBaseA));
            }

            if (Entity.QuantitaBase != 0)
            {
                headerSelection.Add(new TextItem("Quantità: {0}", -1, Entity.QuantitaBase.ToString()));
            }

            // The revision is shown only when revisions are enabled and a non-zero id is chosen;
            // id 0 counts as no revision, as in GetLocations.
            if (Entity.ConsideraRevisioni && Entity.IdRevisione != 0)
            {
                headerSelection.Add(new TextItem("Revisione: {0}", -1, Entity.IdRevisione.ToString()));
            }

            if (Entity.ConsideraDateValidita)
            {
                headerSelection.Add(new TextItem("Alla Data: {0}", -1, Entity.DataElaborazione.ToString(info)));
            }

            if (Entity.ConsideraPercentualiDiScarto)
            {
                headerSelection.Add(new TextItem("Considera Percentuali Di Scarto", -1));
            }

            if (Entity.ConsideraLivelli)
            {
                headerSelection.Add(new TextItem("Fino al Livello: {0}", -1, Entity.LivelloDiEsplosione.ToString()));
            }

            return headerSelection;
        }
        protected override List<Location> GetLocations(DataParameters parameters)
        {
            var locations = base.GetLocations(parameters);

            // CodBetween returns the range as an array, with the lower code at index 0 and the
            // upper at index 1, built from the from/to codes, the length declared on
            // DistintaBaseDa, and the CodArt column of MAGAnagraficaArticoli.
            var tmpDistinta = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(
                Entity.DistintaBaseDa,
                Entity.DistintaBaseA,
                Entity.GetStringLenFromAttribute("DistintaBaseDa"),
                true, "MAGAnagraficaArticoli",
                "CodArt");

            parameters.Add(new DataParameter("@DistintaDa", DataType.String, tmpDistinta[0]));

            // With a revision chosen (IdRevisione not 0), the upper bound is sent empty instead of
            // the computed one; with 0, the full range is sent.
            if (Entity.IdRevisione == 0)
            {
                parameters.Add(new DataParameter("@DistintaA", DataType.String, tmpDistinta[1]));
            }
            else
            {
                parameters.Add(new DataParameter("@DistintaA", DataType.String, ""));
            }
            
            parameters.Add(new DataParameter("@ProdottoFinito", DataType.Boolean, true));

            // The delegate captures the parameters collection and runs the procedure only when the
            // engine invokes FillReportTable, so the table is filled after this method returns,
            // with whatever the collection holds at that time.
            locations.Add(new Location()
            {
                ReportTable = "_RPTTMPDistintaBaseMat",
                FillReportTable = delegate()
                {
                    DataDBFactory.DBCreate().ExecuteStoredProc("PRDRPTDistintaBaseStruttura", parameters);
                }
            });

            return locations;
        }

        protected override List<SubReportInfo> GetSubReportInfos()
        {
            // When phases are requested, a new list is returned in place of the base one, so any
            // subreports the base engine defines are dropped. The phase location sets only the
            // table name and no FillReportTable.
            if (Entity.Fasi)
            {
                var subreports = new List<SubReportInfo>();

                var locations = new List<Location>();
               
                locations.Add(new Location()
                {
                    ReportTable = "_RPTTMPDistintaBaseFasi",
                });

                var formulasFasi = new DataParameters();

                var parametriAzienda = AlbeTorCommon.GetParametriAzienda(AlbeTor);
                // Quantity precision is capped at 6 decimals: a company setting of 8 is passed as
                // 6, while a setting of 3 stays 3.
                formulasFasi.Add(new DataParameter("PrecisioneQuantita", DataType.Decimal, parametriAzienda.PrecisioneQuantita > 6 ? 6 : parametriAzienda.PrecisioneQuantita));

                subreports.Add(new SubReportInfo() { Name = "fasi", Locations = locations, Formulas = formulasFasi });

                return subreports;
            }

            return base.GetSubReportInfos();

        }

        protected override DataParameters GetFormulas()
        {
            var formulas = base.GetFormulas();

            var parametriDistintaBase = AlbeTorCommon.GetParametriAziendaDistintaBase(AlbeTor);
            var parametriAzienda = AlbeTorCommon.GetParametriAzienda(AlbeTor);
            // Same cap of 6 as the phase subreport, so the main report and the subreport format
            // quantities alike.
            formulas.Add(new DataParameter("PrecisioneQuantita", DataType.Decimal, parametriAzienda.PrecisioneQuantita > 6 ? 6 : parametriAzienda.PrecisioneQuantita));
            formulas.Add(new DataParameter("GestioneRevisioni", DataType.Decimal, parametriDistintaBase.GestioneRevisioni));

            // Sintetica is always added: true for the summary print type, false for any other
            // value.
            if (Entity.TipoStampa == TipoStampaSinteticaDettagliata.Sintetica)
            {
                formulas.Add(new DataParameter("Sintetica", DataType.Boolean, true));
            }
            else
            {
                formulas.Add(new DataParameter("Sintetica", DataType.Boolean, false));
            }

            return formulas;
        }

        protected override DataParameters GetRecordSelections()
        {
            // Returns the base selection unchanged; the code range is applied only through the
            // stored procedure parameters built in GetLocations.
            return base.GetRecordSelections();
        }

        #endregion
        
    }
}
