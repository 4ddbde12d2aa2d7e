/*
 * Builds one list of an article's variant categories and options from a single UNION query, using
 * a database object taken from DataDBFactory. CreateEDIArray reads the optional Articolo value
 * from the provider's inherited Parameters collection. It copies that value into a new parameter
 * set bound as @Articolo, runs the query, and turns the resulting list into the array it returns.
 * The two type overrides report the entity type the provider produces and that it takes no generic
 * parameter, whatever name they are given.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Pellarex.Common;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    /// <summary>
    /// Returns the variant categories and the options of one article as a single list. Variants
    /// have type 1 and options have type 2.
    /// </summary>
    public class CategoriaVarianteOpzioneDataInfoProvider : EntityDataInfoProviderBase
    {
        /// <summary>
        /// Every entity name maps to the same type.
        /// </summary>
        protected override Type GetEDIType(String EDIName)
        {
            // The EDIName argument is not read, so an unknown or misspelled name still yields
            // CategoriaVarianteOpzione.
            return typeof(CategoriaVarianteOpzione);
        }

        /// <summary>
        /// This entity takes no generic parameter.
        /// </summary>
        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        /// <summary>
        /// The entityName argument is not read, so the result depends only on the Articolo
        /// parameter. IdVarianteOpzione is used for ordering but is not among the returned columns,
        /// so callers tell entries apart by TipoVarianteOpzione and NrVarianteOpzione. For example,
        /// take an article with variant slots 1 and 3 filled and option slot 2 filled, where each
        /// code has a MAGVariantiTeste row. It returns three entries in this order: type 1 Nr 1,
        /// type 1 Nr 3, then type 2 Nr 2. An article with no row in either table, or whose codes
        /// have no match in MAGVariantiTeste, produces no rows.
        /// </summary>
        protected override EntityDataInfoBase[] CreateEDIArray(string entityName)
        {
            // When the Articolo parameter is absent, the query still runs, with this initial value
            // bound to @Articolo.
            String Articolo = "";

            // Presence is tested with FindByName before the indexer is read, so an absent
            // parameter leaves the initial value in place.
            if (Parameters.FindByName("Articolo") != null)
            {
                // A null Value casts to a null string without error and is bound as such, which
                // differs from the empty-string fallback used when the parameter is absent.
                Articolo = (string)Parameters["Articolo"].Value;
            }

            // The database object is held only in this local and not in a field, so it is
            // requested from the factory on every call.
            DataDB vDB = DataDBFactory.DBCreate();
            string sqlstr = "";
            // A separate collection is built instead of passing Parameters through, so only
            // @Articolo, carrying either the supplied or the fallback value, reaches the query.
            DataParameters Parametri = new DataParameters();
            // All twenty-five branches of the UNION refer to this one parameter, so a single
            // binding serves every subquery.
            Parametri.Add(new DataParameter("@Articolo", DataType.String, Articolo));

            // Each of the five variant slots of MAGArticoliVarianti and the twenty option slots of
            // MAGArticoliOpzioni becomes one row, and a slot holding NULL yields no row.
            // IdVarianteOpzione runs from 1 to 25 across all slots. NrVarianteOpzione restarts at
            // 1 for options, so option slot 3 has IdVarianteOpzione 8 and NrVarianteOpzione 3.
            // Variant rows are always mandatory. Option rows take the mandatory flag stored beside
            // the same slot. Because each branch carries its own IdVarianteOpzione, UNION cannot
            // merge rows that come from different slots. It only collapses identical rows inside
            // one branch. Both variants and options take their description from MAGVariantiTeste
            // through the inner join, so a slot code with no row there is left out. Ordering by
            // IdVarianteOpzione puts all variants first, in slot order, and then all options.
            // Adding a slot means extending both the Id sequence and the Nr sequence without gaps
            // or overlap.
            sqlstr = "SELECT TMP.NrVarianteOpzione, TMP.TipoVarianteOpzione, TMP.Codice, V.Descrizione, TMP.Obbligatoria\r\n" +
                    "                    FROM(\r\n" +
                    "\t\t                    SELECT IdVarianteOpzione = 1, NrVarianteOpzione = 1, TipoVarianteOpzione = CAST(1 AS INT), CodCategoriaVariante1 AS Codice, Obbligatoria = CAST(1 AS BIT) FROM MAGArticoliVarianti WHERE CodArt = @Articolo AND CodCategoriaVariante1 IS NOT NULL\r\n" +
                    "\t\t                    UNION\r\n" +
                    "\t\t                    SELECT IdVarianteOpzione = 2, NrVarianteOpzione = 2, TipoVarianteOpzione = CAST(1 AS INT), CodCategoriaVariante2 AS Codice, Obbligatoria = CAST(1 AS BIT)  FROM MAGArticoliVarianti WHERE CodArt = @Articolo AND CodCategoriaVariante2 IS NOT NULL\r\n" +
                    "\t\t                    UNION\r\n" +
                    "\t\t                    SELECT IdVarianteOpzione = 3, NrVarianteOpzione = 3, TipoVarianteOpzione = CAST(1 AS INT), CodCategoriaVariante3 AS Codice, Obbligatoria = CAST(1 AS BIT)  FROM MAGArticoliVarianti WHERE CodArt = @Articolo AND CodCategoriaVariante3 IS NOT NULL\r\n" +
                    "\t\t                    UNION\r\n" +
                    "\t\t                    SELECT IdVarianteOpzione = 4, NrVarianteOpzione = 4, TipoVarianteOpzione = CAST(1 AS INT), CodCategoriaVariante4 AS Codice, Obbligatoria = CAST(1 AS BIT)  FROM MAGArticoliVarianti WHERE CodArt = @Articolo AND CodCategoriaVariante4 IS NOT NULL\r\n" +
                    "\t\t                    UNION\r\n" +
                    "\t\t                    SELECT IdVarianteOpzione = 5, NrVarianteOpzione = 5, TipoVarianteOpzione = CAST(1 AS INT), CodCategoriaVariante5 AS Codice, Obbligatoria = CAST(1 AS BIT)  FROM MAGArticoliVarianti WHERE CodArt = @Articolo AND CodCategoriaVariante5 IS NOT NULL\r\n" +
                    "\t\t\r\n" +
                    "\t\t                    UNION\r\n" +
                    "\t\t\r\n" +
                    "\t\t                    SELECT IdVarianteOpzione = 6, NrVarianteOpzione = 1, TipoVarianteOpzione = CAST(2 AS INT), CodOpzione1 AS Codice, Obbligatoria = Obbligatoria1  FROM MAGArticoliOpzioni WHERE CodArt = @Articolo AND CodOpzione1 IS NOT NULL\r\n" +
                    "\t\t                    UNION\r\n" +
                    "\t\t                    SELECT IdVarianteOpzione = 7, NrVarianteOpzione = 2, TipoVarianteOpzione = CAST(2 AS INT), CodOpzione2 AS Codice, Obbligatoria = Obbligatoria2 FROM MAGArticoliOpzioni WHERE CodArt = @Articolo AND CodOpzione2 IS NOT NULL\r\n" +
                    "\t\t                    UNION\r\n" +
                    "\t\t                    SELECT IdVarianteOpzione = 8, NrVarianteOpzione = 3, TipoVarianteOpzione = CAST(2 AS INT), CodOpzione3 AS Codice, Obbligatoria = Obbligatoria3 FROM MAGArticoliOpzioni WHERE CodArt = @Articolo AND CodOpzione3 IS NOT NULL\r\n" +
                    "\t\t                    UNION\r\n" +
                    "\t\t                    SELECT IdVarianteOpzione = 9, NrVarianteOpzione = 4, TipoVarianteOpzione = CAST(2 AS INT), CodOpzione4 AS Codice, Obbligatoria = Obbligatoria4 FROM MAGArticoliOpzioni WHERE CodArt = @Articolo AND CodOpzione4 IS NOT NULL\r\n" +
                    "\t\t                    UNION\r\n" +
                    "\t\t                    SELECT IdVarianteOpzione = 10, NrVarianteOpzione = 5, TipoVarianteOpzione = CAST(2 AS INT), CodOpzione5 AS Codice, Obbligatoria = Obbligatoria5 FROM MAGArticoliOpzioni WHERE CodArt = @Articolo AND CodOpzione5 IS NOT NULL\r\n" +
                    "\t\t                    UNION\r\n" +
                    "\t\t                    SELECT IdVarianteOpzione = 11, NrVarianteOpzione = 6, TipoVarianteOpzione = CAST(2 AS INT), CodOpzione6 AS Codice, Obbligatoria = Obbligatoria6 FROM MAGArticoliOpzioni WHERE CodArt = @Articolo AND CodOpzione6 IS NOT NULL\r\n" +
                    "\t\t                    UNION\r\n" +
                    "\t\t                    SELECT IdVarianteOpzione = 12, NrVarianteOpzione = 7, TipoVarianteOpzione = CAST(2 AS INT), CodOpzione7 AS Codice, Obbligatoria = Obbligatoria7 FROM MAGArticoliOpzioni WHERE CodArt = @Articolo AND CodOpzione7 IS NOT NULL\r\n" +
                    "\t\t                    UNION\r\n" +
                    "\t\t                    SELECT IdVarianteOpzione = 13, NrVarianteOpzione = 8, TipoVarianteOpzione = CAST(2 AS INT), CodOpzione8 AS Codice, Obbligatoria = Obbligatoria8 FROM MAGArticoliOpzioni WHERE CodArt = @Articolo AND CodOpzione8 IS NOT NULL\r\n" +
                    "\t\t                    UNION\r\n" +
                    "\t\t                    SELECT IdVarianteOpzione = 14, NrVarianteOpzione = 9, TipoVarianteOpzione = CAST(2 AS INT), CodOpzione9 AS Codice, Obbligatoria = Obbligatoria9 FROM MAGArticoliOpzioni WHERE CodArt = @Articolo AND CodOpzione9 IS NOT NULL\r\n" +
                    "\t\t                    UNION\r\n" +
                    "\t\t                    SELECT IdVarianteOpzione = 15, NrVarianteOpzione = 10, TipoVarianteOpzione = CAST(2 AS INT), CodOpzione10 AS Codice, Obbligatoria = Obbligatoria10 FROM MAGArticoliOpzioni WHERE CodArt = @Articolo AND CodOpzione10 IS NOT NULL\r\n" +
                    "\t\t                    UNION\r\n" +
                    "\t\t                    SELECT IdVarianteOpzione = 16, NrVarianteOpzione = 11, TipoVarianteOpzione = CAST(2 AS INT), CodOpzione11 AS Codice, Obbligatoria = Obbligatoria11 FROM MAGArticoliOpzioni WHERE CodArt = @Articolo AND CodOpzione11 IS NOT NULL\r\n" +
                    "\t\t                    UNION\r\n" +
                    "\t\t                    SELECT IdVarianteOpzione = 17, NrVarianteOpzione = 12, TipoVarianteOpzione = CAST(2 AS INT), CodOpzione12 AS Codice, Obbligatoria = Obbligatoria12 FROM MAGArticoliOpzioni WHERE CodArt = @Articolo AND CodOpzione12 IS NOT NULL\r\n" +
                    "\t\t                    UNION\r\n" +
                    "\t\t                    SELECT IdVarianteOpzione = 18, NrVarianteOpzione = 13, TipoVarianteOpzione = CAST(2 AS INT), CodOpzione13 AS Codice, Obbligatoria = Obbligatoria13 FROM MAGArticoliOpzioni WHERE CodArt = @Articolo AND CodOpzione13 IS NOT NULL\r\n" +
                    "\t\t                    UNION\r\n" +
                    "\t\t                    SELECT IdVarianteOpzione = 19, NrVarianteOpzione = 14, TipoVarianteOpzione = CAST(2 AS INT), CodOpzione14 AS Codice, Obbligatoria = Obbligatoria14 FROM MAGArticoliOpzioni WHERE CodArt = @Articolo AND CodOpzione14 IS NOT NULL\r\n" +
                    "\t\t                    UNION\r\n" +
                    "\t\t                    SELECT IdVarianteOpzione = 20, NrVarianteOpzione = 15, TipoVarianteOpzione = CAST(2 AS INT), CodOpzione15 AS Codice, Obbligatoria = Obbligatoria15 FROM MAGArticoliOpzioni WHERE CodArt = @Articolo AND CodOpzione15 IS NOT NULL\r\n" +
                    "\t\t                    UNION\r\n" +
                    "\t\t                    SELECT IdVarianteOpzione = 21, NrVarianteOpzione = 16, TipoVarianteOpzione = CAST(2 AS INT), CodOpzione16 AS Codice, Obbligatoria = Obbligatoria16 FROM MAGArticoliOpzioni WHERE CodArt = @Articolo AND CodOpzione16 IS NOT NULL\r\n" +
                    "\t\t                    UNION\r\n" +
                    "\t\t                    SELECT IdVarianteOpzione = 22, NrVarianteOpzione = 17, TipoVarianteOpzione = CAST(2 AS INT), CodOpzione17 AS Codice, Obbligatoria = Obbligatoria17 FROM MAGArticoliOpzioni WHERE CodArt = @Articolo AND CodOpzione17 IS NOT NULL\r\n" +
                    "\t\t                    UNION\r\n" +
                    "\t\t                    SELECT IdVarianteOpzione = 23, NrVarianteOpzione = 18, TipoVarianteOpzione = CAST(2 AS INT), CodOpzione18 AS Codice, Obbligatoria = Obbligatoria18 FROM MAGArticoliOpzioni WHERE CodArt = @Articolo AND CodOpzione18 IS NOT NULL\r\n" +
                    "\t\t                    UNION\r\n" +
                    "\t\t                    SELECT IdVarianteOpzione = 24, NrVarianteOpzione = 19, TipoVarianteOpzione = CAST(2 AS INT), CodOpzione19 AS Codice, Obbligatoria = Obbligatoria19 FROM MAGArticoliOpzioni WHERE CodArt = @Articolo AND CodOpzione19 IS NOT NULL\r\n" +
                    "\t\t                    UNION\r\n" +
                    "\t\t                    SELECT IdVarianteOpzione = 25, NrVarianteOpzione = 20, TipoVarianteOpzione = CAST(2 AS INT), CodOpzione20 AS Codice, Obbligatoria = Obbligatoria20 FROM MAGArticoliOpzioni WHERE CodArt = @Articolo AND CodOpzione20 IS NOT NULL\r\n" +
                    "\t                    ) TMP\r\n" +
                    "\t                INNER JOIN MAGVariantiTeste V ON TMP.Codice = V.CodCategoriaVariante\r\n" +
                    "                    ORDER BY TMP.IdVarianteOpzione";
            
            // The columns selected above are what this call reads into each
            // CategoriaVarianteOpzione.
            EntityDataInfoBase[] res = vDB.ExecuteRead<System.Collections.Generic.List<CategoriaVarianteOpzione>>(sqlstr, Parametri).ToArray();

            // The array keeps the order of the list produced by the read, and the entities are not
            // altered here.
            return res; 
        }
    }
}
