/*
 * Bundles a DataParameters value with a GenericParamEntity; the constructor stores both arguments
 * as given, without checks, and either can be replaced later.
 */
using Pellarex.EstroAF;

namespace Pellarex.EstroAF
{
    public class CustomGetEdiOptions
    {
        public CustomGetEdiOptions(DataParameters parameters, GenericParamEntity genericParamEntity)
        {
            Parameters = parameters;
            ParamEntity = genericParamEntity;
        }

        public DataParameters Parameters { get; set; }

        public GenericParamEntity ParamEntity { get; set; }
    }
}
