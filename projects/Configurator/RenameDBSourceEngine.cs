/*
 * Renames a DB source for the current tenant. When the old and new names differ by more than case,
 * one transaction on the AppConfig database first checks that the new name is not already in use.
 * If it is free, the name is rewritten in DBSources, LogServices, LogUsers and XmlDeployment. An
 * exception rolls the transaction back and is rethrown, and other action names go to the base
 * class.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System;

namespace Configurator
{
    public class RenameDBSourceEngine : ModalEngineBase
    {
        #region Singleton

        RenameDBSourceEngine(string itemName) : base(itemName) { }

        #endregion Singleton

        #region Properties

        RenameDBSourceEntity Entity
        {
            get
            {
                return (RenameDBSourceEntity)mEntity;
            }
        }

        #endregion Properties

        #region Action

        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = new ResultEntity();
            
            // The action name is compared after lowering, so RenameDBSource and renamedbsource
            // both match.
            if (actionName.ToLower() == "renamedbsource")
            {
                // Names that differ only by case, such as Alpha and ALPHA, count as equal and
                // produce the error message below instead of a rename.
                if (Entity.DBSource.ToLower() != Entity.NewDBSource.ToLower())
                {
                    DataParameters pars = new DataParameters();
                    pars.Add(new DataParameter("IDTenant", DataType.String, UserContextCore.Current.IdTenant));
                    pars.Add(new DataParameter("OldDBSource", DataType.String, Entity.DBSource));
                    pars.Add(new DataParameter("NewDBSource", DataType.String, Entity.NewDBSource));

                    DataDB db = DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString);

                    try
                    {
                        db.Open();
                        db.BeginTransaction();

                        //Controllo se esiste
                        if (!String.IsNullOrEmpty(db.ExecuteScalar<String>("SELECT [DBSource] FROM [DBSources] WHERE [IDTenant] = @IDTenant AND [DBSource] = @NewDBSource", pars)))
                        {
                            // When the new name already exists, only a message is added; the
                            // transaction is still committed, with nothing changed.
                            result.MessageList.Add(new MessageItem("Esiste già una azienda con nome {0}. Definire un nuovo nome.", -1, MessageType.Error, Entity.NewDBSource));
                        }
                        else
                        {
                            // All four updates share the transaction, so either every table gets
                            // the new name or, on an exception, none does.
                            db.ExecuteCommand("UPDATE [DBSources] SET [DBSource] = @NewDBSource WHERE [IDTenant] = @IDTenant AND [DBSource] = @OldDBSource", pars);

                            db.ExecuteCommand("UPDATE [LogServices] SET [DBSource] = @NewDBSource WHERE [IDTenant] = @IDTenant AND [DBSource] = @OldDBSource", pars);

                            db.ExecuteCommand("UPDATE [LogUsers] SET [DBSource] = @NewDBSource WHERE [IDTenant] = @IDTenant AND [DBSource] = @OldDBSource", pars);

                            db.ExecuteCommand("UPDATE [XmlDeployment] SET [DBSource] = @NewDBSource WHERE [IDTenant] = @IDTenant AND [DBSource] = @OldDBSource", pars);
                        }

                        db.CommitTransaction();
                    }
                    catch (Exception)
                    {
                        // Rollback is guarded because the failure may happen before
                        // BeginTransaction has started a transaction.
                        if (db.IsTranctionActive) db.RollbackTransaction();

                        throw;
                    }
                    finally
                    {
                        // The connection is closed whether the rename succeeded, was refused or
                        // threw.
                        if (db.IsConnectionOpened) db.Close();
                    }
                }
                else
                {
                    result.MessageList.Add(new MessageItem("Definire due nomi diversi", -1, MessageType.Error));
                }
            }
            else
            {
                return base.Action(actionName);
            }

            return result;
        }

        #endregion Actions
    }
}
