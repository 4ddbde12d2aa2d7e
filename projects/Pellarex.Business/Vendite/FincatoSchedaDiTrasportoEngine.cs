/*
 * Specialises the sales document print for transport sheets. Read runs the parent Read, then fixes
 * the document type and sets the warehouse, print, send and registration status filters to 2.
 * GetSubReportInfos returns an empty list.
 */
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;
using Pellarex.EstroAF.Factories;
using Pellarex.Tabelle;

namespace Pellarex.Vendite
{
    public class FincatoSchedaDiTrasportoEngine : FincatoDocumentoVenditaEngine
    {

        protected FincatoSchedaDiTrasportoEngine(string itemName) : base(itemName) { }


        #region Protected Properties

        protected FincatoSchedaDiTrasportoEntity Entity => mEntity as FincatoSchedaDiTrasportoEntity;

        #endregion Protected Properties

        #region Protected Methods

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            // Storing the result in mEntity keeps the typed Entity cast pointing at what the
            // parent returned.
            mEntity = base.Read(param);
            this.Entity.TipoDocumento = TipologiaDocumento.BollaDiConsegnaSchedaDiTrasporto;
            this.Entity.StatoMagazzino = 2;
            this.Entity.StatoStampa = 2;
            this.Entity.StatoInvio = 2;
            this.Entity.StatoRegistrazione = 2;
            return Entity;
        }


        protected override List<EstroAF.Engines.SubReportInfo> GetSubReportInfos()
        {

            // The parent's list is discarded, so this report has no subreports.
            base.GetSubReportInfos();

            return new List<EstroAF.Engines.SubReportInfo>();
        }
        protected override DataParameters GetFormulas()
        {
            return base.GetFormulas();
        }
        #endregion Protected Methods
    }
}
