/*
 * Lists the formats a control can be shown with; every member carries EnumMember, so each value
 * can travel by name in data-contract serialization.
 */
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Standard is zero and the default format.
    /// </summary>
    public enum ControlFormatInfo
    {
        [EnumMember]
        Standard,
        [EnumMember]
        Valuta,
        [EnumMember]
        Quantita,
        [EnumMember]
        Percentuale,
        [EnumMember]
        Testo3Righe,
        [EnumMember]
        Testo5Righe,
        [EnumMember]
        Testo8Righe,
        [EnumMember]
        Scientific,
        [EnumMember]
        Editor,
        [EnumMember]
        CreateView,
        [EnumMember]
        EditView,
        [EnumMember]
        Column,
        [EnumMember]
        ApplicationCard,
        [EnumMember]
        Tabella
    }
}
