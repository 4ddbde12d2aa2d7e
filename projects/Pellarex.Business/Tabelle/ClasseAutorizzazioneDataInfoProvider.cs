/*
 * Loads an authorisation class from STDClassiAutorizzazione and, when it is found, attaches its
 * user rows from STDElencoUtentiAutorizzazione. Both queries bind the same @CodClasse from
 * Parameters and run on one DataDB instance.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Pellarex.Tabelle
{
    public class ClasseAutorizzazioneDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(ClasseAutorizzazione);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            DataParameters parameters = this.Parameters;
            DataDB dataDB = DataDBFactory.DBCreate();
            StringBuilder sbQuery = new StringBuilder();

            sbQuery.Append("SELECT  CodClasse, Descrizione, SogliaAutorizzazione, SogliasuImponibile, SogliaSingolaScadenza, LineaPersonalizzata, LineaElencoUtenti, LineaRespCommessa, LineaRespCdc, ScalatasuPersonale FROM STDClassiAutorizzazione WHERE CodClasse = @CodClasse");

            ClasseAutorizzazione ediClasseAutorizzazione = dataDB.ExecuteRead<ClasseAutorizzazione>(sbQuery.ToString(), parameters);

            // The user list is read only for a valid class, so an invalid result comes back with
            // RigheUtenti not set here.
            if (ediClasseAutorizzazione.IsValid)
            {
                // The builder still holds the first query. Without Clear, the second SELECT would
                // be appended to it and both would run as one string.
                sbQuery.Clear();
                sbQuery.Append("SELECT * FROM STDElencoUtentiAutorizzazione WHERE CodClasse = @CodClasse");
                ediClasseAutorizzazione.RigheUtenti = dataDB.ExecuteRead<List<RigaUtentiAutorizzazioneEdi>>(sbQuery.ToString(), parameters);
            }

            return ediClasseAutorizzazione;
        }
    }
}
