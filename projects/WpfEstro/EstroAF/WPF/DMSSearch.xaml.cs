/*
 * A WPF document-search window whose ribbon tab picks the search mode, stores it on the
 * DMSSearchEntity and shows either the class-based panel, the full-text panel or neither. Every
 * document action goes through the UC property, which resolves to whichever panel is visible and
 * supplies the selected document, the result list and the filters. AllowAction decides which
 * commands are enabled, and ExecuteActionOnManagerAsync runs them, mostly asynchronously: each
 * sets the busy indicator first and clears it in both the success and the error callback. Init
 * must run before any service call because it creates mServiceClient and mConfig. Dispose unhooks
 * handlers and disposes the child panels, the company-document window and the service client. A
 * value converter maps Operator enum values to int and back.
 */
#pragma warning disable 0168

using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.Data;
using Pellarex.EstroAF.WPF.UserControls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Globalization;
using System.Collections.Generic;
using System.Windows.Threading;
using System.Windows.Input;
using System.Threading;
using Pellarex.EstroAF.WPF.Core;

namespace Pellarex.EstroAF.WPF {
  /// <summary>
  /// Window di ricerca documentale per preview di documenti non correlati ad una specifica funzione aziendale.
  /// Richiede GeneraFascicolo => ArchiviazioneDocumentale in versione completa
  /// </summary>
  public partial class DMSSearch : ItemWindowBase {

    /// <summary>
    /// Created in Init with the window's cancellation token and exception handler, then registered
    /// as the base service manager; used to download, show, print and mail files and to read the
    /// search entity, and disposed in Dispose.
    /// </summary>
    private DMSSearchServiceClient mServiceClient;
    /// <summary>
    /// Holds the templates that ReadEntityAsync takes off the entity; HasTemplate enables
    /// SelectTemplate and DeleteTemplate in AllowAction, and the object is handed to UCTemplates
    /// and returned by GetTemplateConfig.
    /// </summary>
    private DMSSearchConfig mConfig;
    /// <summary>
    /// Created lazily by OpenCompanyDocument and reused for later company-library documents; set
    /// back to null when that window closes, so the next request builds a new one.
    /// </summary>
    private DMSCompanyDocument mCompanyDocumentWindow;

    /// <summary>
    /// Usato per mostrare dettaglio documento su ListView
    /// </summary>
    /// <param name="resutItem"></param>
    internal void RegisterAccordionItem(ESAccordionItem resutItem) {
      // Only appends, so registering the same item twice adds it twice.
      this.mAccordionItemList.Add(resutItem);
    }

    /// <summary>
    /// Costruttore pre-inizializzazione
    /// </summary>
    public DMSSearch() {
      // Makes WPF look up the default style keyed on this type; it is set before
      // InitializeComponent so the template is chosen before the XAML content is loaded.
      this.DefaultStyleKey = typeof(DMSSearch);
      InitializeComponent();
    }

    protected override void OnInitialized(EventArgs e) {
      base.OnInitialized(e);
      // The module check is skipped in the designer so the window can render there; at run time
      // the exception stops initialization before the icon and panel back-references are set.
      if (!WpfUtility.IsDesignMode(this))
        if (!UserContextCore.Current.IsModuleActive((int)EstroModules.Archiviazione))
          throw new Exception(new EstroAF.TextItem("Il modulo ARCHIVIAZIONE non è abilitato, 'Ricerca Documenti' non è accessibile.").Text);
      this.Icon = Application.Current.MainWindow.Icon;
      // Both search panels get a back-reference to this window, which they need to call members
      // such as RegisterAccordionItem and ReadClassTagsAsync.
      this.SearchByFullTextUC.DMSOwnerWindow = this;
      this.SearchByClassUC.DMSOwnerWindow = this;
    }

    /// <summary>
    /// Inizialiizzazione core a valle dei parametri di ingresso
    /// </summary>
    public void Init() {
      // The client must exist before SetServiceManager receives it; mConfig is also created here,
      // so ReadEntityAsync's null check on it only matters if Init has not run.
      mServiceClient = new DMSSearchServiceClient(CancellationToken, ServiceExceptionHandler);
      base.SetServiceManager(mServiceClient);
      mConfig = new DMSSearchConfig();
    }

