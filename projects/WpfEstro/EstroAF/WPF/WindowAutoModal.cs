/*
 * Modal window sized from the AutoModalConfig held in the base's mConfig. On initialization the
 * configured size becomes both the starting and the minimum size. For script menu items, positive
 * values also cap the maximum size, and the window is no longer held within its owner's size.
 * Applying the template replaces the content with an empty Grid and hides the user-defined content
 * box. For script items it can also add a "VBScript" toolbar button that opens the script editor.
 * Dispose unhooks and releases that button.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;

namespace Pellarex.EstroAF.WPF
{
	public class WindowAutoModal : WindowModalBase, IAutoWindow
	{

		static WindowAutoModal()
		{
			// Gives this window an unbounded MaxWidth by default, so width is only capped when
			// OnInitialized sets a value.
			MaxWidthProperty.AddOwner(typeof(WindowAutoModal), new FrameworkPropertyMetadata(Double.PositiveInfinity, new PropertyChangedCallback(OnPropChanged)));
		}

		private static void OnPropChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) { }

		private ESButton mBtnOpenEditor;

		public WindowAutoModal()
		{
		}

		private AutoModalConfig AutoModalConfig { get => (AutoModalConfig)mConfig; }

		protected override void OnInitialized(EventArgs e)
		{
			Width = AutoModalConfig.Width;
			Height = AutoModalConfig.Height;
			// With the minimum equal to the configured size, the user can enlarge the window but
			// never shrink it below the starting size.
			MinWidth = AutoModalConfig.Width;
			MinHeight = AutoModalConfig.Height;
			if (MenuItemConfig.IsFromScript)
			{
				// Only positive sizes cap the window: a 600 x 0 config sets MaxWidth to 600 and
				// leaves the height free to grow.
				if (AutoModalConfig.Width > 0)
					MaxWidth = AutoModalConfig.Width;
				if (AutoModalConfig.Height > 0)
					MaxHeight = AutoModalConfig.Height;

				mContainSizeInOwnerWindow = false;
			}

			base.OnInitialized(e);
		}

		public override void OnApplyTemplate()
		{
			Content = new Grid();

			base.OnApplyTemplate();

			// The button needs three things: a script item, VBScript permission for the user and
			// an active module 98.
			if (MenuItemConfig.IsFromScript && UserContextCore.Current.UserSecurity.AllowVBScript && UserContextCore.Current.IsModuleActive(98))
			{
				ModalToolbar part = Template.FindName("PART_StandardToolbar", this) as ModalToolbar;

				// Without a ModalToolbar named PART_StandardToolbar in the template, no button is
				// created.
				if (part != null)
				{
					mBtnOpenEditor = new ESButton();
					mBtnOpenEditor.Content = "VBScript";
					mBtnOpenEditor.Click += BtnOpenEditor_Click;

					part.Items.Add(mBtnOpenEditor);
				}
			}

			if (mPartBoxUserDefinedContent != null)
				mPartBoxUserDefinedContent.Visibility = Visibility.Collapsed;
		}

		private void BtnOpenEditor_Click(object sender, RoutedEventArgs e)
		{
			OpenScriptEditor();
		}

		protected override void Dispose()
		{
			if (mBtnOpenEditor != null)
			{
				mBtnOpenEditor.Click -= BtnOpenEditor_Click;
				mBtnOpenEditor?.Dispose();
			}

			mBtnOpenEditor = null;

			base.Dispose();
		}
	}
}
