using System;
using System.Collections.Generic;

namespace OnlineGateway
{
    partial class vellelixMain
    {

        /// <summary>
        /// Variabile di progettazione necessaria.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Pulire le risorse in uso.
        /// </summary>
        /// <param name="disposing">true se le risorse gestite devono essere eliminate; false in caso contrario.</param>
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
            this.components = new System.ComponentModel.Container();
            this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.btnStop = new System.Windows.Forms.Button();
            this.txtExc = new System.Windows.Forms.TextBox();
            this.btnStart = new System.Windows.Forms.Button();
            this.txtLog = new System.Windows.Forms.TextBox();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.lblStato = new System.Windows.Forms.Label();
            this.lblStateDesc = new System.Windows.Forms.Label();
            this.cbxSyncLogVerbose = new System.Windows.Forms.CheckBox();
            this.btnSyncForceStart = new System.Windows.Forms.Button();
            this.btnSyncStop = new System.Windows.Forms.Button();
            this.btnSyncStart = new System.Windows.Forms.Button();
            this.txtSyncLog = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txtIdAttiviazione = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.cboServerVisionUrl = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.timerReconnect = new System.Windows.Forms.Timer(this.components);
            this.cboUrl = new System.Windows.Forms.ComboBox();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Location = new System.Drawing.Point(12, 52);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(828, 485);
            this.tabControl1.TabIndex = 13;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.btnStop);
            this.tabPage1.Controls.Add(this.txtExc);
            this.tabPage1.Controls.Add(this.btnStart);
            this.tabPage1.Controls.Add(this.txtLog);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(820, 459);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "REST";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // btnStop
            // 
            this.btnStop.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnStop.Location = new System.Drawing.Point(737, 6);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new System.Drawing.Size(75, 23);
            this.btnStop.TabIndex = 24;
            this.btnStop.Text = "Stop";
            this.btnStop.UseVisualStyleBackColor = true;
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            // 
            // txtExc
            // 
            this.txtExc.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtExc.Location = new System.Drawing.Point(412, 35);
            this.txtExc.Multiline = true;
            this.txtExc.Name = "txtExc";
            this.txtExc.ReadOnly = true;
            this.txtExc.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtExc.Size = new System.Drawing.Size(400, 370);
            this.txtExc.TabIndex = 23;
            // 
            // btnStart
            // 
            this.btnStart.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnStart.Location = new System.Drawing.Point(656, 6);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(75, 23);
            this.btnStart.TabIndex = 22;
            this.btnStart.Text = "Start";
            this.btnStart.UseVisualStyleBackColor = true;
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            // 
            // txtLog
            // 
            this.txtLog.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtLog.Location = new System.Drawing.Point(6, 35);
            this.txtLog.Multiline = true;
            this.txtLog.Name = "txtLog";
            this.txtLog.ReadOnly = true;
            this.txtLog.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtLog.Size = new System.Drawing.Size(400, 370);
            this.txtLog.TabIndex = 13;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.lblStato);
            this.tabPage2.Controls.Add(this.lblStateDesc);
            this.tabPage2.Controls.Add(this.cbxSyncLogVerbose);
            this.tabPage2.Controls.Add(this.btnSyncForceStart);
            this.tabPage2.Controls.Add(this.btnSyncStop);
            this.tabPage2.Controls.Add(this.btnSyncStart);
            this.tabPage2.Controls.Add(this.txtSyncLog);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(820, 459);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Sincronizzazione";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // lblStato
            // 
            this.lblStato.AutoSize = true;
            this.lblStato.Location = new System.Drawing.Point(244, 11);
            this.lblStato.Name = "lblStato";
            this.lblStato.Size = new System.Drawing.Size(0, 13);
            this.lblStato.TabIndex = 29;
            // 
            // lblStateDesc
            // 
            this.lblStateDesc.AutoSize = true;
            this.lblStateDesc.Location = new System.Drawing.Point(206, 11);
            this.lblStateDesc.Name = "lblStateDesc";
            this.lblStateDesc.Size = new System.Drawing.Size(35, 13);
            this.lblStateDesc.TabIndex = 28;
            this.lblStateDesc.Text = "Stato:";
            // 
            // cbxSyncLogVerbose
            // 
            this.cbxSyncLogVerbose.AutoSize = true;
            this.cbxSyncLogVerbose.Location = new System.Drawing.Point(10, 10);
            this.cbxSyncLogVerbose.Name = "cbxSyncLogVerbose";
            this.cbxSyncLogVerbose.Size = new System.Drawing.Size(96, 17);
            this.cbxSyncLogVerbose.TabIndex = 27;
            this.cbxSyncLogVerbose.Text = "Log dettagliato";
            this.cbxSyncLogVerbose.UseVisualStyleBackColor = true;
            // 
            // btnSyncForceStart
            // 
            this.btnSyncForceStart.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSyncForceStart.Location = new System.Drawing.Point(693, 6);
            this.btnSyncForceStart.Name = "btnSyncForceStart";
            this.btnSyncForceStart.Size = new System.Drawing.Size(121, 23);
            this.btnSyncForceStart.TabIndex = 26;
            this.btnSyncForceStart.Text = "Sincronizza Ditta";
            this.btnSyncForceStart.UseVisualStyleBackColor = true;
            this.btnSyncForceStart.Click += new System.EventHandler(this.btnSyncForceStart_Click);
            // 
            // btnSyncStop
            // 
            this.btnSyncStop.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSyncStop.Location = new System.Drawing.Point(472, 6);
            this.btnSyncStop.Name = "btnSyncStop";
            this.btnSyncStop.Size = new System.Drawing.Size(131, 23);
            this.btnSyncStop.TabIndex = 25;
            this.btnSyncStop.Text = "Stop Visibile Solo Estro";
            this.btnSyncStop.UseVisualStyleBackColor = true;
            this.btnSyncStop.Visible = false;
            this.btnSyncStop.Click += new System.EventHandler(this.btnSyncStop_Click);
            // 
            // btnSyncStart
            // 
            this.btnSyncStart.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSyncStart.Location = new System.Drawing.Point(330, 6);
            this.btnSyncStart.Name = "btnSyncStart";
            this.btnSyncStart.Size = new System.Drawing.Size(136, 23);
            this.btnSyncStart.TabIndex = 24;
            this.btnSyncStart.Text = "Start Visibile Solo Estro";
            this.btnSyncStart.UseVisualStyleBackColor = true;
            this.btnSyncStart.Visible = false;
            this.btnSyncStart.Click += new System.EventHandler(this.btnSyncStart_Click);
            // 
            // txtSyncLog
            // 
            this.txtSyncLog.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSyncLog.Location = new System.Drawing.Point(6, 35);
            this.txtSyncLog.Multiline = true;
            this.txtSyncLog.Name = "txtSyncLog";
            this.txtSyncLog.ReadOnly = true;
            this.txtSyncLog.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtSyncLog.Size = new System.Drawing.Size(808, 418);
            this.txtSyncLog.TabIndex = 23;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(260, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(70, 13);
            this.label1.TabIndex = 27;
            this.label1.Text = "IDAttivazione";
            // 
            // txtIdAttiviazione
            // 
            this.txtIdAttiviazione.Location = new System.Drawing.Point(263, 26);
            this.txtIdAttiviazione.Name = "txtIdAttiviazione";
            this.txtIdAttiviazione.Size = new System.Drawing.Size(193, 20);
            this.txtIdAttiviazione.TabIndex = 26;
            this.txtIdAttiviazione.Text = "25889";
            this.txtIdAttiviazione.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(13, 9);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(93, 13);
            this.label2.TabIndex = 25;
            this.label2.Text = "URL ServiziOnline";
            // 
            // cboServerVisionUrl
            // 
            this.cboServerVisionUrl.FormattingEnabled = true;
            this.cboServerVisionUrl.Items.AddRange(new object[] {
            "http://localhost:51459/AppServer/"});
            this.cboServerVisionUrl.Location = new System.Drawing.Point(462, 25);
            this.cboServerVisionUrl.Name = "cboServerVisionUrl";
            this.cboServerVisionUrl.Size = new System.Drawing.Size(241, 21);
            this.cboServerVisionUrl.TabIndex = 23;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(462, 9);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(82, 13);
            this.label3.TabIndex = 22;
            this.label3.Text = "URL Gestionale";
            // 
            // timerReconnect
            // 
            this.timerReconnect.Interval = 30000;
            this.timerReconnect.Tick += new System.EventHandler(this.timerReconnect_Tick);
            // 
            // cboUrl
            // 
            this.cboUrl.FormattingEnabled = true;
            this.cboUrl.Items.AddRange(new object[] {
            "https://localhost:7216",
            "http://localhost:51288",
            "http://gateway-test.example/"});
            this.cboUrl.Location = new System.Drawing.Point(16, 25);
            this.cboUrl.Name = "cboUrl";
            this.cboUrl.Size = new System.Drawing.Size(241, 21);
            this.cboUrl.TabIndex = 28;
            // 
            // vellelixMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(852, 549);
            this.Controls.Add(this.cboUrl);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtIdAttiviazione);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cboServerVisionUrl);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.tabControl1);
            this.Name = "vellelixMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ServiziOnline - Gateway";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.vellelixMain_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.vellelixMain_FormClosed);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.NotifyIcon notifyIcon;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TextBox txtLog;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.Button btnStart;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtIdAttiviazione;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cboServerVisionUrl;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Timer timerReconnect;
        private System.Windows.Forms.TextBox txtExc;
        private System.Windows.Forms.Button btnSyncStart;
        private System.Windows.Forms.TextBox txtSyncLog;
        private System.Windows.Forms.Button btnSyncForceStart;
        private System.Windows.Forms.Button btnSyncStop;
        private System.Windows.Forms.CheckBox cbxSyncLogVerbose;
        private System.Windows.Forms.Label lblStato;
        private System.Windows.Forms.Label lblStateDesc;
        private System.Windows.Forms.Button btnStop;
        private System.Windows.Forms.ComboBox cboUrl;
    }
}
