/*
 * Kinds of controls described by script.
 */
using Pellarex.EstroAF.Core;
using Microsoft.ClearScript;
using Microsoft.ClearScript.JavaScript;
using Microsoft.ClearScript.V8;
using System;
using System.Data.SqlClient;

namespace Pellarex.EstroAF.VBScript
{
    #region Enum

    /// <summary>
    /// Explicit numbers fix each kind's integer value, so reordering the members does not change
    /// how stored numbers map.
    /// </summary>
    public enum ScriptControlDescriptorType 
    { 
        Control = 0,
        ESCode  = 1,
        ESModal = 2,
        ESComboBox = 3,
        ESGrid = 4,
        ESListView = 5,
        ESTime = 6

    }
    #endregion Enum
}
