/*
 * Reads and writes one property at a time on an object through reflection. A caller picks a
 * property with SetCurrentProperty, then calls SetPropertyValue, GetPropertyValue, GetList or
 * AssignInstance, which all act on that choice. The set and get methods clear the choice
 * afterwards. SetPropertyValue converts the incoming value to the property type and skips the
 * write if the value already matches. It also skips default values while IgnoreDefaultData is on,
 * unless the property is listed in ForceDefaultDataList. SetSubEntity keeps the parent entity,
 * properties and defaulting settings in a single slot and switches to a child; RestoreParentEntity
 * brings them back. A second nested call overwrites the saved parent.
 */
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Interfaces;
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;

namespace Pellarex.EstroAF.Core
{
    internal class WorkingObjectWithManager
    {
        /// <summary>
        /// Le proprietà dell' oggetto da gestire.
        /// </summary>
        public PropertyInfo[] Properties { get; set; }

        /// <summary>
        /// And instance of class that implement ILogHelper
        /// </summary>
        public ILogHelper Log { get; set; }

        /// <summary>
        /// These fields form the single saved parent slot that SetSubEntity fills and
        /// RestoreParentEntity empties.
        /// </summary>
        private PropertyInfo[] mLastProperties;
        private object mLastEntity;
        /// <summary>
        /// The property picked by SetCurrentProperty. It is null when the name matched nothing, or
        /// after a get or set has used it.
        /// </summary>
        private PropertyInfo mCurrentPropertyInfo;        
        private bool mLastIgnoreDefaultData = false;
        
        internal EventWaitHandle ewhDataChangedFinished;

                /// <summary>
                /// Does nothing when Log is null. Otherwise each message is tagged with the managed
                /// thread id.
                /// </summary>
                private void WriteLog(string msg, LogLevel logLevel = LogLevel.Detail)
        {
            if (this.Log != null)
                this.Log.Write(string.Format("(WorkingObjectWithManager Tid:{1}) {0}", msg, Thread.CurrentThread.ManagedThreadId), logLevel);
        }

        public string CurrentPropertyName
        {
            get;
            set;
        }

        public bool IgnoreDefaultData
        {
            get;
            set;
        }

		/// <summary>
        /// Istanza dell'oggetto da gestire.
        /// </summary>
        private object mEntity;
        public object Entity
        {
            get { return mEntity; }
            set
            {
                if (mEntity != value)
                {
                    mEntity = value;
                }
            }
        }

        /// <summary>
        /// Names are matched case-sensitively. The method returns true for the two names
        /// IgnoreDefaultData and ForceDefaultDataList even though no property is picked for them.
        /// For other names it returns true only when a property matched and has a public setter.
        /// </summary>
        public bool SetCurrentProperty(object name)
        {
            mCurrentPropertyInfo = Properties.FirstOrDefault(a => a.Name == Convert.ToString(name));

            CurrentPropertyName = Convert.ToString(name);
            CurrentPropertyType = mCurrentPropertyInfo?.PropertyType;

            return CurrentPropertyName == "IgnoreDefaultData"
                   || CurrentPropertyName == "ForceDefaultDataList"
                   || (mCurrentPropertyInfo != null && mCurrentPropertyInfo.GetSetMethod() != null);
        }

        public bool SetPropertyValue(object value)
        {
            var needToWait = false;
            var isEqual = false;


            // Enums are compared as Int32, so the incoming value and the current value must both
            // convert to integers.
            if (mCurrentPropertyInfo.PropertyType.IsEnum)
            {
                value = Convert.ToInt32(value);
                isEqual = Convert.ToInt32(mCurrentPropertyInfo.GetValue(this.Entity)).Equals(value);
            }
            else
            {
                switch (mCurrentPropertyInfo.PropertyType.Name)
                {
                    //jsonreader nn trasforma booleani spreficati come stringa "True" "False"
                    case "Boolean":
                        // A string becomes false only when it is "0" or "false" in any case. Any
                        // other string, such as "1", "no" or "", becomes true.
                        if (value is string)
                            value = (Convert.ToString(value) == "0" || Convert.ToString(value).ToLower() == "false") ? false : true;
                        else
                            value = ConvertHelper.ToType(value, mCurrentPropertyInfo.PropertyType);

                        isEqual = ConvertHelper.ToType(mCurrentPropertyInfo.GetValue(Entity), mCurrentPropertyInfo.PropertyType).Equals(value);
                        break;

                    // The value is stored unconverted. Comparing with Convert.ToString makes null
                    // and "" count as equal, so that change is skipped.
                    case "String":
                        isEqual = Convert.ToString(mCurrentPropertyInfo.GetValue(this.Entity)) == Convert.ToString(value);
                        break;

                    // The incoming time of day is dropped but the current value is compared in
                    // full. A current 10:30 and an incoming value on the same day are therefore
                    // unequal, and the write stores midnight.
                    case "DateTime":
                        value = ConvertHelper.ToType<DateTime>(value).Date;
                        isEqual = ConvertHelper.ToType<DateTime>(mCurrentPropertyInfo.GetValue(Entity)).Equals(value);
                        break;

                    default:
                        value = ConvertHelper.ToType(value, mCurrentPropertyInfo.PropertyType);
                        isEqual = ConvertHelper.ToType(mCurrentPropertyInfo.GetValue(this.Entity), mCurrentPropertyInfo.PropertyType).Equals(value);
                        break;
                }
            }

            try
            {
                if (!isEqual)
                {
                    // A write is skipped when defaulting is on, the property is not forced, and
                    // DBHelper.IsDefaultValues reports the value as default.
                    if (IgnoreDefaultData && IsIgnoreDefaultData(mCurrentPropertyInfo.Name) && DBHelper.IsDefaultValues(value))
                    {
                        WriteLog($"Set {mCurrentPropertyInfo.DeclaringType.Name}.{mCurrentPropertyInfo.Name} - Skipped: isDefault");
                        needToWait = false;
                    }
                    else
                    {
                        WriteLog($"Set {mCurrentPropertyInfo.DeclaringType.Name}.{mCurrentPropertyInfo.Name} - Value: {Convert.ToString(value)}");
                        mCurrentPropertyInfo.SetValue(this.Entity, value);

                        // A real write returns true when the entity raises change notifications,
                        // so the caller can wait for them; WarningOff is excluded. Skipped writes
                        // return false.
                        needToWait = this.Entity is INotifyPropertyChanged && mCurrentPropertyInfo.Name != "WarningOff";
                        if (!needToWait)
                        {
                            WriteLog("-> non attendo perchè non implementa INotifyPropertyChanged");
                        }
                    }
                }
                else
                {
                    WriteLog($"Set {mCurrentPropertyInfo.DeclaringType.Name}.{mCurrentPropertyInfo.Name} - Skipped: isEqual");
                }
            }
            catch (Exception ex)
            {
                // Only the write step is wrapped with the type and property name. Conversion
                // errors thrown above escape unwrapped.
                throw (new Exception(string.Format("SetProperty Failed. ({0} {1}", Entity.GetType().Name, mCurrentPropertyInfo.Name), ex));
            }

            // The choice is cleared only when no exception was thrown.
            mCurrentPropertyInfo = null;
            return needToWait;
        }

