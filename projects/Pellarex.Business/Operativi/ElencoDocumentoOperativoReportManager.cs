/*
 * Base manager for the report-parameter screen that lists operational documents. Subclasses choose
 * the registry, property and numbering views by overriding the virtual m* properties. OnInit
 * creates the report command and wires the browsers: numbering gets its view plus a year filter,
 * registries get a start routine, and sub-orders get a fixed view. The print type controls whether
 * "open rows only" can be edited. That rule is applied once on load and again whenever TipoStampa
 * changes.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Operativi
{
    public class ElencoDocumentoOperativoReportManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;
        /// <summary>
        /// All four return an empty string here. Unless a subclass overrides them, the numbering
        /// view name and the table named in the year filters stay empty.
        /// </summary>
        protected virtual string mViewAnagrafica { get { return string.Empty; } }
        protected virtual string mViewProprieta { get { return string.Empty; } }
        protected virtual string mViewNumerazione { get { return string.Empty; } }
        protected virtual string mTabellaNumerazione { get { return string.Empty; } }

        public CodeControlDescriptor IdAnagrafica { get; protected set; }
        public CodeControlDescriptor Proprieta { get; protected set; }
        public CodeControlDescriptor Numerazione { get; protected set; }
        public ControlDescriptor DaNumeroDocumento { get; protected set; }
        public ControlDescriptor ANumeroDocumento { get; protected set; }
        public ControlDescriptor DaDataDocumento { get; protected set; }
        public ControlDescriptor ADataDocumento { get; protected set; }
        public ControlDescriptor SoloRigheAperte { get; protected set; }
        public CodeControlDescriptor SottoCommessa { get; protected set; }

        public ElencoDocumentoOperativoReportEntity Entity { get { return mEntity as ElencoDocumentoOperativoReportEntity; } }

        public ElencoDocumentoOperativoReportManager()
        {

        }

        /// <summary>
        /// Limits the numbering browser to years taken from the registration date range, read from
        /// Entity when the filter runs. Example: with DataRegistrazioneDa 2023-03-01 and
        /// DataRegistrazioneA 2024-06-30, the browser shows Anno &gt;= 2023 AND Anno &lt;= 2024. If
        /// only Da is set, only the lower bound is added. If both dates are null, the filter
        /// becomes Anno equal to the year of the application date.
        /// </summary>
        protected virtual void Numerazione_BrowserFilter(BrowserFilterArg filter)
        {
            if (!DBHelper.IsNullDate(Entity.DataRegistrazioneDa))
            {
                filter.Filters.Add(new DataParameter("AnnoDa", "Anno", mTabellaNumerazione, DataType.Int, Operator.GreatEqual, Entity.DataRegistrazioneDa.Year));
            }
            if (!DBHelper.IsNullDate(Entity.DataRegistrazioneA))
            {
                filter.Filters.Add(new DataParameter("AnnoA", "Anno", mTabellaNumerazione, DataType.Int, Operator.LessEqual, Entity.DataRegistrazioneA.Year));
            }
            // This fallback runs only when neither bound was added above, so the browser is never
            // left without any year limit.
            if (DBHelper.IsNullDate(Entity.DataRegistrazioneDa) && DBHelper.IsNullDate(Entity.DataRegistrazioneA))
            {
                filter.Filters.Add(new DataParameter("Anno", "Anno", mTabellaNumerazione, DataType.Int, Operator.Equal, UserContext.Current.DataApplicazione.Year));
            }
        }

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ReportCommand>();

            // The numbering view and filter come from the virtual members, so a subclass that
            // overrides them changes the browser without overriding OnInit.
            Numerazione.ViewName = mViewNumerazione;
            Numerazione.BrowserFilter = Numerazione_BrowserFilter;
            IdAnagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            SottoCommessa.ViewName = "SottoCommesse";
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            // Only the two known print types are handled. Any other TipoStampa value leaves
            // SoloRigheAperte in its current state.
            if (e.Property == "TipoStampa")
            {
                if ((TipoStampaSinteticaDettagliata)Entity.TipoStampa == TipoStampaSinteticaDettagliata.Sintetica)
                {
                    SoloRigheAperte.IsReadOnly = true;
                }
                if ((TipoStampaSinteticaDettagliata)Entity.TipoStampa == TipoStampaSinteticaDettagliata.Dettagliata)
                {
                    SoloRigheAperte.IsReadOnly = false;
                }
            }
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // On load, only Sintetica is enforced here. For Dettagliata the descriptor keeps
            // whatever read-only state it already has.
            if ((TipoStampaSinteticaDettagliata)Entity.TipoStampa == TipoStampaSinteticaDettagliata.Sintetica)
            {
                SoloRigheAperte.IsReadOnly = true;
            }
        }
    }
}
