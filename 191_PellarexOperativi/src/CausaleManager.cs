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
        /// What the causal is looked up for: date, row and document type, causal code, article and
        /// its variants.
        /// </summary>
        public class _GetParam
        {
            public _GetParam(ConfigHelper configHelper, EDIEnvironment ediEnvironment, DateTime data, TipoRigaDocumento tipoRiga,
                TipologiaDocumento tipoDocumento, string causale, bool defaultTestaMovimento, string articolo, VariantiAttributi varianti)
            {
                ConfigHelper = configHelper;
                EDIEnvironment = ediEnvironment;
                Data = data;
                TipoRiga = tipoRiga;
                TipoDocumento = tipoDocumento;
                Causale = causale;
                DefaultTestaMovimento = defaultTestaMovimento;
                Articolo = articolo;
                Varianti = varianti;
            }

            public ConfigHelper ConfigHelper { get; private set; }
            public EDIEnvironment EDIEnvironment { get; private set; }
            public DateTime Data { get; private set; }
            public TipoRigaDocumento TipoRiga { get; private set; }
            public TipologiaDocumento TipoDocumento { get; private set; }
            public string Causale { get; private set; }
            public bool DefaultTestaMovimento { get; private set; }
            public string Articolo { get; private set; }
            public VariantiAttributi Varianti { get; private set; }
            public bool UsaDateContabili { get; set; }
        }
    }
}
