/*
 * Manages one report window per named item and tracks the open items in the application's Reports
 * list. The window is created the first time Show is called, through
 * WindowFactory.CreateWindowAsync, and later calls to Show reuse it. The window's CompleteClose
 * hook points back to WindowClosed. WindowClosed clears the window's parameters and removes the
 * item from EstroApplication.Current.Reports by its ItemName. Because of this, ItemName must be
 * set before Show for creation and removal to use the right key.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;


namespace Pellarex.EstroAF.WPF
{
    public sealed class ReportItem : IItem
    {    
        public bool OpenScriptEditor { get; set; }

        /// <summary>
        /// Stays null until the async creation callback runs, and is set back to null on close or
        /// abort. Show uses it to decide between creating and reusing a window.
        /// </summary>
        private WindowReportBase mWindowReport;

        private string mItemName;
       
        
        internal ReportItem()
        {   
        }

        private void RemoveFromCollection()
        {
            // Removal is keyed by mItemName, so renaming the item while its window is open makes
            // this remove a different entry or none.
            EstroApplication.Current.Reports.Remove(this.mItemName);
        }

        private void WindowClosed()
        {
            // Clears the callback and parameters so the closed window keeps no references back to
            // this item or its entities.
            if (this.mWindowReport != null)
            {
                this.mWindowReport.CompleteClose = null;
                this.mWindowReport.InputEntity = null;
                this.mWindowReport.ServerParam = null;
                this.mWindowReport.ClientParam = null;
            }
            this.mWindowReport = null;

            this.RemoveFromCollection();
        }

        public void Show(AbstractReportEntity inputEntity, object clientParam, GenericParamEntity serverParam, PrintAction action)
        {
            try
            {
                if (this.mWindowReport == null)
                {
                    // Creation is asynchronous, so mWindowReport is assigned only inside the
                    // success callback. A second Show before that callback runs also takes this
                    // branch.
                    WindowFactory.CreateWindowAsync<WindowReportBase>(this.mItemName,
                          (w) =>
                          {
                              this.mWindowReport = w;
                              this.mWindowReport.CompleteClose = WindowClosed;
                              this.mWindowReport.InputEntity = inputEntity;
                              this.mWindowReport.ServerParam = serverParam;
                              this.mWindowReport.ClientParam = clientParam;
                              this.mWindowReport.PrintMode = action;

                              this.mWindowReport.ShowItem();
                          },
                          (e) =>
                          {
                              // On failure, closes any window that was assigned. If none was
                              // assigned, it runs WindowClosed directly so the item is still
                              // removed from Reports.
                              UserMessage.Show(e);
                              if (this.mWindowReport != null)
                              {                                  
                                  this.mWindowReport.Close();
                              }
                              else
                              {
                                  WindowClosed();
                              }
                          });
                }
                else
                {
                    // Reuse path refreshes the input, server parameter and print mode but keeps
                    // the ClientParam given at creation.
                    this.mWindowReport.InputEntity = inputEntity;
                    this.mWindowReport.ServerParam = serverParam;
                    this.mWindowReport.PrintMode = action;

                    this.mWindowReport.ShowItem();
                }
                
            }
            catch (Exception)
            {
                // A synchronous failure gets the same cleanup as the async error callback, and the
                // exception is then rethrown to the caller.
                if (this.mWindowReport != null)
                {
                    this.mWindowReport.Close();
                }
                else
                {
                    WindowClosed();
                }
                throw;
            }

        }


        public void Close()
        {
            // Drops the source entity before asking the window to close.
            this.SourceEntity = null;
            if (this.mWindowReport != null)
            {
                this.mWindowReport.Close();
            }
            
        }

        public void Abort()
        {
            if (this.mWindowReport != null)
            {
                this.mWindowReport.Abort();
            }
            // This does not call WindowClosed itself, so the item is removed from Reports only if
            // the window's own Abort triggers CompleteClose.
            this.mWindowReport = null;
        }

        public string ItemName
        {
            get
            {
                return this.mItemName;
            }
            set
            {
                this.mItemName = value;
            }
        }

        public AbstractBindableEntity SourceEntity
        {
            get;
            set;
        }
        
    }

   
    public sealed class Reports : ItemList<ReportItem>
    {   
        /// <summary>
        /// Internal constructor, so only this assembly can create the list.
        /// </summary>
        internal Reports()
        {            
        }        
    }
}
