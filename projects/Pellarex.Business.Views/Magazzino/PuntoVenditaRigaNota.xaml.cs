/*
 * Edits the description of a note line on a receipt and returns it to the caller as a
 * RigaScontrinoPV of type Nota. OnDataLoaded fills in the text and row id from an existing line
 * passed as ClientParam. BtnOk builds a new line from them. Output is null when the window is
 * closed with the close button.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.CoreFramework;
using Pellarex.EstroAF.WPF;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Pellarex.Magazzino
{
    /// <summary>
    /// Interaction logic for PuntoVenditaRigaNota.xaml
    /// </summary>
    public partial class PuntoVenditaRigaNota : CodeWindowBase
    {
        public PuntoVenditaRigaNota()
        {
            InitializeComponent();
        }

        private PuntoVenditaRigaNotaEntity Entity
        {
            get
            {
                return (PuntoVenditaRigaNotaEntity)mEntity;
            }
        }

        public override void OnDataLoaded()
        {
            base.OnDataLoaded();

            this.DataContext = mEntity;

            if (this.ClientParam != null)
            {
                RigaScontrinoPV riga_scontrino_old = this.ClientParam as RigaScontrinoPV;
                Entity.Descrizione = riga_scontrino_old.Descrizione;
                Entity.IdRiga = riga_scontrino_old.IdRiga;
            }
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Output = null;
            this.Close();
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            RigaScontrinoPV riga_scontrino_old = new RigaScontrinoPV();

            // A row id of 0 is not copied, so the returned line keeps the id a new RigaScontrinoPV
            // starts with. A nonzero id is carried over from the line being edited.
            if (Entity.IdRiga != 0)
            {
                riga_scontrino_old.IdRiga = Entity.IdRiga;
            }
            riga_scontrino_old.TipoRiga = Pellarex.Enum.TipoRigaDocumento.Nota;
            riga_scontrino_old.Descrizione = Entity.Descrizione;

            this.Output = riga_scontrino_old;
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            btnClose.Click -= BtnClose_Click;
        }
    }
}
