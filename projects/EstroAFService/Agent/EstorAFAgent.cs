/*
 * Hosts the job scheduler as a Windows service and describes how it is installed. The service
 * class creates one ScheduleTimer in its constructor and forwards OnStart and OnStop to that
 * timer's Start and Stop. Both handlers log any exception instead of rethrowing it, so the service
 * control manager never sees a failure from them. The installer class is picked up by the
 * installation tool through RunInstaller. It registers a process installer running as LocalSystem
 * and a service installer set to start automatically.
 */
using Pellarex.Agent.Schedule;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines.Core;
using System;
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace Pellarex.Agent
{
    public class EstorAFAgent : ServiceBase
    {
        /// <summary>
        /// Created once per service instance, so Stop halts the same timer that Start created.
        /// </summary>
        private ScheduleTimer mSchedureTimer;
        private IContainer components;

        public EstorAFAgent()
        {
            InitializeComponent();
            mSchedureTimer = new ScheduleTimer();
        }

        protected override void OnStart(string[] args)
        {
            try
            {
                // Start returns after queuing its startup work, so errors from reading jobs
                // surface on a pool thread rather than here.
                mSchedureTimer.Start();
            }
            catch (Exception ex)
            {
                ServiceUtil.LogError(ex);
            }
        }

        protected override void OnStop()
        {
            try
            {
                mSchedureTimer.Stop();
            }
            catch (Exception ex)
            {
                ServiceUtil.LogError(ex);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            ServiceName = "EstroAF Agent";
        }
    }

    [RunInstaller(true)]
    public class EstroAFAgentInstaller : Installer
    {
        /// <summary> 
        /// Variabile di progettazione necessaria.
        /// </summary>
        private IContainer components = null;

        #region Component Designer generated code

        private System.ServiceProcess.ServiceInstaller serviceInstaller1;
        private System.ServiceProcess.ServiceProcessInstaller serviceProcessInstaller1;

        public EstroAFAgentInstaller()
        {
            // Questa chiamata è richiesta dalla finestra di progettazione componenti.
            InitializeComponent();
        }

        #endregion

        /// <summary> 
        /// Pulire le risorse in uso.
        /// </summary>
        /// <param name="disposing">rilascia true se le risorse gestite devono essere eliminate, false in caso contrario.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Codice generato da Progettazione componenti

        private void InitializeComponent()
        {
            this.serviceInstaller1 = new System.ServiceProcess.ServiceInstaller();
            this.serviceProcessInstaller1 = new System.ServiceProcess.ServiceProcessInstaller();
            // 
            // serviceInstaller1
            // 
            this.serviceInstaller1.Description = "EstroAF Agent";
            this.serviceInstaller1.DisplayName = "EstroAF Agent";
            this.serviceInstaller1.ServiceName = "EstroAFAgent";
            this.serviceInstaller1.StartType = System.ServiceProcess.ServiceStartMode.Automatic;
            // 
            // serviceProcessInstaller1
            // 
            this.serviceProcessInstaller1.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
            this.serviceProcessInstaller1.Password = null;
            this.serviceProcessInstaller1.Username = null;
            // 
            // ProjectInstaller
            // 
            this.Installers.AddRange(new System.Configuration.Install.Installer[] {
            this.serviceProcessInstaller1,
            this.serviceInstaller1});
        }
        #endregion
    }
}
