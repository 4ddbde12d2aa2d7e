/*
 * Groups the startup values (operation timeout, channel factor, license, dates, file entries and
 * app version) into one data-contract object for serialization.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class StartupInfo
    {
        /// <summary>
        /// Members serialize under their DataMember names, so renaming a property keeps the wire
        /// format, while changing a Name breaks compatibility.
        /// </summary>
        [DataMember(Name = "C1")]
        public int OperationTimeout { get; set; }
        [DataMember(Name = "C2")]
        public double ChannelMultiplicationFactor { get; set; }

        [DataMember(Name = "C3")]
        public LicenseEntry License { get; set; }

        [DataMember(Name = "C4")]
        public DateTime ServerDate { get; set; }

        [DataMember(Name = "C5")]
        public List<FileEntry> ServerFileEntries { get; set; }

        [DataMember(Name = "C6")]
        public string ServerAppVersion { get; set; }
    }
}
