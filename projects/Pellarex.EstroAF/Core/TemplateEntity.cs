/*
 * Holds a serializable template record with type, item, name, category, user and default flag. It
 * also carries a free-form data string and a set of named slave data strings kept in a dictionary.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
	/// <summary>
	/// Contiene i dati di un template personalizzazione dati/form/griglie, includendo gli slave. 
	/// </summary>
	[DataContract]
	public class TemplateEntity : AbstractBindableEntity
	{
		[DataMember]
		[Column("TemplateType")]
		public TemplateType Type
		{
			get { return mTemplateType; }
			set { mTemplateType = value; }
		}
		[DataMember]
		[Column("ItemName"), StringLen(30)]
		public string ItemName
		{
			get { return mItemName; }
			set { mItemName = value; }
		}
		[DataMember]
		[Column("TemplateName"), StringLen(50)]
		public string TemplateName
		{
			get { return mTemplateName; }
			set { mTemplateName = value; }
		}
		[DataMember]
		[Column("Category"), StringLen(50)]
		public string Category
		{
			get { return mCategory; }
			set { mCategory = value; }
		}
		[DataMember]
		[Column("User"), StringLen(50)]
		public string User
		{
			get { return mUser; }
			set { mUser = value; }
		}
		/// <summary>
		/// Unlike the other properties, it has no Column attribute and is marked only as a data
		/// member.
		/// </summary>
		[DataMember]
		protected string mData;
		public string Data
		{
			get { return mData; }
			set { mData = value; }
		}
		[DataMember]
		[Column("TemplateDefault")]
		public bool TemplateDefault
		{
			get { return mTemplateDefault; }
			set { mTemplateDefault = value; }
		}
		[DataMember]
		protected Dictionary<string, string> mSlaves;

		public string GetSlave(string slaveName)
		{
			// An unknown slave name throws KeyNotFoundException.
			return mSlaves[slaveName];
		}

		public void AddSlave(string slaveName, string slaveData)
		{
			if (mSlaves == null)
			{
				mSlaves = new Dictionary<string, string>();
			}
			mSlaves.Add(slaveName, slaveData);
		}

		TemplateType mTemplateType;
		string mItemName;
		string mTemplateName;
		string mCategory;
		string mUser;
		bool mTemplateDefault;
	}
}
