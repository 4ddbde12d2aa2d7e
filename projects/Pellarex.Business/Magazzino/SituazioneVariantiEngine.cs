using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Magazzino;
using System.Collections.Generic;

namespace Pellarex.Magazzino
{
    /// <summary>
    /// Definisce l'oggetto Engine della stampa della situazione varianti.
    /// </summary>    
    public class SituazioneVariantiEngine : CategorieArticoliRptEngine
    {
        #region [- Proprieta -]

        /// <summary>
        /// Recupera l'entità di report sottostante definendola nel suo tipo specifico.
        /// </summary>
        protected SituazioneVariantiEntity Entity
        {
            // The cast yields null when mEntity is not a SituazioneVariantiEntity, and every
            // Entity access would then throw NullReferenceException.
            get { return mEntity as SituazioneVariantiEntity; }
        }

        #endregion

        #region [- Costruttori -]

        /// <summary>
        /// Inizializza una nuova instanza di <see cref="SituazioneVariantiEngine"/>.
        /// </summary>
        /// <param name="itemName"></param>
        protected SituazioneVariantiEngine(string itemName)
            : base(itemName)
        {
        }

        #endregion    

        #region [- Overrides metodi della classe base -]

        /// <summary>
        /// Inizializza le proprietà pubbliche dell'istanza del report a partire dalla entità dati del report.
        /// </summary>
        /// <param name="param">Entità di report da utilizzare per inizializzare l'istanza del report e i dati chiavi di stampa.</param>
        /// <returns>Restituisce l'entità di report.</returns>
        protected override AbstractReportEntity Read(Pellarex.EstroAF.GenericParamEntity param)
        {
            // Deposito and DataRegistrazione are set after the base call, so they replace any
            // values it left. Unlike the lots/serials engine, no esercizio is set here.
            base.Read(param);

            //inialiizzo il magazzino
            ParametriAziendaMagazzino p = Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(base.AlbeTor);
            // The deposit defaults to the company warehouse parameter.
            Entity.Deposito = p.DepositoDefault;

            //inializzo la data
            Entity.DataRegistrazione = UserContext.Current.DataApplicazione;

            return mEntity;
        }

        /// <summary>
        /// Restituisce le location del report impostando i parametri di selezione.
        /// </summary>
        /// <param name="parameters">Parametri da passare alla procedura di riempimento del report.</param>
        protected override List<EstroAF.Engines.Location> GetLocations(EstroAF.DataParameters parameters)
        {
            //Recupero le location standard dalla classe base
            List<Location> locations = base.GetLocations(parameters);

            //inizializzo gli articoli tra x e y            
            List<string> articoli = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(Entity.ArticoloDa,
                                                                                                                        Entity.ArticoloA,
                                                                                                                        Entity.GetStringLenFromAttribute("ArticoloDa"),
                                                                                                                        true,
                                                                                                                        "MAGAnagraficaArticoli",
                                                                                                                        "CodArt");

            //setto gli articoli tra x e y
            parameters.Add(new EstroAF.DataParameter("@ArticoloDa", EstroAF.DataType.String, articoli[0]));
            // Index 0 is the lower item bound and index 1 the upper. A list with fewer than two
            // entries throws ArgumentOutOfRangeException here.
            parameters.Add(new EstroAF.DataParameter("@ArticoloA", EstroAF.DataType.String, articoli[1]));

            //setto il consider date validita
            parameters.Add(new EstroAF.DataParameter("@ConsideraDateValidita", EstroAF.DataType.Boolean, Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(base.AlbeTor).AbilitaGestioneDateValidita));

            //Aggiungo i dati di report
            locations.Add(new Location
            {
                ReportTable = "_RPTTMPQtaLottiMatricole",
                FillReportTable = () =>
                    EstroAF.DataDBFactory.DBCreate().ExecuteStoredProc("MAGRPTSituazioneVarianti", parameters)
            });

            // This fills the same report table as the lots/serials report, through
            // MAGRPTSituazioneVarianti. The procedure runs only when FillReportTable is invoked,
            // using this same parameters collection.
            return locations;
        }

        /// <summary>
        /// Imposta l'intestazione delle selezioni di report.
        /// </summary>
        /// <returns>Restituisce la lista dei campi di selezione.</returns>
        protected override List<TextItem> GetHeaderSelection()
        {
            // The header starts from an empty list and does not call the base, so only the lines
            // below appear.
            List<TextItem> selection = new List<TextItem>();


            //Articoli
            if (!string.IsNullOrWhiteSpace(Entity.ArticoloDa))
                selection.Add(new TextItem("Dall'Articolo:{0}", -1, Entity.ArticoloDa));

            // Each item bound is printed on its own. A blank bound adds no line.
            if (!string.IsNullOrWhiteSpace(Entity.ArticoloA))
                selection.Add(new TextItem("All'Articolo:{0}", -1, Entity.ArticoloA));

            //Data
            if (!EstroAF.DBHelper.IsNullDate(Entity.DataRegistrazione))
                selection.Add(new TextItem("Alla Data:{0}", -1, Entity.DataRegistrazione.ToString(Common.CurrentUserContext.Data(UserContext.Current))));

            // Each category filter adds a line only when it is non-blank. The order of these
            // checks is the order of the header lines.
            if (!string.IsNullOrWhiteSpace(Entity.Deposito))
                selection.Add(new TextItem("Deposito:{0}", -1, Entity.Deposito));

            if (!string.IsNullOrWhiteSpace(Entity.CategoriaMerceologica))
                selection.Add(new TextItem("Cat. Merc.:{0}", -1, Entity.CategoriaMerceologica));

            if (!string.IsNullOrWhiteSpace(Entity.CategoriaStatistica))
                selection.Add(new TextItem("Cat. Stat.:{0}", -1, Entity.CategoriaStatistica));

            if (!string.IsNullOrWhiteSpace(Entity.Famiglia))
                selection.Add(new TextItem("Fam.:{0}", -1, Entity.Famiglia));

            if (!string.IsNullOrWhiteSpace(Entity.Classe))
                selection.Add(new TextItem("Classe:{0}", -1, Entity.Classe));

            if (!string.IsNullOrWhiteSpace(Entity.Natura))
                selection.Add(new TextItem("Natura:{0}", -1, Entity.Natura));

            if (!string.IsNullOrWhiteSpace(Entity.Marca))
                selection.Add(new TextItem("Marca:{0}", -1, Entity.Marca));

            if (!string.IsNullOrWhiteSpace(Entity.Modello))
                selection.Add(new TextItem("Mod.:{0}", -1, Entity.Modello));

            if (!string.IsNullOrWhiteSpace(Entity.CategoriaProvvigioni))
                selection.Add(new TextItem("Cat. Prov.:{0}", -1, Entity.CategoriaProvvigioni));

            if (!string.IsNullOrWhiteSpace(Entity.Reparto))
                selection.Add(new TextItem("Cat. Val.:{0}", -1, Entity.Reparto));

            return selection;
        }
        #endregion
    }
}
