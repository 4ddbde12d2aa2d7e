/*
 * Builds a report that compares fixed-asset data with the accounting balances for the fiscal year
 * of the current application date. Read stores that year on the entity, and GetLocations and
 * GetHeaderSelection depend on it, so Read has to run first. GetLocations appends two output
 * tables, each filled by a delegate. One holds a balance-sheet trial balance limited to the asset
 * account categories, and the other holds asset-book quotas from a stored procedure.
 * GetSubReportInfos binds those same two tables to three subreports.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Contabilita;

using System;
using System.Collections.Generic;
using System.Text;
using System.Data;

using Pellarex.Enum;

namespace Pellarex.Cespiti
{
    public class QuadraturaCespitiContabilitaEngine : InvioMailBaseReportEngine
    {
        #region Costructor
        /// <summary>
        /// Being protected, this can be called only from derived types, and itemName is passed
        /// through to the base engine unchanged.
        /// </summary>
        protected QuadraturaCespitiContabilitaEngine(string itemName) : base(itemName) { }
        #endregion

        protected QuadraturaCespitiContabilitaEntity Entity
        {
            // The as cast yields null instead of throwing when mEntity holds some other entity
            // type.
            get { return mEntity as QuadraturaCespitiContabilitaEntity; }
        }

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            //carico l'entita'
            mEntity = base.Read(param);

            // The fiscal year is always taken from the application date, replacing any year set by
            // base.Read.
            Entity.Esercizio = Convert.ToInt16(UserContext.Current.DataApplicazione.Year);

            return mEntity;
        }

        protected override List<Location> GetLocations(DataParameters parameters)
        {
            //Ricavo le date di inizio e fine esercizio
            var esAnalisi = AlbeTorCommon.GetEsercizio(this.AlbeTor, Entity.Esercizio);

            // Base locations are kept, and the two tables here are appended after them.
            List<Location> lstDataList = base.GetLocations(parameters);

            lstDataList.Add(new Location()
            {
                //tabella di output
                ReportTable = "_RPTTMPBilVerifica",
                //Raccolta informazioni da scrivere sulla tabella di output
                FillReportTable = () =>
                {
                    SchedaContabileDataLayer dalSchedaContabile = CreateDataLayer<SchedaContabileDataLayer>("SchedaContabileDataLayer");

                    //inizializzo la mia procedura per il bilancio di verifica
                    dalSchedaContabile.InizializzaFiltri(
                                                         daBilancio: true,
                                                         daReport: true,
                                                         saldiProgressivi: false,
                                                         listaTipiMovimenti: string.Empty,
                                                         dettaglioCliFor: true,
                                                         saldaConto: false,
                                                         perCompetenza: true,
                                                         definitive: true,
                                                         provvisorie: false,
                                                         includiSaldiZero: true,
                                                         contiSelezionati: GetContiCategorie(),
                                                         contoDal: string.Empty,
                                                         contoAl: string.Empty,
                                                         divisa: CurrentUserContext.DivisaBase(UserContext.Current),
                                                         causale: string.Empty,
                                                         tipoAnagrafica: TipoAnagraficaOperativa.ClienteFornitore,
                                                         idAnagrafica: 0,
                                                         dataCompetenzaDal: esAnalisi.DataInizio,
                                                         dataCompetenzaAl: esAnalisi.DataFine,
                                                         dataRegistrazioneDal: DBHelper.NullDateValue,
                                                         dataRegistrazioneAl: DBHelper.NullDateValue,
                                                         contiEconomici: false,
                                                         contiPatrimoniali: true,
                                                         tipoBilancio: TipoBilancio.Ufficiale,
                                                         includiAperture: true);

                    // The insert below reads from SaldiPeriodo's table, so this step must run
                    // after InizializzaFiltri and before that insert.
                    dalSchedaContabile.EseguiPreparazioneDati(); //importante!

                    StringBuilder sb = new StringBuilder();
                    sb.Append("INSERT INTO _RPTTMPBilVerifica(CodConto, IdCliFor, Dare, Avere, Saldo, NroControllo, UserName, ItemName) ");
                    // @UserName and @ItemName come from the parameters passed in, and they tag
                    // each copied row with the user and report.
                    sb.Append("SELECT CodConto, IdCliFor, Dare, Avere, Saldo, NroControllo, @UserName, @ItemName ");
                    // The source table name is an identifier, so it is concatenated into the text
                    // rather than passed as a parameter.
                    sb.AppendFormat("FROM {0} ", dalSchedaContabile.SaldiPeriodo.TableName);
                    DataDBFactory.DBCreate().ExecuteCommand(sb.ToString(), parameters);
                }
            });

            lstDataList.Add(new Location()
            {
                //tabella di output
                ReportTable = "_RPTTMPLibroCespiti",
                //Raccolta informazioni da scrivere sulla tabella di output
                FillReportTable = () =>
                {
                    // These are appended to the shared parameters collection, so they go to the
                    // stored procedure together with the values already in it.
                    parameters.Add(new DataParameter("@Esercizio", DataType.Int, Entity.Esercizio));
                    parameters.Add(new DataParameter("@Sintetica", DataType.Boolean, true));
                    parameters.Add(new DataParameter("@Fiscale", DataType.Boolean, false));
                    parameters.Add(new DataParameter("@RptQuadraturaCespiti", DataType.Boolean, true));
                    //Eseguo la SP che riempi la tabella _RPTTMPLibroCespiti, eseguo calcoli
                    DataDBFactory.DBCreate().ExecuteStoredProc("CSPRecuperaQuote", parameters);
                }
            });

            return lstDataList;
        }

        protected override List<SubReportInfo> GetSubReportInfos()
        {
            List<SubReportInfo> subReportInfos = new List<SubReportInfo>();

            List<Location> locations = new List<Location>();
            // These locations carry only table names and no fill delegates, since the tables are
            // filled by the locations built in GetLocations.
            locations.Add(new Location() { ReportTable = "_RPTTMPBilVerifica" });
            locations.Add(new Location() { ReportTable = "_RPTTMPLibroCespiti" });

            // All three subreports share the same locations list instance.
            subReportInfos.Add(new SubReportInfo() { Name = "Immobilizzazioni.rpt", Locations = locations });
            subReportInfos.Add(new SubReportInfo() { Name = "Ammortamento.rpt", Locations = locations });
            subReportInfos.Add(new SubReportInfo() { Name = "Fondo.rpt", Locations = locations });

            return subReportInfos;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            var lstTextItemContratti = new List<TextItem>();

            // The fiscal year set in Read is substituted into the {0} placeholder.
            lstTextItemContratti.Add(new TextItem("Esercizio: {0}", -1, new string[] { Entity.Esercizio.ToString() }));
            // When SoloSquadrature is set, a second header line is added.
            if (Entity.SoloSquadrature)
            {
                lstTextItemContratti.Add(new TextItem("Solo squadrature", -1));
            }
            return lstTextItemContratti;
        }

        #region privateFunction
        private string GetContiCategorie()
        {
            DataTable dtQuery = new DataTable();
            StringBuilder sb = new StringBuilder();
            // The scalar function returns the asset account list as a single string, aliased conti
            // so it can be read by name.
            sb.Append("SELECT conti = dbo.FUNContiCategorieCespiti() ");
            DataDBFactory.DBCreate().ExecuteRead(dtQuery, sb.ToString());

            // The method returns an empty string when there is no row or the value is null or
            // blank; otherwise it returns the value read a second time.
            if (dtQuery.Rows.Count > 0 && !String.IsNullOrWhiteSpace(DataTableHelper.GetField<String>(dtQuery.Rows[0], "conti")))
            {
                return DataTableHelper.GetField<String>(dtQuery.Rows[0], "conti");
            }

            return String.Empty;
        }
        #endregion
    }
}
