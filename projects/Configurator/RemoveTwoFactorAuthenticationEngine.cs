/*
 * Modal engine for turning off two-factor authentication. For the action named
 * "RemoveTwoFactorAuthentication", it calls AppConfig.DisableTFA with the current tenant and the
 * entity's UserName, then returns a result whose Data["Removed"] is true. Any other action name
 * goes to the base ExecuteAction.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Configurator
{
    ///<summary> RemoveTwoFactorAuthenticationEngine </summary>
    public class RemoveTwoFactorAuthenticationEngine : Pellarex.EstroAF.Engines.ModalEngineBase
    {
        ///<summary> Costructor.</summary>
        private RemoveTwoFactorAuthenticationEngine(string itemName)
            : base(itemName)
        {
        }
        /// <summary>
        /// Typed view of the base mEntity field; the cast throws if that field holds another entity
        /// type.
        /// </summary>
        private RemoveTwoFactorAuthenticationEntity Entity
        {
            get
            {
                return (RemoveTwoFactorAuthenticationEntity)mEntity;
            }
        }

        ///<summary> action override. </summary>
        ///<remarks> Esecuzione del comando "RemoveTwoFactorAuthentication" </remarks>
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result;
            switch (actionName)
            {
                case "RemoveTwoFactorAuthentication":
                    Pellarex.EstroAF.AppConfig.DisableTFA(UserContextCore.Current.IdTenant, Entity.UserName);
                    result = new ResultEntity();
                    result.Data["Removed"] = true;
                    return result;
                default:
                    result = base.ExecuteAction(actionName);
                    return result;
            }
        }
    }
}
