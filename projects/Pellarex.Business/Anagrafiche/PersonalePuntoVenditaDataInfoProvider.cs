/*
 * Looks up point-of-sale operators among PRDOperai rows flagged OperatorePuntoVendita = 1 and maps
 * the result onto PersonalePuntoVendita. The search is narrowed by login name, by operator code,
 * or by both when those parameters are filled.
 */
using System;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;

namespace Pellarex.Anagrafiche
{
    public class PersonalePuntoVenditaDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(PersonalePuntoVendita);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            DataParameters p = Parameters;
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder query = new StringBuilder();

            // The trailing spaces keep the appended AND clauses separated from the text before
            // them.
            query.Append(@"SELECT CodOperaio, Descrizione, OperatorePuntoVendita, UtenteLogin, [Password], PermettiModificaPrezzoSconto, Disattivo
                        FROM PRDOperai
                        WHERE OperatorePuntoVendita = 1 ");
            // UtenteLogin and Operatore must both be in Parameters, because their values are
            // converted to strings. A blank or whitespace value skips that filter, so with both
            // blank only the point-of-sale flag applies.
            if (!string.IsNullOrWhiteSpace(p["UtenteLogin"].Value.ToString()))
            {
                query.Append("AND UtenteLogin = @UtenteLogin ");
            }
            if (!string.IsNullOrWhiteSpace(p["Operatore"].Value.ToString()))
            {
                query.Append("AND CodOperaio = @Operatore ");
            }
            return db.ExecuteRead<PersonalePuntoVendita>(query.ToString(), p);
        }
    }
}
