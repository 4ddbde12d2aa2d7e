/*
 * Lists the control kinds as a DataContract enum, so a control type can pass through DataContract
 * serialization as one of these named members, with None for no control.
 */
namespace Pellarex.EstroAF
{
    /// <summary>
    /// Every value carries EnumMember. DataContract serialization rejects enum values not marked
    /// this way, so a new control needs the attribute too. None is 0 and the values run
    /// contiguously from 1 to 18.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public enum ControlType
    {
        /// <summary>
        /// A ControlType field that was never set, or default(ControlType), reads as None, so None
        /// means no control kind was given.
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        None = 0,
        [System.Runtime.Serialization.EnumMember]
        ESCheckBox = 1,
        [System.Runtime.Serialization.EnumMember]
        ESCheckBoxList = 2,
        [System.Runtime.Serialization.EnumMember]
        ESCode = 3,
        [System.Runtime.Serialization.EnumMember]
        ESComboBox = 4,
        [System.Runtime.Serialization.EnumMember]
        ESDate = 5,
        [System.Runtime.Serialization.EnumMember]
        ESDecimal = 6,
        [System.Runtime.Serialization.EnumMember]
        ESDouble = 7,
        [System.Runtime.Serialization.EnumMember]
        ESInteger = 8,
        [System.Runtime.Serialization.EnumMember]
        ESLabel = 9,
        [System.Runtime.Serialization.EnumMember]
        ESPassword = 10,
        [System.Runtime.Serialization.EnumMember]
        ESRadioButtonList = 11,
        [System.Runtime.Serialization.EnumMember]
        ESText = 12,
        [System.Runtime.Serialization.EnumMember]
        ESModal = 13,
        [System.Runtime.Serialization.EnumMember]
        ESTime = 14,
        [System.Runtime.Serialization.EnumMember]
        ESGrid = 15,
        [System.Runtime.Serialization.EnumMember]
        ESListView = 16,
        [System.Runtime.Serialization.EnumMember]
        ESListBox = 17,
        [System.Runtime.Serialization.EnumMember]
        ESSelectFile = 18,
        /// <summary>
        /// ODataBinding and UserControlBinding continue the numbering at 19 and 20. DataContract
        /// serialization writes each member by its name, so renaming a member changes its
        /// serialized form. A new member needs its own unused number.
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        ODataBinding = 19,
        [System.Runtime.Serialization.EnumMember]
        UserControlBinding = 20
    }
}
