using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ComponentModel;
using Pellarex.EstroAF.Core;
#if NetCore
using static System.FormattableString;
#endif

namespace Pellarex.EstroAF.WPF
{
    public abstract class AbstractPagerSource : IPagerSource, INotifyPropertyChanged, IDisposable
    {
        protected bool mOnlyOneRecord;
        protected DataParameters mFilters;
        protected bool mAllowPagerSelection;
        protected bool mAllowFilterBar;
        protected INotifyChangedToUIManager mNotifier;
        protected bool mDisposed;
        private IPagedData mPagedData;
        private bool mIsFetching;
        private bool mAscendingOrder;
        private string mOrderedByPropertyName;
        private Exception mLastException;
        private bool mAllowAddNew = true;

        protected abstract void GetPageResultAsyncCore(int page, Action<PagerResult> endCallback, Action<Exception> exceptionCallback);

        public SelectDefinitionMode Mode
        {
            get;
            set;
        }

        public IPagedData PagedData
        {
            get { return mPagedData; }
        }

        public DataParameters Filters
        {
            get { return mFilters; }
            set { mFilters = value; }
        }

        protected void ProcessPagerResult(PagerResult result)
        {
            ProcessPagerResult(result, false);
        }

        protected void ProcessPagerResult(PagerResult result, bool updateProperties)
        {
            if (mPagedData == null)
            {
                mPagedData = new PagedData("", "", null);
            }
            mPagedData.SetPagerResult(result);

            if (result.Page == 1 || updateProperties)
            {
                if (result.Data != null)
                {
                    mOnlyOneRecord = result.Data.Count == 1;
                }
                else if (result.DataTable != null)
                {
                    mOnlyOneRecord = result.DataTable.Rows.Count == 1;
                }
            }
            NotifyPropertyChanged("PagedData.Data");
        }

        public void GetPageAsync(int page, Action endCallback, Action<Exception> exceptionCallback)
        {
            IsFetching = true;
            GetPageResultAsyncCore(page,
                (r) =>
                {
                    try
                    {
                        ProcessPagerResult(r);
                        IsFetching = false;
                        if (endCallback != null)
                        {
                            endCallback();
                        }
                    }
                    catch (Exception ex)
                    {
                        LastException = ex;
                        IsFetching = false;
                        if (exceptionCallback != null)
                        {
                            exceptionCallback(ex);
                        }
                    }
                },
                exceptionCallback);
        }

        public void GetFirstPageAsync(Action endCallback, Action<Exception> exceptionCallback)
        {
            GetPageAsync(1, endCallback, exceptionCallback);
        }

        public void GetLastPageAsync(Action endCallback, Action<Exception> exceptionCallback)
        {
            GetPageAsync(mPagedData.Pages, endCallback, exceptionCallback);
        }

        public void GetNextPageAsync(Action endCallback, Action<Exception> exceptionCallback)
        {
            if (mPagedData.Page == mPagedData.Pages)
            {
                GetPageAsync(mPagedData.Pages, endCallback, exceptionCallback);
                return;
            }
            GetPageAsync(mPagedData.Page + 1, endCallback, exceptionCallback);
        }

        public void GetPrevPageAsync(Action endCallback, Action<Exception> exceptionCallback)
        {
            if (mPagedData.Page == 1)
            {
                GetPageAsync(1, endCallback, exceptionCallback);
                return;
            }
            GetPageAsync(mPagedData.Page - 1, endCallback, exceptionCallback);
        }

        public bool AllowPagerSelection
        {
            get { return mAllowPagerSelection; }
            set
            {
                if (mAllowPagerSelection != value)
                {
                    mAllowPagerSelection = value;
                    NotifyPropertyChanged("AllowPagerSelection");
                }
            }
        }

        public bool AllowFilterBar
        {
            get { return mAllowFilterBar; }
            set
            {
                if (mAllowFilterBar != value)
                {
                    mAllowFilterBar = value;
                    NotifyPropertyChanged("AllowFilterBar");
                }
            }
        }

