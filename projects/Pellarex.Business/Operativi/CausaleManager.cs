using Pellarex.Enum;
using System;

namespace Pellarex.Operativi
{
    /// <summary>
    /// Resolves a warehouse causal for a document row (see CommandHelper.CreateCommand).
    /// </summary>
    public class CausaleManager
    {
        /// <summary>
        /// What the causal is looked up for: date, causal code and article. The row and document
        /// type and the variants the caller passes are not read by the lookup.
        /// </summary>
        public class _GetParam
        {
            public _GetParam(ConfigHelper configHelper, EDIEnvironment ediEnvironment, DateTime data, TipoRigaDocumento tipoRiga,
                TipologiaDocumento tipoDocumento, string causale, bool defaultTestaMovimento, string articolo, VariantiAttributi varianti)
            {
                ConfigHelper = configHelper;
                Data = data;
                Causale = causale;
                DefaultTestaMovimento = defaultTestaMovimento;
                Articolo = articolo;
            }

            public ConfigHelper ConfigHelper { get; private set; }
            public DateTime Data { get; private set; }
            public string Causale { get; private set; }
            public bool DefaultTestaMovimento { get; private set; }
            public string Articolo { get; private set; }
            public bool UsaDateContabili { get; set; }
        }
    }
}
