/*
 * Edits the mailing list id of a ReportScheduleEntity inside a dialog. Init must be called with
 * the entity before the template is applied, because OnApplyTemplate copies
 * ReportSchedule.IdMailingList into the field and a null entity throws there. Confirming, by the
 * OK button or the lstLayouts_UserSelect handler, writes the field value back as an int, sets
 * Result to OK and sets ParentContainer.ChildResult to true. Closing sets Cancel and false and
 * leaves the entity unchanged.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF.UserControls;

/// <summary>
/// Interaction logic for ScheduleMailingList.xaml
/// </summary>
[DesignerVisibility(DesignerVisibility.Never)]
public partial class ScheduleMailingList : UserControl, IDialogControl
{
    private bool mDisposed = false;

    public UserMessageResult Result;

    private readonly CancellationTokenSource mCancellationTokenSource = new();

    //*
    //*  Constructor
    //*
    public ScheduleMailingList()
    {
        InitializeComponent();
    }

    private ReportScheduleEntity ReportSchedule;

    public void Init(ReportScheduleEntity reportScheduleEntity)
    {
        ReportSchedule = reportScheduleEntity;
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        // The entity is changed only in OkClose, so closing without confirming keeps the original
        // mailing list id.
        esCodeMailingList.DataValue = ReportSchedule.IdMailingList;

        ((IControlBinding)esCodeMailingList).IsDataBindingInitialized = true;
    }

    private void W_ContentRendered(object sender, System.EventArgs e)
    {
        var w = Window.GetWindow(this);
        w.ContentRendered -= W_ContentRendered;
    }

    private void BtnOk_Click(object sender, RoutedEventArgs e)
    {
        OkClose();
    }

    private void BtnClose_Click(object sender, RoutedEventArgs e)
    {
        Result = UserMessageResult.Cancel;
        ParentContainer.ChildResult = false;
    }

    public TextItem Caption => new("Inserimento indirizzi mail");

    public IResult ParentContainer { get; set; }

    public void Dispose()
    {
        // mDisposed turns any later call into a no-op. The buttons are unhooked and disposed
        // before the general handler and binding cleanup.
        if (!mDisposed)
        {
            mDisposed = true;

            BtnClose.Click -= BtnClose_Click;
            BtnClose.Dispose();
            BtnOk.Click -= BtnOk_Click;
            BtnOk.Dispose();

            WpfUtility.VisualTreeRemoveAllEventHandlers(this);

            System.Windows.Data.BindingOperations.ClearAllBindings(this);
        }
    }

    private void lstLayouts_UserSelect(object sender, System.EventArgs e)
    {
        OkClose();
    }

    private void OkClose()
    {
        Result = UserMessageResult.OK;

        // The id is stored before ChildResult is set, so the entity already holds the new value
        // when the result is reported.
        ReportSchedule.IdMailingList = (int)esCodeMailingList.DataValue;

        ParentContainer.ChildResult = true;
    }
}