    /// <summary>
    /// Called when the value of IsPreviewVisible changes.
    /// </summary>
    private void previewPanel_IsPreviewVisibleChanged(Object sender, EventArgs e) {
      // Mirrors the preview state into a window property, while AllowAction reads
      // mPreviewPanelUc.IsPreviewVisible directly.
      this.IsAttachmentPreviewVisible = this.mPreviewPanelUc.IsPreviewVisible;
    }

    /// <summary>
    /// Show document DMS preview
    /// </summary>
    /// <param name="document"></param>
    public void ShowDMSDocument(DMSDocInfo document) {
      // The busy indicator is cleared in both delegates, so a failed show does not leave the
      // window locked.
      this.SetBusyIndicator();
      DMSHelper.Show(mServiceClient, document, CancellationToken,
        delegate {
          this.UnsetBusyIndicator();
        },
        delegate(Exception ex) {
          this.UnsetBusyIndicator();
          this.ServiceExceptionHandler(ex);
        }
      );
    }

    public override void OnApplyTemplate() {
      this.Title = new Pellarex.EstroAF.TextItem("Ricerca Documentale").Text;
      // The preview panel gets the window's token before the base template is applied, so previews
      // started later can be cancelled with the window.
      this.mPreviewPanelUc.CancellationToken = CancellationToken;
      base.OnApplyTemplate();
      // Handlers are attached only at run time; in the designer no preview or ribbon events are
      // wired.
      if (!WpfUtility.IsDesignMode(this)) {
        this.mPreviewPanelUc.IsPreviewVisibleChanged += new EventHandler(this.previewPanel_IsPreviewVisibleChanged);
        this.mValidationCommands.Add("Refresh");
        this.mMainRibbon.SelectionChanged += this.Ribbon_SelectionChanged;
      }
    }

    private void Ribbon_SelectionChanged(object sender, SelectionChangedEventArgs e) {
      // Events that only remove a tab from the selection are ignored.
      if(e.AddedItems.Count > 0) {
        var entity = this.GetEntity<DMSSearchEntity>();
        if (entity != null) {
          // The tab index is cast straight to SearchMode, so the ribbon tab order must match the
          // enum values: index 0 selects ByClass, as ReadFromTemplateAsync also assumes.
          switch ((SearchMode)this.mMainRibbon.SelectedIndex) {
          case SearchMode.ByClass:
            entity.SearchMode = SearchMode.ByClass;
            this.SearchByClassUC.Visibility = Visibility.Visible;
            this.SearchByFullTextUC.Visibility = Visibility.Collapsed;
            break;
          // Metadata mode hides both search panels.
          case SearchMode.ByMetadata:
            entity.SearchMode = SearchMode.ByMetadata;
            this.SearchByClassUC.Visibility = Visibility.Collapsed;
            this.SearchByFullTextUC.Visibility = Visibility.Collapsed;
            break;
          case SearchMode.ByFullTextSearch:
            entity.SearchMode = SearchMode.ByFullTextSearch;
            this.SearchByClassUC.Visibility = Visibility.Collapsed;
            this.SearchByFullTextUC.Visibility = Visibility.Visible;
            break;
          // An index outside the known modes falls back to full-text search.
          default:
            entity.SearchMode = SearchMode.ByFullTextSearch;
            this.SearchByClassUC.Visibility = Visibility.Collapsed;
            this.SearchByFullTextUC.Visibility = Visibility.Visible;
            break;
          }
          // Serve nelle diverse ricerche solo quando passo a ricerca per metadati
          if (entity.MetadataList == null && entity.SearchMode == SearchMode.ByMetadata) {
            this.SetBusyIndicator();
            base.ajf.DMS.GetMetadataListAsync(entity, 
              delegate {
                if (UC != null)
                  UC.ReadEntity(entity);
                this.UnsetBusyIndicator();
              }, ServiceExceptionHandler);
          }
          else if (UC != null) {
            UC.ReadEntity(entity);
          }
        }
      }
    }

