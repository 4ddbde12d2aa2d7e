using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace OnlineGateway
{
    /// <summary>
    /// Form for selecting database source.
    /// </summary>
    public partial class SelectDBSourceForm : Form
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SelectDBSourceForm"/> class.
        /// </summary>
        public SelectDBSourceForm()
        {
            InitializeComponent();

            // Only the designer's columns show, each bound by DataPropertyName to a
            // MappedDatabaseInfo property.
            this.dgvDBSources.AutoGenerateColumns = false;
        }

        /// <summary>
        /// Selects database source.
        /// </summary>
        /// <param name="dbSources">dbSources databases.</param>
        /// <returns>Selected database source or null if cancelled.</returns>
        public MappedDatabaseInfo SelectDBSource(List<MappedDatabaseInfo> dbSources)
        {
            this.dgvDBSources.DataSource = dbSources;

            // Blocks until the dialog closes; the outcome is read from DialogResult afterwards.
            this.ShowDialog();

            if (this.DialogResult == DialogResult.OK)
            {
                // OK is set only after DoOkAction saw exactly one selected row, so index 0 exists.
                return (MappedDatabaseInfo)this.dgvDBSources.SelectedRows[0].DataBoundItem;
            }
            return null;
        }

        /// <summary>
        /// Handles the cancel button click event.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Cancel makes SelectDBSource return null.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Handles the OK button click event.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void btnOk_Click(object sender, EventArgs e)
        {
            this.DoOkAction();
        }

        /// <summary>
        /// Executes the OK action.
        /// </summary>
        private void DoOkAction()
        {
            // Shared by the button and the grid double-click, so both need exactly one selected
            // row.
            if (this.dgvDBSources.SelectedRows.Count != 1)
            {
                MessageBox.Show("Selezionare un'azienda da sincronizzare", "Selezione...", MessageBoxButtons.OK);
                // None keeps the dialog open after the warning.
                this.DialogResult = DialogResult.None;
                return;
            }
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Handles the double click event on the database sources DataGridView.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void dgvDBSources_DoubleClick(object sender, EventArgs e)
        {
            this.DoOkAction();
        }
    }
}