        public virtual bool SupportAsync
        {
            get { return false; }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public bool IsFetching
        {
            get { return mIsFetching; }
            protected set
            {
                if (mIsFetching != value)
                {
                    mIsFetching = value;
                    NotifyPropertyChanged("IsFetching");
                }
            }
        }

        public bool AllowAddNew
        {
            get { return mAllowAddNew; }
            set
            {
                if (mAllowAddNew != value)
                {
                    mAllowAddNew = value;
                    NotifyPropertyChanged("AllowAddNew");
                }
            }
        }

        void IDisposable.Dispose()
        {
            Dispose();
        }

        protected virtual void Dispose()
        {
            mPagedData = null;
            mFilters = null;
            mDisposed = true;
        }

        public bool OrderedAscending
        {
            get { return mAscendingOrder; }
            set { mAscendingOrder = value; }
        }

        public string OrderedBy
        {
            get { return mOrderedByPropertyName; }
            set { mOrderedByPropertyName = value; }
        }

        public void OrderBy(string propertyName)
        {
            if (mFilters == null)
            {
                mFilters = new DataParameters();
            }

            bool ascendingOrder;
            string orderedByPropertyName;
            AddOrderByParameters(propertyName, out ascendingOrder, out orderedByPropertyName);
            mAscendingOrder = ascendingOrder;
            mOrderedByPropertyName = orderedByPropertyName;
        }

        public void OrderByAsync(string propertyName, Action callback, Action<Exception> exceptionCallback)
        {
            bool ascendingOrder;
            string orderedByPropertyName;
            if (mFilters == null)
            {
                mFilters = new DataParameters();
            }
            AddOrderByParameters(propertyName, out ascendingOrder, out orderedByPropertyName);
            GetFirstPageAsync(() =>
            {
                mAscendingOrder = ascendingOrder;
                mOrderedByPropertyName = orderedByPropertyName;
                if (callback != null)
                {
                    callback();
                }
            }, exceptionCallback);
        }

        private void AddOrderByParameters(string propertyName, out bool ascendingOrder, out string orderedByPropertyName)
        {
            ascendingOrder = !mAscendingOrder;
            orderedByPropertyName = propertyName;

            if (mFilters.Contains("#USER_ORDERBY#"))
            {
                mFilters["#USER_ORDERBY#"].Value = orderedByPropertyName;
            }
            else
            {
                mFilters.Add(new DataParameter("#USER_ORDERBY#", DataType.String, orderedByPropertyName));
            }

            if (mFilters.Contains("#USER_ORDERBY_CRITERIA#"))
            {
                mFilters["#USER_ORDERBY_CRITERIA#"].Value = ascendingOrder;
                return;
            }
            mFilters.Add(new DataParameter("#USER_ORDERBY_CRITERIA#", DataType.Boolean, ascendingOrder));
        }

        public void ResetOrderBy(Action endAction, Action<Exception> exceptionCallback)
        {
            if (mFilters != null)
            {
                if (mFilters.Contains("#USER_ORDERBY#"))
                {
                    mFilters.Remove(mFilters["#USER_ORDERBY#"]);
                }
                if (mFilters.Contains("#USER_ORDERBY_CRITERIA#"))
                {
                    mFilters.Remove(mFilters["#USER_ORDERBY_CRITERIA#"]);
                }
            }
            OrderedBy = null;
            OrderedAscending = false;
            GetFirstPageAsync(endAction, exceptionCallback);
        }

        public void SelectAll(bool isChecked, string itemName, AbstractBindableEntity entity, string propertyPath)
        {
            if (Mode == default(SelectDefinitionMode))
            {
                OnSelectAll(isChecked, itemName, entity, propertyPath);
            }
        }

        protected virtual void OnSelectAll(bool isChecked, string itemName, AbstractBindableEntity entity, string propertyPath)
        {
            throw new NotSupportedException();
        }

        public virtual void GetRecordCountAsync(Action callback)
        {
            throw new NotSupportedException();
        }

        protected void SetPagedAndRecords(PagerResult pagerResult)
        {
            mPagedData.Pages = pagerResult.Pages;
            mPagedData.Records = pagerResult.Records;
        }

        public Exception LastException
        {
            get { return mLastException; }
            protected set
            {
                if (mLastException != value)
                {
                    mLastException = value;
                    NotifyPropertyChanged("LastException");
                }
            }
        }

        public virtual List<PagedDataTotal> Totals
        {
            get { return null; }
        }

        internal void ResetPagedData()
        {
            mPagedData = null;
        }
    }

    public class ShortcutDescriptor
    {
        public string Action { get; set; }
        public string RealBindingName { get; set; }
        public string DataSlave { get; set; }
        public string Key { get; set; }
        public string Modifiers { get; set; }
        public string PropertyPath { get; set; }
    }

    public class ActionViewSettings : Pellarex.EstroAF.Core.WindowSettings
    {      
        protected override void OnSerialize(System.Xml.Linq.XElement element)
        {
          
        }

        protected override void OnDeserialize(System.Xml.Linq.XElement element)
        {
            
        }
    }

    public class ActiveCardSettings : Pellarex.EstroAF.Core.WindowSettings
    {
        protected override void OnSerialize(System.Xml.Linq.XElement element)
        {
            
        }

        protected override void OnDeserialize(System.Xml.Linq.XElement element)
        {
            
        }
    }

    public class BatchSettings : Pellarex.EstroAF.Core.WindowSettings
    {     
        protected override void OnSerialize(System.Xml.Linq.XElement element)
        {
           
        }

        protected override void OnDeserialize(System.Xml.Linq.XElement element)
        {
         
        }
    }

