/*
 * Loads, for one row of a FIRR document, its detail rows joined to the Enasarco distinta rows and
 * heads they refer to, into a modal entity. Read takes the document and row ids from the parameter
 * entity, runs one UNION ALL query over two pairs of distinta tables, and replaces the entity's
 * RigheDettaglio with the rows read.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Pellarex.Agenti
{
    public class DettaglioFirrEngine : ModalEngineBase
    {
        protected DettaglioFirrEngine(string itemName) : base(itemName) { }

        /// <summary>
        /// Direct cast: a mEntity of another type throws InvalidCastException, while a null mEntity
        /// gives null.
        /// </summary>
        public DettaglioFirrEntity Entity { get { return (DettaglioFirrEntity)mEntity; } }

        protected override void CheckEntity(MessageList messageList)
        {
            base.CheckEntity(messageList);
        }
        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            mEntity = base.Read(param);
            // The parameter must be a DettaglioDocumentiFirrParamEntity; the as cast gives null
            // for any other type, and the next lines read IdDocumento and IdRiga from it.
            DettaglioDocumentiFirrParamEntity par = param as DettaglioDocumentiFirrParamEntity;   
         
            var dataPars = new DataParameters();
            dataPars.Add(new DataParameter("IdDoc", DataType.Int, par.IdDocumento));
            dataPars.Add(new DataParameter("IdRiga", DataType.Int, par.IdRiga));

            var db = DataDBFactory.DBCreate();
            // The first branch joins detail rows to ATTEnasarcoRighe and ATTEnasarcoTeste, the
            // second to _TMPDistintaEnasarcoMaster and _TMPDistintaEnasarco, both with the same
            // @IdDoc and @IdRiga. UNION ALL keeps every row of both branches. In SQL a union takes
            // column names from the first branch, so the unnamed sum in the second still lands in
            // Totale; both branches must keep the same column count and order. Example:
            // Provvigione 100 and AltreCompetenze 20 give Totale 120.
            var sql = new StringBuilder(@"select det.*, et.IdDoc, et.Anno,et.Trimestre,et.Definitivo,
		                                et.DataDistinta, et.DataCompetenzaDal, et.DataCompetenzaAl,
	                                er.IdDoc, er.IdRiga,NrRiga,IdAnagrafica,Provvigione,AltreCompetenze ,BaseDiCalcolo,Contributo,
                                        ContributoMandante,ContributoAgente,MassimaleRaggiunto,ContributoIntegrazione ,ContributoIntegrazioneUtilizzato,TipoMandato,TipoAgente,AliquotaAgente,
                                        DocumentoGenerato ,TipoDocumentoGenerato,IdDocumentoGenerato ,er.IdDocFirr,er.IdRigaFirr, er.IdDettaglioFirr,
                                        Totale = er.Provvigione + er.AltreCompetenze from PRCDocumentoFirrDettaglio det
                                                    inner join ATTEnasarcoRighe er on det.IdDocDistinta = er.IdDoc and det.IdRigaDistinta = er.IdRiga
                                                    inner join ATTEnasarcoTeste et on et.IdDoc = er.IdDoc
                                        where det.IdDoc = @IdDoc and det.IdRiga = @IdRiga

                                        UNION ALL 

                                                select det.*,et.IdDoc,et.Anno,et.Trimestre,	et.Definitivo,
		                                et.DataDistinta,et.DataCompetenzaDal,et.DataCompetenzaAl,er.IdDoc,er.IdRiga,NrRiga,IdAnagrafica,Provvigione,AltreCompetenze,BaseDiCalcolo,Contributo,
                                        ContributoMandante,ContributoAgente,MassimaleRaggiunto,ContributoIntegrazione,ContributoIntegrazioneUtilizzato,TipoMandato,TipoAgente,AliquotaAgente,
                                        DocumentoGenerato,TipoDocumentoGenerato,IdDocumentoGenerato,er.IdDocFirr,er.IdRigaFirr,er.IdDettaglioFirr, 
                                        er.Provvigione + er.AltreCompetenze from PRCDocumentoFirrDettaglio det
                                                    inner join _TMPDistintaEnasarcoMaster er on det.IdDocDistinta = er.IdDoc and det.IdRigaDistinta = er.IdRiga
                                                    inner join _TMPDistintaEnasarco et on et.IdDoc = er.IdDoc  
                                       where det.IdDoc = @IdDoc and det.IdRiga = @IdRiga");

           
            // Any previous RigheDettaglio is replaced by a new list built from the rows read.
            Entity.RigheDettaglio = new ObservableList<RigaDettaglioDocumentiFirr>(
                db.ExecuteRead<List<RigaDettaglioDocumentiFirr>>(sql.ToString(), dataPars));

            return Entity;
        }
    }
}
