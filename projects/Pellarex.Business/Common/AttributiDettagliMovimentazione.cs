/*
 * Describes the attributes of a movement detail: its identifiers, its lot or serial details and a
 * block of generic typed attribute slots. All of them are plain auto-properties with no logic or
 * change notification. The class derives from no entity base, so it only holds data, filled
 * through the column named in each Column attribute and carried by the data contract. The lot
 * properties have public setters and can be changed by any caller. The identifiers and the generic
 * slots keep protected setters and are read-only outside the class and its derived types.
 */
using System;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    /// <summary>
    /// Uses the same contract namespace as the other entity contracts here, so all of these types
    /// serialize under one shared XML namespace.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class AttributiDettagliMovimentazione
    {
        #region properties
        /// <summary>
        /// Column is applied here in its positional form, while the lot properties below use the
        /// Name form. In either form, the string must stay identical to the stored column.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Column("IdDettaglio")]
        public int IdDettaglio { get; protected set; }

        [System.Runtime.Serialization.DataMember]
        [Column("MatricolaEsterna")]
        public string MatricolaEsterna { get; protected set; }

        [System.Runtime.Serialization.DataMember]
        [Column("Anno")]
        public int Anno { get; protected set; }

        /// <summary>
        /// From here to StatoQualita the setters are public, and several property names differ from
        /// their columns. DescrizioneLottoMatricola reads Descrizione and IdFornitoreLottoMatricola
        /// reads IdAnagrafica.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "Descrizione")]
        public string DescrizioneLottoMatricola { get; set; }

        [System.Runtime.Serialization.DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdFornitoreLottoMatricola { get; set; }

        /// <summary>
        /// DateTime is not nullable, so a date that was never filled reads as DateTime.MinValue
        /// rather than null. Code that checks for a missing date has to compare against that value.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "DataProduzione")]
        public DateTime DataProduzione { get; set; }

        [System.Runtime.Serialization.DataMember]
        [Column(Name = "DataCarico")]
        public DateTime DataCarico { get; set; }

        [System.Runtime.Serialization.DataMember]
        [Column(Name = "DataScadenza")]
        public DateTime DataScadenza { get; set; }

        [System.Runtime.Serialization.DataMember]
        [Column(Name = "Riferimento")]
        public string Riferimento { get; set; }

        /// <summary>
        /// Enum binds to the Pellarex.Enum namespace. It is found through the enclosing Pellarex
        /// namespace before the file's using System could offer System.Enum.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "StatoQualita")]
        public Enum.StatoQualita StatoQualita { get; set; }

        /// <summary>
        /// The generic slots come in four typed groups: ten text, five numeric, five date and ten
        /// boolean. Each slot maps to a column named AttText, AttNum, AttDate or AttBool followed
        /// by its index.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Column("AttText1")]
        public string AttributoText1 { get; protected set; }

        [System.Runtime.Serialization.DataMember]
        [Column("AttText2")]
        public string AttributoText2 { get; protected set; }

        [System.Runtime.Serialization.DataMember]
        [Column("AttText3")]
        public string AttributoText3 { get; protected set; }

        [System.Runtime.Serialization.DataMember]
        [Column("AttText4")]
        public string AttributoText4 { get; protected set; }

        [System.Runtime.Serialization.DataMember]
        [Column("AttText5")]
        public string AttributoText5 { get; protected set; }

        [System.Runtime.Serialization.DataMember]
        [Column("AttText6")]
        public string AttributoText6 { get; protected set; }

        [System.Runtime.Serialization.DataMember]
        [Column("AttText7")]
        public string AttributoText7 { get; protected set; }

        [System.Runtime.Serialization.DataMember]
        [Column("AttText8")]
        public string AttributoText8 { get; protected set; }

        [System.Runtime.Serialization.DataMember]
        [Column("AttText9")]
        public string AttributoText9 { get; protected set; }

        [System.Runtime.Serialization.DataMember]
        [Column("AttText10")]
        public string AttributoText10 { get; protected set; }

        /// <summary>
        /// An unset numeric slot reads as 0, which cannot be told apart from a stored zero.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Column("AttNum1")]
        public decimal AttributoNum1 { get; protected set; }

        [System.Runtime.Serialization.DataMember]
        [Column("AttNum2")]
        public decimal AttributoNum2 { get; protected set; }

        [System.Runtime.Serialization.DataMember]
        [Column("AttNum3")]
        public decimal AttributoNum3 { get; protected set; }

        [System.Runtime.Serialization.DataMember]
        [Column("AttNum4")]
        public decimal AttributoNum4 { get; protected set; }

        [System.Runtime.Serialization.DataMember]
        [Column("AttNum5")]
        public decimal AttributoNum5 { get; protected set; }

        /// <summary>
        /// As with the other dates, an empty date slot reads as DateTime.MinValue.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Column("AttDate1")]
        public DateTime AttributoDate1 { get; protected set; }

        [System.Runtime.Serialization.DataMember]
        [Column("AttDate2")]
        public DateTime AttributoDate2 { get; protected set; }

        [System.Runtime.Serialization.DataMember]
        [Column("AttDate3")]
        public DateTime AttributoDate3 { get; protected set; }

        [System.Runtime.Serialization.DataMember]
        [Column("AttDate4")]
        public DateTime AttributoDate4 { get; protected set; }

        [System.Runtime.Serialization.DataMember]
        [Column("AttDate5")]
        public DateTime AttributoDate5 { get; protected set; }

        /// <summary>
        /// An unset boolean slot reads as false, the same as a stored false.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Column("AttBool1")]
        public bool AttributoBool1 { get; protected set; }

        [System.Runtime.Serialization.DataMember]
        [Column("AttBool2")]
        public bool AttributoBool2 { get; protected set; }

        [System.Runtime.Serialization.DataMember]
        [Column("AttBool3")]
        public bool AttributoBool3 { get; protected set; }

        [System.Runtime.Serialization.DataMember]
        [Column("AttBool4")]
        public bool AttributoBool4 { get; protected set; }

        [System.Runtime.Serialization.DataMember]
        [Column("AttBool5")]
        public bool AttributoBool5 { get; protected set; }

        [System.Runtime.Serialization.DataMember]
        [Column("AttBool6")]
        public bool AttributoBool6 { get; protected set; }

        [System.Runtime.Serialization.DataMember]
        [Column("AttBool7")]
        public bool AttributoBool7 { get; protected set; }

        [System.Runtime.Serialization.DataMember]
        [Column("AttBool8")]
        public bool AttributoBool8 { get; protected set; }

        [System.Runtime.Serialization.DataMember]
        [Column("AttBool9")]
        public bool AttributoBool9 { get; protected set; }

        [System.Runtime.Serialization.DataMember]
        [Column("AttBool10")]
        public bool AttributoBool10 { get; protected set; }
		#endregion properties
	}
}
