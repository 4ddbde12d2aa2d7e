/*
 * Loads a currency in one of two ways. By its internal code, it also reads the warehouse and
 * production value precisions from the company parameter tables. When a codIso parameter is
 * present, it reads the currency alone by ISO 4217 code.
 */
using System;
using System.Text;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Common
{
    /// <summary>
    /// Classe che consente di ottenere la singola istanza di Valuta
    /// </summary>
    public class ValutaDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override System.Type GetEDIType(String EDIName)
        {
            return typeof(Valuta);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            StringBuilder query = new StringBuilder();
            // The presence of a codIso parameter alone picks the ISO lookup, even if codDivisa is
            // also supplied.
            bool filtraSoloPerIso4217 = this.Parameters.FindByName("codIso") != null;

            if (!filtraSoloPerIso4217)
            {
                // The currency filter sits in both inner-join conditions instead of a WHERE
                // clause, which has the same effect here. Only the STDDivise row with @codDivisa
                // is returned, paired with the IdParametri = 1 rows of the two parameter tables.
                // If either of those rows is missing, nothing is returned.
                query.Append(@"SELECT STDDivise.*, STDParametriAzienda.PrecValoriMagazzino, 
                                    STDParametriAziendaExt.PrecValoriProduzione 
                             FROM STDDivise 
                             INNER JOIN STDParametriAzienda 
                                ON CodDivisa = @codDivisa AND STDParametriAzienda.IdParametri = 1 
                             INNER JOIN STDParametriAziendaExt 
                                ON CodDivisa = @codDivisa AND STDParametriAziendaExt.IdParametri = 1 ");
            }
            else
            {
                // TOP 1 keeps the result to one row if several currencies share the same ISO code.
                query.Append("SELECT TOP 1 * FROM STDDivise WHERE CodiceIso = @codIso");
            }

            DataDB db = DataDBFactory.DBCreate();
            return db.ExecuteRead<Valuta>(query.ToString(), Parameters);
        }
    }
}
