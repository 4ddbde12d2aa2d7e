using System;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// Purchase row. AssegnaDefault gives it the column defaults quoted in the comments inside that
    /// method.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public partial class RigaDocumentoAcquistiParamEntity : Pellarex.Operativi.RigaDocumentoOperativoParamEntity
    {
        [DataMember]
        public TipoRigaParcella TipoRigaParcella { get; set; }

        /// <summary>
        /// The same three names exist on RigaOrdineProduzioneParamEntity. They are separate
        /// declarations on a separate branch of the hierarchy.
        /// </summary>
        [DataMember]
        public bool EsplosioneDistintaBase { get; set; } //                 CHAR(1) NO    SI   0   Se riga articolo esplodi la Distinta Base
        [DataMember]
        public string CodiceDistintaBase { get; set; }// VARCHAR(20) NO     SI       CodiceArticoloBase in Distinta Base
        /// <summary>
        /// AssegnaDefault does not assign this, so it stays 0 until a caller sets it.
        /// </summary>
        [DataMember]
        public int IdRevisioneDistintaBase { get; set; } //NUMBER NO   -1  SI --L'associazione Revisione di Distinta Base/Visimastro sul quale esplodere


        /// <summary>
        /// Must be called explicitly; neither construction nor deserialization runs it. It
        /// overwrites only the members listed here. TipoRigaParcella and the three distinta-base
        /// members keep their current values. Dates get DBHelper.NullDateValue rather than
        /// DateTime.MinValue. Quantita, FattoreConversione, IdRiga and NumeroRiga start at 1, not
        /// 0.
        /// </summary>
        public void AssegnaDefault()
        {
            
//Articolo  VARCHAR(20)   No           (5)
Articolo= string.Empty;
//CalcolaDisponibile  CHAR(1) NO 0 No  No  (6)
CalcolaDisponibile= false;
//Categoria   VARCHAR(5)  No           (7)
Categoria= string.Empty;
//Causale1    VARCHAR(5)  No           (8)
Causale1= string.Empty;
//Causale1_FlagQtaDisponibile   NUMBER(1) NO 0  No           (9)
Causale1_FlagQtaDisponibile= Segno.Nessuno;
//Causale1_MovimentoDaDepositoADeposito CHAR(1) NO 0    No           (10)
Causale1_MovimentoDaDepositoADeposito=false;
//Causale2    VARCHAR(5)  No           (11)
Causale2= string.Empty;
//Causale2_FlagQtaDisponibile   NUMBER(1) NO 0  No           (12)
Causale2_FlagQtaDisponibile=Segno.Nessuno;
//Causale2_MovimentoDaDepositoADeposito CHAR(1) NO 0    No           (13)
Causale2_MovimentoDaDepositoADeposito=false;
//ContoContabile  VARCHAR(25) NO        No  No  (14)
ContoContabile= string.Empty;
//DataCompetenza  DATE NO 01/01/1900 00:00:00 No  No  (18)
DataCompetenza= Pellarex.EstroAF.DBHelper.NullDateValue;
//DataDocumento   DATE NO 01/01/1900 00:00:00 No  No  (18)
DataDocumento= Pellarex.EstroAF.DBHelper.NullDateValue;
//DataListino DATE NO 01/01/1900 00:00:00 No  No  (16)
DataListino= Pellarex.EstroAF.DBHelper.NullDateValue;
//DataRegistrazione   DATE NO 01/01/1900 00:00:00 No  No  (18)
DataRegistrazione=Pellarex.EstroAF.DBHelper.NullDateValue;
//Deposito    VARCHAR(5)  No           (19)
Deposito=string.Empty;
//Deposito1   VARCHAR(5)  No           (19)
Deposito1= string.Empty;
//Deposito2   VARCHAR(5)  No           (20)
Deposito2= string.Empty;
//Descrizione VARCHAR(120)    No  No  No  (8)
Descrizione= "";
//EsplosioneAutomaticaRAEE    CHAR(1) NO 0  No           (16)
EsplosioneAutomaticaRAEE= false;
//FattoreConversione  NUMBER(15,6) NO 1 No    No  No  No  (17)
FattoreConversione=decimal.One;
//File    VARCHAR(60) No           NO Percorso esteso del file
File= string.Empty;
//GestisciDescrizioniAggiuntive   CHAR(1) NO 0  No           (49)
GestisciDescrizioniAggiuntive= false;
//IdListino  NUMBER(11)  NO    No           (9)
IdListino= 0;
//IdRiga  NUMBER(12)  NO 1  No           (10)
IdRiga= 1;
//ImportoSconto   NUMBER(12,6) NO 0 No    No  No  No  (13)
ImportoSconto=0;
//Iva VARCHAR(10) NO    No           (14)
Iva= string.Empty;
//NoScontoSuOmaggio   CHAR(1) NO 0  No           (22)
NoScontoSuOmaggio=false;
//NumeroRiga  NUMBER(4)  NO 1  No           (11)
NumeroRiga=1;
//NumeroSconti    NUMBER(1)  No           (19) 1..4
NumeroSconti=4;
//Proprieta   VARCHAR(10) NO        No  No  (15)
Proprieta= string.Empty;
//Quantita    NUMBER(20,6) NO 1 No    No  No  No  (18)
Quantita=1;
//SchemaImportazione  VARCHAR(60) No           (21)
SchemaImportazione= string.Empty;
//Sconto1,2,3,4   NUMBER(6,6)    No           (30  33      36  39)
Sconto1 =decimal.Zero;
// NumeroSconti above is 4, which matches the four discount slots reset here.
Sconto2 =decimal.Zero;
Sconto3 =decimal.Zero;
Sconto4 =decimal.Zero;
//SoggettoDichiarazioneIntento    CHAR(1) NO 0  No           (54)
SoggettoDichiarazioneIntento= false;
//IdDichiarazione NUMBER(11) DEFAULT 0   No           (55)
IdDichiarazione= 0; 
//IdDichiarazione2    NUMBER(11) DEFAULT 0  No           (56)
IdDichiarazione2= 0;
//TipoAnagrafica  NUMBER(1)  NO 2  No           (6)
TipoAnagrafica= TipoAnagrafica.Fornitore;
//TipoFamiglia    TINYINT NO 2
TipoFamiglia= Pellarex.Enum.TipoFamigliaDocumento.Visimastro;
//TipoGestioneDescrizioni NUMBER(1) NO 0
TipoGestioneDescrizioni= TipoGestioneDescrizioni.Nessuno;
//TipoRiga    NUMBER(1)  NO 2  No           (7)
TipoRiga= TipoRigaDocumento.Articolo;
//UnitaMisura VARCHAR(5)  No           (18)
UnitaMisura= string.Empty;
//ValoreUnitario  NUMBER(20,6) NO 0    No  No  No  (16)
ValoreUnitario=decimal.Zero;
//ValoreUnitarioIvato CHAR(1) NO 0  No           (17)
ValoreUnitarioIvato= false;
        }
    }
}
