using System;
using System.Windows.Input;
using System.Windows.Media;
using Pellarex.EstroAF.WPF;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Classe per la definizione di Tasti di comando
    /// </summary>
    public class CommandDescriptor
    {
        /// <summary>
        /// Creates a descriptor known only by name, for example a separator or menu entry, with no
        /// command attached.
        /// </summary>
        internal CommandDescriptor(string name)
        {
            this.Name = name;
            CustomCommand = false;
        }

        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="estroCommand">Comando derivato da EstroCommand</param>
        public CommandDescriptor(ICommand estroCommand)
        {
            EstroCommand = estroCommand;
            RoutedCommand routedEstroCommand = estroCommand as RoutedCommand;
            // A key binding is created only when the routed command has exactly one gesture. With
            // none or several, InputBinding stays null. This constructor does not set Name.
            if (routedEstroCommand != null && routedEstroCommand.InputGestures.Count == 1)
            {
                InputBinding = new InputBinding(routedEstroCommand, routedEstroCommand.InputGestures[0]);
            }
        }

        /// <summary>
        /// Titolo del comando
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// Nome del comando
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Nome del menu al quale apparitene il comando (per raggrupparli)
        /// </summary>
        public string Menu { get; set; }

        /// <summary>
        /// Titolo tooltip
        /// </summary>
        [Obsolete]
        public string TooltipTitle { get; set; }

        /// <summary>
        /// Tooltip del comando
        /// </summary>
        public string Tooltip { get; set; }

        /// <summary>
        /// Comando associato ad un tasto
        /// </summary>
        public InputBinding InputBinding { get; set; }

        /// <summary>
        /// Il comando è associato alla validazione dei dati richiesta da entity
        /// </summary>
        public bool RequireValidation { get; set; }

        /// <summary>
        /// Immagine associata al comando
        /// </summary>
        public string Image { get; set; }        
        /// <summary>
        /// Assembly contenente l'immagine (se non fornita si utilizza quella della vista)
        /// </summary>
        public string ImageAssemblyFile { get; set; }

        public bool ModalCloseAction { get; set; }

        /// <summary>
        /// Il tasto è un toggle?
        /// </summary>
        public bool IsToggle { get; set; }
        /// <summary>
        /// Il tasto è un menu?
        /// </summary>
        public bool IsMenu { get; set; }

        /// <summary>
        /// Nome del control associato al tasto
        /// </summary>
        public string ControlDescriptor { get; set; }

        /// <summary>
        /// Immagine piccola del tasto (se non fornita lo crea a partire da Image)
        /// </summary>
        public ImageSource SmallImage { get; set; }
        /// <summary>
        /// Immagine grande associata al comando (se non fornita la crea a partire da Image)
        /// </summary>
        public ImageSource LargeImage { get; set; }
        /// <summary>
        /// Comando personalizzato 
        /// </summary>
        public bool CustomCommand { get; set; }

        /// <summary>
        /// Settable only within the assembly. The public constructor assigns it, the name-only
        /// constructor leaves it null.
        /// </summary>
        internal ICommand EstroCommand { get; set; }

        /// <summary>
        /// Indica se il comando va usato come separatore
        /// </summary>
        public bool IsSeparator { get; set; }

        /// <summary>
        /// Indica se il comando va aggiunto anche sui comandi contestuali
        /// </summary>
        public bool IsTopCommand { get; set; }
    }
}
