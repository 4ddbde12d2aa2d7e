/*
 * Specialises the sales fincato print manager for issued invoices, credit notes and receipts,
 * choosing by TipoDocumento which property view, numbering view and numbering table the shared
 * lookups use. The three accounting variants map to the provisional views and the extra numbering
 * table. Every other type maps to the IVA sections and the IVA numbering table. The numbering
 * browser filter applies the same split, and OnDataLoaded re-applies control locking after the
 * base load.
 */
using Pellarex;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Operativi;

namespace Pellarex.Vendite
{
    public class FincatoDocumentiEmessiManager : FincatoDocumentiVenditaManager
    {
        protected override string mViewProprieta 
        {
            get
            {
                // Types not listed, such as FatturaImmediata or FatturaDifferita, fall to the
                // default issued-invoice property view.
                switch (Entity.TipoDocumento)
                {
                    case TipologiaDocumento.NotaDiCreditoEmessa:
                        return ViewNames.ProprietaNoteDiCreditoEmesse;
                    case TipologiaDocumento.Scontrini:
                        return ViewNames.ProprietaRicevuteFiscali;

                    case TipologiaDocumento.FatturaAccompagnatoriaContabilita:
                        return ViewNames.ProprietaFattureEmesseProvv;
                    case TipologiaDocumento.NotaCreditoAccompagnatoriaContabilita:
                        return ViewNames.ProprietaNoteDiCreditoEmeProvv;
                    case TipologiaDocumento.ScontrinoFiscaleContabilita:
                        return ViewNames.ProprietaRicevuteFiscaliProvv;
                    default:
                        return ViewNames.ProprietaFattureEmesse;
                }
            }
        }
        protected override string mViewNumerazione 
        {
            get
            {
                // The first three cases return the same view as the default; only the three
                // accounting types change the result.
                switch (Entity.TipoDocumento)
                {
                    case TipologiaDocumento.FatturaDifferita:
                    case TipologiaDocumento.NotaDiCreditoEmessa:
                    case TipologiaDocumento.Scontrini:
                        return ViewNames.SezionaliIva;
                       
                    case TipologiaDocumento.FatturaAccompagnatoriaContabilita:
                    case TipologiaDocumento.NotaCreditoAccompagnatoriaContabilita:
                    case TipologiaDocumento.ScontrinoFiscaleContabilita:
                        return ViewNames.SezionaliContabiliProvv;
                    default:
                        return ViewNames.SezionaliIva;
                }
            }

        }

        protected override string mTabellaNumerazione 
        {
            get
            {
                // Must stay in step with mViewNumerazione, since view and table pair up: IVA
                // sections with COGNumerazioniIva, provisional sections with COGNumerazioniExtra.
                switch (Entity.TipoDocumento)
                {
                    case TipologiaDocumento.FatturaDifferita:
                    case TipologiaDocumento.NotaDiCreditoEmessa:
                    case TipologiaDocumento.Scontrini:
                        return DatabaseTableName.COGNumerazioniIva;

                    case TipologiaDocumento.FatturaAccompagnatoriaContabilita:
                    case TipologiaDocumento.NotaCreditoAccompagnatoriaContabilita:
                    case TipologiaDocumento.ScontrinoFiscaleContabilita:
                        return DatabaseTableName.COGNumerazioniExtra;
                    default:
                        return DatabaseTableName.COGNumerazioniIva;
                }
            }
        }

        public FincatoDocumentiEmessiEntity Entity
        {
            get
            {
                return mEntity as FincatoDocumentiEmessiEntity;
            }
        }

        #region Constructor

        public FincatoDocumentiEmessiManager()
        {
        }


        #endregion Constructor

        #region Methods

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Called after the base load, so the locks for an existing document (IdDocumento
            // non-zero) are applied last.
            AbilitaControlli();
        }

        protected override void Numerazione_BrowserFilter(BrowserFilterArg filter)
        {
            // Keeps whatever filters the base adds and only appends to them.
            base.Numerazione_BrowserFilter(filter);
            // For every type outside the three accounting ones, registers of type DocumentiClienti
            // are excluded by a not-equal condition; the accounting types get no register-type
            // condition here.
            if (Entity.TipoDocumento != TipologiaDocumento.FatturaAccompagnatoriaContabilita &&
                Entity.TipoDocumento != TipologiaDocumento.NotaCreditoAccompagnatoriaContabilita &&
                Entity.TipoDocumento != TipologiaDocumento.ScontrinoFiscaleContabilita)
            {
                filter.Filters.Add(new DataParameter("TipoRegIva", "TiporegIva", null, DataType.Int, Operator.NotEqual, TipoRegistro.DocumentiClienti));
            }
        }


        #endregion Methods
    }
}