    /// <summary>
    /// Closing the window releases everything through Dispose.
    /// </summary>
    private void DMSSearch_Closed(object sender, EventArgs e) {
      this.Dispose();
    }

    /// <summary>
    /// Gestisce i permessi sulle operazioni possibili sulla finestra.
    /// </summary>
    /// <param name="action"></param>
    /// <returns></returns>
    protected override bool AllowAction(string action) {
      // While a request is running, every action is disabled, including those the base class would
      // allow.
      if (IsBusy())
        return false;

      DMSDocInfo d = this.SelectedDocument;
      switch (action) {
      case "Refresh":
        // Most commands are disabled while a preview is showing, so the results cannot change
        // under it.
        return !mPreviewPanelUc.IsPreviewVisible;
      case "ShowAttachment":
      case "DownloadAttachment":
      case "PreviewAttachment":
      case "PrintAttachment":
      case "EmailAttachment":
        return (UIManager != null && d != null && !mPreviewPanelUc.IsPreviewVisible);
      case "SignBookAttachment":
        // Besides a selected document and no open preview, this also requires the licence check to
        // pass.
        return LicenseHelper.IsEnabled(91) && (UIManager != null && d != null && !mPreviewPanelUc.IsPreviewVisible);
      case "CardNavigate":
        // Navigation needs either an item name, used as the card type, or a company-library
        // document (ClasseLibera), which opens in DMSCompanyDocument instead.
        return (UIManager != null && d != null && (!string.IsNullOrEmpty(d.ItemName) || d.ClasseLibera));
      case "DeleteTemplate":
        return !UserContextCore.Current.UserSecurity.TemplateDeny && !mPreviewPanelUc.IsPreviewVisible && mConfig.HasTemplate;
      case "SelectTemplate":
        return !mPreviewPanelUc.IsPreviewVisible && mConfig.HasTemplate;
      case "MakeDefaultTemplate":
        // Always disabled, whatever the state.
        return false; //Non gestito
      case "SaveTemplate":
        return !UserContextCore.Current.UserSecurity.TemplateDeny && !mPreviewPanelUc.IsPreviewVisible;
      case "Clean":
        // Clean must be allowed both here and by the base class.
        return !mPreviewPanelUc.IsPreviewVisible && base.AllowAction(action);
      case "ClassChecked":
        return !mPreviewPanelUc.IsPreviewVisible;
      default:
        return base.AllowAction(action);
      }
    }

