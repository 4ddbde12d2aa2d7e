/*
 * Helpers for designer type editors: one loads SQL syntax highlighting into an AvalonEdit
 * TextEditor from an embedded definition, the other maps a control type to the data types it can
 * bind.
 */
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.Highlighting;
using ICSharpCode.AvalonEdit.Highlighting.Xshd;
using System.Xml;
using System.Collections.Generic;
using System;
using System.Reflection;
using ICSharpCode.WpfDesign.PropertyGrid;

namespace Pellarex.EstroAF.WPF.Designer
{
  public static class TypeEditorHelper
  {
    public static void ActivateSqlSyntax(TextEditor textEditor)
    {
      // The .xshd stream is read by HighlightingLoader against the shared HighlightingManager, and
      // the stream is closed once loading finishes.
      var sqlSyntax = EmbeddedResourceHelper.GetResource("Pellarex.EstroAF.WPF.Syntax.Sql.xshd", typeof(TypeEditorHelper).Assembly);
      using (XmlReader reader = new XmlTextReader(sqlSyntax))
      {
        textEditor.SyntaxHighlighting = HighlightingLoader.Load(reader, HighlightingManager.Instance);
      }
      sqlSyntax.Close();
      sqlSyntax.Dispose();
    }
    public static List<DataType> GetDataTypeFromControl(Type estroControlType)
    {
      List<DataType> list = new List<DataType>();
      // Matching uses the lowercased type name, so casing does not matter, and unlisted names
      // yield a single String. Example: ESModal yields String, String, Decimal, Double, Date;
      // ESCheckBox yields Boolean.
      switch (estroControlType.Name.ToLower())
      {
        case "escode":
          list.Add(DataType.String);
          list.Add(DataType.String);
          break;
        case "esinteger":
          list.Add(DataType.String);
          break;
        case "esdecimal":
          list.Add(DataType.Decimal);
          break;
        case "esdouble":
          list.Add(DataType.Double);
          break;
        case "esmodal":
          list.Add(DataType.String);
          list.Add(DataType.String);
          list.Add(DataType.Decimal);
          list.Add(DataType.Double);
          list.Add(DataType.Date);
          break;
        case "esdate":
          list.Add(DataType.Date);
          break;
        case "escheckbox":
          list.Add(DataType.Boolean);
          break;
        case "escombobox":
          list.Add(DataType.String);
          break;
        case "estime":
          list.Add(DataType.String);
          break;
        default:
          list.Add(DataType.String);
          break;
      }

      // The list always holds at least one entry.
      return list;
    }
  }
}
