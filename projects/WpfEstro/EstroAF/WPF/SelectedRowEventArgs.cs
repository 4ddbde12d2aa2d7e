/*
 * Two event-argument types carry data to handlers: one holds a selected DataRow, the other the
 * name of a template to insert an item from.
 */
using System;
using System.Data;

namespace  Pellarex.EstroAF.WPF {
  public class SelectedRowEventArgs : EventArgs {
    protected DataRow mRow;
    public SelectedRowEventArgs(DataRow row) {             
      mRow = row;
     }
    public DataRow Row { 
      get { 
        return mRow; 
      }
    }
  }

  public class InsertItemFromTemplateEventArgs : EventArgs {
    /// <summary>
    /// Only the constructor assigns this, so the name stays fixed for each instance.
    /// </summary>
    public string TemplateName { get; private set; }
    public InsertItemFromTemplateEventArgs(string templateName) {
      TemplateName = templateName;
    }
  }
}
