/*
 * Wraps a TestaIntrastat header for serialization and sets IsValid according to the constructor
 * used: false with a freshly created empty header, true with a supplied one.
 */
namespace Pellarex.Intrastat
{
    using Pellarex.EstroAF;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DatiIntrastat : EntityDataInfoBase
    {
        public DatiIntrastat()
        {
            this.Testa = new TestaIntrastat();
            IsValid = false;
        }

        public DatiIntrastat(TestaIntrastat testa)
        {
            Testa = testa;
            // A null header is stored as given and IsValid is not assigned here.
            if (Testa != null)
            {
                IsValid = true;
            }
        }

        [DataMember]
        public TestaIntrastat Testa
        {
            get;
            protected set;
        }

    }
}
