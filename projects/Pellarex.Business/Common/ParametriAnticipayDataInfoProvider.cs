/*
 * Reads the credentials and export counters for the Anticipay integration from the hub parameters,
 * as a ParametriAnticipay. The user name and password come from the TELParametri columns when the
 * hub type is 3, and from STDParametriDH otherwise. The user name is then always passed through
 * Base64Helper.Encrypt, but the password only for hub type 3.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;

namespace Pellarex.Common
{
    /// <summary>	
    /// Classe per ParametriAnticipay.
    /// </summary>
    public class ParametriAnticipayDataInfoProvider : EntityDataInfoProviderBase
    {
        /// <summary>
        /// Must equal the literal 3 in the SQL CASE, so that the encoding step matches the source
        /// the credentials were taken from.
        /// </summary>
        private const short TIPOHUB_TELPARAMETRI_DIGITALHUB = 3;

        protected override Type GetEDIType(string EDIName)
        {
            return typeof(ParametriAnticipay);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            ParametriAnticipay parametriAnticipay = new ParametriAnticipay();
            DataDB dataDB = DataDBFactory.DBCreate();
            // Only the parameter row with IdParametri 1 is read.
            string sqlToExecute = @"SELECT T.Tipohub, UserName = CASE WHEN T.TipoHub = 3 THEN T.UtenteAruba ELSE DH.UserName END, 
                            Password = CASE WHEN T.TipoHub = 3 THEN T.PasswordAruba ELSE DH.Password END, DataUltimaExp, UltimoNrFile, DataFineTryAndBuy 
                            FROM STDParametriDH DH
                            INNER JOIN TELParametri T ON DH.IdParametri = T.Id 
                            WHERE DH.IdParametri = 1";

            parametriAnticipay = dataDB.ExecuteRead<ParametriAnticipay>(sqlToExecute.ToString());

            // A null result from the read is returned unchanged.
            if (parametriAnticipay != null)
            {
                if (parametriAnticipay.TipoHub == TIPOHUB_TELPARAMETRI_DIGITALHUB)
                {
                    parametriAnticipay.Password = Pellarex.EstroAF.Base64Helper.Encrypt(parametriAnticipay.Password);
                }
                parametriAnticipay.UserName = Pellarex.EstroAF.Base64Helper.Encrypt(parametriAnticipay.UserName);
            }
            

            return parametriAnticipay;
        }

    }
}
