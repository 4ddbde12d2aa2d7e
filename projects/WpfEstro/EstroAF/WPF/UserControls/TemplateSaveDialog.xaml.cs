/*
 * Collects a name, a category and a scope (company or user) for saving a template, and reports the
 * choice through Result and ParentContainer.ChildResult. Init stores the config and the service
 * client that the OK handler relies on, so Init has to run before OK is pressed. On OK, the name
 * is matched case-insensitively against the config's Templates. If it matches, a company template
 * is refused to users without rights; otherwise the name is validated asynchronously and the user
 * must confirm the overwrite. A new name is only validated. Cancel restores the empty Result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;
using static Pellarex.EstroAF.WPF.Core.ControlTheme;
using System.Windows.Input;


namespace Pellarex.EstroAF.WPF.UserControls
	{
	[DesignerVisibility(DesignerVisibility.Never)]
	public partial class TemplateSaveDialog : UserControl, IDialogControl, IDisposable
		{
		/// <summary>
		/// Set by Init. It supplies the Templates list that names are matched against and the
		/// ItemName passed to name validation.
		/// </summary>
		ITemplateConfig mConfig;
		/// <summary>
		/// Set by Init. Its Template.ValidateTemplateNameAsync checks a name before Result is
		/// filled.
		/// </summary>
		AbstractServiceClient mTemplateServiceClient;
		List<DynamicDateValue> mDynamicDateValues;

		public TemplateSaveDialog()
			{
			InitializeComponent();
			// Starts with the same empty values that Cancel restores, so reading Result before OK
			// gives MessageResult None.
			Result = new TemplateSaveDialogResult()
				{
				Name = "",
				Category = "",
				User = "",
				MessageResult = UserMessageResult.None,
				IsCompanyTemplate = false
				};
			}

		public TemplateSaveDialogResult Result { get; set; }

		public List<DynamicDateValue> DynamicDateValues 
			{
			get { return mDynamicDateValues; } 
			set
				{
				// Null or empty input hides the box. A null list is then replaced by an empty one,
				// so after any set the getter never returns null.
				mDynamicDateValues = value;
				if (value == null || (value != null && value.Count == 0))
					boxDynamicValues.Visibility = Visibility.Collapsed;
				else
					boxDynamicValues.Visibility = Visibility.Visible;

				if (mDynamicDateValues == null)
					mDynamicDateValues = new List<DynamicDateValue>();

				// Widens the control only when values are shown. A later set that hides the box
				// does not reduce MinWidth again.
				if (boxDynamicValues.Visibility == Visibility.Visible)
					MinWidth = 500d;

				// The grid gets a copy of the list, so items added to or removed from
				// mDynamicDateValues afterwards do not appear in it.
				lstDynamicValues.ItemsSource = new List<DynamicDateValue>(mDynamicDateValues);
				lstDynamicValues.IsDataBindingInitialized = true; ;
				}
			}

		protected override void OnInitialized(EventArgs e)
			{
			base.OnInitialized(e);

			// Skipped in the designer. The Loaded handler registered here is removed again in
			// Dispose.
			if (!WpfUtility.IsDesignMode(this))
				{
				RBtnType1.Foreground = ThemedResources.FontColor;
				RBtnType2.Foreground = ThemedResources.FontColor;
      
				Loaded += new RoutedEventHandler(TemplateSaveDialog_Loaded);
				}
			}

		void TemplateSaveDialog_Loaded(object sender, RoutedEventArgs e)
			{              
			// Puts keyboard focus on the name box when the dialog appears.
			FocusManager.SetFocusedElement(this, TxtName);                  
			}

		public void Init(ITemplateConfig config,  string selected, AbstractServiceClient templateServiceClient)
			{
      mConfig = config;
      mTemplateServiceClient = templateServiceClient;
      TemplateEntity template = null;

      RBtnType1.IsEnabled = false;
      RBtnType1.IsEnabled = true;
      // RBtnType1 is the company option and RBtnType2 the user option. RBtnType1 is enabled only
      // for the user "superuser" (compared case-insensitively) or when CompanyTemplateAllow is
      // set.
      Boolean condition = UserContext.Current.User.ToLower() == "superuser" || UserContextCore.Current.UserSecurity.CompanyTemplateAllow;
      RBtnType1.IsEnabled = condition;

			// An empty selection, or a name not found in Templates, leaves the text boxes
			// untouched. A blank TemplateEntity is then used only to read the length limits.
			if (string.IsNullOrEmpty(selected))
				{
				template = new TemplateEntity();
				}
			else
        {                    
				template = mConfig.Templates.FirstOrDefault<TemplateEntity>(t => t.TemplateName.ToLower() == selected.ToLower());
				if (template != null)
					{
					TxtName.Text = template.TemplateName;
					TxtCategory.Text = template.Category;

					// An empty User marks a company template. The company option is preselected
					// only if the current user may save company templates; otherwise the user
					// option is checked.
					if (string.IsNullOrEmpty(template.User) & condition)
						RBtnType1.IsChecked = true;
					else
            RBtnType2.IsChecked = true;
					}
				else
					template = new TemplateEntity();
				}

			// MaxLength is read from attributes on the TemplateName and Category properties, so a
			// blank entity gives the same limits as a loaded one.
			TxtName.MaxLength = EntityHelper.GetStringLenFromAttribute(template, "TemplateName");
			TxtCategory.MaxLength = EntityHelper.GetStringLenFromAttribute(template, "Category");
			((IControlBinding)TxtCategory).IsDataBindingInitialized = true;             
			}

		private void BtnOk_Click(object sender, RoutedEventArgs e)
			{
			// The host is either an ItemWindowBase or a ChildWindowHost whose Owner is one. Every
			// message below is shown through win.
			ItemWindowBase win = Window.GetWindow(this) as ItemWindowBase;

			if (win == null)
				{
				ChildWindowHost child = Window.GetWindow(this) as ChildWindowHost;
				if (child != null)
					win = child.Owner as ItemWindowBase;
				}

			// A required, empty name sets an error on the box and returns without touching Result
			// or ChildResult.
			if (TxtName.IsRequired && string.IsNullOrEmpty(TxtName.Text))
				{                   
				this.TxtName.ErrorMessage = new TextItem("Definire il nome del modello").Text;
				return;
				}

			string name = TxtName.Text;
			string category = TxtCategory.Text;
			// A null IsChecked counts as unchecked, so with neither option picked the template is
			// saved as a company template.
			Boolean isUserTemplate = RBtnType2.IsChecked != null ? RBtnType2.IsChecked.Value : false;

			//verifico se esiste un altro modello con lo stesso nome
			TemplateEntity template = mConfig.Templates.FirstOrDefault<TemplateEntity>(a => a.TemplateName.ToLower() == TxtName.Text.ToLower());
			// The match ignores case. For example, typing "report" when "Report" exists is treated
			// as an overwrite, and the stored spelling "Report" replaces the typed text.
			if (template != null)
			{
            // non posso sovrascrivere un template aziendale
            if (string.IsNullOrEmpty(template.User) && UserContext.Current.User.ToLower() != "superuser" && !UserContextCore.Current.UserSecurity.CompanyTemplateAllow)
            {
                // Refuses to overwrite a company template for users without rights. ChildResult
                // becomes false only in the message callback.
                win.ShowUserMessage(new TextItem("Non puoi sovrascrivere un modello aziendale"), UserMessageButton.OK, uc =>
                {
                    ParentContainer.ChildResult = false;
                }, null);
                return;
            }

            name = template.TemplateName;
			TxtName.Text = template.TemplateName;

            // Validation is asynchronous, so BtnOk_Click returns before the confirmation, Result
            // or ChildResult happen. If validation reports errors, or the call throws, a message
            // is shown and ChildResult is left unset.
            CheckTemplateName(mConfig.ItemName, name, isUserTemplate, resultForName =>
            {
                if (resultForName.MessageList.HasErrors)
                {
                    win.ShowResultErrors(resultForName, new TextItem("Operazione annullata"));
                    return;
                }

                win.ShowUserMessage(new TextItem("Modello già esistente, si vuole sovrascriverlo ?"), UserMessageButton.YesNo,
                result =>
                {
                    // Answering No leaves Result at its previous value.
                    if (result == UserMessageResult.No)
                    {
                        ParentContainer.ChildResult = false;
                        return;
                    }

                    // User templates carry the current user's name, and company templates an empty
                    // User, matching how Init tells the two apart.
                    if (isUserTemplate)
                    {
                        Result = new TemplateSaveDialogResult()
                        {
                            Name = name,
                            Category = category,
                            User = UserContext.Current.User,
                            MessageResult = UserMessageResult.Yes,
                            IsCompanyTemplate = false
                        };
                    }
                    else
                    {
                        Result = new TemplateSaveDialogResult()
                        {
                            Name = name,
                            Category = category,
                            User = "",
                            MessageResult = UserMessageResult.Yes,
                            IsCompanyTemplate = true
                        };
                    }

                    // Result is already filled in when ChildResult becomes true.
                    ParentContainer.ChildResult = true;
                }, ex =>
                {
                    win.ShowUserMessage(ex);
                });
            }, ex =>
            {
                win.ShowUserMessage(ex);
            });
        }
        else
        {
          // The same validation and Result building as the overwrite path, without asking for
          // confirmation.
          CheckTemplateName(mConfig.ItemName, name, isUserTemplate, resultForName =>
          {
            if (resultForName.MessageList.HasErrors)
            {
              win.ShowResultErrors(resultForName, new TextItem("Operazione annullata"));
              return;
            }

            if (isUserTemplate)
            {
              Result = new TemplateSaveDialogResult()
              {
                Name = name,
                Category = category,
                User = UserContext.Current.User,
                MessageResult = UserMessageResult.Yes,
                IsCompanyTemplate = false
              };
            }
            else
            {
              Result = new TemplateSaveDialogResult()
              {
                Name = name,
                Category = category,
                User = "",
                MessageResult = UserMessageResult.Yes,
                IsCompanyTemplate = true
              };
            }

            ParentContainer.ChildResult = true;
          }, ex =>
          {
            win.ShowUserMessage(ex);
          });
        }
       
			}

    /// <summary>
    /// Forwards to the service. The callback receives a ResultEntity whose MessageList errors abort
    /// the save, and exceptionCallback receives failures.
    /// </summary>
    private void CheckTemplateName(string itemName, string name, bool isUserTemplate, Action<ResultEntity> callback, Action<Exception> exceptionCallback)
    {
      mTemplateServiceClient.Template.ValidateTemplateNameAsync(itemName, name,isUserTemplate, callback, exceptionCallback);
    }

		private void BtnCancel_Click(object sender, RoutedEventArgs e)
			{
			Result = new TemplateSaveDialogResult()
				{
				Name = "",
				Category = "",
				User = "",
				MessageResult = UserMessageResult.None,
				IsCompanyTemplate = false
				};
			ParentContainer.ChildResult = false;
			}

		#region IDialogControl Members

		/// <summary>
		/// Builds a new TextItem on every read.
		/// </summary>
		public TextItem Caption
			{
			get { return new TextItem("Scelta del modello"); }
			}

		public IResult ParentContainer
			{
			get;
			set;
			}
		#endregion

		#region IDisposable Members
		/// <summary>
		/// Detaches handlers, bindings and commands, disposes lstDynamicValues through its
		/// IDisposable cast, and drops the template.
		/// </summary>
		public void Dispose()
			{
			Loaded -= new RoutedEventHandler(TemplateSaveDialog_Loaded);
			WpfUtility.VisualTreeRemoveAllEventHandlers(this);
			BindingOperations.ClearAllBindings(this);
			CommandBindings.Clear();
			((IDisposable)lstDynamicValues).Dispose();
			Template = null;
			}
		#endregion
		}
	}
