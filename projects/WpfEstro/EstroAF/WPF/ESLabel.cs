using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core.Designer;
using System.Windows.Media;
using ControlTheme = Pellarex.EstroAF.WPF.Core.ControlTheme;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Label whose Text can only show the Text of its DataValue. Caption and colours come from the
    /// script values of its ControlDescriptor, or from Description in the designer.
    /// </summary>
    public class ESLabel : TextBlock, IControlDesign, ILabelBinding
    {
        public static readonly DependencyProperty DataValueProperty =
                                                    DependencyProperty.Register("DataValue",
                                                    typeof(TextItem),
                                                    typeof(ESLabel),
                                                    new FrameworkPropertyMetadata(null,
                                                                                  new PropertyChangedCallback(OnTextItemPropertyChanged)));

        private string mDescription = null;

        /// <summary>
        /// The DependencyProperty for setting the ControlDescriptor to a panel. This is done by the Panel so you should
        /// only ever have to set the ControlDescriptorName property on your label.
        /// </summary>
        public static readonly DependencyProperty ControlDescriptorProperty = 
            DependencyProperty.Register("ControlDescriptor", typeof(ControlDescriptor), typeof(ESLabel),
                new FrameworkPropertyMetadata(null, OnControlDescriptorPropertyChanged));

        private string mControlDescriptorName = null;

        static ESLabel()
        {
            // Text gets a coerce step here, so a Text that does not match DataValue.Text is
            // replaced by an empty string, including Text set directly in XAML or by a binding.
            TextProperty.AddOwner(typeof(ESLabel), new FrameworkPropertyMetadata(string.Empty, null, OnTextPropertyCoerce));
        }


        /// <summary>
        /// Due to the complexity of the wpf dependency property sequence the we must wait until everything is initialized
        /// Behaviour and property grids to override the foreground color.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            // In the designer the theme resources are not used and the text is always black.
            if (WpfUtility.IsDesignMode(this))
            {
                this.Foreground = Brushes.Black;
                return;
            }

            // Applied after base initialization has finished; a later Script@ForeColor from the
            // descriptor replaces this colour.
            this.Foreground = ControlTheme.ThemedResources.FontColor;
            
        }

        /// <summary>
        /// Text passes through only when it equals DataValue.Text exactly; while DataValue is null,
        /// every Text becomes empty.
        /// </summary>
        private static object OnTextPropertyCoerce(DependencyObject d, object value)
        {
            var ctrl = d as ESLabel;
            if (ctrl.DataValue != null && ctrl.DataValue.Text == value as string)
                return value;
            else
                return string.Empty; 
        } 



        /// <summary>
        /// Store TextItem in the DataValue dependency property.  This property will have the original Text.  That is
        /// "{0}, {1}, {2}" for example with indexes and the Foreground/Background colors.  Where the Text property will store
        /// the last value for displaying or an empty string for coerceValue.
        /// </summary>
        public TextItem DataValue
        {
            get { return (TextItem)GetValue(DataValueProperty); }
            set { SetValue(DataValueProperty, value); }
        }

        private static void OnTextItemPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                TextItem textItem = e.NewValue as TextItem;
                // DataValue already holds the new item when this runs, so the coerce step accepts
                // this Text. A null DataValue leaves the current Text unchanged.
                d.SetValue(TextBlock.TextProperty, textItem.Text);
            }
        }

        /// <summary>
        /// The Description sets the text and data value for the label. It is only used by the WPF Designer
        /// for populating the label text. Use the ControlDescriptorName property to set the ControlDescriptor.
        /// </summary>
        [EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public string Description
        {
            get { return mDescription; }
            set
            {
                mDescription = value;
                // Wraps the caption as the single argument of a "{0}" item, so setting Description
                // replaces DataValue and through it the shown Text.
                DataValue = new TextItem("{0}", -1, new string[] { value });
            }
        }

        /// <summary>
        /// This property controls the Foreground and Background of the label. The foreground of the
        /// text is set through script. All labels in the panel will have this descriptor set.
        /// </summary>
        public ControlDescriptor ControlDescriptor
        {
            get
            {
                return (ControlDescriptor)GetValue(ControlDescriptorProperty);
            }
            set
            {
                SetValue(ControlDescriptorProperty, value);
            }
        }

        /// <summary>
        /// A non-null descriptor is subscribed to and read at once; replacing or clearing it
        /// detaches the handler from the previous descriptor.
        /// </summary>
        private static void OnControlDescriptorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ControlDescriptor cd = e.NewValue as ControlDescriptor;
            ESLabel label = (ESLabel)d;
            if (cd != null)
            {
                label.EnsureControlDescriptor();
            }
            if (e.OldValue != null)
            {
                cd = e.OldValue as ControlDescriptor;
                if (cd != null)
                    cd.PropertyChanged -= label.ControlDescriptor_PropertyChanged;
            }
        }

        /// <summary>
        /// Reads the current script values once after subscribing. Colours are applied only when
        /// the value is a string; an empty string passes this check but is ignored by
        /// EnsureForeground and EnsureVisualState.
        /// </summary>
        private void EnsureControlDescriptor()
        {
            if (this.ControlDescriptor != null)
            {
                this.ControlDescriptor.PropertyChanged += ControlDescriptor_PropertyChanged;
                var cd = this.ControlDescriptor;
                var description = ((ITrustedSetterDescriptor)cd).Get("Script@Description") as string;
                if (description != null)
                {
                    Description = description;
                }

                if (((ITrustedSetterDescriptor)cd).Get("Script@ForeColor") is string)
                {
                    EnsureForeground();
                }

                if (((ITrustedSetterDescriptor)cd).Get("Script@BackColor") is string)
                {
                    EnsureVisualState();
                }
            }
        }

        private void EnsureVisualState()
        {
            ITrustedSetterDescriptor cd = this.ControlDescriptor;
            if (cd != null)
            {
                string bkColor = cd.Get("Script@BackColor") as string;
                if (bkColor != null && bkColor != string.Empty)
                {
                    // ConvertFromString accepts colour names or hex forms such as "#FF0000" and
                    // throws for text it cannot parse.
                    BrushConverter bc = new System.Windows.Media.BrushConverter();
                    Background = (Brush)bc.ConvertFromString(bkColor);
                }
            }


        }

        private void EnsureForeground()
        {

            ITrustedSetterDescriptor cd = this.ControlDescriptor;
            if (cd != null)
            {
                string fontColor = cd.Get("Script@ForeColor") as string;
                if (fontColor != null && fontColor != string.Empty)
                {
                    BrushConverter bc = new System.Windows.Media.BrushConverter();
                    Foreground = (Brush)bc.ConvertFromString(fontColor);
                }
            }
        }

        private void ControlDescriptor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {

            // Descriptor changes are applied through the label's Dispatcher, since WPF elements
            // may only be changed on the thread that owns them.
            Dispatcher.SafeInvoke(() =>
            {
                switch (e.PropertyName)
                {
                    case "Script@Description":
                        // Uses a direct cast, so a non-string value throws here. A null value
                        // still replaces DataValue with an item holding a null argument.
                        this.Description = (string)((ITrustedSetterDescriptor)ControlDescriptor).Get("Script@Description");
                        break;
                    case "Script@ForeColor":
                        EnsureForeground();
                        break;
                    case "Script@BackColor":
                        EnsureVisualState();
                        break;
                }
            });
        }

        #region ILabelBinding Members

        /// <summary>
        /// The panel sets the descriptor through this property, as described on
        /// ControlDescriptorProperty.
        /// </summary>
        DependencyProperty ILabelBinding.ControlDescriptorPropertyName
        {
            get { return ControlDescriptorProperty; }
        }

        /// <summary>
        /// The public property and the explicit ILabelBinding property share
        /// mControlDescriptorName.
        /// </summary>
        [EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public string ControlDescriptorName
        {
            get
            {
                return mControlDescriptorName;
            }
            set
            {
                mControlDescriptorName = value;
            }
        }

        string ILabelBinding.ControlDescriptorName
        {
            get
            {
                return mControlDescriptorName;
            }
            set
            {
                mControlDescriptorName = value;
            }
        }

        #endregion

        /// <summary>
        /// This property identifies if the control can be easily expanded or contracted in size because of the contents.
        /// If this isn't set and the user has size to content in the app.resx the control won't be resized within the panel.
        /// If the control isn't resized the controls might overlap.
        /// </summary>
        [EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public IsExtensionDesignEnum IsExtension { get; set; }

        #region IControlDesign Members

        List<string> IControlDesign.GetDesignProperties()
        {
            // These strings must match the property names exactly for the designer to edit them.
            return new List<string>() { "Description", "ControlDescriptorName" };
        }

        #endregion

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }
    }
}