    /// <summary>
    /// Gestione azione esecuzione comandi
    /// </summary>
    /// <param name="action"></param>
    protected override void ExecuteActionOnManagerAsync(string action, Action callback) {

      ResultEntity result = null;
      DMSSearchEntity ent = null;

      switch (action) {
      case "Refresh":
        // The search runs only if validation passes and ShowResultAndContinue reports true; a
        // successful reply with a null or empty DocInfoList shows a warning, otherwise the visible
        // panel lists the results.
        result = this.ValidateEntity();
        this.ShowResultAndContinue(result, (o) => {
          if (o) {
            this.SetBusyIndicator();
            base.ajf.DMS.ExecuteActionAsync("Refresh", this.GetEntity<DMSSearchEntity>(),
              delegate(ResultEntity r) {
                UnsetBusyIndicator();
                if (!r.MessageList.HasErrors) {
                  // The entity is read again after the call because the service action fills
                  // DocInfoList on the window's entity.
                  var searchEntity = this.GetEntity<DMSSearchEntity>();
                  if (searchEntity.DocInfoList == null || searchEntity.DocInfoList.IsEmpty) {
                    var msgList = new MessageList();
                    msgList.Add(new MessageItem("Nessuno documento trovato", -1, MessageType.Warning));
                    this.ShowUserMessage(new TextItem("Ricerca documenti"), msgList);
                  }
                  else {
                    UC.ShowDocumentList();
                  }
                }
              },
              delegate(Exception ex) {
                UnsetBusyIndicator();
                ServiceExceptionHandler(ex);
              }
            );
          }
        });
        break;
      case "EmailAttachment":
        this.SendAttachmentViaMail(callback);
        break;
      case "DownloadAttachment":
        this.SetBusyIndicator();
        DMSHelper.Download(mServiceClient, this.SelectedDocument, CancellationToken,
          delegate {
            UnsetBusyIndicator();
            callback();
          },
          delegate(Exception ex) {
            UnsetBusyIndicator();
            ServiceExceptionHandler(ex);
          }
        );
        break;
      case "ShowAttachment":
        this.SetBusyIndicator();
        DMSHelper.Show(mServiceClient, this.SelectedDocument, CancellationToken,
          delegate {
            UnsetBusyIndicator();
            callback();
          },
          delegate(Exception ex) {
            UnsetBusyIndicator();
            ServiceExceptionHandler(ex);
          }
        );
        break;
      case "PrintAttachment":
        // The user confirms first; printing starts only on Yes and goes to the default printer.
        this.ShowUserMessage(
          new Pellarex.EstroAF.TextItem("Il documento '{0}' sarà stampato sulla stampante predefinita.\nSi vuole procedere?", -1, SelectedDocument.Name),
          UserMessageButton.YesNo,
          delegate(UserMessageResult r) {
            if (r == UserMessageResult.Yes) {
              this.SetBusyIndicator();
              DMSHelper.Print(mServiceClient, this.SelectedDocument, CancellationToken,
                delegate {
                  UnsetBusyIndicator();
                },
                delegate(Exception ex) {
                  UnsetBusyIndicator();
                  ServiceExceptionHandler(ex);
                }
              );
            }
          }, ServiceExceptionHandler
        );
        break;
      case "PreviewAttachment":
        this.PreviewAttachment(callback);
        break;
      case "CardNavigate":
        this.ShowCardOrActiveCardOrCompanyDocument(callback);
        break;
      case "SelectTemplate":
        this.ReadFromTemplateAsync(callback);
        break;
      case "SaveTemplate":
        this.SaveTemplateAsync();
        break;
      case "DeleteTemplate":
        this.DeleteTemplateAsync();
        break;
      case "Clean":
        // Clean restores the initial filters: all categories checked, all classes unchecked, class
        // tags cleared, metadata unchecked, metadata filter emptied and results dropped, then the
        // panel resets and returns to its filter view.
        ent = this.GetEntity<DMSSearchEntity>();
        ent.ClassTags.Clear();
        ent.Catagories.ForEach(a => { a.Checked = true; });
        ent.Classes.ForEach(a => { a.Checked = false;});
        // MetadataList stays null until metadata mode has been entered once.
        if (ent.MetadataList != null) {
          ent.MetadataList.ForEach(a => { a.IsChecked = false; });
        }
        ent.MetadataFilter = string.Empty;
        ent.DocInfoList = null;
        DisposeRowDetailInfo();
        UC.ResetFilters();
        UC.ShowFilters();
        callback();
        break;
      case "SignBookAttachment":
        this.SignBookAttachment();
        break;
      default:
        base.ExecuteActionOnManagerAsync(action, callback);
        break;
      }
    }

    private void SignBookAttachment() {
      DMSSearchEntity searchEntity = this.GetEntity<DMSSearchEntity>();
      var p = new GenericParamEntity();
      // Assumes a search has already filled DocInfoList; the results table name and the visible
      // panel's list filters are the parameters of the modal, whose result is ignored.
      p.Parameters.Add(new DataParameter("DocInfoTableName", DataType.String, searchEntity.DocInfoList.TableName));
      foreach (DataParameter a in UC.GetListViewFilters()) {
        p.Parameters.Add(a);
      }
      this.ShowModalAsync("CreazionePraticaSignBook",  null, null, p, null, false, delegate(object r) {
      }, ServiceExceptionHandler);
    }

