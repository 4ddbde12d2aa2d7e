/*
 * Data contract carrying one license's terms, each property serialized under a short fixed name
 * from C1 to C18, so the Name values, not the property names, define the wire format. Setters are
 * internal. The three computed flags have no DataMember, so they are never serialized and are
 * worked out from End and Usage on each read.
 */
using System;
using System.Windows;
using System.Xml.Serialization;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF
{
    [DataContract(Namespace = "http://www.framework.example/entity")]
    public sealed class LicenseEntry
    {
        [DataMember(Name = "C1")]
        public string Product { get; internal set; }
        [DataMember(Name = "C2")]
        public string Version { get; internal set; }
        [DataMember(Name = "C3")]
        public string Email { get; internal set; }
        [DataMember(Name = "C4")]
        public string Usage { get; internal set; }
        [DataMember(Name = "C5")]
        public string VATNumber { get; internal set; }
        [DataMember(Name = "C8")]
        public int Workstation { get; internal set; }
        [DataMember(Name = "C9")]
        public DateTime Start { get; internal set; }
        [DataMember(Name = "C10")]
        public DateTime End { get; internal set; }
        [DataMember(Name="C11")]
        public int IdAttivazione { get; internal set; }
        [DataMember(Name = "C12")]
        public EditionEnum Edition { get; internal set; }
        [DataMember(Name = "C13")]
        public int NumberOfDB { get; internal set; }
        public bool IsTryAndBuy { 
            get
            {
                // A license counts as try-and-buy once End holds anything DBHelper.IsNullDate does
                // not treat as the null date.
                return !DBHelper.IsNullDate(End);
            }
        }
        public bool IsNFR
        {
            get
            {
                // Matches NFR anywhere, ignoring case, so "Partner-nfr" is true. A null Usage
                // throws NullReferenceException here and in IsDemo.
                return Usage.ToUpper().IndexOf("NFR") >= 0;
            }
        }
        public bool IsDemo
        {
            get
            {
                // Needs the whole text to be DEMO, in any case.
                return Usage.ToUpper().Equals("DEMO");
            }
        }

        [DataMember(Name = "C14")]
        public bool Expired { get; internal set; }
        [DataMember(Name = "C15")]
        public string LicenseType { get; internal set; }
        [DataMember(Name = "C16")]
        public int IDCloud { get; internal set; }
        [DataMember(Name = "C17")]
        public string SqlAzureEdition { get; internal set; }
        [DataMember(Name = "C18")]
        public bool IsBlocked { get; internal set; }
    }
}
