/*
 * Holds hardware and database-source details grouped under one Release value. PostLogHWEntity
 * carries the release string and two lists. Each PostHWEntity describes one machine: whether it is
 * a server, its name, OS, 64-bit flag, memory in MB, IpConfig text and last update date. Each
 * PostHWDBsourceEntity records one database source with its SQL Server version string and last
 * update date. Both item types carry IdAttivazione.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF.Data;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;

namespace Pellarex.EstroAF.Engines.Core
{
	public class PostLogHWEntity
	{
		/// <summary>
		/// Release
		/// </summary>
		public string Release { get; set; }
		/// <summary>
		/// Both lists start out empty, not null, so callers can add items straight after
		/// construction.
		/// </summary>
		public List<PostHWEntity> LogHWEntities { get; set; } = new List<PostHWEntity>();
		public List<PostHWDBsourceEntity> LogHWDBSourceEntities { get; set; } = new List<PostHWDBsourceEntity>();

		public PostLogHWEntity()
        {

        }
	}

	public class PostHWEntity
	{
		/// <summary>
		/// Id attuazione
		/// </summary>
		public int IdAttivazione { get; set; }

		/// <summary>
		/// Is server ?
		/// </summary>
		public bool IsServer { get; set; }

		/// <summary>
		/// PC Name
		/// </summary>
		public string PcName { get; set; }

		/// <summary> 
		/// Operating system
		/// </summary>
		public string OSVersion { get; set; }

		/// <summary>
		/// Is 64bit
		/// </summary>
		public bool Is64Bit { get; set; }

		/// <summary>
		/// Memory quantity
		/// </summary>
		public double MemoryQtyMB { get; set; }

		/// <summary>
		/// IpConfig
		/// </summary>
		public string IpConfig { get; set; }

		/// <summary>
		/// Last update date
		/// </summary>
		public DateTime LastUpdateDate { get; set; }
	}

	public class PostHWDBsourceEntity
	{
		/// <summary>
		/// Id attuazione
		/// </summary>
		public int IdAttivazione { get; set; }

		/// <summary>
		/// DB Name
		/// </summary>
		public string DBSource { get; set; }

		/// <summary>
		/// SQL server. Eg: "Microsoft SQL Server 2012 - 11.00.9216.62 (Intel X86) Apr 2 2013 22:13:39 Copyright (c) Microsoft Corporation Express Edition (32-bit) on Windows NT 6.1 <X86> (Build 7601: Service Pack 1)".
		/// </summary>
		public string SqlVersion { get; set; }

		/// <summary>
		/// Last update date
		/// </summary>
		public DateTime LastUpdateDate { get; set; }
	}
}
