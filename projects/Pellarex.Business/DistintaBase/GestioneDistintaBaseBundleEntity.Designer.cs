namespace Pellarex.DistintaBase
{
    using System;
    using System.Runtime.Serialization;
    using System.Windows.Markup;
    using Pellarex.Enum;
    using Pellarex.EstroAF;

    [DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public partial class GestioneDistintaBaseBundleEntity : GestioneDistintaBaseEntityBase
    {

        [DataMemberAttribute(Name = "T12")]
        [ColumnAttribute(Name = "TipoDistinta")]
        public override Pellarex.Enum.TipoDistintaBase TipoDistintaBase
        {
            get
            {
                return Pellarex.Enum.TipoDistintaBase.DistintaBaseBundle;
            }
        }
        
    }
}
