// Stand-in for the Application interface of the MS Project type library, which Chart, Shape and
// ShapeRange name and part 061 (ProduzioneAvanzata, the Gantt export and import) drives but which
// part 134 does not contain. It declares the members 061 calls, with the parameters of the type
// library as 061 passes them (Type.Missing for those it leaves out). It is a plain interface, not a
// ComImport one (its interface id is not known here): a COM object returned by MS Project cannot be
// cast to it.
namespace Microsoft.Office.Interop.MSProject
{
    /// <summary>
    /// The MS Project application (Shape.Application, ShapeRange.Application; GanttInteropt).
    /// </summary>
    public interface Application
    {
        /// <summary>
        /// Whether MS Project shows its alert dialogs.
        /// </summary>
        bool DisplayAlerts { get; set; }

        /// <summary>
        /// The open projects, 1-based.
        /// </summary>
        Projects Projects { get; }

        bool ColumnBestFit(object Column);

        bool FileNew(object SummaryInfo, object Template, object FileNewDialog, object FileNewWorkpane);

        bool FileOpen(object Name, object ReadOnly, object Merge, object TaskInformation, object Table, object Sheet, object NoAuto, object UserID, object DatabasePassWord, object FormatID, object Map, object openPool, object Password, object WriteResPassword, object IgnoreReadOnlyRecommended, object XMLName);

        bool FileSaveAs(object Name, object Format, object Backup, object ReadOnly, object TaskInformation, object Filtered, object Table, object UserID, object DatabasePassWord, object FormatID, object Map, object Password, object WriteResPassword, object ClearBaseline, object ClearActuals, object ClearResourceRates, object ClearFixedCosts, object XMLName, object ClearConfirmed);

        bool GanttBarFormatEx(object TaskID, object GanttStyle, object StartShape, object StartType, object StartColor, object MiddleShape, object MiddlePattern, object MiddleColor, object EndShape, object EndType, object EndColor, object LeftText, object RightText, object TopText, object BottomText, object InsideText, object Reset, object ProjectName);

        bool ProjectSummaryInfo(object Project, object Title, object Subject, object Author, object Company, object Manager, object Keywords, object Comments, object Start, object Finish, object ScheduleFrom, object CurrentDate, object Calendar, object StatusDate, object Priority, object SetDefaults);

        void Quit(object SaveChanges);

        bool SetRowHeight(object Height, object Rows, object UseUniqueID);

        bool SetTaskField(object Field, object Value, object AllSelectedTasks, object Create, object TaskID, object ProjectName);

        bool TableApply(object Name);

        bool TableEditEx(object Name, object TaskTable, object Create, object OverwriteExisting, object NewName, object FieldName, object NewFieldName, object Title, object Width, object Align, object ShowInMenu, object LockFirstColumn, object DateFormat, object RowHeight, object ColumnPosition, object AlignTitle, object HeaderAutoRowHeightAdjustment, object HeaderTextWrap, object WrapText, object ShowAddNewColumn);
    }
}
