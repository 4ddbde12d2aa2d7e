/*
 * Describes one designer column: its bound property, caption, column type and the extra names each
 * type needs. The setters store a differing value and raise only the changed notification.
 * Validation checks the caption first and stops at once if there is none. It then requires a bound
 * property for every column except action columns, and a type-specific name for numeric, date,
 * code, combo, action and modal columns. Problems are appended to the caller's message list, and
 * the result comes from that list's error state.
 */
using System;
using Pellarex.EstroAF.Interfaces;
using Pellarex.EstroAF.Designer;

namespace Pellarex.EstroAF
{
    public class UIColumnEditorEntity : AbstractUpdatableEntity , IValidationEntity
    {
        /// <summary>
        /// These fields back the column settings. The read-only flag, filter bar prefix, text type
        /// and time input format are stored and notified but never checked by CheckIsValid.
        /// </summary>
        string mProperty;
        string mDescription;
        bool mIsReadOnly;
        string mControlDescriptorName;
        DesignerColumnType mColumnType;
        string mFilterbarTablePrefix;
        TextType mTextType;
        string mViewName;
        string mFormatInfoName;
        string mEnumName;
        string mAction;
        TimeInputFormat mTimeInputFormat;
        string mItemName;

        public string Property
        {
            get { return mProperty; }
            set
            {
                // Stores and notifies only when the value differs. Unlike the menu item entities,
                // no changing notification is raised.
                if (mProperty != value)
                {
                    mProperty = value;
                    RaiseNotifyPropertyChanged("Property");
                }
            }
        }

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

        public bool IsReadOnly
        {
            get { return mIsReadOnly; }
            set
            {
                if (mIsReadOnly != value)
                {
                    mIsReadOnly = value;
                    RaiseNotifyPropertyChanged("IsReadOnly");
                }
            }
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

        /// <summary>
        /// The column type decides which extra name CheckIsValid requires, so changing it can make
        /// a previously valid column fail.
        /// </summary>
        public DesignerColumnType ColumnType
        {
            get { return mColumnType; }
            set
            {
                if (mColumnType != value)
                {
                    mColumnType = value;
                    RaiseNotifyPropertyChanged("ColumnType");
                }
            }
        }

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

        public TextType TextType
        {
            get { return mTextType; }
            set
            {
                if (mTextType != value)
                {
                    mTextType = value;
                    RaiseNotifyPropertyChanged("TextType");
                }
            }
        }

        public string ViewName
        {
            get { return mViewName; }
            set
            {
                if (mViewName != value)
                {
                    mViewName = value;
                    RaiseNotifyPropertyChanged("ViewName");
                }
            }
        }

        public string FormatInfoName
        {
            get { return mFormatInfoName; }
            set
            {
                if (mFormatInfoName != value)
                {
                    mFormatInfoName = value;
                    RaiseNotifyPropertyChanged("FormatInfoName");
                }
            }
        }

        public string EnumName
        {
            get { return mEnumName; }
            set
            {
                if (mEnumName != value)
                {
                    mEnumName = value;
                    RaiseNotifyPropertyChanged("EnumName");
                }
            }
        }

        public string Action
        {
            get { return mAction; }
            set
            {
                if (mAction != value)
                {
                    mAction = value;
                    RaiseNotifyPropertyChanged("Action");
                }
            }
        }

        public TimeInputFormat TimeInputFormat
        {
            get { return mTimeInputFormat; }
            set
            {
                if (mTimeInputFormat != value)
                {
                    mTimeInputFormat = value;
                    RaiseNotifyPropertyChanged("TimeInputFormat");
                }
            }
        }

        public string ItemName
        {
            get { return mItemName; }
            set
            {
                if (mItemName != value)
                {
                    mItemName = value;
                    RaiseNotifyPropertyChanged("ItemName");
                }
            }
        }

        /// <summary>
        /// This explicit interface property has no logic. CheckIsValid does not set it, so callers
        /// that track validation must set it themselves.
        /// </summary>
        bool IValidationEntity.IsValidated { get;  set; }

        bool IValidationEntity.CheckIsValid(MessageList messageList)
        {
            // A null or empty caption returns false at once with one message, so no other rule is
            // checked. Every later message passes the caption as its argument.
            if (string.IsNullOrEmpty(this.Description))
            {
                messageList.Add(new MessageItem("Le colonne devono avere la Descrizione impostata", -1, MessageType.Error));
                return false;
            }

            //Le colonne tipo azione possono avere solo esposizine blank
            if (string.IsNullOrEmpty(this.Property) && this.ColumnType != DesignerColumnType.ActionDefinition)
            {
                // Unlike the caption check, this adds an error and carries on, so one column can
                // collect several messages. For example, a date column with neither Property nor
                // FormatInfoName adds two.
                messageList.Add(new MessageItem("Definire Proprietà per colonna {0}", -1, MessageType.Error, this.Description));
            }

            // Column types not named below get no type-specific check.
            switch (this.ColumnType)
            {
                case DesignerColumnType.IntegerDefinition:
                case DesignerColumnType.DecimalDefinition:
                case DesignerColumnType.DoubleDefinition:
                case DesignerColumnType.DateDefinition:

                    // The four numeric and date types share one rule: FormatInfoName must be set.
                    if (string.IsNullOrEmpty(this.FormatInfoName))
                    {
                        messageList.Add(new MessageItem("Definire FormatInfoName per colonna {0}", -1, MessageType.Error, this.Description));
                    }

                    break;

                case DesignerColumnType.CodeDefinition:
                   
                    // Either a control descriptor name or a view name is enough. For example,
                    // ControlDescriptorName set with ViewName empty adds no message; only both
                    // empty does.
                    if (string.IsNullOrEmpty(this.ControlDescriptorName) && string.IsNullOrEmpty(this.ViewName))
                    {
                        messageList.Add(new MessageItem("Definire ViewName per colonna {0}", -1, MessageType.Error, this.Description));
                    }

                    break;
                case DesignerColumnType.ComboDefinition:

                    if (string.IsNullOrEmpty(this.EnumName))
                    {
                        messageList.Add(new MessageItem("Definire EnumName per colonna {0}", -1, MessageType.Error, this.Description));
                    }

                    break;

                case DesignerColumnType.ActionDefinition:

                    // Action columns may leave Property empty but must name their Action.
                    if (string.IsNullOrEmpty(this.Action))
                    {
                        messageList.Add(new MessageItem("Definire Action per colonna {0}", -1, MessageType.Error, this.Description));
                    }

                    break;

                case DesignerColumnType.ModalDefinition:
                    // Uses the same either-or rule as code columns, with ItemName in place of
                    // ViewName.
                    if (string.IsNullOrEmpty(this.ControlDescriptorName) && string.IsNullOrEmpty(this.ItemName))
                    {
                        messageList.Add(new MessageItem("Definire ItemName per colonna {0}", -1, MessageType.Error, this.Description));
                    }
                    break;
            }

            // Reads the whole list, so an error added before this call also makes the result
            // false, even when this column passes every check.
            return !messageList.HasErrors;
        }
    }
}
