/*
 * Carries the settings of an estimate type as a serializable result: a description, cost and
 * revenue reason codes, a finished-product code, a detailed-revenue flag and lists of movement
 * rows. The row lists come in pairs per category, one for costs and one for revenues, each with
 * its own row type. The auto-properties raise no change notifications, and every list stays null
 * until filled.
 */
using Pellarex.EstroAF;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Analitica
{
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class TipologiaPreventivoResult : EntityDataInfoBase
    {
        /// <summary>
        /// Only a flag; nothing in this class uses it to choose which revenue lists are filled.
        /// </summary>
        [DataMember]
        public bool GestioneDettagliataRicavi { get; set; }

        [DataMember]
        public string DescrizioneTipologia { get; set; }

        [DataMember]
        public string CodCausaleCosto { get; set; }

        [DataMember]
        public string CodCausaleRicavo { get; set; }

        [DataMember]
        public string ProdottoFinito { get; set; }

        /// <summary>
        /// Each list holds rows of a dedicated type, so a row placed in the wrong category list
        /// fails at compile time.
        /// </summary>
        [DataMember]
        public List<RigaMovimentoAnaliticoTipologiaPreventivoGenericoCosto> RighePreventivoGenericoCosto { get; set; }

        [DataMember]
        public List<RigaMovimentoAnaliticoTipologiaPreventivoGenericoRicavo> RighePreventivoGenericoRicavo { get; set; }

        /// <summary>
        /// The cost list of this pair, like the ManodoperaEsterna one, has no Costo suffix in its
        /// row type name, while its revenue partner does carry Ricavo.
        /// </summary>
        [DataMember]
        public List<RigaMovimentoAnaliticoTipologiaPreventivoManodopera> RighePreventivoManodopera { get; set; }

        [DataMember]
        public List<RigaMovimentoAnaliticoTipologiaPreventivoManodoperaRicavo> RighePreventivoManodoperaRicavo { get; set; }

        [DataMember]
        public List<RigaMovimentoAnaliticoTipologiaPreventivoManodoperaEsterna> RighePreventivoManodoperaEsterna { get; set; }

        [DataMember]
        public List<RigaMovimentoAnaliticoTipologiaPreventivoManodoperaEsternaRicavo> RighePreventivoManodoperaEsternaRicavo { get; set; }

        [DataMember]
        public List<RigaMovimentoAnaliticoTipologiaPreventivoMaterialiCosto> RighePreventivoMaterialiCosto { get; set; }

        [DataMember]
        public List<RigaMovimentoAnaliticoTipologiaPreventivoMaterialiRicavo> RighePreventivoMaterialiRicavo { get; set; }

        [DataMember]
        public List<RigaMovimentoAnaliticoTipologiaPreventivoMaterialiRilevatiCosto> RighePreventivoMaterialiRilevatiCosto { get; set; }

        [DataMember]
        public List<RigaMovimentoAnaliticoTipologiaPreventivoMaterialiRilevatiRicavo> RighePreventivoMaterialiRilevatiRicavo { get; set; }

        [DataMember]
        public List<RigaMovimentoAnaliticoTipologiaPreventivoServiziCosto> RighePreventivoServiziCosto { get; set; }

        [DataMember]
        public List<RigaMovimentoAnaliticoTipologiaPreventivoServiziRicavo> RighePreventivoServiziRicavo { get; set; }

        [DataMember]
        public List<RigaMovimentoAnaliticoTipologiaPreventivoLavInterneCosto> RighePreventivoLavIntCosto { get; set; }

        [DataMember]
        public List<RigaMovimentoAnaliticoTipologiaPreventivoLavInterneRicavo> RighePreventivoLavIntRicavo { get; set; }

        [DataMember]
        public List<RigaMovimentoAnaliticoTipologiaPreventivoLavEsterneCosto> RighePreventivoLavEstCosto { get; set; }

        [DataMember]
        public List<RigaMovimentoAnaliticoTipologiaPreventivoLavEsterneRicavo> RighePreventivoLavEstRicavo { get; set; }
    }
}
