/*
 * An operator picker built on Selector. Its template must supply a ListBox and a ToggleButton. A
 * choice counts only when the left button is pressed and released on the list with no mouse
 * movement in between. On that release, the list's selection becomes SelectedItem, the toggle is
 * unchecked and SelezioneOperatore is raised. The same event is also raised each time ItemsSource
 * changes, carrying whatever SelectedItem holds then. Dispose detaches the three list handlers
 * that OnApplyTemplate attaches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Input;

namespace Pellarex.Magazzino
{
    public class SelectOperator : Selector,IDisposable
    {

        public SelectOperator()
        {
            this.DefaultStyleKey = typeof(SelectOperator);
            this.MinHeight = 30;
            this.MinWidth = 100;
        }
        public override void OnApplyTemplate()
        {
            // Both template parts are looked up with "as", so a template without them leaves these
            // fields null. Outside design mode, the handler wiring below needs PART_PopupList to
            // exist.
            this.mPopupList = this.Template.FindName("PART_PopupList", this) as ListBox;
            this.mToggleBtn = this.Template.FindName("PART_ToggleButton", this) as ToggleButton;
            base.OnApplyTemplate();
            #region HandlerS
            // Handlers are attached only at run time, so the designer never subscribes to the
            // list.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                this.mPopupList.MouseUp += MPopupList_MouseUp;
                this.mPopupList.MouseMove += MPopupList_MouseMove;
                this.mPopupList.PreviewMouseLeftButtonDown += MPopupList_PreviewMouseDown;
            }
            #endregion
        }
        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            // Raises the event after the base has switched sources; Operatore is null when
            // SelectedItem is not a string.
            this.OnSelezioneOperatore();
        }

        private ListBox mPopupList;
        private ToggleButton mToggleBtn;
        /// <summary>
        /// Press-without-move flag. It is set by a left press on the list, cleared by any mouse
        /// move and reset on every mouse up. Dragging or scrolling the list therefore never commits
        /// a choice.
        /// </summary>
        private bool mStartSelect =false;
        #region EventHandler
        private EventHandler<SelezioneOperatoreEventArgs> mSelezioneOperatore;
        public event EventHandler<SelezioneOperatoreEventArgs> SelezioneOperatore
        {
            add
            {
                mSelezioneOperatore += value;
            }
            remove
            {
                mSelezioneOperatore -= value;
            }
        }
        #endregion

        void MPopupList_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            mStartSelect = true;
        }

        private void MPopupList_MouseMove(object sender, MouseEventArgs e)
        {
            this.mStartSelect = false;
        }
        private void MPopupList_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (this.mStartSelect)
            {
                // Copies the selection before raising, so handlers reading SelectedItem or
                // Operatore already see the new operator.
                this.SelectedItem = this.mPopupList.SelectedItem;
                this.mToggleBtn.IsChecked = false;
                this.OnSelezioneOperatore();

            }
            mStartSelect = false;
        }

        private void OnSelezioneOperatore()
        {
            if (this.mSelezioneOperatore != null)
            {
                // Operatore is SelectedItem cast with "as", so any item that is not a string gives
                // null.
                this.mSelezioneOperatore(this, new SelezioneOperatoreEventArgs() { Operatore = SelectedItem as string });
            }
        }

        public void Dispose()
        {
            // Guards against Dispose running before a template was applied.
            if (this.mPopupList != null)
            {
                this.mPopupList.MouseUp -= MPopupList_MouseUp;
                this.mPopupList.MouseMove -= MPopupList_MouseMove;
                this.mPopupList.PreviewMouseLeftButtonDown -= MPopupList_PreviewMouseDown;
            }
        }
    }
    public class SelezioneOperatoreEventArgs:EventArgs
    {
        public string Operatore { get; set; }
    }
}
