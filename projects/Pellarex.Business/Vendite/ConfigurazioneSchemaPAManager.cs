/*
 * Drives the PA schema configuration card. OnInit only creates the card command, and Insert and
 * Delete are always refused, so existing records can only be edited.
 */
using Pellarex.Common;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Core;
using Pellarex.Enum;
using System.Windows;
using System.Windows.Controls;
using Pellarex.EstroAF;
using System.ServiceModel;
using Pellarex.Magazzino;

namespace Pellarex.Vendite
{
    #region UIManager


    public class ConfigurazioneSchemaPAManager : EstroAF.UIManagerBase
    {
        #region Campi


        /// <summary>
        /// Protected so that derived managers can reuse the command created in OnInit.
        /// </summary>
        protected EstroAF.CardCommand mCommand = null;

        #endregion


        #region Proprieta'


        public ConfigurazioneSchemaPAEntity Entity
        {
            // The "as" cast yields null instead of throwing if the loaded entity is of another
            // type.
            get { return (mEntity as ConfigurazioneSchemaPAEntity); }
        }

        #endregion

        #region Override

        public override void OnInit()
        {
            mCommand = CreateCommand<EstroAF.CardCommand>();
        }

        protected override bool OnAllowAction(string action)
        {
            // Both actions are refused regardless of what the base class would allow. All other
            // actions defer to it.
            if (action == "Insert" || action == "Delete")
                return false;

            return base.OnAllowAction(action);
        }

        #endregion
    }


    #endregion UIManager
}
