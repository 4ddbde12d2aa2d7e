/*
 * Kinds of ServiziOnlineEMail file source; None = 0 is the default value.
 */
using System.Xml.Serialization;

namespace Pellarex.EstroAF.Core
{
	#region Enums

	public enum ServiziOnlineEMailFileType
	{
		None = 0,
		Physical,
		DMS,
		Template,
		Uploaded,
    }
	#endregion
}