    /// <summary>
    /// Builds the mail for the selected document: company-library documents use the fixed type
    /// name, others their ItemName; the delegates given to SendMail fetch the file, build the
    /// dialog parameters and fill the email entity.
    /// </summary>
    private void SendAttachmentViaMail(Action callback) {
      DMSDocInfo currentDocInfo = this.SelectedDocument;
      string docType = currentDocInfo.ItemName;
      if (currentDocInfo.ClasseLibera) { //Documenti da libreria aziendale
        docType = "DMSCompanyDocument";
      }
      this.SendMail(docType, null, (act) => {
        this.SetBusyIndicator();
        // Downloads the document to a local file and hands its name to the continuation that
        // SendMail supplies.
        DMSHelper.GetFile(mServiceClient, currentDocInfo, CancellationToken, (fileName) => {
          this.UnsetBusyIndicator();
          act(fileName);
        }, (ex) => {
          this.UnsetBusyIndicator();
          this.ServiceExceptionHandler(ex);
        });
      }, () => {
        SendBaseMailDialogParameters dp = new SendBaseMailDialogParameters();
        dp.Title = DMSHelper.GetInvioAllegatoSubject(new Pellarex.EstroAF.TextItem("Invio allegato \"{0}\" ", -1, currentDocInfo.Name));
        dp.SubTitle = new Pellarex.EstroAF.TextItem("Allegato con estensione \"{0}\" in allegato", -1, currentDocInfo.FileExtension).Text;
        // The file name shown is Name plus the lowercased extension, e.g. Name "Report" with
        // extension "PDF" gives "Report.pdf".
        dp.BodyText = new Pellarex.EstroAF.TextItem("In allegato il file \"{0}\". \r\n\r\nAssicurarsi di avere il viewer corretto per la visualizzazione del file.\r\n\r\n\r\nEmail automatica si prega di non rispondere!", 
                                                       -1, currentDocInfo.Name + "." + currentDocInfo.FileExtension.ToLower()
                                                      ).Text;
        dp.AttachmentFileName = DMSHelper.GetInvioAllegatoFileName(currentDocInfo);
        return dp;
      }, (emailEntity) => {
        DMSEMailFile emailAttachment = new DMSEMailFile(currentDocInfo);
        emailEntity.AddAttachment(emailAttachment);
        emailEntity.Subject = DMSHelper.GetInvioAllegatoSubject(new Pellarex.EstroAF.TextItem("Invio allegato \"{0}\" ", -1, currentDocInfo.Name));
        // Subject and body are filled again here, with the body using the attachment's name rather
        // than the document name.
        emailEntity.Html = new Pellarex.EstroAF.TextItem("In allegato il file \"{0}\". \r\n\r\nAssicurarsi di avere il viewer corretto per la visualizzazione del file.\r\n\r\n\r\nEmail automatica si prega di non rispondere!",
                                                            -1, emailAttachment.Name
                                                           ).Text;
      }, callback, null);
    }

    /// <summary>
    /// Visualizzazione della scheda corrispondente al documento selezionato.
    /// </summary>
    /// <param name="callback"></param>
    private void ShowCardOrActiveCardOrCompanyDocument(Action callback) {
      DMSDocInfo currentDocInfo = this.SelectedDocument;
      
      //Messaggio nel caso non ci sia un documento selezionato
      if(currentDocInfo == null) {
        Pellarex.EstroAF.MessageList messageList = new MessageList();
        messageList.Add(new MessageItem("Selezionare un documento dai risultati", -1, MessageType.Warning));
        this.ShowUserMessage(new TextItem("Operazioni"), messageList);
        callback();
      }
      else {
        // Company-library documents have no card; they open in the shared company-document window
        // by IDDoc.
        if (currentDocInfo.ClasseLibera) {
          OpenCompanyDocument(currentDocInfo.IDDoc);
          return;
        }
        EstroApplication.Current.CreateCardOrActiveCardAsync(currentDocInfo.ItemName, delegate(ICardItem card) {
          // The card is shown on the UI dispatcher, because the creation callback may arrive on
          // another thread; the window's token drops the call if the window is being torn down.
          this.Dispatcher.SafeInvoke(delegate() {
            card.Show(currentDocInfo.IDLink);
            callback();
          }, this.mCTS.Token);
        }, delegate(Exception e) {
          this.ShowUserMessage(e, callback);
        });
      }
    }

