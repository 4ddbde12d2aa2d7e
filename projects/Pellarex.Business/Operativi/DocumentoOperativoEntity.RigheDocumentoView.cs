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
        /// Scope in which the anagrafica is not edited. No code reads an edit state, so there is
        /// nothing to set or put back: the using block of the caller takes null.
        /// </summary>
        public IDisposable TemporaryDisabledAnagraficaEdit(out DecimalFormatter qtaFormatter)
        {
            qtaFormatter = new DecimalFormatter();
            return null;
        }
        #endregion
    }
}
