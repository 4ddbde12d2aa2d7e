/*
 * Describes the machine the code runs on for one activation, and CreateNew builds such a record
 * from the live system. It reads physical memory through the Visual Basic ComputerInfo type,
 * loaded by reflection from the framework folder. It captures the output of ipconfig /all as the
 * network text and marks the result Added, so it counts as a new row. CreateNew leaves IdLogHW,
 * IdAttivazione, Release and Checked at their defaults for the caller to set.
 */
using System;
using System.Configuration;
using System.Data;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    [DataContract]
    public class LogHWEntity : IUpdatableEntity
    {
        [DataMember]
        [Column( Name = "IdLogHW" )]
        public int IdLogHW { get; set; }

        [DataMember]
        [Column( Name = "IdAttivazione" )]
        public int IdAttivazione { get; set; }

        [DataMember]
        [Column( Name = "IsServer" )]
        public bool IsServer { get; set; }

        [DataMember]
        [Column( Name = "PcName" )]
        public string PcName { get; set; }

        [DataMember]
        [Column( Name = "OSVersion" )]
        public string OSVersion { get; set; }

        [DataMember]
        [Column( Name = "Is64Bit" )]
        public bool Is64Bit { get; set; }

        [DataMember]
        [Column( Name = "MemoryQtyMB" )]
        public double MemoryQtyMB { get; set; }

        [DataMember]
        [Column( Name = "Release" )]
        public string Release { get; set; }

        [DataMember]
        [Column( Name = "LastUpdateDate" )]
        public DateTime LastUpdateDate { get; set; }

        [DataMember]
        [Column( Name = "Checked" )]
        public bool Checked { get; set; }

        [DataMember]
        [Column( Name = "IpConfig" )]
        public string IpConfig { get; set; }

        [DataMember]
        public EntityState State { get; set; }

        public static LogHWEntity CreateNew()
        {
            // The type is created by name from the assembly file found in the framework folder, so
            // no compile-time reference to that assembly is needed.
            var lComputerInfo = Assembly.LoadFrom( Path.Combine( SystemHelper.GetNetFrameworkFolder(), "Microsoft.VisualBasic.dll" ) ).CreateInstance( "Microsoft.VisualBasic.Devices.ComputerInfo" );

            // Bytes divided by 1048576 (1024 × 1024) give megabytes. The ulong division drops the
            // remainder before the value becomes double, so 8,589,934,592 bytes give 8192.0 and
            // 1,500,000 bytes give 1.0.
            double lMemory = (ulong)lComputerInfo.GetType().GetProperty( "TotalPhysicalMemory" ).GetValue( lComputerInfo, null ) / 1048576ul;
            var lResult = ProcessHelper.ExecuteCmdWithOutputLog( "ipconfig /all", false, 0 );

            // IsServer is true only when EstroAFAgent.exe exists in the folder named by the
            // SearchEstroDllPath setting, and PcName is the host name resolved for LocalHost.
            return new LogHWEntity
            {
                IsServer = File.Exists( Path.Combine( ConfigurationManager.AppSettings["SearchEstroDllPath"], @"EstroAFAgent.exe" ) ),
                PcName = System.Net.Dns.GetHostEntry( "LocalHost" ).HostName,
                Is64Bit = Environment.Is64BitOperatingSystem,
                OSVersion = SetupHelper.ReadOSVersion(),
                MemoryQtyMB = lMemory,
                IpConfig = lResult.Output,
                LastUpdateDate = DateTime.UtcNow.ToIt(),
                State = EntityState.Added
            };
        }
    }
}