    private void OpenCompanyDocument(int idDoc) {
      // Only the first request creates the window and hooks Closed; later requests reuse it.
      if (mCompanyDocumentWindow == null) {
        mCompanyDocumentWindow = new DMSCompanyDocument();
        mCompanyDocumentWindow.Closed += CompanyDocumentWindow_Closed;
      }
      mCompanyDocumentWindow.ShowItem(idDoc);
    }

    private void CompanyDocumentWindow_Closed(object sender, EventArgs e) {
      // Disposing and clearing the field on close makes the next OpenCompanyDocument build a fresh
      // window.
      if (mCompanyDocumentWindow != null) {
        ((IDisposable)mCompanyDocumentWindow).Dispose();
      }
      mCompanyDocumentWindow = null;
    }

    private void PreviewAttachment(Action callback) {
      this.SetBusyIndicator();
      // The file is downloaded to a temporary file, then shown on the UI thread; the callback is
      // handed to the preview panel, which decides when the command completes.
      DMSHelper.GetFile(this.mServiceClient, this.SelectedDocument, this.mCTS.Token, delegate(string tempFileName) {
        this.Dispatcher.SafeBeginInvoke(delegate () {
          this.UnsetBusyIndicator();
          this.mPreviewPanelUc.ShowPreview(tempFileName, callback);
        }, CancellationToken);
      }, (ex) => {
        this.UnsetBusyIndicator();
        this.ServiceExceptionHandler(ex);
      });
    }

    protected override void ReadEntityAsync(System.Action<AbstractBindableEntity> callback) {
      // Reads the search entity from the service, drops any open row detail and stores the entity
      // as input before templates are moved into mConfig.
      mServiceClient.DMS.ReadDMSSearchEntityAsync(delegate(DMSSearchEntity ent) {
        DisposeRowDetailInfo();
        this.CloneEntityOnInput(ent);
        // clone is the same object as ent, so nulling Templates below also removes them from the
        // entity given to callback; the templates then live only in mConfig.
        DMSSearchEntity clone = ent;
        if(mConfig != null) {
          mConfig.Templates = clone.Templates;
          // HasTemplate is true only for a non-null list with at least one template.
          mConfig.HasTemplate = (clone.Templates != null && clone.Templates.Count > 0);
        }
        clone.Templates = null;
        callback(ent);
        UC.ReadEntity(clone);
      }, delegate(Exception ex) {
        UnsetBusyIndicator();
        this.ServiceExceptionHandler(ex);
      });
    }

    protected override Type EntityType {
      get { return typeof(DMSSearchEntity); }
    }

    protected override void OnSettingsLoad() {
      // Settings are stored under the key "DMSSearch"; when none exist, defaults take the window's
      // current width and height.
      mSettings = UserSettings.Current.Load<DMSWindowSettings>("DMSSearch");
      if (mSettings == null)
        mSettings = new DMSWindowSettings() {
          Name = "DMSSearch",
          Width = this.Width,
          Height = this.Height
        };
      base.OnSettingsLoad();
    }

    #region Configurazione widget/metadati non gestiti

    /// <summary>
    /// Widgets, grid definitions and format conditions are not used by this window: the overrides
    /// below return empty lists, false or null, or do nothing.
    /// </summary>
    internal override AbstractServiceClient GetAbstractServiceClient() {
      return mServiceClient;
    }

    protected override List<WidgetConfig> GetWidgetConfig() {
      return new List<WidgetConfig>();
    }

    protected override void SetWidgetConfig(List<WidgetConfig> list) {
    }

    protected override void GetWidgetCatalog(Action<List<WidgetConfig>> callback) {
      callback(new List<WidgetConfig>());
    }

    protected override void SaveWidgetSelections(List<string> selectedWidget, Action<bool> callback) {
      // Reports that no widget selection was saved.
      callback(false);
    }

    protected override bool HaveWidgetsAvailable() {
      return false;
    }