        /// <summary>
        /// The lowercased name is looked up as given, so the list needs lowercase entries. "Price"
        /// matches "price" in the list but not "Price".
        /// </summary>
        private bool IsIgnoreDefaultData(string propertyName)
        {
            string propertyNamePlus = propertyName.ToLower();
            return !this.ForceDefaultDataList.Contains(propertyNamePlus);
        }

        /// <summary>
        /// Returns null when nothing is picked, and clears the choice after reading.
        /// </summary>
        public object GetPropertyValue()
        {
            if (mCurrentPropertyInfo == null)
                return null;

            object val = mCurrentPropertyInfo.GetValue(Entity);

            mCurrentPropertyInfo = null;
            return val;
        }


        private List<string> mLastForceDefaultDataList = new List<string>();
        public List<string> ForceDefaultDataList { get; set; } = new List<string>();

        /// <summary>
        /// The parent's entity, properties and defaulting settings are saved before the child's
        /// public properties replace them. ForceDefaultDataList is saved but not replaced, so the
        /// child keeps using the same list.
        /// </summary>
        public void SetSubEntity(object subEntity)
        {
            mLastEntity = Entity;
            mLastProperties = Properties;
            mLastIgnoreDefaultData = IgnoreDefaultData;
            mLastForceDefaultDataList = ForceDefaultDataList;

            // Legenda:
            // I metadati sono troppo "stupidi" con i riferimenti a properties dei sub-oggetti aggiunti, quindi non posso basarmi sulla loro presenza per decidere se applicare le regole o meno di defaulting.
            // C'è quindi una property IgnoreDefaultData da attivare per informare il vellelix-workingobject in modo che si comporti diversamente quando imposta la proprietà sull'oggetto.
            // tale proprietà va ovviamente attivata e disattivata di volta in volta a seconda dell'utilizzo dei dati negli elementi delle ObservableList sub-operation

            Properties = subEntity.GetType().GetProperties();
            this.Entity = subEntity;

            // A newly added child turns defaulting on; an existing child, or one that isn't
            // updatable, turns it off.
            if (subEntity is IUpdatableEntity updatableEntity)
            {
                // Se è Nuovo va attivato il defaulting (05-02-16)
                IgnoreDefaultData = updatableEntity.State == EntityState.Added;
            }
            else
            {
                IgnoreDefaultData = false;
            }

            this.IsSubEntity = true;
        }

        public bool IsSubEntity { get; set; }

        /// <summary>
        /// Values are restored only if a parent was saved. The slot and IsSubEntity are reset in
        /// every case.
        /// </summary>
        public void RestoreParentEntity()
        {
            if (mLastEntity != null)
            {
                Properties = mLastProperties;
                this.Entity = mLastEntity;

                IgnoreDefaultData = mLastIgnoreDefaultData;
                ForceDefaultDataList = mLastForceDefaultDataList;
            }

            mLastEntity = null;
            mLastProperties = null;
            mLastIgnoreDefaultData = false;
            mLastForceDefaultDataList = new List<string>();

            this.IsSubEntity = false;
        }

        /// <summary>
        /// Recupero della lista
        /// L'oggetto associato alla proprietà è sicuramente una IList (ObservableList<>, GenericList<>())
        /// </summary>
        /// <returns></returns>
        public IList GetList()
        {           
            // Returns null if nothing is picked. A non-list value throws InvalidCastException. The
            // choice is cleared by GetPropertyValue.
            return (IList)this.GetPropertyValue();            
        }

        public Type CurrentPropertyType { get; set; }

        /// <summary>
        /// Writes the value as given, without conversion, equality check or logging, and leaves the
        /// current choice in place. It throws if no property is picked.
        /// </summary>
        public void AssignInstance(object value)
        {
            mCurrentPropertyInfo.SetValue(this.Entity, value);
        }
    }
}
