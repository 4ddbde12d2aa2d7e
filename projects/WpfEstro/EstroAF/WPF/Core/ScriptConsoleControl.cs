/*
 * Provides a templated console panel for IScriptConsole output: Write, Assert and TimeEnd append
 * lines to a text box and make the control visible. Text written before the template supplies the
 * text box is held in a buffer and flushed when OnApplyTemplate finds it. Time and TimeEnd measure
 * elapsed wall-clock milliseconds, using DBHelper.NullDateValue as the "not started" marker. The
 * close button hides the panel and clears it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pellarex.EstroAF.WPF.Core
{
    public class ScriptConsoleControl
        : Control, IDisposable, IScriptConsole
    {
        private Panel mPanel;
        private TextBox mTbxConsole;
        private Button mBtnClose;
        /// <summary>
        /// Holds DBHelper.NullDateValue while no timing is running; Time sets it and TimeEnd resets
        /// it.
        /// </summary>
        private DateTime mTime = DBHelper.NullDateValue;
        /// <summary>
        /// Lines appended while no text box exists; each already ends with a newline.
        /// </summary>
        private List<string> mPendingMessages = new List<string>();

        public ScriptConsoleControl()
        {
            DefaultStyleKey = typeof(ScriptConsoleControl);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            mPanel = Template.FindName("ScriptConsolePanel", this) as Panel;
            mTbxConsole = Template.FindName("ScriptConsoleBody", this) as TextBox;
            mBtnClose = Template.FindName("btnScriptConsoleClose", this) as Button;

            // The flush runs only when the text box exists, so AppendTextCore writes straight to
            // it rather than adding back into the list being iterated; the buffer is emptied
            // either way, so buffered lines are dropped if the template lacks the text box.
            if (null != mTbxConsole
                && mPendingMessages.Count > 0)
            {
                mPendingMessages.ForEach(a => AppendTextCore(a));
            }
            mPendingMessages.Clear();

            if (!WpfUtility.IsDesignMode(this)
                && null != mBtnClose)
            {
                mBtnClose.Click += BtnClose_Click;
            }
        }

        /// <summary>
        /// Hides the console and empties both the text box and the buffer.
        /// </summary>
        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            Visibility = Visibility.Collapsed;
            Clear();
        }

        private void AppendTextCore(string text)
        {
            // Gives every entry its own line, e.g. "done" becomes "done" plus Environment.NewLine,
            // and text already ending in one is left alone.
            if (false == text.EndsWith(Environment.NewLine))
            {
                text += Environment.NewLine;
            }

            if (null == mTbxConsole)
            {
                mPendingMessages.Add(text);
                return;
            }

            mTbxConsole.AppendText(text);
            // Scrolls to the last line so the newest output is visible.
            mTbxConsole.ScrollToLine(mTbxConsole.LineCount - 1);
        }

        /// <summary>
        /// Writes only when the expression is false and the message is non-empty; a passing
        /// assertion produces nothing.
        /// </summary>
        public void Assert(bool expression, string message)
        {
            if (false == expression &&
                false == String.IsNullOrEmpty(message))
            {
                ShowIfNotVisible();
                AppendTextCore(message);
            }
        }

        public void Clear()
        {
            if (null != mTbxConsole)
            {
                mTbxConsole.Clear();
            }
            mPendingMessages.Clear();
        }

        public void Time()
        {
            mTime = DateTime.Now;
        }

        public void TimeEnd()
        {
            // Without a prior Time, this fixed message is appended without making the control
            // visible.
            var elapsed = "Utilizzare Time prima di chiamare TimeEnd";
            if (mTime != DBHelper.NullDateValue)
            {
                ShowIfNotVisible();
                TimeSpan ts = (DateTime.Now - mTime);
                // For example, calling TimeEnd 250 ms after Time appends a blank line and then
                // "250ms - time ended"; TotalMilliseconds can also print a fractional value.
                elapsed = Environment.NewLine + String.Format("{0}ms - time ended", ts.TotalMilliseconds);

                mTime = DBHelper.NullDateValue;
            }

            AppendTextCore(elapsed);
        }

        public void Write(string message)
        {
            if (false == String.IsNullOrEmpty(message))
            {
                ShowIfNotVisible();
                AppendTextCore(message);
            }
        }

        private void ShowIfNotVisible()
        {
            Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Unhooks the close handler, drops the part references and empties the buffer.
        /// </summary>
        public void Dispose()
        {
            mPanel = null;
            mTbxConsole = null;
            if (null != mBtnClose)
            {
                mBtnClose.Click -= BtnClose_Click;
            }
            mPendingMessages.Clear();
        }
    }
}
