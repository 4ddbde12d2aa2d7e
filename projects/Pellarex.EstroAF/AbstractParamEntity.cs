/*
 * Base class for parameter entities. Validation through the explicit IValidationEntity members
 * runs required-field checks, e-mail format checks and the overridable OnIsValid, in that order,
 * and passes only if the shared message list ends up empty.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF.Interfaces;

namespace Pellarex.EstroAF
{
	/// <summary>
	/// Classe base per le entità di tipo parametro
	/// </summary>
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public abstract class AbstractParamEntity : AbstractBindableEntity, IValidationEntity
	{
		#region Ctor

		protected AbstractParamEntity()
		{
				
		}

		#endregion Ctor

		private bool mIsValidated = false;

		protected virtual void OnIsValid(MessageList messageList)
		{
		}

		bool IValidationEntity.CheckIsValid(MessageList messageList)
		{
			VerifyRequired(messageList);
			VerifyEMailFormat(messageList);
			OnIsValid(messageList);
			return messageList.IsEmpty;
		}


		bool IValidationEntity.IsValidated
		{
			get { return mIsValidated; }
			set { mIsValidated = value; }
		}
	}
}
