/*
 * Reads one dichiarazione d'intento from STDDichiarazioniIntento, choosing the filter by how many
 * parameters the caller supplied. TOP 1 with descending DataInizioValidita returns the latest
 * match when several qualify.
 */
using System;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Common
{
    public class DichiarazioneIntentoDataInfoProvider : EntityDataInfoProviderBase
    {
        #region Metodi protetti
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(DichiarazioneIntento);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            StringBuilder sbSQL = new StringBuilder();
            sbSQL.Append("SELECT TOP 1 * FROM STDDichiarazioniIntento  ");
            // The parameter count alone picks the filter. 2 looks up by id. 3 finds the
            // declaration valid on @Data for a registry record. 5 finds another non-cancelled
            // declaration with exactly the same validity window. Any other count adds no WHERE, so
            // the latest declaration in the table is read.
            switch (Parameters.Count)
            {
                case 2: 
                    sbSQL.Append("WHERE idDichiarazione = @IdDichiarazione ");
                    // A cancelled declaration still counts if its DataAnnullamento is after @Data:
                    // one cancelled on the 20th still matches a @Data of the 10th.
                    sbSQL.Append(" AND (Annullata = 0 OR (Annullata = 1 AND DataAnnullamento > @Data)) ");
                    break;
                case 3: // Per recuperare il valore del plafond disponibile viene passata la data, l'idAnagrafica e il tipo
                    sbSQL.Append("WHERE idAnagrafica = @IdAnagrafica " +
                                 " AND TipoAnagrafica = @TipoAnagrafica " +
                                 " AND " +
                                 "@Data BETWEEN DataInizioValidita AND DataFineValidita " +
                                 " AND (Annullata = 0 OR (Annullata = 1 AND DataAnnullamento > @Data)) ");
                    break;
                case 5: 
                    // Excluding @idDichiarazioneDaEscludere keeps the declaration being checked
                    // from matching itself.
                    sbSQL.Append("WHERE idAnagrafica = @IdAnagrafica " +
                                 " AND TipoAnagrafica = @TipoAnagrafica " +
                                 " AND " +
                                 "DataInizioValidita = @data AND DataFineValidita  = @dataFine "+
                                 "AND Annullata = 0 AND IdDichiarazione <> @idDichiarazioneDaEscludere ");
                    break;
            }
            sbSQL.Append("ORDER BY DataInizioValidita DESC");
            DataDB dataDB = DataDBFactory.DBCreate();
            return dataDB.ExecuteRead<DichiarazioneIntento>(sbSQL.ToString(), Parameters);
        }
        #endregion
    }
}
