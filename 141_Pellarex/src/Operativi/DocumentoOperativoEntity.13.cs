using System;
using System.Collections;

namespace Pellarex.Operativi
{
    public abstract partial class DocumentoOperativoEntity : Common.DocumentoCommonEntity
    {
        #region [ RigheDocumento / TemporaryDisabledAnagraficaEdit ]
        private Common.RigaCollection<RigaDocumentoOperativo> mRigheDocumentoView;
        private IList mRigheDocumentoViewList;

        /// <summary>
        /// The rows of the concrete document (GetRigheDocumento) seen as RigaDocumentoOperativo,
        /// with a current position. The same view is returned while the row list stays the same,
        /// so the position survives between calls.
        /// </summary>
        public Common.RigaCollection<RigaDocumentoOperativo> RigheDocumento
        {
            get
            {
                IList righe = GetRigheDocumento();
                if (mRigheDocumentoView == null || !ReferenceEquals(mRigheDocumentoViewList, righe))
                {
                    mRigheDocumentoViewList = righe;
                    mRigheDocumentoView = new Common.RigaCollection<RigaDocumentoOperativo>(righe);
                }
                return mRigheDocumentoView;
            }
        }

        /// <summary>
        /// True while a TemporaryDisabledAnagraficaEdit scope is open.
        /// </summary>
        public bool AnagraficaEditDisabilitata { get; private set; }

        /// <summary>
        /// Marks the anagrafica as not editable until the returned object is disposed, then puts
        /// back the state it had (nested scopes keep it disabled until the outer one ends).
        /// </summary>
        public IDisposable TemporaryDisabledAnagraficaEdit(out DecimalFormatter qtaFormatter)
        {
            qtaFormatter = new DecimalFormatter();
            return new AnagraficaEditScope(this);
        }

        private class AnagraficaEditScope : IDisposable
        {
            private readonly DocumentoOperativoEntity mEntity;
            private readonly bool mPrecedente;

            public AnagraficaEditScope(DocumentoOperativoEntity entity)
            {
                mEntity = entity;
                mPrecedente = entity.AnagraficaEditDisabilitata;
                entity.AnagraficaEditDisabilitata = true;
            }

            public void Dispose()
            {
                mEntity.AnagraficaEditDisabilitata = mPrecedente;
            }
        }
        #endregion
    }
}
