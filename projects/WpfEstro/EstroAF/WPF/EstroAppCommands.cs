/*
 * Defines the application's routed commands as lazily created single instances. Each one has a
 * Name string, RibbonButton as its owner type and, for some, a key gesture built by
 * GetGestureCollection. GetRoutedCommand turns a Name back into the cached instance by reading the
 * matching property, and IsEstroAppCommand uses that lookup to decide whether a command belongs to
 * the set. GetIconImageFromCommandName maps the same names, plus menu group names and the
 * TopCommand0 to TopCommand9 slots, to a glyph and a brush and has IconImageHelper draw it. Only
 * the name strings keep these three parts in step.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls.Ribbon;
using Pellarex.EstroAF.WPF.Core;


namespace Pellarex.EstroAF.WPF
{
	/// <summary>
	/// Contiene tutti i comandi utilizzata nell'applicazione Estro
	/// </summary>
	static class EstroAppCommands
	{
		#region Campi privati

		/// <summary>
		/// Each field caches one command. It stays null until its property is first read, and from
		/// then on the same instance is returned every time. WPF matches a CommandBinding to its
		/// command by reference, so buttons and handlers must take commands from these properties.
		/// A new RoutedCommand with the same name would not reach the same bindings.
		/// </summary>
		static ICommand mInsertCommand;
		/// <summary>
		/// The fields have no initialisers and the class has no static constructor, so no
		/// RoutedCommand or KeyGesture object exists until the matching property is read for the
		/// first time.
		/// </summary>
		static ICommand mInsertModelCommand;
		static ICommand mModifyCommand;
		static ICommand mDeleteCommand;
		static ICommand mSaveCommand;
		static ICommand mOkCommand;
		static ICommand mCancelCommand;
		static ICommand mQuickPrintCommand;
		static ICommand mPrintCommand;
		static ICommand mPreviewCommand;
		static ICommand mPreviewNewCommand;
		static ICommand mSavePreviewCommand;
		static ICommand mOpenCommand;
		static ICommand mCloseCommand;
		static ICommand mEmailAttachCommand;
		static ICommand mExportCommand;
		static ICommand mCardNavigateCommand;
		static ICommand mExecuteCommand;
		static ICommand mSearchCommand;
		static ICommand mCleanCommand;
		static ICommand mRefreshCommand;
		static ICommand mSelectTemplateCommand;
		static ICommand mSaveTemplateCommand;
		static ICommand mDeleteTemplateCommand;
		static ICommand mMakeDefaultTemplate;
		/// <summary>
		/// The report schedule fields back properties whose names lack the Command suffix.
		/// GetIconImageFromCommandName matches those property names through nameof, and each
		/// property name equals the Name its command is given.
		/// </summary>
		static ICommand mInsertReportSchedule;
		static ICommand mModifyReportSchedule;
		static ICommand mDeleteReportSchedule;
		static ICommand mSaveReportSchedule;
		static ICommand mCancelReportSchedule;
		static ICommand mSaveSchema;
		static ICommand mLoadSchema;
		static ICommand mDeleteSchema;
		static ICommand mExportXML;
		static ICommand mReportScheduleOpenMail;
		static ICommand mMovePreviousCommand;
		static ICommand mMoveNextCommand;
		static ICommand mFirstPageCommand;
		static ICommand mPreviousPageCommand;
		static ICommand mNextPageCommand;
		static ICommand mLastPageCommand;
		static ICommand mDuplicateCommand;
		static ICommand mFirstPhaseCommand;
		static ICommand mPreviousPhaseCommand;
		static ICommand mNextPhaseCommand;
		static ICommand mLastPhaseCommand;
		static ICommand mOpenStateCommand;
		static ICommand mSaveStateCommand;
		static ICommand mDeleteStateCommand;
		static ICommand mOpenMemoCommand;
		static ICommand mSaveMemoCommand;
		static ICommand mCancelMemoCommand;
		static ICommand mSaveAttachmentCommand;
		static ICommand mCancelAttachmentCommand;
		static ICommand mPrintAttachmentCommand;
		static ICommand mShowAttachmentCommand;
		static ICommand mNewAttachmentCommand;
		static ICommand mEmailAttachmentCommand;
		static ICommand mDownloadAttachmentCommand;
		static ICommand mPreviewAttachmentCommand;
		static ICommand mSignBookAttachmentCommand;
		static ICommand mImportCommand;
		/// <summary>
		/// mOpenRecentItem, mShowRealSize, mZoomIn and mZoomOut back properties that do carry the
		/// Command suffix. The lookups use only the RoutedCommand Name, which has no suffix, so the
		/// property name does not matter to them.
		/// </summary>
		static ICommand mOpenRecentItem;
		static ICommand mScaleToFitCommand;
		static ICommand mAdaptToScreenCommand;
		static ICommand mShowRealSize;
		static ICommand mZoomIn;
		static ICommand mZoomOut;
		static ICommand mFilterAlwaysVisible;
		static ICommand mExportItemCommand;
		static ICommand mScriptEditorCommand;
		static ICommand mShowReportDesignerCommand;
		static ICommand mPublicNotesCommandCommand;
		static ICommand mFindCommand;
		static ICommand mConservationCommand;
		static ICommand mCustomizeDataListCommand;
		static ICommand mJsonExportSchemaCommand;
		static ICommand mShowModelCommand;

		#endregion


		#region Properties

		/// <summary>
		/// The null check and the assignment are not synchronised. First access is expected on the
		/// UI thread, so that only one instance is ever built for each command.
		/// </summary>
		public static ICommand InsertCommand
		{
			get
			{
				if (mInsertCommand == null)
				{
					// Every command here uses RibbonButton as owner type plus its own name string.
					// GetRoutedCommand and GetIconImageFromCommandName switch on that name, so
					// renaming it here means renaming the matching cases in both.
					mInsertCommand = new RoutedCommand("Insert", typeof(RibbonButton), GetGestureCollection(Key.Insert, ModifierKeys.None));
				}
				return mInsertCommand;
			}
		}

		public static ICommand InsertModelCommand
		{
			get
			{
				if (mInsertModelCommand == null)
				{
					// Without a gesture argument the command has an empty InputGestures
					// collection. It runs only from a button or from an explicit input binding.
					mInsertModelCommand = new RoutedCommand("InsertModel", typeof(RibbonButton));
				}
				return mInsertModelCommand;
			}
		}

		public static ICommand ModifyCommand
		{
			get
			{
				if (mModifyCommand == null)
				{
					// Ctrl+Insert. Plain Insert belongs to InsertCommand.
					mModifyCommand = new RoutedCommand("Modify", typeof(RibbonButton), GetGestureCollection(Key.Insert, ModifierKeys.Control));
				}
				return mModifyCommand;
			}
		}

		public static ICommand DeleteCommand
		{
			get
			{
				if (mDeleteCommand == null)
				{
					// Delete with no modifier is an accepted KeyGesture, unlike a plain letter
					// key. It shares no gesture with any other command here.
					mDeleteCommand = new RoutedCommand("Delete", typeof(RibbonButton), GetGestureCollection(Key.Delete, ModifierKeys.None));
				}
				return mDeleteCommand;
			}
		}

		public static ICommand SaveCommand
		{
			get
			{
				if (mSaveCommand == null)
				{
					// F12 is shared with Ok, Preview, Execute and SaveAttachment. Ctrl+S belongs
					// to SavePreview, not to this command.
					mSaveCommand = new RoutedCommand("Save", typeof(RibbonButton), GetGestureCollection(Key.F12, ModifierKeys.None));
				}
				return mSaveCommand;
			}
		}

		public static ICommand OkCommand
		{
			get
			{
				if (mOkCommand == null)
				{
					// F12 is also the gesture of Save, Preview, Execute and SaveAttachment. Which
					// of these the key reaches depends on the command bindings registered on the
					// focused element and its ancestors.
					mOkCommand = new RoutedCommand("Ok", typeof(RibbonButton), GetGestureCollection(Key.F12, ModifierKeys.None));
				}
				return mOkCommand;
			}
		}
		public static ICommand CancelCommand
		{
			get
			{
				if (mCancelCommand == null)
				{
					// Escape is also the gesture of CancelAttachment. The bindings along the
					// focused element's route decide which one runs.
					mCancelCommand = new RoutedCommand("Cancel", typeof(RibbonButton), GetGestureCollection(Key.Escape, ModifierKeys.None));
				}
				return mCancelCommand;
			}
		}
		public static ICommand QuickPrintCommand
		{
			get
			{
				if (mQuickPrintCommand == null)
				{
					// Ctrl+Alt+P keeps quick print apart from Ctrl+P, which belongs to Print and
					// PrintAttachment.
					mQuickPrintCommand = new RoutedCommand("QuickPrint", typeof(RibbonButton), GetGestureCollection(Key.P, ModifierKeys.Control | ModifierKeys.Alt));
				}
				return mQuickPrintCommand;
			}
		}

		public static ICommand PrintCommand
		{
			get
			{
				if (mPrintCommand == null)
				{
					mPrintCommand = new RoutedCommand("Print", typeof(RibbonButton), GetGestureCollection(Key.P, ModifierKeys.Control));
				}
				return mPrintCommand;
			}

		}
		public static ICommand PreviewCommand
		{
			get
			{
				if (mPreviewCommand == null)
				{
					// Plain F12 is shared with the save-like commands. Ctrl+F12 belongs to
					// PreviewNew.
					mPreviewCommand = new RoutedCommand("Preview", typeof(RibbonButton), GetGestureCollection(Key.F12, ModifierKeys.None));
				}
				return mPreviewCommand;
			}
		}
		public static ICommand PreviewNewCommand
		{
			get
			{
				if (mPreviewNewCommand == null)
				{
					mPreviewNewCommand = new RoutedCommand("PreviewNew", typeof(RibbonButton), GetGestureCollection(Key.F12, ModifierKeys.Control));
				}
				return mPreviewNewCommand;
			}
		}
		public static ICommand SavePreviewCommand
		{
			get
			{
				if (mSavePreviewCommand == null)
				{
					mSavePreviewCommand = new RoutedCommand("SavePreview", typeof(RibbonButton), GetGestureCollection(Key.S, ModifierKeys.Control));
				}
				return mSavePreviewCommand;
			}
		}
		public static ICommand OpenCommand
		{
			get
			{
				if (mOpenCommand == null)
				{
					// Ctrl+O is given to no other command in this class, so the key reaches this
					// command wherever it is bound along the focused element's route.
					mOpenCommand = new RoutedCommand("Open", typeof(RibbonButton), GetGestureCollection(Key.O, ModifierKeys.Control));
				}
				return mOpenCommand;
			}
		}
		public static ICommand CloseCommand
		{
			get
			{
				if (mCloseCommand == null)
				{
					// Close has no gesture of its own. Escape belongs to Cancel and
					// CancelAttachment, so the key never runs Close directly.
					mCloseCommand = new RoutedCommand("Close", typeof(RibbonButton));
				}
				return mCloseCommand;
			}
		}
		public static ICommand EmailAttachCommand
		{
			get
			{
				if (mEmailAttachCommand == null)
				{
					mEmailAttachCommand = new RoutedCommand("EmailAttach", typeof(RibbonButton));
				}
				return mEmailAttachCommand;
			}
		}

		public static ICommand ExportCommand
		{
			get
			{
				if (mExportCommand == null)
				{
					// This is the instance that UCExport binds and sets as its list items'
					// command. Its Name "Export" also selects the Sign_Out icon in red.
					mExportCommand = new RoutedCommand("Export", typeof(RibbonButton));
				}
				return mExportCommand;
			}
		}
		public static ICommand CardNavigateCommand
		{
			get
			{
				if (mCardNavigateCommand == null)
				{
					// CardNavigate has no gesture. Both lookups know its name, and its icon is
					// PlusSquare in blue, the same icon that OpenMemo gets.
					mCardNavigateCommand = new RoutedCommand("CardNavigate", typeof(RibbonButton));
				}
				return mCardNavigateCommand;
			}
		}
		public static ICommand ExecuteCommand
		{
			get
			{
				if (mExecuteCommand == null)
				{
					// F12 again. A screen that binds both Execute and Save decides by its bindings
					// which one the key runs.
					mExecuteCommand = new RoutedCommand("Execute", typeof(RibbonButton), GetGestureCollection(Key.F12, ModifierKeys.None));
				}
				return mExecuteCommand;
			}
		}

		public static ICommand SearchCommand
		{
			get
			{
				if (mSearchCommand == null)
				{
					// F2 belongs to this command alone. Ctrl+F is a separate gesture owned by
					// FindCommand, so the two search-like commands never compete for a key.
					mSearchCommand = new RoutedCommand("Search", typeof(RibbonButton), GetGestureCollection(Key.F2, ModifierKeys.None));
				}
				return mSearchCommand;
			}
		}

		public static ICommand CleanCommand
		{
			get
			{
				if (mCleanCommand == null)
				{
					// Clean has no gesture. Its icon is TimesCircle, the same glyph as Cancel but
					// drawn in gray instead of red.
					mCleanCommand = new RoutedCommand("Clean", typeof(RibbonButton));
				}
				return mCleanCommand;
			}
		}
		public static ICommand RefreshCommand
		{
			get
			{
				if (mRefreshCommand == null)
				{
					// F5 is given only to Refresh. The group name RefreshNavDoc draws the same
					// Sync icon in orange but has no command in this class.
					mRefreshCommand = new RoutedCommand("Refresh", typeof(RibbonButton), GetGestureCollection(Key.F5, ModifierKeys.None));
				}
				return mRefreshCommand;
			}
		}

		public static ICommand SelectTemplateCommand
		{
			get
			{
				if (mSelectTemplateCommand == null)
				{
					// The three template commands have no gestures. SaveTemplate and
					// DeleteTemplate reuse the glyphs and colours of Save and Delete.
					mSelectTemplateCommand = new RoutedCommand("SelectTemplate", typeof(RibbonButton));
				}
				return mSelectTemplateCommand;
			}
		}
		public static ICommand SaveTemplateCommand
		{
			get
			{
				if (mSaveTemplateCommand == null)
				{
					mSaveTemplateCommand = new RoutedCommand("SaveTemplate", typeof(RibbonButton));
				}
				return mSaveTemplateCommand;
			}
		}
		public static ICommand DeleteTemplateCommand
		{
			get
			{
				if (mDeleteTemplateCommand == null)
				{
					mDeleteTemplateCommand = new RoutedCommand("DeleteTemplate", typeof(RibbonButton));
				}
				return mDeleteTemplateCommand;
			}
		}
		public static ICommand MakeDefaultTemplate
		{
			get
			{
				if (mMakeDefaultTemplate == null)
				{
					// MakeDefaultTemplate has no case in GetRoutedCommand, so a lookup by its name
					// returns null and IsEstroAppCommand returns false for it. Its icon is still
					// found through the nameof case.
					mMakeDefaultTemplate = new RoutedCommand("MakeDefaultTemplate", typeof(RibbonButton));
				}
				return mMakeDefaultTemplate;
			}
		}
		public static ICommand InsertReportSchedule
		{
			get
			{
				if (mInsertReportSchedule == null)
				{
					// The five report schedule commands all work like MakeDefaultTemplate: each
					// has an icon case through nameof and no case in GetRoutedCommand, so a lookup
					// by name returns null.
					mInsertReportSchedule = new RoutedCommand("InsertReportSchedule", typeof(RibbonButton));
				}
				return mInsertReportSchedule;
			}
		}
		public static ICommand ModifyReportSchedule
		{
			get
			{
				if (mModifyReportSchedule == null)
				{
					mModifyReportSchedule = new RoutedCommand("ModifyReportSchedule", typeof(RibbonButton));
				}
				return mModifyReportSchedule;
			}
		}
		public static ICommand DeleteReportSchedule
		{
			get
			{
				if (mDeleteReportSchedule == null)
				{
					mDeleteReportSchedule = new RoutedCommand("DeleteReportSchedule", typeof(RibbonButton));
				}
				return mDeleteReportSchedule;
			}
		}
		public static ICommand SaveReportSchedule
		{
			get
			{
				if (mSaveReportSchedule == null)
				{
					mSaveReportSchedule = new RoutedCommand("SaveReportSchedule", typeof(RibbonButton));
				}
				return mSaveReportSchedule;
			}
		}
		public static ICommand CancelReportSchedule
		{
			get
			{
				if (mCancelReportSchedule == null)
				{
					mCancelReportSchedule = new RoutedCommand("CancelReportSchedule", typeof(RibbonButton));
				}
				return mCancelReportSchedule;
			}
		}
		public static ICommand SaveSchema
		{
			get
			{
				if (mSaveSchema == null)
				{
					// SaveSchema, LoadSchema and DeleteSchema also have icon cases through nameof
					// and no case in GetRoutedCommand, so IsEstroAppCommand is false for all
					// three.
					mSaveSchema = new RoutedCommand("SaveSchema", typeof(RibbonButton));
				}
				return mSaveSchema;
			}
		}
		public static ICommand LoadSchema
		{
			get
			{
				if (mLoadSchema == null)
				{
					mLoadSchema = new RoutedCommand("LoadSchema", typeof(RibbonButton));
				}
				return mLoadSchema;
			}
		}
		public static ICommand DeleteSchema
		{
			get
			{
				if (mDeleteSchema == null)
				{
					mDeleteSchema = new RoutedCommand("DeleteSchema", typeof(RibbonButton));
				}
				return mDeleteSchema;
			}
		}
		public static ICommand ExportXML
		{
			get
			{
				if (mExportXML == null)
				{
					// Neither switch has a case for "ExportXML". GetRoutedCommand returns null for
					// it, and GetIconImageFromCommandName throws NotSupportedException when asked
					// for its icon.
					mExportXML = new RoutedCommand("ExportXML", typeof(RibbonButton));
				}
				return mExportXML;
			}
		}
		public static ICommand ReportScheduleOpenMail
		{
			get
			{
				if (mReportScheduleOpenMail == null)
				{
					// "ReportScheduleOpenMail" is in neither switch either, so a lookup by name
					// returns null and a request for its icon throws NotSupportedException.
					mReportScheduleOpenMail = new RoutedCommand("ReportScheduleOpenMail", typeof(RibbonButton));
				}
				return mReportScheduleOpenMail;
			}
		}
		public static ICommand MovePreviousCommand
		{
			get
			{
				if (mMovePreviousCommand == null)
				{
					// Ctrl+Left is used here and Ctrl+Right on MoveNext. The page commands below
					// use Ctrl with Home, Page Up, Page Down and End, so the two groups never
					// share a gesture.
					mMovePreviousCommand = new RoutedCommand("MovePrevious", typeof(RibbonButton), GetGestureCollection(Key.Left, ModifierKeys.Control));
				}
				return mMovePreviousCommand;
			}
		}
		public static ICommand MoveNextCommand
		{
			get
			{
				if (mMoveNextCommand == null)
				{
					mMoveNextCommand = new RoutedCommand("MoveNext", typeof(RibbonButton), GetGestureCollection(Key.Right, ModifierKeys.Control));
				}
				return mMoveNextCommand;
			}
		}
		public static ICommand FirstPageCommand
		{
			get
			{
				if (mFirstPageCommand == null)
				{
					// Ctrl+Home. Ctrl+End is on LastPageCommand.
					mFirstPageCommand = new RoutedCommand("FirstPage", typeof(RibbonButton), GetGestureCollection(Key.Home, ModifierKeys.Control));
				}
				return mFirstPageCommand;
			}
		}

		public static ICommand PreviousPageCommand
		{
			get
			{
				if (mPreviousPageCommand == null)
				{
					// Key.Prior is the Page Up key, so the gesture is Ctrl+Page Up.
					mPreviousPageCommand = new RoutedCommand("PreviousPage", typeof(RibbonButton), GetGestureCollection(Key.Prior, ModifierKeys.Control));
				}
				return mPreviousPageCommand;
			}
		}
		public static ICommand NextPageCommand
		{
			get
			{
				if (mNextPageCommand == null)
				{
					// Key.Next is the Page Down key, so the gesture is Ctrl+Page Down.
					mNextPageCommand = new RoutedCommand("NextPage", typeof(RibbonButton), GetGestureCollection(Key.Next, ModifierKeys.Control));
				}
				return mNextPageCommand;
			}
		}
		public static ICommand LastPageCommand
		{
			get
			{
				if (mLastPageCommand == null)
				{
					mLastPageCommand = new RoutedCommand("LastPage", typeof(RibbonButton), GetGestureCollection(Key.End, ModifierKeys.Control));
				}
				return mLastPageCommand;
			}
		}
		public static ICommand DuplicateCommand
		{
			get
			{
				if (mDuplicateCommand == null)
				{
					// Duplicate has no gesture. It is drawn with the Copy glyph in green, which no
					// other name in the icon switch uses.
					mDuplicateCommand = new RoutedCommand("Duplicate", typeof(RibbonButton));
				}
				return mDuplicateCommand;
			}
		}
		public static ICommand FirstPhaseCommand
		{
			get
			{
				if (mFirstPhaseCommand == null)
				{
					// The phase commands have no gestures, unlike the page commands. Even so, each
					// one gets the same glyph and colour as its page counterpart in
					// GetIconImageFromCommandName.
					mFirstPhaseCommand = new RoutedCommand("FirstPhase", typeof(RibbonButton));
				}
				return mFirstPhaseCommand;
			}
		}
		public static ICommand PreviousPhaseCommand
		{
			get
			{
				if (mPreviousPhaseCommand == null)
				{
					mPreviousPhaseCommand = new RoutedCommand("PreviousPhase", typeof(RibbonButton));
				}
				return mPreviousPhaseCommand;
			}
		}
		public static ICommand NextPhaseCommand
		{
			get
			{
				if (mNextPhaseCommand == null)
				{
					mNextPhaseCommand = new RoutedCommand("NextPhase", typeof(RibbonButton));
				}
				return mNextPhaseCommand;
			}
		}
		public static ICommand LastPhaseCommand
		{
			get
			{
				if (mLastPhaseCommand == null)
				{
					mLastPhaseCommand = new RoutedCommand("LastPhase", typeof(RibbonButton));
				}
				return mLastPhaseCommand;
			}
		}
		public static ICommand OpenStateCommand
		{
			get
			{
				if (mOpenStateCommand == null)
				{
					// The state commands have no gestures and reuse the icons of Open, Save and
					// Delete: FolderOpen in blue, Save in green and TrashAlt in gray.
					mOpenStateCommand = new RoutedCommand("OpenState", typeof(RibbonButton));
				}
				return mOpenStateCommand;
			}
		}
		public static ICommand SaveStateCommand
		{
			get
			{
				if (mSaveStateCommand == null)
				{
					mSaveStateCommand = new RoutedCommand("SaveState", typeof(RibbonButton));
				}
				return mSaveStateCommand;
			}
		}
		public static ICommand DeleteStateCommand
		{
			get
			{
				if (mDeleteStateCommand == null)
				{
					mDeleteStateCommand = new RoutedCommand("DeleteState", typeof(RibbonButton));
				}
				return mDeleteStateCommand;
			}
		}
		public static ICommand OpenMemoCommand
		{
			get
			{
				if (mOpenMemoCommand == null)
				{
					// The memo commands have no gestures. For example, CancelMemo does not take
					// Escape, which goes to Cancel and CancelAttachment instead.
					mOpenMemoCommand = new RoutedCommand("OpenMemo", typeof(RibbonButton));
				}
				return mOpenMemoCommand;
			}
		}

		public static ICommand SaveMemoCommand
		{
			get
			{
				if (mSaveMemoCommand == null)
				{
					mSaveMemoCommand = new RoutedCommand("SaveMemo", typeof(RibbonButton));
				}
				return mSaveMemoCommand;
			}
		}
		public static ICommand CancelMemoCommand
		{
			get
			{
				if (mCancelMemoCommand == null)
				{
					mCancelMemoCommand = new RoutedCommand("CancelMemo", typeof(RibbonButton));
				}
				return mCancelMemoCommand;
			}
		}
		public static ICommand SaveAttachmentCommand
		{
			get
			{
				if (mSaveAttachmentCommand == null)
				{
					// F12 is shared with Save and Ok. The attachment screen's bindings decide
					// which command receives it.
					mSaveAttachmentCommand = new RoutedCommand("SaveAttachment", typeof(RibbonButton), GetGestureCollection(Key.F12, ModifierKeys.None));
				}
				return mSaveAttachmentCommand;
			}
		}
		public static ICommand CancelAttachmentCommand
		{
			get
			{
				if (mCancelAttachmentCommand == null)
				{
					// Escape is shared with CancelCommand.
					mCancelAttachmentCommand = new RoutedCommand("CancelAttachment", typeof(RibbonButton), GetGestureCollection(Key.Escape, ModifierKeys.None));
				}
				return mCancelAttachmentCommand;
			}
		}
		public static ICommand PrintAttachmentCommand
		{
			get
			{
				if (mPrintAttachmentCommand == null)
				{
					// Ctrl+P is also the gesture of PrintCommand.
					mPrintAttachmentCommand = new RoutedCommand("PrintAttachment", typeof(RibbonButton), GetGestureCollection(Key.P, ModifierKeys.Control));
				}
				return mPrintAttachmentCommand;
			}

		}
		public static ICommand ShowAttachmentCommand
		{
			get
			{
				if (mShowAttachmentCommand == null)
				{
					// ShowAttachment uses the FolderOpen glyph like Open, but in orange, so it
					// stays visually apart from the blue open-like commands.
					mShowAttachmentCommand = new RoutedCommand("ShowAttachment", typeof(RibbonButton));
				}
				return mShowAttachmentCommand;
			}
		}

		public static ICommand NewAttachmentCommand
		{
			get
			{
				if (mNewAttachmentCommand == null)
				{
					// NewAttachment has no gesture. The Insert key stays with InsertCommand even
					// though this command draws the same File glyph in green.
					mNewAttachmentCommand = new RoutedCommand("NewAttachment", typeof(RibbonButton));
				}
				return mNewAttachmentCommand;
			}
		}
		public static ICommand EmailAttachmentCommand
		{
			get
			{
				if (mEmailAttachmentCommand == null)
				{
					mEmailAttachmentCommand = new RoutedCommand("EmailAttachment", typeof(RibbonButton));
				}
				return mEmailAttachmentCommand;
			}
		}
		public static ICommand DownloadAttachmentCommand
		{
			get
			{
				if (mDownloadAttachmentCommand == null)
				{
					mDownloadAttachmentCommand = new RoutedCommand("DownloadAttachment", typeof(RibbonButton));
				}
				return mDownloadAttachmentCommand;
			}
		}
		public static ICommand PreviewAttachmentCommand
		{
			get
			{
				if (mPreviewAttachmentCommand == null)
				{
					mPreviewAttachmentCommand = new RoutedCommand("PreviewAttachment", typeof(RibbonButton));
				}
				return mPreviewAttachmentCommand;
			}

		}
		public static ICommand SignBookAttachmentCommand
		{
			get
			{
				if (mSignBookAttachmentCommand == null)
				{
					mSignBookAttachmentCommand = new RoutedCommand("SignBookAttachment", typeof(RibbonButton));
				}
				return mSignBookAttachmentCommand;
			}

		}
		public static ICommand ImportCommand
		{
			get
			{
				if (mImportCommand == null)
				{
					// Import has no gesture. Its icon is Sign_In in blue, and the Importazioni
					// group name draws the same image.
					mImportCommand = new RoutedCommand("Import", typeof(RibbonButton));
				}
				return mImportCommand;
			}
		}
		public static ICommand OpenRecentItemCommand
		{
			get
			{
				if (mOpenRecentItem == null)
				{
					// OpenRecentItem has an icon case but no case in GetRoutedCommand, so a lookup
					// by its name returns null and IsEstroAppCommand is false for it.
					mOpenRecentItem = new RoutedCommand("OpenRecentItem", typeof(RibbonButton));
				}
				return mOpenRecentItem;
			}
		}
		public static ICommand ScaleToFitCommand
		{
			get
			{
				if (mScaleToFitCommand == null)
				{
					// ScaleToFit, AdaptToScreen and ShowRealSize are built without gestures, so
					// they run only from a button or from an explicit input binding.
					mScaleToFitCommand = new RoutedCommand("ScaleToFit", typeof(RibbonButton));
				}
				return mScaleToFitCommand;
			}
		}
		public static ICommand AdaptToScreenCommand
		{
			get
			{
				if (mAdaptToScreenCommand == null)
				{
					mAdaptToScreenCommand = new RoutedCommand("AdaptToScreen", typeof(RibbonButton));
				}
				return mAdaptToScreenCommand;
			}
		}
		public static ICommand ShowRealSizeCommand
		{
			get
			{
				if (mShowRealSize == null)
				{
					mShowRealSize = new RoutedCommand("ShowRealSize", typeof(RibbonButton));
				}
				return mShowRealSize;
			}
		}
		public static ICommand ZoomInCommand
		{
			get
			{
				if (mZoomIn == null)
				{
					// ZoomIn and ZoomOut have no gestures. Their icons are PlusCircle in green and
					// MinusCircle in red.
					mZoomIn = new RoutedCommand("ZoomIn", typeof(RibbonButton));
				}
				return mZoomIn;
			}
		}
		public static ICommand ZoomOutCommand
		{
			get
			{
				if (mZoomOut == null)
				{
					mZoomOut = new RoutedCommand("ZoomOut", typeof(RibbonButton));
				}
				return mZoomOut;
			}
		}
		public static ICommand FilterAlwaysVisible
		{
			get
			{
				if (mFilterAlwaysVisible == null)
				{
					// Among the properties without the Command suffix, only this one also has a
					// case in GetRoutedCommand, so IsEstroAppCommand is true for it.
					mFilterAlwaysVisible = new RoutedCommand("FilterAlwaysVisible", typeof(RibbonButton));
				}
				return mFilterAlwaysVisible;
			}
		}
		public static ICommand ExportItemCommand
		{
			get
			{
				if (mExportItemCommand == null)
				{
					// ExportItem is a separate instance from ExportCommand, so a binding for one
					// does not handle the other. Its icon is FileExport rather than Sign_Out.
					mExportItemCommand = new RoutedCommand("ExportItem", typeof(RibbonButton));
				}
				return mExportItemCommand;
			}
		}
		public static ICommand ScriptEditorCommand
		{
			get
			{
				if (mScriptEditorCommand == null)
				{
					mScriptEditorCommand = new RoutedCommand("ScriptEditor", typeof(RibbonButton));
				}
				return mScriptEditorCommand;
			}
		}
		public static ICommand ShowReportDesignerCommand
		{
			get
			{
				if (mShowReportDesignerCommand == null)
				{
					mShowReportDesignerCommand = new RoutedCommand("ShowReportDesigner", typeof(RibbonButton));
				}
				return mShowReportDesignerCommand;
			}
		}
		public static ICommand PublicNotesCommand
		{
			get
			{
				if (mPublicNotesCommandCommand == null)
				{
					// The field name differs from the property, but the command's Name is
					// "PublicNotes". That is the string both lookups switch on.
					mPublicNotesCommandCommand = new RoutedCommand("PublicNotes", typeof(RibbonButton));
				}
				return mPublicNotesCommandCommand;
			}
		}
		public static ICommand FindCommand
		{
			get
			{
				if (mFindCommand == null)
				{
					// Ctrl+F uses a letter key, which KeyGesture accepts because a modifier is
					// present. The same letter with ModifierKeys.None would throw.
					mFindCommand = new RoutedCommand("Find", typeof(RibbonButton), GetGestureCollection(Key.F, ModifierKeys.Control));
				}
				return mFindCommand;
			}
		}
		public static ICommand ConservationCommand
		{
			get
			{
				if (mConservationCommand == null)
				{
					mConservationCommand = new RoutedCommand("Conservation", typeof(RibbonButton));
				}
				return mConservationCommand;
			}
		}
		public static ICommand CustomizeDataListCommand
		{
			get
			{
				if (mCustomizeDataListCommand == null)
				{
					mCustomizeDataListCommand = new RoutedCommand("CustomizeDataList", typeof(RibbonButton));
				}
				return mCustomizeDataListCommand;
			}
		}
		public static ICommand JsonExportSchemaCommand
		{
			get
			{
				if (mJsonExportSchemaCommand == null)
				{
					// The Name "JsonExportSchema" differs from the property name. The icon switch
					// accepts both strings, but GetRoutedCommand accepts only the Name.
					mJsonExportSchemaCommand = new RoutedCommand("JsonExportSchema", typeof(RibbonButton));
				}
				return mJsonExportSchemaCommand;
			}
		}
		public static ICommand ShowModelCommand
		{
			get
			{
				if (mShowModelCommand == null)
				{
					// ShowModel appears in both lookups. Its icon is the File glyph in blue, the
					// same glyph that Insert draws in green.
					mShowModelCommand = new RoutedCommand("ShowModel", typeof(RibbonButton));
				}
				return mShowModelCommand;
			}
		}
		#endregion

		#region Public method

		/// <summary>
		/// Maps a command's Name string to the cached instance, and creates it on first request
		/// through the property getter. Matching is ordinal and case-sensitive, so "save" returns
		/// null. Null and unknown names also return null. Only names listed as cases here resolve.
		/// A command added as a property also needs a case here before it can be found by name or
		/// recognised by IsEstroAppCommand.
		/// </summary>
		public static RoutedCommand GetRoutedCommand(string commandName)
		{
			// For example, "Export" reads ExportCommand, which builds the instance if needed, so
			// the result is the same object UCExport binds. "export" matches no case and returns
			// null.
			switch (commandName)
			{
				// These casts cannot fail, because every backing field is only ever assigned a
				// RoutedCommand by its getter.
				case "Insert":
					return (RoutedCommand)InsertCommand;
				case "InsertModel":
					return (RoutedCommand)InsertModelCommand;
				case "Modify":
					return (RoutedCommand)ModifyCommand;
				case "Delete":
					return (RoutedCommand)DeleteCommand;
				case "Save":
					return (RoutedCommand)SaveCommand;
				case "Ok":
					return (RoutedCommand)OkCommand;
				case "Cancel":
					return (RoutedCommand)CancelCommand;
				case "QuickPrint":
					return (RoutedCommand)QuickPrintCommand;
				case "Print":
					return (RoutedCommand)PrintCommand;
				case "Preview":
					return (RoutedCommand)PreviewCommand;
				case "PreviewNew":
					return (RoutedCommand)PreviewNewCommand;
				case "Open":
					return (RoutedCommand)OpenCommand;
				case "Close":
					return (RoutedCommand)CloseCommand;
				case "EmailAttach":
					return (RoutedCommand)EmailAttachCommand;
				case "Export":
					return (RoutedCommand)ExportCommand;
				case "CardNavigate":
					return (RoutedCommand)CardNavigateCommand;
				case "Execute":
					return (RoutedCommand)ExecuteCommand;
				case "Search":
					return (RoutedCommand)SearchCommand;
				case "Clean":
					return (RoutedCommand)CleanCommand;
				case "Refresh":
					return (RoutedCommand)RefreshCommand;
				case "SelectTemplate":
					return (RoutedCommand)SelectTemplateCommand;
				case "SaveTemplate":
					return (RoutedCommand)SaveTemplateCommand;
				case "DeleteTemplate":
					return (RoutedCommand)DeleteTemplateCommand;
				case "MovePrevious":
					return (RoutedCommand)MovePreviousCommand;
				case "MoveNext":
					return (RoutedCommand)MoveNextCommand;
				case "FirstPage":
					return (RoutedCommand)FirstPageCommand;
				case "PreviousPage":
					return (RoutedCommand)PreviousPageCommand;
				case "NextPage":
					return (RoutedCommand)NextPageCommand;
				case "LastPage":
					return (RoutedCommand)LastPageCommand;
				case "Duplicate":
					return (RoutedCommand)DuplicateCommand;
				case "FirstPhase":
					return (RoutedCommand)FirstPhaseCommand;
				case "PreviousPhase":
					return (RoutedCommand)PreviousPhaseCommand;
				case "NextPhase":
					return (RoutedCommand)NextPhaseCommand;
				case "LastPhase":
					return (RoutedCommand)LastPhaseCommand;
				case "OpenState":
					return (RoutedCommand)OpenStateCommand;
				case "SaveState":
					return (RoutedCommand)SaveStateCommand;
				case "DeleteState":
					return (RoutedCommand)DeleteStateCommand;
				case "OpenMemo":
					return (RoutedCommand)OpenMemoCommand;
				case "SaveMemo":
					return (RoutedCommand)SaveMemoCommand;
				case "CancelMemo":
					return (RoutedCommand)CancelMemoCommand;
				case "SaveAttachment":
					return (RoutedCommand)SaveAttachmentCommand;
				case "CancelAttachment":
					return (RoutedCommand)CancelAttachmentCommand;
				case "PrintAttachment":
					return (RoutedCommand)PrintAttachmentCommand;
				case "ShowAttachment":
					return (RoutedCommand)ShowAttachmentCommand;
				case "NewAttachment":
					return (RoutedCommand)NewAttachmentCommand;
				case "EmailAttachment":
					return (RoutedCommand)EmailAttachmentCommand;
				case "DownloadAttachment":
					return (RoutedCommand)DownloadAttachmentCommand;
				case "PreviewAttachment":
					return (RoutedCommand)PreviewAttachmentCommand;
				case "Import":
					return (RoutedCommand)ImportCommand;
				case "ScaleToFit":
					return (RoutedCommand)ScaleToFitCommand;
				case "AdaptToScreen":
					return (RoutedCommand)AdaptToScreenCommand;
				case "ShowRealSize":
					return (RoutedCommand)ShowRealSizeCommand;
				case "ZoomIn":
					return (RoutedCommand)ZoomInCommand;
				case "ZoomOut":
					return (RoutedCommand)ZoomOutCommand;
				case "FilterAlwaysVisible":
					return (RoutedCommand)FilterAlwaysVisible;
				case "ExportItem":
					return (RoutedCommand)ExportItemCommand;
				case "ScriptEditor":
					return (RoutedCommand)ScriptEditorCommand;
				case "ShowReportDesigner":
					return (RoutedCommand)ShowReportDesignerCommand;
				case "Find":
					return (RoutedCommand)FindCommand;
				case "Conservation":
					return (RoutedCommand)ConservationCommand;
				case "CustomizeDataList":
					return (RoutedCommand)CustomizeDataListCommand;
				case "JsonExportSchema":
					return (RoutedCommand)JsonExportSchemaCommand;
                case "ShowModel":
					return (RoutedCommand)ShowModelCommand;
				case "SavePreview":
					return (RoutedCommand)SavePreviewCommand;
				case "PublicNotes":
					return (RoutedCommand)PublicNotesCommand;
				case "SignBookAttachment":
					return (RoutedCommand)SignBookAttachmentCommand;
				// A null name also lands here, because a string switch with no null case falls to
				// default.
				default:
					return null;
			}
		}
		#endregion

		#region Private method

		/// <summary>
		/// Builds a fresh one-gesture collection for each command, so a gesture added later to one
		/// command's InputGestures does not appear on another. KeyGesture throws
		/// NotSupportedException for a key that is not allowed without a modifier, such as a plain
		/// letter. The keys used here with ModifierKeys.None are function keys, Insert, Delete and
		/// Escape. Any such exception surfaces on the first read of the property, not at startup.
		/// </summary>
		private static InputGestureCollection GetGestureCollection(Key key, ModifierKeys modifierKey)
		{
			// For example, (Key.Insert, ModifierKeys.Control) yields a collection holding only the
			// Ctrl+Insert gesture, and (Key.P, Control | Alt) yields only Ctrl+Alt+P.
			return new InputGestureCollection { new KeyGesture(key, modifierKey) };
		}

		#endregion

		#region Extensions

		/// <summary>
		/// Recognition goes by Name, not by instance. Any RoutedCommand whose Name is one of the
		/// strings listed in GetRoutedCommand counts, even one defined outside this class. A
		/// command created here whose name has no case there returns false. A null instance throws
		/// NullReferenceException when instance.Name is read, because an extension call does not
		/// check its receiver.
		/// </summary>
		public static bool IsEstroAppCommand(this RoutedCommand instance)
		{
			// For example, a RoutedCommand named "Save" that was created outside this class gives
			// true. SaveSchema from this class gives false, because "SaveSchema" has no case in
			// the lookup.
			return GetRoutedCommand(instance.Name)!=null;
		}
		#endregion

		#region Public method

		/// <summary>
		/// Every accepted name must appear as a case. Anything else, including null, reaches the
		/// default and throws NotSupportedException. Names here are not limited to commands: the
		/// group names further down have no RoutedCommand, and GetRoutedCommand returns null for
		/// them. When userBrush is given it replaces the theme colour in every case, the digit
		/// images included.
		/// </summary>
		public static ImageSource GetIconImageFromCommandName(string commandName, Brush userBrush = null)
		{
			// Every case that breaks out of the switch assigns its own glyph here before the final
			// CreateImageSource call.
			IconImages imageToLoad = default(IconImages);
			Brush brush = ControlTheme.ThemedResources.IconColor;
			// One typeface is read up front and used for every icon, including the digit images,
			// so only the glyph and the brush vary by case.
			Typeface typeFace = ControlTheme.ThemedResources.IconFontSolidTypeface;

			switch (commandName)
			{
				case "Insert":
					imageToLoad = IconImages.File;
					// A non-null userBrush always wins. When it is null, the theme colour chosen
					// for this command is used.
					brush = userBrush?? ControlTheme.ThemedResources.IconColorGreen;
					break;
				case "InsertModel":
					imageToLoad = IconImages.NewspaperOutlined;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorGreen;
					break;
				case "Modify":
					imageToLoad = IconImages.Edit;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorBlue;
					break;
				case "Delete":
					imageToLoad = IconImages.TrashAlt;
					// Delete and every other delete-like name here (DeleteTemplate, DeleteState,
					// DeleteReportSchedule, DeleteSchema) draw TrashAlt in gray.
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorGray;
					break;
				case "Save":
					imageToLoad = IconImages.Save;
					// The save-like names Save, Ok, SaveTemplate, SaveState, SaveMemo,
					// SaveAttachment, SaveReportSchedule and SaveSchema all draw Save in green.
					// Only SavePreview draws it in blue.
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorGreen;
					break;
				case "Ok":
					// Ok reuses both the glyph and the colour of Save, so the two icons look
					// identical.
					imageToLoad = IconImages.Save;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorGreen;
					break;
				case "Cancel":
					imageToLoad = IconImages.TimesCircle;
					// Cancel, CancelMemo, CancelAttachment and CancelReportSchedule all draw
					// TimesCircle in red. Close uses the plain Times glyph instead.
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorRed;
					break;
				case "Print":
					imageToLoad = IconImages.Print;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorBlue;
					break;
				case "QuickPrint":
					// QuickPrint shares Print's glyph and differs only in colour: gray here
					// against blue for Print.
					imageToLoad = IconImages.Print;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorGray;
					break;
				case "Preview":
					imageToLoad = IconImages.ChevronCircleLeft;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorGreen;
					break;
				case "PreviewNew":
					imageToLoad = IconImages.ExternalNewLink;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorGreen;
					break;
				case "Open":
					imageToLoad = IconImages.FolderOpen;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorBlue;
					break;
				case "Close":
					imageToLoad = IconImages.Times;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorRed;
					break;
				case "EmailAttach":
					imageToLoad = IconImages.PaperClip;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorOrange;
					break;
				case "Export":
					// Export and DownloadAttachment share the Sign_Out glyph, in red and blue.
					// Import and Importazioni use Sign_In.
					imageToLoad = IconImages.Sign_Out;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorRed;
					break;
				case "CardNavigate":
					// CardNavigate and OpenMemo both draw PlusSquare in blue, so their icons are
					// identical.
					imageToLoad = IconImages.PlusSquare;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorBlue;
					break;
				case "Execute":
					imageToLoad = IconImages.Bolt;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorBlue;
					break;
				case "Search":
					imageToLoad = IconImages.Search;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorBlue;
					break;
				case "Clean":
					// Clean shares TimesCircle with the cancel-like names but is drawn in gray.
					imageToLoad = IconImages.TimesCircle;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorGray;
					break;
				case "Refresh":
					imageToLoad = IconImages.Sync;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorOrange;
					break;
				case "SelectTemplate":
					imageToLoad = IconImages.File;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorGreen;
					break;
				// nameof yields the property name as a string, here "MakeDefaultTemplate", which
				// equals the Name given to the RoutedCommand. These cases follow the property
				// name, so renaming a property changes the string they match.
				case nameof(EstroAppCommands.MakeDefaultTemplate):
					imageToLoad = IconImages.Certificate;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorOrange;
					break;
				case "SaveTemplate":
					imageToLoad = IconImages.Save;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorGreen;
					break;
				case "DeleteTemplate":
					imageToLoad = IconImages.TrashAlt;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorGray;
					break;
				case "MovePrevious":
					imageToLoad = IconImages.ArrowLeftAlt;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorBlue;
					break;
				case "MoveNext":
					imageToLoad = IconImages.ArrowRightAlt;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorBlue;
					break;
				case "FirstPage":
					imageToLoad = IconImages.AngleDoubleLeft;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorGreen;
					break;
				case "PreviousPage":
					imageToLoad = IconImages.AngleLeft;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorBlue;
					break;
				case "NextPage":
					imageToLoad = IconImages.AngleRight;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorBlue;
					break;
				case "LastPage":
					imageToLoad = IconImages.AngleDoubleRight;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorGreen;
					break;
				case "Duplicate":
					imageToLoad = IconImages.Copy;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorGreen;
					break;
				case "FirstPhase":
					// The phase icons repeat the page icons one for one: double angles in green
					// for first and last, single angles in blue for previous and next.
					imageToLoad = IconImages.AngleDoubleLeft;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorGreen;
					break;
				case "PreviousPhase":
					imageToLoad = IconImages.AngleLeft;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorBlue;
					break;
				case "NextPhase":
					imageToLoad = IconImages.AngleRight;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorBlue;
					break;
				case "LastPhase":
					imageToLoad = IconImages.AngleDoubleRight;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorGreen;
					break;
				case "OpenState":
					imageToLoad = IconImages.FolderOpen;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorBlue;
					break;
				case "SaveState":
					imageToLoad = IconImages.Save;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorGreen;
					break;
				case "DeleteState":
					imageToLoad = IconImages.TrashAlt;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorGray;
					break;
				case "OpenMemo":
					imageToLoad = IconImages.PlusSquare;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorBlue;
					break;
				case "SaveMemo":
					imageToLoad = IconImages.Save;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorGreen;
					break;
				case "CancelMemo":
					imageToLoad = IconImages.TimesCircle;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorRed;
					break;
				case "SaveAttachment":
					imageToLoad = IconImages.Save;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorGreen;
					break;
				case "CancelAttachment":
					imageToLoad = IconImages.TimesCircle;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorRed;
					break;
				case "PrintAttachment":
					imageToLoad = IconImages.Print;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorBlue;
					break;
				case "ShowAttachment":
					imageToLoad = IconImages.FolderOpen;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorOrange;
					break;
				case "NewAttachment":
					imageToLoad = IconImages.File;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorGreen;
					break;
				case "EmailAttachment":
					imageToLoad = IconImages.PaperClip;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorOrange;
					break;
				case "DownloadAttachment":
					imageToLoad = IconImages.Sign_Out;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorBlue;
					break;
				case "PreviewAttachment":
					imageToLoad = IconImages.FileImgOutlined;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorGray;
					break;
				case "Import":
					imageToLoad = IconImages.Sign_In;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorBlue;
					break;
				case "ScaleToFit":
					imageToLoad = IconImages.Expand;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorGray;
					break;
				case "AdaptToScreen":
					imageToLoad = IconImages.ExpandAllArrow;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorBlue;
					break;
				case "ShowRealSize":
					imageToLoad = IconImages.AdjustOutlined;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorOrange;
					break;
				case "OpenRecentItem":
					imageToLoad = IconImages.FolderOpen;
					// OpenRecentItem is the only name that uses IconColorDarkBlue, which sets it
					// apart from the other FolderOpen icons.
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorDarkBlue;
					break;
				case "SavePreview":
					imageToLoad = IconImages.Save;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorBlue;
					break;
				case "ZoomIn":
					imageToLoad = IconImages.PlusCircle;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorGreen;
					break;
				case "ZoomOut":
					imageToLoad = IconImages.MinusCircle;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorRed;
					break;
				case nameof(EstroAppCommands.FilterAlwaysVisible):
					imageToLoad = IconImages.Filter;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorBlue;
					break;
				// "RefreshNavDoc" has an icon but no command defined in this class, so
				// GetRoutedCommand returns null for it.
				case "RefreshNavDoc":
					imageToLoad = IconImages.Sync;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorOrange;
					break;
				case nameof(EstroAppCommands.SaveReportSchedule):
					imageToLoad = IconImages.Save;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorGreen;
					break;
				case nameof(EstroAppCommands.ModifyReportSchedule):
					imageToLoad = IconImages.Edit;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorBlue;
					break;
				case nameof(EstroAppCommands.InsertReportSchedule):
					imageToLoad = IconImages.File;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorGreen;
					break;
				case nameof(EstroAppCommands.DeleteReportSchedule):
					imageToLoad = IconImages.TrashAlt;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorGray;
					break;
				case nameof(EstroAppCommands.CancelReportSchedule):
					imageToLoad = IconImages.TimesCircle;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorRed;
					break;
				case "ExportItem":
					imageToLoad = IconImages.FileExport;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorRed;
					break;
				case "ScriptEditor":
					imageToLoad = IconImages.ScrollOutlined;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorOrange;
					break;
				case "Find":
					// Find draws SearchPlus and Search draws the plain Search glyph, both in blue.
					imageToLoad = IconImages.SearchPlus;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorBlue;
					break;
				case "Conservation":
					imageToLoad = IconImages.FileArchive;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorBlue;
					break;
				case "CustomizeDataList":
					imageToLoad = IconImages.Columns;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorRed;
					break;
				case "ShowModel":
					imageToLoad = IconImages.File;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorBlue;
					break;
				// These group names share one icon. No RoutedCommand in this class has any of
				// these names.
				case "Azioni":
				case "Operazioni":
				case "Associa":
				case "MassiveOperations":
					imageToLoad = IconImages.Cogs;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorRed;
					break;
				case "Collegamenti":
					imageToLoad = IconImages.Link;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorGreen;
					break;
				case "Fiscale":
					// Fiscale, Scadenze and Cassa share the FileInvoiceOutlined glyph and differ
					// only in colour: red, gray and blue.
					imageToLoad = IconImages.FileInvoiceOutlined;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorRed;
					break;
				case "Scadenze":
					imageToLoad = IconImages.FileInvoiceOutlined;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorGray;
					break;
				case "Importazioni":
					imageToLoad = IconImages.Sign_In;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorBlue;
					break;
				case "Trasformazioni":
					imageToLoad = IconImages.RandomOutlined;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorOrange;
					break;
				case "Cassa":
					imageToLoad = IconImages.FileInvoiceOutlined;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorBlue;
					break;
				case "Speciale":
					imageToLoad = IconImages.PenNibOutlined;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorBlue;
					break;
				// Only the ten single-digit names are listed, so after the prefix is removed
				// int.Parse always sees one character from 0 to 9. For example, "TopCommand7"
				// becomes 7. These names return a digit image straight away and skip the
				// IconImages lookup at the end.
				case "TopCommand0":
				case "TopCommand1":
				case "TopCommand2":
				case "TopCommand3":
				case "TopCommand4":
				case "TopCommand5":
				case "TopCommand6":
				case "TopCommand7":
				case "TopCommand8":
				case "TopCommand9":
					var num = int.Parse(commandName.Replace("TopCommand", ""));
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorBlue;
					// The last argument, 100, is the same value passed to the final
					// CreateImageSource call, so digit images and glyph images are built with the
					// same setting.
					return IconImageHelper.CreateDigitImageSource(num, brush, typeFace, 100);
				case nameof(EstroAppCommands.SaveSchema):
					imageToLoad = IconImages.Save;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorGreen;
					break;
				case nameof(EstroAppCommands.LoadSchema):
					imageToLoad = IconImages.FolderOpen;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorBlue;
					break;
				case nameof(EstroAppCommands.DeleteSchema):
					imageToLoad = IconImages.TrashAlt;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorGray;
					break;
				case "JsonExportSchema":
				// nameof gives "JsonExportSchemaCommand", which differs from the command's Name,
				// so both spellings select the FileExport icon in orange.
				case nameof(EstroAppCommands.JsonExportSchemaCommand):
					imageToLoad = IconImages.FileExport;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorOrange;
					break;
				case "PublicNotes":
					imageToLoad = IconImages.FileWordOutlined;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorBlue;
					break;
				case "SignBookAttachment":
					imageToLoad = IconImages.AddressBook;
					brush = userBrush ?? ControlTheme.ThemedResources.IconColorBlue;
					break;
                case "ShowReportDesigner":
                    // FileAlt is a different glyph from the File that Insert, NewAttachment,
                    // SelectTemplate, InsertReportSchedule and ShowModel use.
                    imageToLoad = IconImages.FileAlt;
                    brush = userBrush ?? ControlTheme.ThemedResources.IconColorBlue;
                    break;
                default:
					// The message is the name itself. For a null name the interpolated text is
					// empty.
					throw new System.NotSupportedException($"{commandName}");
			}

			// Reached only by cases that set both imageToLoad and brush. The digit names have
			// already returned and unknown names have already thrown.
			return IconImageHelper.CreateImageSource(imageToLoad, brush, typeFace, 100);
		}

		#endregion
	}

}