    protected override void GetWidgetConfig(string widgetName, Action<WidgetConfig> uiCallback) {
      uiCallback(null);
    }

    internal override void UpdateConfig(UserGridDefinitions extensions) {
    }

    internal override UserGridDefinitions GetUserGridDefinitions() {
      return null;
    }

    internal override void DiscardUserGridDefinitions() {
    }

    #endregion

    #region Gestione template/ribbon/menu

    private void ReadFromTemplateAsync(Action callback) {
      // Loads a template entity, rebinds the window to it, then at Background priority syncs the
      // ribbon with the stored mode before the panel reads the template.
      base.ReadFromTemplateAsyncCore<DMSSearchEntity>(delegate(DMSSearchEntity ent) {
        SetBusyIndicator();
        base.ReBind(ent);
        this.Dispatcher.SafeBeginInvoke(delegate () {
          DMSSearchEntity entity = this.GetEntity<DMSSearchEntity>();
          switch (entity.SearchMode) {
          case (SearchMode.ByClass):
            // Changing SelectedIndex raises the ribbon selection change, so
            // Ribbon_SelectionChanged switches the panels; full-text mode has no case here and
            // leaves the tab unchanged.
            mMainRibbon.SelectedIndex = 0;
            break;
            case (SearchMode.ByMetadata):
            mMainRibbon.SelectedIndex = 1;
            break;
          }
          
          UC.ReadFromTemplate(entity);
          base.UnsetBusyIndicator();
          // Forces command CanExecute states to be re-evaluated now that the busy indicator is
          // cleared.
          CommandManager.InvalidateRequerySuggested();
          callback();
        }, DispatcherPriority.Background, CancellationToken);
      });
    }

    private void SaveTemplateAsync() {
      this.SaveTemplateAsyncCore<DMSSearchEntity>();
    }

    private void DeleteTemplateAsync() {
      base.DeleteTemplateAsyncCore();
    }

    internal override ITemplateConfig GetTemplateConfig() {
      return mConfig;
    }

    #endregion

    /// <summary>
    /// Teardown runs child windows and panels first, then bindings and handlers, then the service
    /// client, with the base class last.
    /// </summary>
    protected override void Dispose() {

      if (mCompanyDocumentWindow != null) {
        // Unhooked first so CompanyDocumentWindow_Closed cannot dispose the same window a second
        // time.
        mCompanyDocumentWindow.Closed -= CompanyDocumentWindow_Closed;
        ((IDisposable)mCompanyDocumentWindow).Dispose();
        mCompanyDocumentWindow = null;
      }

      if (this.mPreviewPanelUc != null) {
        this.mPreviewPanelUc.IsPreviewVisibleChanged -= previewPanel_IsPreviewVisibleChanged;
        this.mPreviewPanelUc.Dispose();
      }
      // Cleared even when already null, so a second Dispose skips the panel.
      this.mPreviewPanelUc = null;

      if (this.SearchByClassUC != null) {
        ((IDisposable)this.SearchByClassUC).Dispose();
      }
      if (this.SearchByFullTextUC != null) {
        ((IDisposable)this.SearchByFullTextUC).Dispose();
      }
      BindingOperations.ClearAllBindings(this);
      WpfUtility.VisualTreeRemoveAllEventHandlers(this);
      this.Closed -= DMSSearch_Closed;

      if (mServiceClient != null) {
        mServiceClient.Dispose();
      }

      base.Dispose();
    }

    protected override void OnRibbonInitialized() {
      // The application menu uses the template items; index 2 among them hosts UCTemplates.
      base.mRibbonApplicationMenuItems = RibbonApplicationMenuItems_Templates;
      base.OnRibbonInitialized();
    }