    public class ModalSettings : Pellarex.EstroAF.Core.WindowSettings
    {
        protected override void OnSerialize(System.Xml.Linq.XElement element)
        {
            
        }

        protected override void OnDeserialize(System.Xml.Linq.XElement element)
        {
           
        }
    }

    public class ReportSettings : Pellarex.EstroAF.Core.WindowSettings
    {
        public int ViewZoom
        {
            get;
            set;
        }

        protected override void OnSerialize(System.Xml.Linq.XElement element)
        {
            element.Add(new System.Xml.Linq.XElement("ViewZoom", ViewZoom.ToString()));
        }

        protected override void OnDeserialize(System.Xml.Linq.XElement element)
        {
            System.Xml.Linq.XElement viewZoomElement = element.Element("ViewZoom");
            if (viewZoomElement != null)
            {
                ViewZoom = Convert.ToInt32(viewZoomElement.Value);
            }
        }
    }

    public class DataViewSettings : Pellarex.EstroAF.Core.WindowSettings
    {
        /// <summary>
        /// Filter always visible.
        /// </summary>
        public bool FilterAlwaysVisible
        {
            get;
            set;
        }

        protected override void OnSerialize(System.Xml.Linq.XElement element)
        {
            var faElement = new System.Xml.Linq.XElement("FilterAlwaysVisible", FilterAlwaysVisible ? "1" : "0");
            element.Add(faElement);
        }

        protected override void OnDeserialize(System.Xml.Linq.XElement element)
        {
            var faElement = element.Element("FilterAlwaysVisible");
            if (faElement != null)
            {
                FilterAlwaysVisible = faElement.Value == "1";
            }
        }
    }    

    public class DatalistSettings : Pellarex.EstroAF.Core.WindowSettings
    {
        public string ListName
        {
            get;
            set;
        }

        public string LastExportPath
        {
            get;
            set;
        }

        public string LastImportPath
        {
            get;
            set;
        }

        public EstroAF.Core.UIImportExportType LastImportType
        {
            get;
            set;
        }

        public EstroAF.Core.UIImportExportType LastExportType
        {
            get;
            set;
        }

        public string LastExportSchema
        {
            get;
            set;
        }

        protected override void OnSerialize(System.Xml.Linq.XElement element)
        {
            if (string.IsNullOrEmpty(ListName))
            {
                return;
            }

            var selSettings = new System.Xml.Linq.XElement("SelectionSettings",
                       new System.Xml.Linq.XAttribute("ListName", ListName));

            if (element.Element("SelectionSettings") != null)
            {
                element.Element("SelectionSettings").Remove();
            }

            element.Add(selSettings);

            var lastImportPathNode = element.Element("LastImportPath");
            if (lastImportPathNode != null)
            {
                lastImportPathNode.Remove();
                lastImportPathNode = null;
            }

            if (!String.IsNullOrEmpty(this.LastImportPath))
            {
                element.Add(new System.Xml.Linq.XElement("LastImportPath", LastImportPath));
            }

            var lastExportPathNode = element.Element("LastExportPath");
            if (lastExportPathNode != null)
            {
                lastExportPathNode.Remove();
                lastExportPathNode = null;
            }

            if (!String.IsNullOrEmpty(this.LastExportPath))
            {
                element.Add(new System.Xml.Linq.XElement("LastExportPath", LastExportPath));
            }

            if (!String.IsNullOrEmpty(this.LastExportSchema))
            {
                element.Add(new System.Xml.Linq.XElement("LastExportSchema", LastExportSchema));
            }

            element.Add(new System.Xml.Linq.XElement("LastImportType", ((int)this.LastImportType).ToString()));
            element.Add(new System.Xml.Linq.XElement("LastExportType", ((int)this.LastExportType).ToString()));
        }

        protected override void OnDeserialize(System.Xml.Linq.XElement element)
        {           

            if (element.Element("SelectionSettings") != null)
            {
                this.ListName = element.Element("SelectionSettings").GetOptionalAttributeValue<string>("ListName");
            }

            var lastImportPathNode = element.Element("LastImportPath");
            LastImportPath = lastImportPathNode?.Value;

            var lastExportPathNode = element.Element("LastExportPath");
            LastExportPath = lastExportPathNode?.Value;

            var lastExportSchemaNode = element.Element("LastExportSchema");
            LastExportSchema = lastExportSchemaNode?.Value;

            var lastImportTypeNode = element.Element("LastImportType");
            EstroAF.Core.UIImportExportType type;
            if(lastImportTypeNode != null && Enum.TryParse<EstroAF.Core.UIImportExportType>(lastImportTypeNode.Value, out type))
            {
                LastImportType = type;
            }

            var lastExportTypeNode = element.Element("LastExportType");
            if (lastExportTypeNode != null && Enum.TryParse<EstroAF.Core.UIImportExportType>(lastExportTypeNode.Value, out type))
            {
                LastExportType = type;
            }
        }
    }
}
