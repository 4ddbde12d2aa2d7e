/*
 * Base for column and search-field definitions that hold display settings such as binding
 * property, read-only flag, description, width and tooltip. Almost every setter stores the value
 * and raises PropertyChanged only when it actually differs, which lets views data-bind to it.
 * Text-based configuration reaches the protected virtual Set through the
 * ITrustedColumnDefinitionAccessor interface, which maps a key to one property. Equality compares
 * property, description and runtime type name, and Clone builds a fresh instance of the runtime
 * type and copies the values across.
 */
using System;
using System.ComponentModel;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    ///  ColumnHeader or SearchColumnHeader definition.
    /// </summary>
    public abstract class AbstractDefinition : INotifyPropertyChanged, ITrustedColumnDefinitionAccessor, IDisposable, ICloneable
    {
        #region property
        /// <summary>
        /// Header對應到DataRow[mProperty]
        /// </summary>
        protected string mProperty;
        /// <summary>
        /// Subclasses that write this protected field directly skip the PropertyChanged
        /// notification that the IsReadOnly setter raises.
        /// </summary>
        protected bool mIsReadOnly;
        private string mFilterbarTablePrefix;
        /// <summary>
        /// 客製欄位editor 控制項，或是定義一般搜尋欄位使用的editor
        /// </summary>
        private string mControlDescriptorName;
        private ControlDescriptor mControlDescriptor;

        private int mPixelWidth;
        /// <summary>
        /// 提供建構SearchColumnHeader時使用的ToolTip值
        /// </summary>
        private string mTooltip;
        protected string mDescription = string.Empty;
        /// <summary>
        /// 最多顯示的字元數
        /// </summary>
        protected int mCharNumber = int.MinValue;
        /// <summary>
        /// Starts true, so a new definition appears in ColumnDefinitions.GetIncluded until Include
        /// is cleared.
        /// </summary>
        private bool mInclude = true;
        /// <summary>
        /// 此欄位類型為検索欄位及表格欄位共同使用
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        private int mIndex = int.MinValue;
        #endregion

        /// <summary>
        /// 判斷是否支援指定的欄位型別
        /// </summary>
        /// <param name="columnType">欄位型別</param>
        /// <returns>是否支援</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public abstract bool IsSupported(Type columnType);

        /// <summary>
        /// 判斷此定義是否有效
        /// </summary>
        /// <returns>是否有效</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public abstract bool IsValid();

        /// <summary>
        /// 對應的欄位名稱
        /// </summary>
        public string Property
        {
            get { return mProperty; }
            set { mProperty = value; }
        }

        /// <summary>
        /// 實際綁定的欄位名稱
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string RealBindingName
        {
            // Returns the same field as Property; ColumnDefinitions finds, removes and reorders
            // definitions by this name, compared case-insensitively.
            get { return mProperty; }
        }

        /// <summary>
        /// 是否唯讀
        /// </summary>
        public bool IsReadOnly
        {
            get { return mIsReadOnly; }
            set
            {
                // Setting the same value again changes nothing and raises no event, which keeps
                // bound views from refreshing needlessly.
                if (mIsReadOnly != value)
                {
                    mIsReadOnly = value;
                    RaiseNotifyPropertyChanged("IsReadOnly");
                }
            }
        }

        /// <summary>
        /// 欄位說明
        /// </summary>
        public string Description
        {
            get { return mDescription; }
            set
            {
                if (mDescription != value)
                {
                    mDescription = value;
                    RaiseNotifyPropertyChanged("Description");
                }
            }
        }

        /// <summary>
        /// 最多顯示的字元數
        /// </summary>
        public int CharNumber
        {
            get { return mCharNumber; }
            set
            {
                if (mCharNumber != value)
                {
                    mCharNumber = value;
                    RaiseNotifyPropertyChanged("CharNumber");
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public string FilterbarTablePrefix
        {
            get { return mFilterbarTablePrefix; }
            set
            {
                if (mFilterbarTablePrefix != value)
                {
                    mFilterbarTablePrefix = value;
                    RaiseNotifyPropertyChanged("FilterbarTablePrefix");
                }
            }
        }

        /// <summary>
        /// 是否被勾選
        /// </summary>
        public bool Include
        {
            get { return mInclude; }
            set
            {
                if (mInclude != value)
                {
                    mInclude = value;
                    RaiseNotifyPropertyChanged("Include");
                }
            }
        }

        /// <summary>
        /// 排序用的索引值
        /// </summary>
        public int Index
        {
            get { return mIndex; }
            set
            {
                if (mIndex != value)
                {
                    mIndex = value;
                    RaiseNotifyPropertyChanged("Index");
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public Type Type
        {
            // Returns the runtime subclass type, and Equals compares only its Name, not its
            // namespace.
            get { return GetType(); }
        }

        public string ControlDescriptorName
        {
            get { return mControlDescriptorName; }
            set
            {
                if (mControlDescriptorName != value)
                {
                    mControlDescriptorName = value;
                    RaiseNotifyPropertyChanged("ControlDescriptorName");
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public ControlDescriptor ControlDescriptor
        {
            get { return mControlDescriptor; }
            set
            {
                // The casts force a reference comparison, so a notification fires only when a
                // different instance is assigned, even if the two instances would compare equal.
                if ((object)mControlDescriptor != (object)value)
                {
                    mControlDescriptor = value;
                    RaiseNotifyPropertyChanged("ControlDescriptor");
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public int PixelWidth
        {
            get { return mPixelWidth; }
            set
            {
                if (mPixelWidth != value)
                {
                    mPixelWidth = value;
                    RaiseNotifyPropertyChanged("PixelWidth");
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool IsFromScript { get; set; }

        protected AbstractDefinition()
        {
            // Init runs from the base constructor, so an override executes before the derived
            // constructor body and can only rely on fields set by derived field initializers.
            Init();
        }

        /// <summary>
        /// 提供給繼承者初始化
        /// </summary>
        protected virtual void Init()
        {
        }

        /// <summary>
        /// 邏輯判斷兩物件是否相同
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // Objects that are not AbstractDefinition fall through to base.Equals, which is
            // reference equality.
            var target = obj as AbstractDefinition;
            if (target != null)
            {
                // Example: two NoTagDefinition objects with Property "Id" and the same Description
                // are equal even if every other setting differs; comparisons are case-sensitive,
                // unlike the name lookups in ColumnDefinitions.
                return this.Property == target.mProperty
                    && this.Description == target.Description
                    && this.Type.Name == target.Type.Name;
            }
            return base.Equals(obj);
        }

        void ITrustedColumnDefinitionAccessor.Set(string key, object par)
        {
            // Forwards to the protected virtual Set so that subclass overrides also receive values
            // applied through the interface.
            Set(key, par);
        }

        /// <summary>
        /// 提供給繼承者，接收從ConfigurationDataProvider如果用文字設定，設定的內文
        /// </summary>
        /// <param name="key">設定屬性語彙</param>
        /// <param name="par">傳入的值，Specifies what value to be set</param>
        protected virtual void Set(string key, object par)
        {
            // Keys must match exactly, including case. Only these five are handled, so keys such
            // as Include or Tooltip reach default and are ignored. The casts for IsReadOnly and
            // CharNumber throw when par is null or of another type, for example a string "true".
            switch (key)
            {
                case "IsReadOnly":
                    this.IsReadOnly = (bool)par;
                    break;
                case "CharNumber":
                    this.CharNumber = (int)par;
                    break;
                case "Description":
                    this.Description = (string)par;
                    break;
                case "ControlDescriptorName":
                    this.ControlDescriptorName = (string)par;
                    break;
                case "ControlDescriptor":
                    this.ControlDescriptor = par as ControlDescriptor;
                    break;
                default:
                    break;
            }
        }

        #region IPropertyNotifyChanged
        /// <summary>
        /// 定義此類別就算必須通知屬性變化的事件
        /// </summary>
        protected event PropertyChangedEventHandler mPropertyChanged;
        /// <summary>
        /// 當屬性的值有變化時，通知接聽者。這使得View的實現者可使用databinding來處理。
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            // The event is stored in the protected mPropertyChanged, so subclasses can raise it
            // through RaiseNotifyPropertyChanged.
            add { mPropertyChanged += value; }
            remove
            {
                mPropertyChanged -= value;
            }
        }
        
        /// <summary>
        /// 當屬性有值變化時呼叫此事件來通知PropertyChanged的接聽者
        /// </summary>
        /// <param name="p">呼叫來自於哪個屬性</param>
        protected void RaiseNotifyPropertyChanged(string p)
        {
            // Skipping the call when there are no subscribers avoids invoking a null delegate.
            if (mPropertyChanged != null)
            {
                mPropertyChanged(this, new PropertyChangedEventArgs(p));
            }
        }
        #endregion

        #region IDisposable 成員

        void IDisposable.Dispose()
        {
            // The class Dispose is protected, so outside callers reach it only through an
            // IDisposable reference; this forwards to it so subclass overrides take part.
            this.Dispose();
        }

        protected virtual void Dispose()
        {
            // Only drops the reference; the descriptor itself is not disposed and every other
            // field keeps its value.
            mControlDescriptor = null;
        }

        #endregion

        [EditorBrowsable(EditorBrowsableState.Never)]
        public string Tooltip
        {
            get { return mTooltip; }
            set
            {
                if (mTooltip != value)
                {
                    mTooltip = value;
                    RaiseNotifyPropertyChanged("Tooltip");
                }
            }
        }

        /// <summary>
        /// 定義欄位是否授權
        /// </summary>
        public string LicenseGroup
        {
            get { return mLicenseGroup; }
            set
            {
                if (mLicenseGroup != value)
                {
                    mLicenseGroup = value;
                    RaiseNotifyPropertyChanged("LicenseGroup");
                }
            }
        }

        /// <summary>
        /// 授權判斷
        /// </summary>
        /// <returns>是否授權，如果沒有授權則無法產生實體物件</returns>
        public bool IsLicenseOk()
        {
            // A null or empty LicenseGroup means no license requirement and returns true without
            // asking LicenseHelper.
            return string.IsNullOrEmpty(LicenseGroup) || LicenseHelper.IsEnabled(LicenseGroup);
        }

        #region ICloneable 成員

        private string mLicenseGroup;

        /// <summary>
        /// 完全複製
        /// </summary>
        /// <returns>複製品</returns>
        public virtual object Clone()
        {
            // Creating the product from GetType keeps the subclass type, so a cloned subclass
            // definition comes back as that subclass rather than as the base.
            object product = TypeHelper.Create(this.GetType());
            EntityMapper.Copy(this, product);
            return product;
        }

        #endregion
    }
}
