/*
 * Serializable navigation settings that pair an item name with the qualified names of its UI
 * manager, entity and engine, and can be cloned through ICloneable.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
	[DataContract()]
	public class DocumentNavigationConfig : ICloneable
	{
		[Column("Item"), DataMember]
		public string ItemName { get; set; }
		[Column("UIManagerQualifiedName"), DataMember]
		public string UIManagerQualifiedName { get; set; }
		[Column("EntityQualifiedName"), DataMember]
		public string EntityQualifiedName { get; set; }
		[Column("EngineQualifiedName"), DataMember]
		public string EngineQualifiedName { get; set; }

		#region ICloneable Members

		/// <summary>
		/// The implementation is explicit, so Clone can be reached only through an ICloneable
		/// reference. It copies all four properties, and any property added later must also be
		/// added here to be cloned.
		/// </summary>
		object ICloneable.Clone()
		{
			DocumentNavigationConfig result = new DocumentNavigationConfig();
			result.ItemName = this.ItemName;
			result.UIManagerQualifiedName = this.UIManagerQualifiedName;
			result.EntityQualifiedName = this.EntityQualifiedName;
			result.EngineQualifiedName = this.EngineQualifiedName;
			return result;
		}

		#endregion
	}
}
