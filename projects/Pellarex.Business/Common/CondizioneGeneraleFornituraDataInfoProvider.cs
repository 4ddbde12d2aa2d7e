/*
 * Loads one CRMCondizioniGeneraliFornitura header by CodFornitura, then fills it with the rows of
 * its three child tables for activities, articles and services. All four queries share one DataDB
 * instance and the same parameters, so @CodFornitura is the only value they need. The private
 * helpers only return the SQL text for the child tables.
 */
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Common
{
    public class CondizioneGeneraleFornituraDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override System.Type GetEDIType(string EDIName)
        {
            return typeof(CondizioneGeneraleFornitura);
        }

        protected override System.Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            DataParameters parameters = Parameters;
            StringBuilder Sql = new StringBuilder();
            Sql.Append("SELECT CodFornitura, Descrizione, DirittoChiamata, TipoSpeseViaggio, CostoUnitarioSpeseViaggio, AttivitaGratuite, ArticoliGratuiti, ServiziGratuiti, DurataIntervento ");
            Sql.Append("FROM CRMCondizioniGeneraliFornitura ");
            Sql.Append("WHERE CodFornitura = @CodFornitura ");
            DataDB dataBase = DataDBFactory.DBCreate();
            // The header is read first because the three Set calls below are made on the object
            // returned here.
            CondizioneGeneraleFornitura condizione = dataBase.ExecuteRead<CondizioneGeneraleFornitura>(Sql.ToString(), parameters);
            // Each child list is read as a whole List and handed to the header through its own
            // setter.
            condizione.SetRigheAttivita(dataBase.ExecuteRead<System.Collections.Generic.List<CondizioneGeneraleFornituraRigheAttivita>>(RigheAttivita(), parameters));
            condizione.SetRigheArticoli(dataBase.ExecuteRead<System.Collections.Generic.List<CondizioneGeneraleFornituraRigheArticoli>>(RigheArticoli(), parameters));
            condizione.SetRigheServizi(dataBase.ExecuteRead<System.Collections.Generic.List<CondizioneGeneraleFornituraRigheServizi>>(RigheServizi(), parameters));
            return condizione;
        }

        private string RigheAttivita()
        {
            StringBuilder Sql = new StringBuilder();
            Sql.Append("SELECT CodCategoriaAttivitaTicket ");
            Sql.Append("FROM CRMCondizioniGeneraliFornituraRigheAttivita ");
            Sql.Append("WHERE CodFornitura = @CodFornitura ");
            return Sql.ToString();
        }

        private string RigheArticoli()
        {
            StringBuilder Sql = new StringBuilder();
            Sql.Append("SELECT CodCatMerc ");
            Sql.Append("FROM CRMCondizioniGeneraliFornituraRigheArticoli ");
            Sql.Append("WHERE CodFornitura = @CodFornitura ");
            return Sql.ToString();
        }

        private string RigheServizi()
        {
            StringBuilder Sql = new StringBuilder();
            Sql.Append("SELECT CodCatServizi ");
            Sql.Append("FROM CRMCondizioniGeneraliFornituraRigheServizi ");
            Sql.Append("WHERE CodFornitura = @CodFornitura ");
            return Sql.ToString();
        }
    }
}