    protected override void OnInitializeRibbonApplicationMenuItem(int ribbonApplicationMenuItem, object uiControl) {
      base.OnInitializeRibbonApplicationMenuItem(ribbonApplicationMenuItem, uiControl);
      if (ribbonApplicationMenuItem == 2)
      {
        UCTemplates UC = uiControl as UCTemplates;
        if (UC != null) {
          // UCTemplates gets the shared template config plus the window's command delegates, so
          // template commands run through the same AllowAction and ExecuteActionOnManagerAsync
          // paths.
          UC.Init(mConfig, CommandExecuted, CommandCanExecute, SelectTemplateDelegate);
        }
      }
    }

#pragma warning disable 1998
    /// <summary>
    /// ResetConservationState turns the asynchronous service call into a synchronous result: the
    /// calling thread waits on a manual-reset handle until either callback sets it, then returns
    /// the service message or rethrows the failure wrapped in StopCallingThreadException.
    /// </summary>
    protected override object OnUICommandExecute(IUICommand command) {
      string result = string.Empty;
      Exception lastServerException = null;
      switch (command.Key) {
      case "ResetConservationState":
        this.SetBusyIndicator();
        // Manual reset keeps the handle signalled, so WaitOne returns even if the callback sets it
        // before the wait starts.
        EventWaitHandle wh = new EventWaitHandle(false, EventResetMode.ManualReset);
        // The first command parameter must be an int identifying the item to reset.
        mServiceClient.DMS.ResetConservationStateAsync((int)command.Params[0], delegate(string r) {
          this.UnsetBusyIndicator();
          result = r;
          wh.Set();
          var msgList = new MessageList();
          msgList.Add(new MessageItem(result, -1, MessageType.Warning));
          this.ShowUserMessage(new TextItem("Ricerca documenti"), msgList);
        }, delegate(Exception ex) {
          this.UnsetBusyIndicator();
          lastServerException = ex;
          wh.Set();
        });
        wh.WaitOne();
        if (lastServerException != null)
          throw new StopCallingThreadException(lastServerException);
        else {
          // Marks the command as handled here, so the result string is returned to the caller.
          command.Processed = true;
          return result;
        }
      default:
        return base.OnUICommandExecute(command);
      }
    }
#pragma warning restore 1998

    /// <summary>
    /// Acquisisce primo livello di classificazione
    /// </summary>
    /// <param name="callback"></param>
    internal void ReadClassTagsAsync(DMSSearchEntity searchEntity, Action<DMSSearchEntity> callback) {
      // Runs the ReadClassTags action on the given entity and passes the window's current entity
      // to the callback, not the ResultEntity; no error delegate is supplied here.
      SetBusyIndicator();
      base.ajf.DMS.ExecuteActionAsync("ReadClassTags", searchEntity,
        delegate(ResultEntity r) {
          UnsetBusyIndicator();
          callback(this.GetEntity<DMSSearchEntity>());
        }
      );
    }

    /*
     * 
     * Properties
     * 
     */
    private DMSDocInfo SelectedDocument {
      get {
        // Null when neither search panel is visible, which AllowAction treats as no selection.
        if (UC != null)
          return UC.GetSelectedDocument();

        return null;
      }
    }

    private IDMSSearchPanel UC {
      get {
        // The class panel is checked first, so it wins if both are visible; in metadata mode
        // neither is visible and UC is null.
        if (SearchByClassUC.IsVisible)
          return SearchByClassUC;

        if (SearchByFullTextUC.IsVisible)
          return SearchByFullTextUC;

        return null;
      }
    }

    internal override List<UserFormatCondition> GetUserFormatConditions() {
      return new List<UserFormatCondition>();
    }
  }

  /// <summary>
  /// Converte una proprietà di tipo Operator in type int, direttamente riottenibile in Operator nel tipo enum
  /// </summary>
  public class OperatorToIntConverter : IValueConverter
  {
    /// <summary>
    /// Only boxed Operator values become int via ConvertHelper; any other value, null included,
    /// passes through unchanged.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (value != null && value is Operator)
      {
        return ConvertHelper.ToType<Int32>(value);
      }

      return value;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // Any non-null value is converted to Operator, so a bound int such as a ComboBox index maps
      // back to the enum member with that value; null is returned as is.
      if (value != null)
      {
        return ConvertHelper.ToType<Operator>(value);
      }

      return value;
    }
  }
}
