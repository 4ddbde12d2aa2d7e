/*
 * Holds the list of wizard items, and for each one the wizard window it opened. WizardItem.Show
 * hands the input entity, client parameter and server parameter to the window. It creates the
 * window asynchronously on first use and reuses it afterwards. When selectTemplate is set,
 * template selection starts once the window has rendered. WindowClosed, reached through
 * CompleteClose or after a failure, clears these references and removes the item from the
 * application's Wizards collection.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.WPF;

namespace Pellarex.EstroAF.WPF
{
    public sealed class Wizards : ItemList<WizardItem>
    {
        internal Wizards()
        {

        }
    }

    public sealed class WizardItem : IItem
    {
        private WindowWizardBase mWindowWizard;
        private String mItemName;

        public bool OpenScriptEditor { get; set; }

        internal WizardItem()
        { }

        private void RemoveFromCollection()
        {
            EstroApplication.Current.Wizards.Remove(mItemName);
        }

        /// <summary>
        /// Clears the close callback and the data that was passed in so the window no longer refers
        /// to them. It then forgets the window and removes the item from the collection.
        /// </summary>
        private void WindowClosed()
        {
            if (mWindowWizard != null)
            {
                mWindowWizard.CompleteClose = null;
                mWindowWizard.InputEntity = null;
                mWindowWizard.ServerParam = null;
                mWindowWizard.ClientParam = null;
            }
            mWindowWizard = null;
            RemoveFromCollection();
        }

        public void Show(AbstractWizardEntity inputEntity, object clientParam, GenericParamEntity serverParam)
        {
            Show(inputEntity, clientParam, serverParam, false);
        }

        /// <summary>
        /// When the window is reused, the new entity and parameters replace the old ones before
        /// ShowItem runs, and the template handler is attached after it. Failures follow the same
        /// close-or-clean-up path as for data query items.
        /// </summary>
        public void Show(AbstractWizardEntity inputEntity, object clientParam, GenericParamEntity serverParam, bool selectTemplate)
        {
            try
            {
                if (mWindowWizard == null)
                {
                    WindowFactory.CreateWindowAsync<WindowWizardBase>(
                        mItemName,
                        (w) =>
                        {
                            mWindowWizard = w;
 
                            mWindowWizard.CompleteClose = WindowClosed;
                            mWindowWizard.InputEntity = inputEntity;
                            mWindowWizard.ServerParam = serverParam;
                            mWindowWizard.ClientParam = clientParam;
                            if (selectTemplate)
                            {
                                // Waiting for ContentRendered delays template selection until the
                                // window has drawn its content.
                                mWindowWizard.ContentRendered += RunSelectTemplate;
                            }

                            mWindowWizard.ShowItem();
                        },
                        (e) =>
                        {
                            UserMessage.Show(e);
                            if (mWindowWizard != null)
                            {
                                mWindowWizard.Close();
                            }
                            else
                            {
                                WindowClosed();
                            }
                        });
                }
                else
                {
                    mWindowWizard.InputEntity = inputEntity;
                    mWindowWizard.ServerParam = serverParam;
                    mWindowWizard.ClientParam = clientParam;
                    mWindowWizard.ShowItem();

                    if (selectTemplate)
                    {
                        mWindowWizard.ContentRendered += RunSelectTemplate;
                    }
                   }
            }
            catch (Exception)
            {
                if (mWindowWizard != null)
                {
                    mWindowWizard.Close();
                }
                else
                {
                    WindowClosed();
                }
                throw;
            }
        }


        /// <summary>
        /// Unsubscribes first so that each request triggers one selection. It then activates the
        /// window and loads the SelectTemplate action.
        /// </summary>
        private void RunSelectTemplate(Object sender, EventArgs e)
        {
            if (mWindowWizard != null)
            {
                mWindowWizard.ContentRendered -= RunSelectTemplate;

                mWindowWizard.Activate();
                mWindowWizard.LoadAction("SelectTemplate");
            }
        }

        public void Close()
        {
            if (mWindowWizard != null)
            {
                mWindowWizard.Close();
            }
        }

        /// <summary>
        /// Tells the window to abort and forgets it without going through WindowClosed.
        /// </summary>
        public void Abort()
        {
            if (mWindowWizard != null)
            {
                mWindowWizard.Abort();
            }
            mWindowWizard = null;
        }



    

        public String ItemName
        {
            get { return mItemName; }
            set { mItemName = value; }
        }


    }
}
