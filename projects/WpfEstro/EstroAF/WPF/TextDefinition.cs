/*
 * Describes a text column: IsMultiline, Mask and TextType are properties that notify listeners
 * only when their value really changes, and Set maps string keys onto them before handing any
 * other key to the base. The column applies only to types DBHelper maps to DataType.String, and
 * its validity check adds nothing beyond the base's common checks.
 */
using System;
using Pellarex.EstroAF.WPF.Core;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Text column for string data, optionally multiline or with an input mask.
    /// </summary>
    public class TextDefinition : EstroAF.Core.AbstractDefinition
    {
        private bool mIsMultiline;
        private string mMask;
        private TextType mTextType;

        public TextDefinition()
        {
        }

        public bool IsMultiline
        {
            get
            {
                return mIsMultiline;
            }
            set
            {
                // Each setter compares before assigning, so setting the same value raises no
                // notification.
                if (mIsMultiline != value)
                {
                    mIsMultiline = value;
                    RaiseNotifyPropertyChanged(nameof(IsMultiline));
                }
            }
        }

        public string Mask
        {
            get
            {
                return mMask;
            }
            set
            {
                if (mMask != value)
                {
                    mMask = value;
                    RaiseNotifyPropertyChanged(nameof(Mask));
                }
            }
        }

        public bool HasMask
        {
            // Null and empty both mean no mask; a mask of only spaces still counts as one.
            get { return !string.IsNullOrEmpty(mMask); }
        }

        public TextType TextType
        {
            get
            {
                return mTextType;
            }
            set
            {
                if (mTextType != value)
                {
                    mTextType = value;
                    RaiseNotifyPropertyChanged(nameof(TextType));
                }
            }
        }

        /// <summary>
        /// Accepts Mask, IsMultiline and TextType besides the keys of the base.
        /// </summary>
        protected override void Set(string key, object par)
        {
            // Each handled key returns, so base.Set only ever sees other keys; the casts throw
            // when par has another type, and unboxing a null for IsMultiline throws too, while a
            // null Mask is accepted.
            switch (key)
            {
                case "Mask":
                    this.Mask = (string)par;
                    return;
                case "IsMultiline":
                    this.IsMultiline = (bool)par;
                    return;
                case "TextType":
                    this.TextType = (TextType)par;
                    return;
            }
            base.Set(key, par);
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override bool IsSupported(Type columnType)
        {
            // The column is offered only for types that DBHelper maps to DataType.String.
            return DBHelper.GetDbColumnType(columnType) == DataType.String;
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override bool IsValid()
        {
            // This method always returns true, so any failure has to come from CheckCommonProperty
            // itself.
            this.CheckCommonProperty();
            return true;
        }
    }
}
