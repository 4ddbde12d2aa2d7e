/*
 * Extends the text column description with a view name, a linked data value and a lost-focus
 * policy, for columns whose database type is integer or string. The keyed Set handles ViewName and
 * LinkedDataValue and passes every other key, LostFocusPolicy included, to the text definition.
 * IsValid adds a ControlDescriptor rule and then relies on the text definition's checks.
 */
using System;

namespace Pellarex.EstroAF.WPF
{
    public class CodeDefinition : TextDefinition
    {
        public CodeDefinition() : base()
        {
        }
        private string mViewName;
        public string ViewName
        {
            get
            {
                return mViewName;
            }
            set
            {
                if (mViewName != value)
                {
                    mViewName = value;
                    RaiseNotifyPropertyChanged(nameof(ViewName));
                }
            }
        }
        private string mLinkedDataValue;
        public string LinkedDataValue
        {
            get
            {
                return mLinkedDataValue;
            }
            set
            {
                if (mLinkedDataValue != value)
                {
                    mLinkedDataValue = value;
                    RaiseNotifyPropertyChanged(nameof(LinkedDataValue));
                }
            }
        }

        private LostFocusPolicy mLostFocusPolicy;
        public LostFocusPolicy LostFocusPolicy
        {
            get
            {
                return mLostFocusPolicy;
            }
            set
            {
                if (mLostFocusPolicy != value)
                {
                    mLostFocusPolicy = value;
                    RaiseNotifyPropertyChanged(nameof(LostFocusPolicy));
                }
            }
        }
        /// <summary>
        /// Writes the fields directly, so the property setters and their change notifications are
        /// bypassed; a non-string par fails the cast.
        /// </summary>
        protected override void Set(string key, object par)
        {
            switch (key)
            {
                case "LinkedDataValue":
                    mLinkedDataValue = (string)par;
                    break;
                case "ViewName":
                    mViewName = (string)par;
                    break;
                default:
                    base.Set(key, par);
                    break;
            }
        }
        /// <summary>
        /// Equality adds ViewName and LinkedDataValue to the text definition's comparison;
        /// LostFocusPolicy is not compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            CodeDefinition other = obj as CodeDefinition;
            if (other != null)
            {
                return mViewName == other.ViewName && mLinkedDataValue == other.LinkedDataValue && base.Equals(other);
            }
            else
                return base.Equals(obj);
        }


        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override bool IsSupported(Type columnType)
        {
            // A code may be stored as either an integer or a string column.
            return DBHelper.GetDbColumnType(columnType) == DataType.Int || DBHelper.GetDbColumnType(columnType) == DataType.String;
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override bool IsValid()
        {
            // When a ControlDescriptor is named, ViewName and Mask must both be blank. For
            // example, descriptor "X" with ViewName "Customers" throws, naming the bound property
            // and the descriptor.
            if (!String.IsNullOrWhiteSpace(ControlDescriptorName))
            {
                if (!String.IsNullOrWhiteSpace(ViewName) || !String.IsNullOrWhiteSpace(Mask))
                {
                    throw new Exception(new TextItem("Nella definizione della colonna '{0}' l'attributo ControlDescriptor è valorizzato con '{1}', pertanto non è possibile usare gli attributi ViewName e Mask", -1, new string[] { Property, ControlDescriptorName }).Text);
                }
            }
            // The text definition's own checks run only after the descriptor rule passes.
            return base.IsValid();

        }



    }
}
