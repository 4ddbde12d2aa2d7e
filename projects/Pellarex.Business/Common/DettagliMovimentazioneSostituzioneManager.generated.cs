/*
 * Declares the manager's base class and its typed state: a cast accessor for the entity and one
 * descriptor per grid or column control that the other partial reads and changes. OnInit runs the
 * base setup, then gives each lookup column its view and attaches the handlers defined in the
 * other partial. None of those handlers can fire until OnInit has attached them. OnInit ends by
 * sending a client command.
 */
namespace Pellarex.Common
{
    using Pellarex.Enum;
    using Pellarex.EstroAF;
    
    
    public partial class DettagliMovimentazioneSostituzioneManager : DettagliMovimentazioneManager
    {
        
        /// <summary>
        /// Casts the inherited mEntity on every read. An entity of another type throws
        /// InvalidCastException, so every handler that reads Entity depends on the loaded entity
        /// being this modal entity type.
        /// </summary>
        public Pellarex.Common.DettagliMovimentazioneSostituzioneModalEntity Entity
        {
            get
            {
                return ((DettagliMovimentazioneSostituzioneModalEntity)(mEntity));
            }
        }
        
        /// <summary>
        /// The detail grid itself. OnInit sets its BeforeDataEdit and CurrentPositionChanged
        /// callbacks, and the other partial sets its hidden columns and delete permission.
        /// </summary>
        public Pellarex.EstroAF.GridControlDescriptor RigheDettagliPresso
        {
            get;
            protected set;
        }
        
        /// <summary>
        /// Lookup column for the lot, browsing AnagraficaLotti filtered by article.
        /// </summary>
        public Pellarex.EstroAF.CodeControlDescriptor RigheDettagliPresso_Lotto
        {
            get;
            protected set;
        }
        
        public Pellarex.EstroAF.CodeControlDescriptor RigheDettagliPresso_Matricola
        {
            get;
            protected set;
        }
        
        /// <summary>
        /// First of five variant columns. All browse AnagraficaVarianti, sharing one start handler
        /// and each using a filter for its own category.
        /// </summary>
        public Pellarex.EstroAF.CodeControlDescriptor RigheDettagliPresso_Variante1
        {
            get;
            protected set;
        }
        
        public Pellarex.EstroAF.CodeControlDescriptor RigheDettagliPresso_Variante2
        {
            get;
            protected set;
        }
        
        public Pellarex.EstroAF.CodeControlDescriptor RigheDettagliPresso_Variante3
        {
            get;
            protected set;
        }
        
        public Pellarex.EstroAF.CodeControlDescriptor RigheDettagliPresso_Variante4
        {
            get;
            protected set;
        }
        
        public Pellarex.EstroAF.CodeControlDescriptor RigheDettagliPresso_Variante5
        {
            get;
            protected set;
        }
        
        /// <summary>
        /// First of four coordinate columns, all browsing the Coordinate view filtered by
        /// coordinate type.
        /// </summary>
        public Pellarex.EstroAF.CodeControlDescriptor RigheDettagliPresso_CoordinataX
        {
            get;
            protected set;
        }
        
        public Pellarex.EstroAF.CodeControlDescriptor RigheDettagliPresso_CoordinataY
        {
            get;
            protected set;
        }
        
        public Pellarex.EstroAF.CodeControlDescriptor RigheDettagliPresso_CoordinataZ
        {
            get;
            protected set;
        }
        
        public Pellarex.EstroAF.CodeControlDescriptor RigheDettagliPresso_CoordinataW
        {
            get;
            protected set;
        }
        
        /// <summary>
        /// Modal column that opens the substitution selection; its input entity comes from the
        /// BeforeOpen handler.
        /// </summary>
        public Pellarex.EstroAF.ModalControlDescriptor RigheDettagliPresso_Sostituzione
        {
            get;
            protected set;
        }
        
        /// <summary>
        /// Quantity column whose range ImpostaEditingColonne limits to 0 through 1 for
        /// serial-managed articles.
        /// </summary>
        public Pellarex.EstroAF.NumericControlDescriptor RigheDettagliPresso_QuantitaDettaglio
        {
            get;
            protected set;
        }
        
