/*
 * Reads the Anticipay authorisation flags and the report e-mail of one user from
 * STDElencoUtentiAnticipay, matched on UtenteAutorizzato, and maps them onto
 * UtenteAutorizzatoAnticipay.
 */
using Microsoft.VisualBasic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Text;
using System.Linq;

namespace Pellarex.Common
{ 
    public class UtenteAutorizzatoAnticipayDataInfoProvider : Pellarex.EstroAF.Engines.EntityDataInfoProviderBase
    {
        private const short TIPOHUB_TELPARAMETRI_DIGITALHUB = 3;
        protected override System.Type GetEDIType(string EDIName)
        {
            return typeof(UtenteAutorizzatoAnticipay);
        }
        
        protected override System.Type GetGenericParameterType(string ediName)
        {
            return null;
        }
        
        protected override Pellarex.EstroAF.EntityDataInfoBase CreateEDI(string entityName)
        {
            UtenteAutorizzatoAnticipay ediUtenteAutorizzatoAnticipay = new UtenteAutorizzatoAnticipay();

            Pellarex.EstroAF.DataDB dataDB = Pellarex.EstroAF.DataDBFactory.DBCreate();
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            // The cast requires the utenteAutorizzato parameter to hold a string or null.
            string utenteAutorizzato = (string)Parameters["utenteAutorizzato"].Value;
            Pellarex.EstroAF.DataParameters dataParameters = new Pellarex.EstroAF.DataParameters();
            dataParameters.Add(new Pellarex.EstroAF.DataParameter("utenteAutorizzato", DataType.String, (object)utenteAutorizzato));

            sb.Clear();

            sb.Append("SELECT Ute.UtenteAutorizzato, Ute.AutorizzatoVisualizzazione, Ute.AutorizzatoCreditCheck, Ute.AutorizzatoCreditReport, Ute.EmailInvioCreditReport FROM STDElencoUtentiAnticipay Ute WHERE Ute.UtenteAutorizzato = @utenteAutorizzato ");

            // @utenteAutorizzato is bound from the provider's own Parameters, so that collection
            // must contain a parameter with this name. The mapped result replaces the instance
            // created at the start of the method.
            ediUtenteAutorizzatoAnticipay = dataDB.ExecuteRead<UtenteAutorizzatoAnticipay>(sb.ToString(), this.Parameters);

            return ediUtenteAutorizzatoAnticipay;
        }
    }
}
