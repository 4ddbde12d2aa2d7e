/*
 * Builds the lot and serial-number stock report for the warehouse. Read chooses the detail type
 * from the item name, then sets the default depot, the application date and the fiscal year for
 * that date. ReadFromTemplate only recomputes the fiscal year from the template's date.
 * GetLocations turns the article range and the lot or serial range into stored procedure
 * parameters and registers a location that fills the temporary report table. GetHeaderSelection
 * lists the filters that are not blank. Every override works on the shared base field mEntity
 * through the typed Entity property.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Magazzino;
using System;
using System.Collections.Generic;

namespace Pellarex.Magazzino
{
    /// <summary>
    /// Definisce l'oggetto Engine della stampa della situazione lotti e matricole.
    /// </summary>    
    public class SituazioneLottiMatricoleEngine : CategorieArticoliRptEngine
    {

        #region [- Proprieta -]

        /// <summary>
        /// Recupera l'entità di report sottostante definendola nel suo tipo specifico.
        /// </summary>
        protected SituazioneLottiMatricoleEntity Entity
        {
            // The "as" cast yields null when mEntity is of another type, and every override below
            // would then throw on its first access to Entity.
            get { return mEntity as SituazioneLottiMatricoleEntity; }
        }

        #endregion

        #region [- Costruttori -]

        /// <summary>
        /// Inizializza una nuova instanza di <see cref="SituazioneLottiMatricoleEngine"/>.
        /// </summary>
        /// <param name="itemName"></param>
        protected SituazioneLottiMatricoleEngine(string itemName)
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
            // The base reading runs first, so the values set below override it. Its return value
            // is discarded, and the shared mEntity is returned at the end.
            base.Read(param);

            //inizializzo il tipo dettaglio
            if (mItemName == "RptSituazioneLotti")
            {
                // If the item name matches neither report, TipoDettaglio keeps its previous value.
                // GetLocations and GetHeaderSelection treat any value other than Lotti as serial
                // numbers.
                Entity.TipoDettaglio = TipoDettaglio.Lotti;
            }

            // This is a separate check rather than else-if, but the two names differ, so at most
            // one assignment happens.
            if (mItemName == "RptSituazioneMatricole")
            {
                Entity.TipoDettaglio = TipoDettaglio.Matricole;
            }

            //inialiizzo il magazzino
            ParametriAziendaMagazzino p = Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(base.AlbeTor);
            // The depot always starts from the company's default warehouse depot, replacing
            // whatever the base reading left.
            Entity.Deposito = p.DepositoDefault;

            //inializzo la data
            Entity.DataRegistrazione = UserContext.Current.DataApplicazione;

            //inializzo l'esercizio
            Esercizio esercizio = Pellarex.Common.AlbeTorCommon.GetEsercizio(base.AlbeTor, Entity.DataRegistrazione);
            // The fiscal year must be derived after DataRegistrazione is assigned above. Reversing
            // the two steps would pick the year of the previous date.
            Entity.SetEsercizio(esercizio);

            return mEntity;
        }

        /// <summary>
        /// Inizializza le proprietà pubbliche dell'istanza del report a partire dal modello specificato.
        /// </summary>
        /// <param name="templateName">Nome del modello da utilizzare per inizializzare l'entità.</param>
        /// <returns>Restituisce l'entità di report.</returns>
        protected override EstroAF.AbstractReportEntity ReadFromTemplate(string templateName)
        {
            // When loading from a template, the date and the other selections come from the saved
            // template. Only the fiscal year is recomputed, so it matches that stored date rather
            // than today's.
            base.ReadFromTemplate(templateName);

            //inializzo l'esercizio
            Esercizio esercizio = Pellarex.Common.AlbeTorCommon.GetEsercizio(base.AlbeTor, Entity.DataRegistrazione);
            // This follows the same rule as Read: the fiscal year is always derived from the
            // current DataRegistrazione.
            Entity.SetEsercizio(esercizio);

            // Entity and mEntity refer to the same object, so this matches what Read returns.
            return Entity;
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
            // CodBetween receives the two article codes, the declared length of ArticoloDa, the
            // article table and its code column. Elements 0 and 1 of its result are used as the
            // lower and upper bounds, so the list must hold at least two items.
            parameters.Add(new EstroAF.DataParameter("@ArticoloA", EstroAF.DataType.String, articoli[1]));

            //setto il consider date validita
            parameters.Add(new EstroAF.DataParameter("@ConsideraDateValidita", EstroAF.DataType.Boolean, Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(base.AlbeTor).AbilitaGestioneDateValidita));

            //inizializzo il dettaglio
            List<String> dettagli = null;
            // The entity stores record IDs for the lot or serial range. Each ID is resolved to its
            // record so that the code, not the ID, goes to the procedure.
            if (Entity.TipoDettaglio == TipoDettaglio.Lotti)
            {
                AnagraficaLotto entityDa = Pellarex.Common.AlbeTorCommon.GetAnagraficaLotto(base.AlbeTor, Entity.IdDettaglioDa);
                AnagraficaLotto entityA = Pellarex.Common.AlbeTorCommon.GetAnagraficaLotto(base.AlbeTor, Entity.IdDettaglioA);

                // CodiciDaA builds the lot range from the two lot codes with a fixed length of 50.
                // Index 0 is the lower bound and index 1 the upper.
                dettagli = UtilityGestionale.CodiciDaA(entityDa.Lotto, entityA.Lotto, 50, true);
            }
            else
            {
                AnagraficaMatricola entityDa = Pellarex.Common.AlbeTorCommon.GetAnagraficaMatricola(base.AlbeTor, Entity.IdDettaglioDa);
                AnagraficaMatricola entityA = Pellarex.Common.AlbeTorCommon.GetAnagraficaMatricola(base.AlbeTor, Entity.IdDettaglioA);

                // The serial-number branch mirrors the lot branch, using the Matricola code with
                // the same length of 50.
                dettagli = UtilityGestionale.CodiciDaA(entityDa.Matricola, entityA.Matricola, 50, true);
            }
            //setto il dettaglio
            parameters.Add(new EstroAF.DataParameter("@DettaglioDa", EstroAF.DataType.String, dettagli[0]));
            // Five parameters have now been added here, alongside whatever the base locations put
            // in the collection: the two article bounds, the validity-date flag and the two detail
            // bounds.
            parameters.Add(new EstroAF.DataParameter("@DettaglioA", EstroAF.DataType.String, dettagli[1]));

            //Aggiungo i dati di report
            locations.Add(new Location
            {
                ReportTable = "_RPTTMPQtaLottiMatricole",
                FillReportTable = () =>
                    EstroAF.DataDBFactory.DBCreate().ExecuteStoredProc("MAGRPTSituazioneLottiMatricole", parameters)
            });

            // The stored procedure runs only when FillReportTable is invoked, not here. The lambda
            // captures the same parameters collection, so values added to it later also reach the
            // procedure.
            return locations;
        }

        /// <summary>
        /// Imposta l'intestazione delle selezioni di report.
        /// </summary>
        /// <returns>Restituisce la lista dei campi di selezione.</returns>
        protected override List<TextItem> GetHeaderSelection()
        {
            // The list starts empty rather than from a base header selection, so the header
            // contains only the lines added below.
            List<TextItem> selection = new List<TextItem>();

            //Recupero le entity da visualizzare:
            string valoreDettaglioDa = "";
            // Both values start empty, so a blank code resolved below leaves its header line out.
            string valoreDettaglioA = "";

            //inizializzo il dettaglio
            if (Entity.TipoDettaglio == TipoDettaglio.Lotti)
            {
                // The same lookups as in GetLocations are repeated here, so the header shows lot
                // codes instead of record IDs.
                AnagraficaLotto entityDa = Pellarex.Common.AlbeTorCommon.GetAnagraficaLotto(base.AlbeTor, Entity.IdDettaglioDa);
                AnagraficaLotto entityA = Pellarex.Common.AlbeTorCommon.GetAnagraficaLotto(base.AlbeTor, Entity.IdDettaglioA);

                valoreDettaglioDa = entityDa.Lotto;
                valoreDettaglioA = entityA.Lotto;
            }
            else
            {
                // The serial-number records are resolved the same way as lots, for the header.
                AnagraficaMatricola entityDa = Pellarex.Common.AlbeTorCommon.GetAnagraficaMatricola(base.AlbeTor, Entity.IdDettaglioDa);
                AnagraficaMatricola entityA = Pellarex.Common.AlbeTorCommon.GetAnagraficaMatricola(base.AlbeTor, Entity.IdDettaglioA);

                valoreDettaglioDa = entityDa.Matricola;
                valoreDettaglioA = entityA.Matricola;
            }
            //Articoli
            if (!string.IsNullOrWhiteSpace(Entity.ArticoloDa))
                selection.Add(new TextItem("Dall'Articolo:{0}", -1, Entity.ArticoloDa));

            // Each header line is added only when its value is not blank. The order of these Add
            // calls sets the order of the list.
            if (!string.IsNullOrWhiteSpace(Entity.ArticoloA))
                selection.Add(new TextItem("All'Articolo:{0}", -1, Entity.ArticoloA));

            // This uses the same TipoDettaglio test as the lookup above, so the labels always
            // match the codes that were resolved.
            if (Entity.TipoDettaglio == TipoDettaglio.Lotti)
            {
                //Lotti
                if (!string.IsNullOrWhiteSpace(valoreDettaglioDa))
                    selection.Add(new TextItem("Dal Lotto:{0}", -1, valoreDettaglioDa));

                if (!string.IsNullOrWhiteSpace(valoreDettaglioA))
                    selection.Add(new TextItem("Al Lotto:{0}", -1, valoreDettaglioA));
            }
            else
            {
                //Matricole
                if (!string.IsNullOrWhiteSpace(valoreDettaglioDa))
                    selection.Add(new TextItem("Dalla Matricola:{0}", -1, valoreDettaglioDa));

                if (!string.IsNullOrWhiteSpace(valoreDettaglioA))
                    selection.Add(new TextItem("Alla Matricola:{0}", -1, valoreDettaglioA));
            }

            //Data
            if (!EstroAF.DBHelper.IsNullDate(Entity.DataRegistrazione))
                selection.Add(new TextItem("Alla Data:{0}", -1, Entity.DataRegistrazione.ToString(Common.CurrentUserContext.Data(UserContext.Current))));

            // The date line just above is formatted with the current user's date format and is
            // skipped for a null date.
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

            // Reparto appears under the "Cat. Val." label.
            if (!string.IsNullOrWhiteSpace(Entity.Reparto))
                selection.Add(new TextItem("Cat. Val.:{0}", -1, Entity.Reparto));

            // If no filter is set, the list is returned empty.
            return selection;
        }
        #endregion
    }
}
