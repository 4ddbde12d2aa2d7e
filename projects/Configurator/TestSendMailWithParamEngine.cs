/*
 * Modal engine that prepares a test e-mail. After the base read, it looks up the
 * DBSourceMailSettings row for the tenant and DBSource passed in the parameters, with EmailType
 * Normal, and attaches that row to the entity as MailConfig.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using System;

namespace Configurator
{
    public class TestSendMailWithParamEngine : ModalEngineBase
    {
        private TestSendMailWithParamEngine(string itemName)
            : base(itemName)
        {
        }

        private TestSendMailWithParamEntity Entity
        {
            get
            {
                return (TestSendMailWithParamEntity)mEntity;
            }
        }

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            var obj = base.Read(param) as TestSendMailWithParamEntity;
            DataDB dbConfig = DataDBFactory.DBCreate();
            DataParameters dataParam = new DataParameters();
            // The parameters must carry IDTenant as an int and DBSource as a string; the casts
            // throw on values of any other type.
            dataParam.Add(new DataParameter("IDTenant", DataType.Int, (int)param.Parameters["IDTenant"].Value));
            dataParam.Add(new DataParameter("DBSource", DataType.String, (string)param.Parameters["DBSource"].Value));
            dataParam.Add(new DataParameter("EmailType", DataType.Int, MailType.Normal));
            var dbSourceMailConfig = dbConfig.ExecuteRead<DBSourceMailConfig>("SELECT * FROM [DBSourceMailSettings] WHERE [IDTenant] = @IDTenant AND [DBSource] = @DBSource AND [EmailType] = @EmailType", dataParam);
            obj.MailConfig = dbSourceMailConfig;
            return obj;
        }
    }
}
