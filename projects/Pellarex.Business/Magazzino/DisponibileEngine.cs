/*
 * Builds the article availability report on top of the category-filtered report engine. Read
 * applies the company warehouse defaults and the fiscal year for the registration date, while
 * ReadFromTemplate only recomputes the fiscal year. GetLocations adds stored-procedure parameters
 * to the shared collection and registers a deferred fill of _RPTTMPDispArt through
 * MAGRPTDisponibile. GetHeaderSelection turns each non-blank filter into a printed header line.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System.Data.SqlClient;

namespace Pellarex.Magazzino
{
    public class DisponibileEngine : CategorieArticoliRptEngine
    {
        #region Proprietà
        /// <summary>
        /// Entità principale del report 
        /// </summary>
        protected DisponibileEntity Entity
        {
            // The cast uses as, so this is null whenever mEntity holds another entity type, and
            // every override below would then throw on its first member access.
            get { return mEntity as DisponibileEntity; }
        }
        #endregion

        #region Costruttori

        protected DisponibileEngine(string itemName)
            : base(itemName)
        {
            mItemName = itemName;
        }
        #endregion


        #region Metodi Ereditati

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            // This runs before the assignments below, so the warehouse defaults replace whatever
            // the base call left in these fields.
            base.Read(param);

            ParametriAziendaMagazzino magazzinoParameters = Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);
            Entity.Deposito = magazzinoParameters.DepositoDefault;
            Entity.ConsideraDateValidita = magazzinoParameters.AbilitaGestioneDateValidita;
            Entity.RaggruppaPerDeposito = false;
            // NA makes GetLocations pass @CalcolaPresunto as false until another value is chosen.
            Entity.EscludiDisponibilitaPresunta = Enum.TipoDisponibile.NA;

            // The fiscal year is resolved from DataRegistrazione as it stands after the base read.
            Esercizio source = Pellarex.Common.AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataRegistrazione);
            Entity.SetEsercizio(source);
            // Contains is case-sensitive, so the flag is true only when the selected report file
            // path holds the exact \xRpt\ folder segment.
            Entity.IsXRPT = GetReportFilePath(Entity.ReportSources.SelectedItem).Contains(@"\xRpt\");
            return mEntity;
        }

        protected override AbstractReportEntity ReadFromTemplate(string templateName)
        {
            // Unlike Read, no warehouse defaults are applied here, so deposit, validity and
            // grouping keep the template's values, and only the fiscal year is recomputed from the
            // template's registration date.
            base.ReadFromTemplate(templateName);

            Esercizio sourceEsercizio = Pellarex.Common.AlbeTorCommon.GetEsercizio(this.AlbeTor, Entity.DataRegistrazione);
            Entity.SetEsercizio(sourceEsercizio);

            return mEntity;
        }


        protected override List<Location> GetLocations(DataParameters parameters)
        {
            var locations = base.GetLocations(parameters);
            // This is a two-way choice: NA gives false and any other TipoDisponibile value gives
            // true. The chosen value itself is not passed to the procedure.
            if (Entity.EscludiDisponibilitaPresunta == Enum.TipoDisponibile.NA)
            {
                parameters.Add(new DataParameter("@CalcolaPresunto", DataType.Boolean, false));
            }
            else
            {
                parameters.Add(new DataParameter("@CalcolaPresunto", DataType.Boolean, true));
            }
            // Purchased, sold and minimum-stock figures are requested on every run of this report.
            parameters.Add(new DataParameter("@CalcolaAcquistato", DataType.Boolean, true));
            parameters.Add(new DataParameter("@CalcolaVenduto", DataType.Boolean, true));
            parameters.Add(new DataParameter("@CalcolaScortaMinima", DataType.Boolean, true));

            var dataLayer = this.CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");
            // The user's article range is turned into a pair of codes, sized by the string length
            // declared on ArticoloDa and passed the MAGAnagraficaArticoli table and CodArt column
            // names. Elements 0 and 1 become the lower and upper bounds below.
            var codBetween = dataLayer.CodBetween(Entity.ArticoloDa, Entity.ArticoloA, EntityHelper.GetStringLenFromAttribute(Entity, "ArticoloDa"), true, "MAGAnagraficaArticoli", "CodArt");

            parameters.Add(new DataParameter("@ArticoloDa", DataType.String, codBetween[0]));
            parameters.Add(new DataParameter("@ArticoloA", DataType.String, codBetween[1]));
            // The lambda captures the parameters collection itself. The stored procedure runs only
            // when FillReportTable is invoked and sees every parameter added by then, including
            // those added by the base call.
            locations.Add(new Location { ReportTable = "_RPTTMPDispArt", FillReportTable = (() => { DataDBFactory.DBCreate().ExecuteStoredProc("MAGRPTDisponibile", parameters); }) });
            return locations;
        }


        protected override List<TextItem> GetHeaderSelection()
        {
            // Lines are added in a fixed order and only for filters that are not null, empty or
            // whitespace. The date line is skipped when DBHelper reports a null date.
            List<TextItem> recordsSelection = new List<TextItem>();


            if (!string.IsNullOrWhiteSpace(Entity.ArticoloDa))
                recordsSelection.Add(new TextItem("Dall'Articolo:{0}", -1, Entity.ArticoloDa));

            if (!string.IsNullOrWhiteSpace(Entity.ArticoloA))
                recordsSelection.Add(new TextItem("All'Articolo:{0}", -1, Entity.ArticoloA));


            if (!string.IsNullOrWhiteSpace(Entity.Descrizione))
                recordsSelection.Add(new TextItem("Descrizione:{0}", -1, Entity.Descrizione));

            if (!DBHelper.IsNullDate(Entity.DataRegistrazione))
                recordsSelection.Add(new TextItem("Alla Data:{0}", -1, Entity.DataRegistrazione.ToString(CurrentUserContext.Data(UserContext.Current))));

            if (!string.IsNullOrWhiteSpace(Entity.Deposito))
                recordsSelection.Add(new TextItem("Deposito:{0}", -1, Entity.Deposito));

            if (!string.IsNullOrWhiteSpace(Entity.CategoriaMerceologica))
                recordsSelection.Add(new TextItem("Cat. Merc.:{0}", -1, Entity.CategoriaMerceologica));
            if (!string.IsNullOrWhiteSpace(Entity.CategoriaStatistica))
                recordsSelection.Add(new TextItem("Cat. Stat.:{0}", -1, Entity.CategoriaStatistica));
            if (!string.IsNullOrWhiteSpace(Entity.Famiglia))
                recordsSelection.Add(new TextItem("Fam.:{0}", -1, Entity.Famiglia));
            if (!string.IsNullOrWhiteSpace(Entity.Classe))
                recordsSelection.Add(new TextItem("Classe:{0}", -1, Entity.Classe));
            if (!string.IsNullOrWhiteSpace(Entity.Natura))
                recordsSelection.Add(new TextItem("Natura:{0}", -1, Entity.Natura));
            if (!string.IsNullOrWhiteSpace(Entity.Marca))
                recordsSelection.Add(new TextItem("Marca:{0}", -1, Entity.Marca));
            if (!string.IsNullOrWhiteSpace(Entity.Modello))
                recordsSelection.Add(new TextItem("Mod.:{0}", -1, Entity.Modello));
            if (!string.IsNullOrWhiteSpace(Entity.CategoriaProvvigioni))
                recordsSelection.Add(new TextItem("Cat. Prov.:{0}", -1, Entity.CategoriaProvvigioni));
            // Reparto is printed under the label Cat. Val.
            if (!string.IsNullOrWhiteSpace(Entity.Reparto))
                recordsSelection.Add(new TextItem("Cat. Val.:{0}", -1, Entity.Reparto));

            return recordsSelection;
        }
        #endregion
    }


}