        /// <summary>
        /// Base setup runs first; the handlers below are attached afterwards.
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();
            // Matricola capture and the DettaglioSostituzione block happen in this callback.
            this.RigheDettagliPresso.BeforeDataEdit = (a) => this.RigheDettagliPresso_BeforeDataEdit(a);
            this.RigheDettagliPresso_Lotto.ViewName = "AnagraficaLotti";
            this.RigheDettagliPresso_Matricola.ViewName = "AnagraficaMatricole";
            this.RigheDettagliPresso_Variante1.ViewName = "AnagraficaVarianti";
            this.RigheDettagliPresso_Variante2.ViewName = "AnagraficaVarianti";
            this.RigheDettagliPresso_Variante3.ViewName = "AnagraficaVarianti";
            this.RigheDettagliPresso_Variante4.ViewName = "AnagraficaVarianti";
            this.RigheDettagliPresso_Variante5.ViewName = "AnagraficaVarianti";
            this.RigheDettagliPresso_CoordinataX.ViewName = "Coordinate";
            this.RigheDettagliPresso_CoordinataY.ViewName = "Coordinate";
            this.RigheDettagliPresso_CoordinataZ.ViewName = "Coordinate";
            this.RigheDettagliPresso_CoordinataW.ViewName = "Coordinate";
            // All five variant columns share one start handler.
            this.RigheDettagliPresso_Variante1.BrowserStart = (a) => this.RigheDettagliPresso_Variante_BrowserStart(a);
            this.RigheDettagliPresso_Variante2.BrowserStart = (a) => this.RigheDettagliPresso_Variante_BrowserStart(a);
            this.RigheDettagliPresso_Variante3.BrowserStart = (a) => this.RigheDettagliPresso_Variante_BrowserStart(a);
            this.RigheDettagliPresso_Variante4.BrowserStart = (a) => this.RigheDettagliPresso_Variante_BrowserStart(a);
            this.RigheDettagliPresso_Variante5.BrowserStart = (a) => this.RigheDettagliPresso_Variante_BrowserStart(a);
            // Each lookup column gets its own filter handler. The Lotto and Matricola filters both
            // restrict by article.
            this.RigheDettagliPresso_Lotto.BrowserFilter = (a) => this.RigheDettagliPresso_Lotto_BrowserFilter(a);
            this.RigheDettagliPresso.CurrentPositionChanged = (a) => this.RigheDettagliPresso_CurrentPositionChanged(a);
            this.RigheDettagliPresso_Matricola.BrowserFilter = (a) => this.RigheDettagliPresso_Matricola_BrowserFilter(a);
            this.RigheDettagliPresso_Variante1.BrowserFilter = (a) => this.RigheDettagliPresso_Variante1_BrowserFilter(a);
            this.RigheDettagliPresso_Variante2.BrowserFilter = (a) => this.RigheDettagliPresso_Variante2_BrowserFilter(a);
            this.RigheDettagliPresso_Variante3.BrowserFilter = (a) => this.RigheDettagliPresso_Variante3_BrowserFilter(a);
            this.RigheDettagliPresso_Variante4.BrowserFilter = (a) => this.RigheDettagliPresso_Variante4_BrowserFilter(a);
            this.RigheDettagliPresso_Variante5.BrowserFilter = (a) => this.RigheDettagliPresso_Variante5_BrowserFilter(a);
            this.RigheDettagliPresso_CoordinataX.BrowserFilter = (a) => this.RigheDettagliPresso_CoordinataX_BrowserFilter(a);
            this.RigheDettagliPresso_CoordinataY.BrowserFilter = (a) => this.RigheDettagliPresso_CoordinataY_BrowserFilter(a);
            this.RigheDettagliPresso_CoordinataZ.BrowserFilter = (a) => this.RigheDettagliPresso_CoordinataZ_BrowserFilter(a);
            this.RigheDettagliPresso_CoordinataW.BrowserFilter = (a) => this.RigheDettagliPresso_CoordinataW_BrowserFilter(a);
            this.RigheDettagliPresso_Sostituzione.BeforeOpen = (a) => this.RigheDettagliPresso_Sostituzione_BeforeOpen(a);
            // Sends SetLabelVarianti to the client with no argument, as the last init step.
            this.ClientCommand.CustomCommand("SetLabelVarianti", null);
        }
    }
}
