/*
 * Holds the data for one tenant server's update information: tenant id, server, the last update
 * dates of the SDK and the SDP, their file paths, the IDAttivazione value and a full file path.
 * Only the first four properties carry Column attributes, which name their columns. The remaining
 * ones are plain settable properties.
 */
using System;
using Pellarex.EstroAF.Data;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;

namespace Pellarex.EstroAF.Engines.Core
{
    public class PostConfigXmlEntity
	{
		[Column("IDTenant")]
        public int IDTenant { get; set; }
		[Column("Server")]
		public string Server { get; set; }
		/// <summary>
		/// Sdk published Date
		/// </summary>
		[Column("SDKLastUpdateDate")]
        public DateTime SDKLastUpdateDate { get; set; }

		/// <summary>
		/// Xml published Date
		/// </summary>
		[Column("SDPLastUpdateDate")]
		public DateTime SDPLastUpdateDate { get; set; }
        /// <summary>
        /// File path used for update service ("SERVICE/_Service/eSight_Setup/VM/job" for sdk, "SERVICE/_Service/eSight_Setup/VM/JobSDP" for xml)
        /// </summary>
        public string SDKFilePath { get; set; }
        /// <summary>
        /// File path used for update service ("SERVICE/_Service/eSight_Setup/VM/job" for sdk, "SERVICE/_Service/eSight_Setup/VM/JobSDP" for xml)
        /// </summary>
        public string SDPFilePath { get; set; }
		/// <summary>
		/// Id attuazione
		/// </summary>
		public int IDAttivazione { get; set; }
		/// <summary>
		/// Full file path ("SERVICE/_Service/eSight_Setup/VM/job/product.sdk so we can diff file).
		/// </summary>
		public string File { get; set; }
		
		public PostConfigXmlEntity()
		{

		}
	}
}
