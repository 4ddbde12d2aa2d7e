/*
 * Builds the report whose rows come from the COGListaDocIvaPerCassaAperti stored procedure. Read
 * fills defaults for the VAT register type and the end date, and loads the company's split-payment
 * start date. ReadFromTemplate restores a default only where the template left a value unset.
 * GetRecordSelections may add a document-date filter based on the split-payment start date.
 * GetLocations passes those parameters to the procedure that fills
 * _RPTTMPListaDocIvaPerCassaAperti, and GetHeaderSelection lists the chosen filters above the
 * report.
 */
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Servizi;

namespace Pellarex.Contabilita
{
    public class ListaDocumentiIvaPerCassaApertiEngine : InvioMailBaseReportEngine
    {
        #region Constructor

        protected ListaDocumentiIvaPerCassaApertiEngine(string itemName) : base(itemName)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// This is a direct cast, so it throws InvalidCastException if mEntity holds any other
        /// entity type.
        /// </summary>
        protected ListaDocumentiIvaPerCassaApertiEntity Entity => (ListaDocumentiIvaPerCassaApertiEntity)this.mEntity;

        #endregion

        #region Overrides

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            // The value returned by base.Read is not used. The defaults below are written through
            // Entity, which reads mEntity.
            base.Read(param);

            // On a fresh read these two defaults always replace whatever the base read set, unlike
            // ReadFromTemplate.
            this.SetDefaultTipoRegistroIva();
            this.SetDefaultAllaData();

            // The split-payment start date is loaded only here. A report opened from a template
            // keeps the value stored in the template.
            Entity.DataInizioSplitPayment = AlbeTorCommon.GetParametriAziendaContabili(this.AlbeTor).DataInizioSplitPayment;

            return Entity;
        }

        protected override AbstractReportEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);

            // TUTTI counts as unset and becomes Acquisti, so a template cannot keep the
            // all-registers choice.
            if (Entity.TipoRegistroIva == Enum.TipoRegistro.TUTTI)
            {
                this.SetDefaultTipoRegistroIva();
            }

            if (DBHelper.IsNullDate(Entity.AllaData))
            {
                this.SetDefaultAllaData();
            }

            return Entity;
        }

        private void SetDefaultTipoRegistroIva()
        {
            Entity.TipoRegistroIva = Enum.TipoRegistro.Acquisti;
        }

        private void SetDefaultAllaData()
        {
            // The default end date is one year before the application date.
            Entity.AllaData = UserContext.Current.DataApplicazione.AddYears(-1);
        }

        protected override DataParameters GetRecordSelections()
        {
            var parameters = base.GetRecordSelections();


            // The filter is added only for the purchase register when a split-payment start date
            // exists. Operator.Greater keeps documents dated strictly after it, so a document
            // dated on the start date itself is excluded.
            if (Entity.TipoRegistroIva == Enum.TipoRegistro.Acquisti && !DBHelper.IsNullDate(Entity.DataInizioSplitPayment))
            {
                parameters.Add(new DataParameter("DataDocumento", "DataDocumento", "_RPTTMPListaDocIvaPerCassaAperti",
                    DataType.Date, Operator.Greater, Entity.DataInizioSplitPayment));                
            }

            return parameters;
        }

        protected override List<Location> GetLocations(DataParameters parameters)
        {
            var locations = base.GetLocations(parameters);

            locations.Add(new Location
            {
                ReportTable = "_RPTTMPListaDocIvaPerCassaAperti",
                FillReportTable = () => {
                    // The lambda captures parameters and runs only when the table is filled, using
                    // whatever the collection holds at that time.
                    DataDBFactory.DBCreate().ExecuteStoredProc("COGListaDocIvaPerCassaAperti", parameters);
                }
            });

            return locations;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            var list = base.GetHeaderSelection() ?? new List<TextItem>();
            var formatInfo = CurrentUserContext.Data(UserContext.Current);

            ///Riepilogo superiore del report: indica quali sono stati i filtri inseriti dall utente
            if (!DBHelper.IsNullDate(Entity.DallaData)) {
                list.Add(new TextItem("Dalla Data:{0}", -1, Entity.DallaData.ToString(formatInfo)));
            }
            list.Add(new TextItem("Alla Data:{0}", -1, Entity.AllaData.ToString(formatInfo)));

            // Register values other than Acquisti and Vendite, such as TUTTI, add no line to the
            // header.
            switch (Entity.TipoRegistroIva) {
                case Enum.TipoRegistro.Acquisti:
                    list.Add(new TextItem("Registro Acquisti"));
                    break;

                case Enum.TipoRegistro.Vendite:
                    list.Add(new TextItem("Registro Vendite"));
                    break;
            }

            return list;
        }

        #endregion
    }
}
