using System.Runtime.Serialization;
using Pellarex.Operativi;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// Dettaglio del Ricevuto.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RicevutoEntity : ConsegnatoRicevutoEntity
    {

        /// <summary>
        /// Costruttore di default di Pellarex.Acquisti.RicevutoEntity
        /// </summary>
        public RicevutoEntity()
        {
        }

        ///<summary>
        /// Tabella delle Testate
        ///</summary>
        public override string TabellaTeste
        {
            get
            {
                // Header, row and tail are the PAS document tables. The anagrafiche getter returns
                // its own fixed string, and all four are constants with no setter.
                return "PASDocTeste";
            }
        }
        ///<summary>
        /// Tabella delle Righe
        ///</summary>
        public override string TabellaRighe
        {
            get
            {
                return "PASDocRighe";
            }
        }

        ///<summary>
        /// Tabella delle Code
        ///</summary>
        public override string TabellaCoda
        {
            get
            {
                return "PASDocCoda";
            }
        }

        ///<summary>
        /// Tabella delle Anagrafiche
        ///</summary>
        public override string TabellaAnagrafiche
        {
            get
            {
                return "STDAnagraficheFornitori";
            }
        }

    }
}
