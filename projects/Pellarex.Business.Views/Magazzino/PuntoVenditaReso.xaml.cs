/*
 * Collects the data that identifies the receipt of a return (register serial, progressive number,
 * receipt date) and hands it back to the caller as a ResultEntity. OnDataLoaded fills the entity
 * and the progressive text box from an optional PuntoVenditaResoParamEntity. When the caller gives
 * no date, it uses the application date. BtnOk checks the fields and keeps blocking errors apart
 * from a warning about a missing serial. It sets Output and closes the window only when no error
 * remains. The progressive number lives in the text box and is copied into the entity only after
 * it passes the 0000-0000 mask.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.CoreFramework;
using Pellarex.EstroAF.WPF;
using System;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace Pellarex.Magazzino
{
    /// <summary>
    /// Interaction logic for PuntoVenditaReso.xaml
    /// </summary>
    public partial class PuntoVenditaReso : CodeWindowBase
    {
        public PuntoVenditaReso()
        {
            InitializeComponent();
        }

        private PuntoVenditaResoEntity Entity
        {
            get
            {
                return (PuntoVenditaResoEntity)mEntity;
            }
        }

        public override void OnDataLoaded()
        {
            base.OnDataLoaded();

            this.DataContext = mEntity;

            if (this.ClientParam != null)
            {
                var info = this.ClientParam as PuntoVenditaResoParamEntity;
                if (info != null)
                {
                    // A null date from the caller is replaced by the application date with its
                    // time dropped, so by default the date check in BtnOk passes.
                    if (!DBHelper.IsNullDate(info.DataScontrino))
                    {
                        Entity.DataScontrino = info.DataScontrino;
                    }
                    else 
                    {
                        Entity.DataScontrino = UserContext.Current.DataApplicazione.Date;
                    }
                    Entity.MatricolaRegistratore = info.MatricolaRegistratore;
                    // The progressive goes to the text box rather than the entity, because BtnOk
                    // reads it from there and formats it before storing it.
                    this.tbxProgessivoScontrino.Text = info.ProgressivoScontrino;
                }
                else
                {
                    Entity.DataScontrino = UserContext.Current.DataApplicazione.Date;
                }
            }
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Output = null;
            this.Close();
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            StringBuilder sberrore = new StringBuilder();
            StringBuilder sbWarnLog = new StringBuilder();

            // A missing serial is only a warning that the user can accept, while every other check
            // is an error that blocks closing.
            if (string.IsNullOrWhiteSpace(Entity.MatricolaRegistratore))
            {
                sbWarnLog.AppendLine("Matricola del registratore di cassa del reso non impostata.");
            }

            if (string.IsNullOrWhiteSpace(this.tbxProgessivoScontrino.Text))
            {
                sberrore.AppendLine("Progressivo dello scontrino di reso non impostato.");
            }
            else
            {
                // The mask needs two groups of four digits. For example "1234-5678" completes the
                // mask and is stored in display form, while "1234" leaves MaskCompleted false and
                // is reported as not correct.
                var provider = new MaskedTextProvider("0000-0000");
                if (provider.VerifyString(this.tbxProgessivoScontrino.Text)
                    && provider.Set(this.tbxProgessivoScontrino.Text) && provider.MaskCompleted)
                {
                    Entity.ProgressivoScontrino = provider.ToDisplayString();
                }
                else
                {
                    sberrore.AppendLine("Progressivo dello scontrino di reso non corretto.");
                }
            }

            if (DBHelper.IsNullDate(Entity.DataScontrino))
            {
                sberrore.AppendLine("Data dello scontrino di reso non impostata.");
            }

            // With no errors and no warning, the three values are returned at once under fixed
            // keys and the window closes.
            if (sberrore.Length == 0 && sbWarnLog.Length == 0)
            {
                ResultEntity result = new ResultEntity();

                result.Data.Add("ProgressivoScontrino", Entity.ProgressivoScontrino);
                result.Data.Add("MatricolaRegistratore", Entity.MatricolaRegistratore);
                result.Data.Add("DataScontrino", Entity.DataScontrino);

                this.Output = result;
                this.Close();
            }
            else if (sberrore.Length == 0 && sbWarnLog.Length != 0)
            {
                // With only a warning, the user is asked whether to go on, and the first callback
                // builds the same result as the direct path and closes the window.
                this.ClientCommand.ShowUserMessageAsync(new TextItem(sbWarnLog.ToString() + "\nVuoi preseguire?", TextItemStyle.Normal), UserMessageButton.YesNo, (risposta) =>
                {
                    ResultEntity result = new ResultEntity();

                    result.Data.Add("ProgressivoScontrino", Entity.ProgressivoScontrino);
                    result.Data.Add("MatricolaRegistratore", Entity.MatricolaRegistratore);
                    result.Data.Add("DataScontrino", Entity.DataScontrino);

                    this.Output = result;
                    this.Close();
                }, (eccezione) =>
                {
                });
            }
            else
            {
                // With errors, any warning is added as well, so one message lists every problem,
                // and the window stays open.
                if (sbWarnLog.Length != 0)
                {
                    sberrore.AppendLine(sbWarnLog.ToString());
                }

                this.ClientCommand.ShowUserMessageAsync(new TextItem(sberrore.ToString(), TextItemStyle.Normal), UserMessageButton.OK, (risposta) =>
                {
                }, (eccezione) =>
                {
                });
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            btnClose.Click -= BtnClose_Click;
        }

        private void TbxProgessivoScontrino_LostFocus(object sender, RoutedEventArgs e)
        {
            // When focus leaves the box, the progressive is put into mask form if its characters
            // fit the mask. Characters the mask refuses bring up the message at once, but an
            // incomplete value passes here and is only caught by the MaskCompleted check in BtnOk.
            var provider = new MaskedTextProvider("0000-0000");

            if (provider.VerifyString(this.tbxProgessivoScontrino.Text))
            {
                provider.Set(this.tbxProgessivoScontrino.Text);

                this.tbxProgessivoScontrino.Text = provider.ToDisplayString();
            }
            else
            {
                StringBuilder sberrore = new StringBuilder();

                sberrore.AppendLine("Progressivo dello scontrino di reso non corretto.");

                this.ClientCommand.ShowUserMessageAsync(new TextItem(sberrore.ToString(), TextItemStyle.Normal), UserMessageButton.OK, (risposta) =>
                {

                }, (eccezione) =>
                {

                });
            }
        }

        private void TbxMatricola_LostFocus(object sender, RoutedEventArgs e)
        {
            // Converts the register serial typed by the user to upper case when focus leaves the
            // box.
            this.tbxMatricola.Text = this.tbxMatricola.Text.ToUpper(); 
        }
    }
}
