namespace OnlineGateway
{
    partial class SelectDBSourceForm
    {
        /// <summary>
        /// Variabile di progettazione necessaria.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Pulisce le risorse in uso.
        /// </summary>
        /// <param name="disposing">ha valore true se le risorse gestite devono essere eliminate, false in caso contrario.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Codice generato da Progettazione Windows Form

        /// <summary>
        /// Metodo necessario per il supporto della finestra di progettazione. Non modificare
        /// il contenuto del metodo con l'editor di codice.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblSelectDBSource = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
        this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.panel3 = new System.Windows.Forms.Panel();
            this.dgvDBSources = new System.Windows.Forms.DataGridView();
            this.DBSource = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Db = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Server = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Description = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CloudDBSource = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CloudDB = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvDBSources)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lblSelectDBSource);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(996, 41);
            this.panel1.TabIndex = 0;
            // 
            // lblSelectDBSource
            // 
            this.lblSelectDBSource.AutoSize = true;
            this.lblSelectDBSource.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSelectDBSource.Location = new System.Drawing.Point(3, 9);
            this.lblSelectDBSource.Name = "lblSelectDBSource";
            this.lblSelectDBSource.Size = new System.Drawing.Size(331, 24);
            this.lblSelectDBSource.TabIndex = 0;
            this.lblSelectDBSource.Text = "Selezionare l\'azienda da sincronizzare";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.btnOk);
            this.panel2.Controls.Add(this.btnCancel);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 455);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(996, 38);
            this.panel2.TabIndex = 1;
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(835, 7);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "Conferma";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(916, 7);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 0;
            this.btnCancel.Text = "Annulla";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.dgvDBSources);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(0, 41);
            this.panel3.Margin = new System.Windows.Forms.Padding(8);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(996, 414);
            this.panel3.TabIndex = 2;
            // 
            // dgvDBSources
            // 
            this.dgvDBSources.AllowUserToAddRows = false;
            this.dgvDBSources.AllowUserToDeleteRows = false;
            this.dgvDBSources.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvDBSources.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.DBSource,
            this.Db,
            this.Server,
            this.Description,
            this.CloudDBSource,
            this.CloudDB});
            this.dgvDBSources.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvDBSources.Location = new System.Drawing.Point(0, 0);
            this.dgvDBSources.Margin = new System.Windows.Forms.Padding(8);
            this.dgvDBSources.MultiSelect = false;
            this.dgvDBSources.Name = "dgvDBSources";
            this.dgvDBSources.ReadOnly = true;
            this.dgvDBSources.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvDBSources.ShowEditingIcon = false;
            this.dgvDBSources.Size = new System.Drawing.Size(996, 414);
            this.dgvDBSources.TabIndex = 3;
            this.dgvDBSources.DoubleClick += new System.EventHandler(this.dgvDBSources_DoubleClick);
            // 
            // DBSource
            // 
            this.DBSource.DataPropertyName = "DBSource";
            this.DBSource.HeaderText = "DBSource Premise";
            this.DBSource.Name = "DBSource";
            this.DBSource.ReadOnly = true;
            this.DBSource.Width = 180;
            // 
            // Db
            // 
            this.Db.DataPropertyName = "DatabaseName";
            this.Db.HeaderText = "Database Premise";
            this.Db.Name = "Db";
            this.Db.ReadOnly = true;
            this.Db.Width = 150;
            // 
            // Server
            // 
            this.Server.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.Server.DataPropertyName = "Server";
            this.Server.HeaderText = "Server premise";
            this.Server.Name = "Server";
            this.Server.ReadOnly = true;
            this.Server.Width = 150;
            // 
            // Description
            // 
            this.Description.DataPropertyName = "Description";
            this.Description.HeaderText = "Descrizione db premise";
            this.Description.Name = "Description";
            this.Description.ReadOnly = true;
            this.Description.Width = 200;
            // 
            // CloudDBSource
            // 
            this.CloudDBSource.DataPropertyName = "CloudDBSource";
            this.CloudDBSource.HeaderText = "DBSource Cloud";
            this.CloudDBSource.Name = "CloudDBSource";
            this.CloudDBSource.ReadOnly = true;
            this.CloudDBSource.Width = 180;
            // 
            // CloudDB
            // 
            this.CloudDB.DataPropertyName = "CloudDB";
            this.CloudDB.HeaderText = "DB Cloud";
            this.CloudDB.Name = "CloudDB";
            this.CloudDB.ReadOnly = true;
            this.CloudDB.Width = 90;
            // 
            // SelectDBSourceForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(996, 493);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectDBSourceForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Aziende...";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvDBSources)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label lblSelectDBSource;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.DataGridView dgvDBSources;
        private System.Windows.Forms.DataGridViewTextBoxColumn DBSource;
        private System.Windows.Forms.DataGridViewTextBoxColumn Db;
        private System.Windows.Forms.DataGridViewTextBoxColumn Server;
        private System.Windows.Forms.DataGridViewTextBoxColumn Description;
        private System.Windows.Forms.DataGridViewTextBoxColumn CloudDBSource;
        private System.Windows.Forms.DataGridViewTextBoxColumn CloudDB;
    }
}
