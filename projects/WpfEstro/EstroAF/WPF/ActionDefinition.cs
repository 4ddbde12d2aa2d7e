/*
 * Describes a string column that shows an action with a label, an image or both, and checks that
 * the description is complete. Setting Action also rewrites the inherited mProperty to "Action_"
 * plus the action name, so Action "Open" gives "Action_Open". The Action, Text, Image and
 * OpenDetail setters raise a change notification only when the value differs, while the keyed Set
 * override writes fields directly. IsValid either returns true or throws with a message naming the
 * column type; it never returns false.
 */
using System;
using Pellarex.EstroAF.WPF.Core;

namespace Pellarex.EstroAF.WPF
{
    public class ActionDefinition : EstroAF.Core.AbstractDefinition
    {
        private string mAction;
        private string mText;
        private string mImage;
        private bool mOpenDetail;

        public ActionDefinition() : base()
        {
        }

        public string Action
        {
            get
            {
                return mAction;
            }
            set
            {
                if (mAction != value)
                {
                    mAction = value;
                    // The bound property name follows the action, so "Print" gives "Action_Print";
                    // a null action gives "Action_", because String.Format writes a null argument
                    // as empty.
                    mProperty = String.Format("Action_{0}", value);
                    RaiseNotifyPropertyChanged(nameof(Action));
                }
            }
        }

        public string Text
        {
            get
            {
                return mText;
            }
            set
            {
                if (mText != value)
                {
                    mText = value;
                    RaiseNotifyPropertyChanged(nameof(Text));
                }
            }
        }

        /// <summary>
        /// Keyed assignment for Action and Text, with other keys passed to the base. Because it
        /// writes the fields directly, unlike the Action setter it neither rewrites mProperty nor
        /// raises a notification. A par that is not a string fails the cast.
        /// </summary>
        protected override void Set(string key, object par)
        {
            switch (key)
            {
                case "Action":
                    mAction = (string)par;
                    break;
                case "Text":
                    mText = (string)par;
                    break;
                default:
                    base.Set(key, par);
                    break;
            }
        }
        /// <summary>
        /// Two action definitions match only when Action, Image and Text are equal and the base
        /// comparison agrees; OpenDetail and ImageAssemblyFile are not compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            ActionDefinition other = obj as ActionDefinition;
            if (other != null)
            {
                return other.Action == mAction && other.Image == Image && other.Text == mText && base.Equals(obj);
            }
            else
                return base.Equals(obj);
        }

        /// <summary>
        /// Only columns mapped to a string database type can carry an action.
        /// </summary>
        public override bool IsSupported(Type columnType)
        {
            return DBHelper.GetDbColumnType(columnType) == DataType.String;
        }

        public string Image
        {
            get
            {
                return mImage;
            }
            set
            {
                if (mImage != value)
                {
                    mImage = value;
                    RaiseNotifyPropertyChanged(nameof(Image));
                }
            }
        }
        public bool OpenDetail
        {
            get
            {
                return mOpenDetail;
            }
            set
            {
                if (mOpenDetail != value)
                {
                    mOpenDetail = value;
                    RaiseNotifyPropertyChanged(nameof(OpenDetail));
                }
            }
        }
        public string ImageAssemblyFile { get; set; }
        public override bool IsValid()
        {
            // The shared checks run first, so their errors take precedence over the ones below.
            this.CheckCommonProperty();

            if (String.IsNullOrWhiteSpace(this.Action))
            {
                throw new Exception(new TextItem(
               "E' obbligatorio definire l'attributo 'Action', controllare la definizione della colonna '{0}'", -1
               , new string[] { this.Type.Name }).Text);
            }

            // A label or an image is enough; whitespace-only values count as missing.
            if (String.IsNullOrWhiteSpace(this.Text) && String.IsNullOrWhiteSpace(this.Image))
            {
                throw new Exception(new TextItem(
               "E' obbligatorio definire l'attributo 'Text' o l'attributo 'Image', controllare la definizione della colonna '{0}'", -1
               , new string[] { this.Type.Name }).Text);
            }

            // Action columns must not name a ControlDescriptor, even when Action and Text or Image
            // are valid.
            if (!string.IsNullOrWhiteSpace(ControlDescriptorName))
            {
                throw new Exception(new TextItem("Non è possibile usare l'attributo ControlDescriptor la colonna di tipo ActionDefinition", -1).Text);
            }

            return true;
        }

    }
}
