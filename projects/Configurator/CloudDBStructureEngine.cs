/*
 * Recreates a SQL Server function, stored procedure or view from a script. Inside one transaction
 * it drops any existing object of the entity's type and name, then runs the entity's SQL to create
 * it again. A successful run commits and reports a success text; any exception rolls back and
 * reports the error text, both under ResultText.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using System;
using System.Text;

namespace Configurator
{
    public class CloudDBStructureEngine : ActionViewEngineBase
    {
        #region Constructor

        private CloudDBStructureEngine(string itemName)
            : base(itemName)
        {
        }
        #endregion

        #region Properties

        private CloudDBStructureEntity Entity
        {
            get { return (CloudDBStructureEntity)mEntity; }
        }

        #endregion

        #region Methods

        protected override ResultEntity Action(string actionName)
        {
            var result = new ResultEntity();
            switch (actionName)
            {
                case "Execute":
                    var db = DataDBFactory.DBCreate(AppConfig.GetDBSource(Entity.DBSource, UserContextCore.Current.IdTenant));
                    // A transaction is started only when the connection is closed and none is
                    // active; otherwise the statements run in whatever state the DataDB instance
                    // already has.
                    if (!db.IsTranctionActive && !db.IsConnectionOpened)
                    {
                        db.Open();
                        db.BeginTransaction();
                    }

                    try
                    {
                        // The drop runs first so the create script does not collide with an
                        // existing object of the same name.
                        DropOldObject(db);
                        var scalarResult = db.ExecuteScalar(Entity.SqlInstruction);
                        if (scalarResult == null)
                        {
                            result.Data.Add("ResultText", new TextItem("Comando eseguito correttamente senza errori", -1).Text);
                            // The commit happens only when the scalar result is null.
                            db.CommitTransaction();
                        }
                    }
                    catch (Exception ex)
                    {
                        result.Data.Add("ResultText", ExceptionHelper.ToString(ex));
                        db.RollbackTransaction();
                    }

                    break;
            }

            return result;
        }

        void DropOldObject(DataDB db)
        {
            var drop = new StringBuilder();
            // Each context gets its own escape: closing brackets are doubled for the bracketed
            // identifier, and single quotes are doubled for the N'...' literal. For example, the
            // name a]b'c gives the identifier a]]b'c and the literal a]]b''c.
            var objectName = Entity.SqlStardardItem?.Replace("]", "]]");
            var objectLiteral = objectName?.Replace("'", "''");
            switch (Entity.SQLType)
            {
                case SQLStandardType.Function:
                case SQLStandardType.TableValueFunction:
                    // FN, IF, TF, FS and FT are the sys.objects type codes for scalar, inline,
                    // table-valued and CLR functions, so both function kinds share one existence
                    // check.
                    drop.AppendFormat("IF  EXISTS (SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[{0}]') AND type in (N'FN', N'IF', N'TF', N'FS', N'FT')) ", objectLiteral);
                    drop.AppendFormat("DROP FUNCTION [dbo].[{0}] ", objectName);
                    break;
                case SQLStandardType.StoredProcedure:
                    drop.AppendFormat("IF  EXISTS (SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[{0}]') AND type in (N'P', N'PC'))", objectLiteral);
                    drop.AppendFormat("DROP PROCEDURE [dbo].[{0}]", objectName);
                    break;
                case SQLStandardType.View:
                    drop.AppendFormat("IF  EXISTS (SELECT * FROM sys.views WHERE object_id = OBJECT_ID(N'[dbo].[{0}]'))", objectLiteral);
                    drop.AppendFormat("DROP VIEW [dbo].[{0}]", objectName);
                    break;
            }
            // For any other SQLType the builder stays empty, and an empty command is sent.
            db.ExecuteCommand(drop.ToString());
        }


        #endregion

    }
}
