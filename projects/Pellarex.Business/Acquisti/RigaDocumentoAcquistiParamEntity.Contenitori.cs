/*
 * Part of the purchase row parameter entity that keeps a private list of container rows; the
 * constructor creates it empty, so it does not start as null.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Operativi;
using Pellarex.Enum;

namespace Pellarex.Acquisti
{
    [Description("Parametri per riga documento di acquisto")]
    public partial class RigaDocumentoAcquistiParamEntity : RigaDocumentoOperativoParamEntity
    {
        /// <summary>
        /// Container rows of the purchase row.
        /// </summary>
        private List<RigaDocumentoOperativo> _Contenitori;

        public RigaDocumentoAcquistiParamEntity()
        {
            _Contenitori = new List<RigaDocumentoOperativo>();
        }
    }
}
