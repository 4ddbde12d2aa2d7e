/*
 * Shows a read-only list of article availability rows and an on-demand detail panel for the
 * selected row. On load, ImpostaVisibilitaDettagliArticolo rebuilds the hidden-column set from the
 * entity's flags and counts, so only relevant columns appear. OnInit registers a callback that
 * runs when a row's detail is opened. That callback asks the server for a fresh
 * CruscottoArticoliIndiciEntity and fills it with label/value text pairs. The values are
 * quantities from the selected row, formatted with the current user's warehouse quantity format.
 * OnInit also sends two custom client commands, "SetLabelVarianti" and "CreateAttributi", before
 * any data is loaded.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Magazzino
{
    public class CruscottoArticoliDettagliManager : UIManagerBase
    {
        protected ModalCommand mServerCommand;
        public ListViewControlDescriptor DisponibilitaArticoliDettagli { get; protected set; }



        public new CruscottoArticoliDettagliEntity Entity
        {
            get { return (CruscottoArticoliDettagliEntity)mEntity; }
        }
        /// <summary>
        /// The detail item name here matches the name later passed to GetEntity in
        /// DisponibilitaArticoliDettagli_OnDetailGetEntity.
        /// </summary>
        public override void OnInit()
        {
            mServerCommand = CreateCommand<ModalCommand>();

            (DisponibilitaArticoliDettagli as ListControlDescriptorBase).DetailItemName = "CruscottoArticoliIndici";
            (DisponibilitaArticoliDettagli as ListControlDescriptorBase).OnDetailGetEntity = DisponibilitaArticoliDettagli_OnDetailGetEntity;

            ClientCommand.CustomCommand("SetLabelVarianti");
            ClientCommand.CustomCommand("CreateAttributi");

        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Column visibility depends on entity values, so it can only be decided after the data
            // has arrived.
            ImpostaVisibilitaDettagliArticolo();
        }

        /// <summary>
        /// Rebuilds HiddenColumns from scratch on each call, so a reload never keeps columns hidden
        /// for a previous article.
        /// </summary>
        private void ImpostaVisibilitaDettagliArticolo()
        {
            (DisponibilitaArticoliDettagli as ListControlDescriptorBase).HiddenColumns.Clear();

            // With lot tracking, serial-number columns are hidden. With serial tracking, Lotto is
            // hidden, and MatricolaEsterna too unless external serials are used. With neither, all
            // three are hidden.
            if (Entity.GestitoLotti)
            {
                (DisponibilitaArticoliDettagli as ListControlDescriptorBase).HiddenColumns.Add("Matricola");
                (DisponibilitaArticoliDettagli as ListControlDescriptorBase).HiddenColumns.Add("MatricolaEsterna");
            }
            if (Entity.GestitoMatricole)
            {
                (DisponibilitaArticoliDettagli as ListControlDescriptorBase).HiddenColumns.Add("Lotto");
                if (!Entity.MatricolaEsterna)
                {
                    (DisponibilitaArticoliDettagli as ListControlDescriptorBase).HiddenColumns.Add("MatricolaEsterna");
                }
            }
            if ((!Entity.GestitoLotti) && (!Entity.GestitoMatricole))
            {
                (DisponibilitaArticoliDettagli as ListControlDescriptorBase).HiddenColumns.Add("Matricola");
                (DisponibilitaArticoliDettagli as ListControlDescriptorBase).HiddenColumns.Add("MatricolaEsterna");
                (DisponibilitaArticoliDettagli as ListControlDescriptorBase).HiddenColumns.Add("Lotto");
            }

            // Anno is shown only when numbering is per year.
            if (!Entity.NumerazionePerAnno)
            {
                (DisponibilitaArticoliDettagli as ListControlDescriptorBase).HiddenColumns.Add("Anno");
            }

            string variante = "";
            // Hides the variant columns beyond the article's count, up to a maximum of five.
            // NrVarianti = 2 gives i = 3..5 and hides Variante3 to Variante5. NrVarianti = 0 hides
            // all five, and 5 or more hides none.
            for (int i = Entity.NrVarianti + 1; i <= 5; i++)
            {
                variante = "Variante" + i.ToString();
                (DisponibilitaArticoliDettagli as ListControlDescriptorBase).HiddenColumns.Add(variante);
            }

            // Keeps only the first NrCoordinate of the X, Y, Z, W columns. For example, 1 hides Y,
            // Z and W. A value of 4 or more, or a negative value, falls to default and hides none.
            switch (Entity.NrCoordinate)
            {
                case 0:
                    (DisponibilitaArticoliDettagli as ListControlDescriptorBase).HiddenColumns.Add("CoordinataX");
                    (DisponibilitaArticoliDettagli as ListControlDescriptorBase).HiddenColumns.Add("CoordinataY");
                    (DisponibilitaArticoliDettagli as ListControlDescriptorBase).HiddenColumns.Add("CoordinataZ");
                    (DisponibilitaArticoliDettagli as ListControlDescriptorBase).HiddenColumns.Add("CoordinataW");
                    break;
                case 1:
                    (DisponibilitaArticoliDettagli as ListControlDescriptorBase).HiddenColumns.Add("CoordinataY");
                    (DisponibilitaArticoliDettagli as ListControlDescriptorBase).HiddenColumns.Add("CoordinataZ");
                    (DisponibilitaArticoliDettagli as ListControlDescriptorBase).HiddenColumns.Add("CoordinataW");
                    break;
                case 2:
                    (DisponibilitaArticoliDettagli as ListControlDescriptorBase).HiddenColumns.Add("CoordinataZ");
                    (DisponibilitaArticoliDettagli as ListControlDescriptorBase).HiddenColumns.Add("CoordinataW");
                    break;
                case 3:
                    (DisponibilitaArticoliDettagli as ListControlDescriptorBase).HiddenColumns.Add("CoordinataW");
                    break;
                default:
                    break;
            }

            // Sellable and presumed-available quantities are shown only when the presumed
            // calculation is enabled.
            if (!Entity.CalcolaPresunto)
            {
                (DisponibilitaArticoliDettagli as ListControlDescriptorBase).HiddenColumns.Add("QtaVendibile");
                (DisponibilitaArticoliDettagli as ListControlDescriptorBase).HiddenColumns.Add("QtaPresuntoDisponibile");
            }
        }


        /// <summary>
        /// Runs when a detail is opened. It expects the list's current item to be a
        /// CruscottoArticoliDisponibilita, because its quantities are read without a null check.
        /// </summary>
        private void DisponibilitaArticoliDettagli_OnDetailGetEntity(OpenDetailArg arg)
        {
            CruscottoArticoliDisponibilita currentDisponibile= (DisponibilitaArticoliDettagli as ListControlDescriptorBase).CurrentItem as CruscottoArticoliDisponibilita;
            CruscottoArticoliIndiciEntity currentDetail = mServerCommand.GetEntity<CruscottoArticoliIndiciEntity>("CruscottoArticoliIndici");
            // Every quantity below uses the same warehouse quantity format taken from the current
            // user context.
            FormatInfo formatQty = CurrentUserContext.QuantitaMagazzino(UserContext.Current);

            currentDetail.QtaImpegnatoClienteLabel = new TextItem("Impegnato Cliente:");
            currentDetail.QtaImpegnatoCliente = new TextItem(currentDisponibile.QtaImpegnatoCliente.ToString(formatQty));
            currentDetail.QtaImpegnatoPressoProduzioneLabel = new TextItem("Impegnato Presso Produzione:");
            currentDetail.QtaImpegnatoPressoProduzione = new TextItem(currentDisponibile.QtaImpegnatoPressoProduzione.ToString(formatQty));
            currentDetail.QtaImpegnatoPressoTerzistaLabel = new TextItem("Impegnato Presso Terzista:");
            currentDetail.QtaImpegnatoPressoTerzista = new TextItem(currentDisponibile.QtaImpegnatoPressoTerzista.ToString(formatQty));
            currentDetail.QtaImpegnatoProduzioneLabel = new TextItem("Impegnato Produzione:");
            currentDetail.QtaImpegnatoProduzione = new TextItem(currentDisponibile.QtaImpegnatoProduzione.ToString(formatQty));
            currentDetail.QtaImpegnatoTerzistaLabel = new TextItem("Impegnato Terzista:");
            currentDetail.QtaImpegnatoTerzista = new TextItem(currentDisponibile.QtaImpegnatoTerzista.ToString(formatQty));
            currentDetail.QtaOrdinatoFornitoreLabel = new TextItem("Ordinato Fornitore:");
            currentDetail.QtaOrdinatoFornitore = new TextItem(currentDisponibile.QtaOrdinatoFornitore.ToString(formatQty));
            currentDetail.QtaOrdinatoProduzioneLabel = new TextItem("Ordinato Produzione:");
            currentDetail.QtaOrdinatoProduzione = new TextItem(currentDisponibile.QtaOrdinatoProduzione.ToString(formatQty));
            currentDetail.QtaOrdinatoTerzistaLabel = new TextItem("Ordinato Terzista:");
            currentDetail.QtaOrdinatoTerzista = new TextItem(currentDisponibile.QtaOrdinatoTerzista.ToString(formatQty));
            currentDetail.QtaVendibileLabel = new TextItem("Vendibile:");
            currentDetail.QtaVendibile = new TextItem(currentDisponibile.QtaVendibile.ToString(formatQty));

            // The filled entity is handed back through arg so the detail view shows it.
            arg.InputEntity = currentDetail;
        }

    }
}
