/*
 * Holds one detail row's generic attribute values as a read-only result. There are ten text slots,
 * five decimal slots, five date slots and ten boolean slots, and each is tied to a column by its
 * Column attribute and exposed to data-contract serialization. Outside code can only read the
 * values, because every setter is protected. Values get filled through derived types or through
 * DataContractSerializer, which sets DataMember properties without needing a public setter.
 */
namespace Pellarex.Common
{
    using Pellarex.EstroAF;
    using System;

    /// <summary>
    /// The explicit contract namespace is part of the wire format, so changing it stops existing
    /// serialized payloads and clients from matching this type.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace="http://www.pellarex.it/entity")]
    public class AttributiDettaglioResult : EntityDataInfoBase
    {
        /// <summary>
        /// IdDettaglio links the attribute set to its detail row; being an int, it reads 0 when
        /// never assigned.
        /// </summary>
        [System.Runtime.Serialization.DataMember, Column(Name="IdDettaglio")]
        public int IdDettaglio { get; protected set; }

        /// <summary>
        /// Property names differ from column names (AttributoText1 maps to AttText1), so renaming a
        /// property keeps the column mapping, while editing the Column Name changes which column
        /// feeds it.
        /// </summary>
        [System.Runtime.Serialization.DataMember, Column(Name="AttText1")]
        public string AttributoText1 { get; protected set; }

        [System.Runtime.Serialization.DataMember, Column(Name="AttText2")]
        public string AttributoText2 { get; protected set; }

        [System.Runtime.Serialization.DataMember, Column(Name="AttText3")]
        public string AttributoText3 { get; protected set; }

        [System.Runtime.Serialization.DataMember, Column(Name="AttText4")]
        public string AttributoText4 { get; protected set; }

        [System.Runtime.Serialization.DataMember, Column(Name="AttText5")]
        public string AttributoText5 { get; protected set; }

        [System.Runtime.Serialization.DataMember, Column(Name="AttText6")]
        public string AttributoText6 { get; protected set; }

        [System.Runtime.Serialization.DataMember, Column(Name="AttText7")]
        public string AttributoText7 { get; protected set; }

        [System.Runtime.Serialization.DataMember, Column(Name="AttText8")]
        public string AttributoText8 { get; protected set; }

        [System.Runtime.Serialization.DataMember, Column(Name="AttText9")]
        public string AttributoText9 { get; protected set; }

        [System.Runtime.Serialization.DataMember, Column(Name="AttText10")]
        public string AttributoText10 { get; protected set; }

        /// <summary>
        /// The numeric, date and boolean slots are value types and cannot be null, so an unset slot
        /// reads as 0, DateTime.MinValue or false and cannot be told apart from a stored zero,
        /// minimum date or false.
        /// </summary>
        [System.Runtime.Serialization.DataMember, Column(Name="AttNum1")]
        public decimal AttributoNum1 { get; protected set; }

        [System.Runtime.Serialization.DataMember, Column(Name="AttNum2")]
        public decimal AttributoNum2 { get; protected set; }

        [System.Runtime.Serialization.DataMember, Column(Name="AttNum3")]
        public decimal AttributoNum3 { get; protected set; }

        [System.Runtime.Serialization.DataMember, Column(Name="AttNum4")]
        public decimal AttributoNum4 { get; protected set; }

        [System.Runtime.Serialization.DataMember, Column(Name="AttNum5")]
        public decimal AttributoNum5 { get; protected set; }

        [System.Runtime.Serialization.DataMember, Column(Name="AttDate1")]
        public DateTime AttributoDate1 { get; protected set; }

        [System.Runtime.Serialization.DataMember, Column(Name="AttDate2")]
        public DateTime AttributoDate2 { get; protected set; }

        [System.Runtime.Serialization.DataMember, Column(Name="AttDate3")]
        public DateTime AttributoDate3 { get; protected set; }

        [System.Runtime.Serialization.DataMember, Column(Name="AttDate4")]
        public DateTime AttributoDate4 { get; protected set; }

        [System.Runtime.Serialization.DataMember, Column(Name="AttDate5")]
        public DateTime AttributoDate5 { get; protected set; }

        /// <summary>
        /// There are ten boolean slots, AttBool1 to AttBool10, the same count as the text slots,
        /// while numbers and dates have five each.
        /// </summary>
        [System.Runtime.Serialization.DataMember, Column(Name="AttBool1")]
        public bool AttributoBool1 { get; protected set; }

        [System.Runtime.Serialization.DataMember, Column(Name="AttBool2")]
        public bool AttributoBool2 { get; protected set; }

        [System.Runtime.Serialization.DataMember, Column(Name="AttBool3")]
        public bool AttributoBool3 { get; protected set; }

        [System.Runtime.Serialization.DataMember, Column(Name="AttBool4")]
        public bool AttributoBool4 { get; protected set; }

        [System.Runtime.Serialization.DataMember, Column(Name="AttBool5")]
        public bool AttributoBool5 { get; protected set; }

        [System.Runtime.Serialization.DataMember, Column(Name="AttBool6")]
        public bool AttributoBool6 { get; protected set; }

        [System.Runtime.Serialization.DataMember, Column(Name="AttBool7")]
        public bool AttributoBool7 { get; protected set; }

        [System.Runtime.Serialization.DataMember, Column(Name="AttBool8")]
        public bool AttributoBool8 { get; protected set; }

        [System.Runtime.Serialization.DataMember, Column(Name="AttBool9")]
        public bool AttributoBool9 { get; protected set; }

        [System.Runtime.Serialization.DataMember, Column(Name="AttBool10")]
        public bool AttributoBool10 { get; protected set; }
    }
}
