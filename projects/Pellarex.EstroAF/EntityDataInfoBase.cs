using Pellarex.EstroAF.Core;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF
{
	/// <summary>
	/// Classe base per entity extensions di tipo EntityDataInfo
	/// </summary>
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public class EntityDataInfoBase : IUpdatableEntity, IEntityDataInfo
	{
		[DataMember]
		ExtensionsStorage mExtStorage = null;

		public EntityDataInfoBase()
		{
			IsValid = false;
			// Extension storage is created only when the catalog has fields for this exact runtime
			// type name. Otherwise Extensions stays null and Extension<T> throws
			// NullReferenceException.
			var fields = EDIExtensionCatalog.Get(GetType().FullName);
			if (fields != null)
			{
				mExtStorage = (ExtensionsStorage)TypeHelper.CreateNonPublic(typeof(ExtensionsStorage), fields);
			}

		}

		#region DataMembers
		/// <summary>
		/// Se true i dati sono stati validati dal metodo IsValid
		/// </summary>
		[DataMember]
		public bool IsValid { get; set; }

		/// <summary>
		/// State always reads NoChange and ignores assignments, so this entity never reports
		/// changes.
		/// </summary>
		EntityState IUpdatableEntity.State { get { return EntityState.Unchanged; } set { } }

		public ExtensionsStorage Extensions { get { return mExtStorage; } }

		#endregion DataMembers

		/// <summary>
		/// Recupera il valore della extension con il nome passato come parametro
		/// </summary>
		public T Extension<T>(string name)
		{
			// A direct cast: a stored value of another type throws InvalidCastException, and a
			// null value throws for a non-nullable value type T.
			return (T)mExtStorage[name];
		}
	}
}
