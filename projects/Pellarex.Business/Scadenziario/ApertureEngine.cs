/*
 * Loads the instalments of an opening for one document row into a modal entity, choosing the
 * source from the parameters. Full regeneration keeps only the generated apertures with the
 * requested IdRiga and then queries COGScadenze for each instalment's closing amounts. Otherwise
 * the source is, in that order of precedence, GetScadenzeRigaZero, the rows passed in by the
 * caller, or the data layer reading the stored document. Whatever the source, the rows end up
 * sorted by NumeroRata, and the payment condition for CodicePagamento is attached.
 */
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;
using System.Linq;
using Pellarex.Scadenziario;

namespace Pellarex.Scadenziario
{	
	public class ApertureEngine : ModalEngineBase
	{
		#region == Constructor ==	
		protected ApertureEngine(string name)
			: base(name)
		{
		}
		#endregion

		public ApertureEntity Entity
		{ get { return mEntity as ApertureEntity; } }

		#region == Override Methods ==
		protected override AbstractModalEntity Read(GenericParamEntity param)
		{
			mEntity = base.Read(param);
			// `as` yields null for any other parameter type, and the next line then throws
			// NullReferenceException, so callers must pass a ParametriScadenzeApertura.
			Entity.ParametriGenerazioneScadenze = param as ParametriScadenzeApertura;
            var righeScadenze = new List<RigaScadenza>();
            if (Entity.ParametriGenerazioneScadenze.RigeneraRighe)
            {
                righeScadenze = AlbeTorScadenze.GetScadenze(this.AlbeTor, Entity.ParametriGenerazioneScadenze).Aperture
                    .Where(a => a.IdRiga == Entity.ParametriGenerazioneScadenze.IdRiga).OrderBy(a => (short)a.NumeroRata).ToList();
                // Only regenerated rows get their closing amounts recalculated; rows from the
                // other sources keep the amounts they already carry.
                RecuperaImportiChiusure(righeScadenze, Entity.ParametriGenerazioneScadenze.TipoAnagrafica);
            }
            else
            {
                if (Entity.ParametriGenerazioneScadenze.RigeneraRataZero)
                {
                    righeScadenze = AlbeTorScadenze.GetScadenzeRigaZero(this.AlbeTor, Entity.ParametriGenerazioneScadenze).Aperture;
                }
                else
                {
                    // A null or empty list from the caller falls through to the data-layer read.
                    if(Entity.ParametriGenerazioneScadenze.RigheScadenze != null && Entity.ParametriGenerazioneScadenze.RigheScadenze.Count() != 0)
                    {
                        righeScadenze = Entity.ParametriGenerazioneScadenze.RigheScadenze;
                    }
                    else
                    {
                        righeScadenze = CreateDataLayer<ScadenzeDataLayer>("ScadenzeDataLayer").
                        ReadAperture(Entity.ParametriGenerazioneScadenze.TipoDocumento, Entity.ParametriGenerazioneScadenze.IdDocumento,
                        Entity.ParametriGenerazioneScadenze.IdRiga).Aperture;
                    }
                }
            }

            Entity.RigheScadenze = new ObservableList<RigaScadenza>((from a in righeScadenze
                                                                          orderby a.NumeroRata
                                                                          select a).ToList());

            Entity.CondizionePagamentoEDI = Common.AlbeTorCommon.GetCondizionePagamento(this.AlbeTor, Entity.ParametriGenerazioneScadenze.CodicePagamento);

            return Entity;
		}

        private void RecuperaImportiChiusure(List<RigaScadenza> righeScadenze, TipoAnagraficaOperativa tipoAnagrafica)
        {
            foreach(RigaScadenza riga in righeScadenze)
            {
                // Runs one query per instalment: closing rows point back through LinkApertura and
                // RataApertura, so IdScadenza plus NumeroRata selects this instalment's closures.
                // The rows are updated in place.
                var sql = $@"SELECT ImportoDare, ImportoAvere, ImportoDareVB, ImportoAvereVB FROM COGScadenze
                                WHERE LinkApertura= {riga.IdScadenza} and RataApertura = {riga.NumeroRata}";
                var chiusure = DataDBFactory.DBCreate().ExecuteRead<List<RigaScadenza>>(sql);
                AssegnaImportiChiusure(chiusure, riga, tipoAnagrafica);
            }
        }

        /// <summary>
        /// In both branches saldo is the absolute Dare–Avere difference, and the VB balance
        /// subtracts on the same side as the non-VB one. Closures are summed on the side opposite
        /// the opening: Avere when the instalment has Dare, otherwise Dare. For example, Dare 100
        /// and Avere 0 with closures of Avere 30 and 20 give saldo 100, closed 50 and SaldoChiusura
        /// 50. With no closures the whole saldo stays open.
        /// </summary>
        private void AssegnaImportiChiusure(List<RigaScadenza> chiusure, RigaScadenza riga, TipoAnagraficaOperativa tipoAnagrafica)
        {
            decimal saldo = 0;
            decimal saldoVB = 0;
            decimal importoChiusura = 0;
            decimal importoChiusuraVB = 0;

            if(tipoAnagrafica == TipoAnagraficaOperativa.Cliente)
            {
                if(riga.ImportoDare >= riga.ImportoAvere)
                {
                    saldo = riga.ImportoDare - riga.ImportoAvere;
                    saldoVB = riga.ImportoDareVB - riga.ImportoAvereVB;
                }
                else
                {
                    saldo = riga.ImportoAvere - riga.ImportoDare;
                    saldoVB = riga.ImportoAvereVB - riga.ImportoDareVB;
                }
            }
            else
            {
                if (riga.ImportoAvere >= riga.ImportoDare)
                {
                    saldo = riga.ImportoAvere - riga.ImportoDare;
                    saldoVB = riga.ImportoAvereVB - riga.ImportoDareVB;
                }
                else
                {
                    saldo = riga.ImportoDare - riga.ImportoAvere;
                    saldoVB = riga.ImportoDareVB - riga.ImportoAvereVB;
                }
            }

            if (riga.ImportoDare != 0)
            {
                importoChiusura = chiusure.Sum(a => a.ImportoAvere);
                importoChiusuraVB = chiusure.Sum(a => a.ImportoAvereVB);
            }
            else
            {
                importoChiusura = chiusure.Sum(a => a.ImportoDare);
                importoChiusuraVB = chiusure.Sum(a => a.ImportoDareVB);
            }
            riga.ImportoChiusura = importoChiusura;
            riga.ImportoChiusuraVB = importoChiusuraVB;

            // The NoProvv fields receive the same values as the overall closure and balance
            // fields; no split between kinds of entries is made here.
            riga.ImportoChiusuraNoProvv = importoChiusura;
            riga.ImportoChiusuraNoProvvVB = importoChiusuraVB;

            riga.SaldoChiusuraNoProvv = saldo - importoChiusura;
            riga.SaldoChiusuraNoProvvVB = saldoVB - importoChiusuraVB;
            riga.SaldoChiusura = saldo - importoChiusura;
            riga.SaldoChiusuraVB = saldoVB - importoChiusuraVB;
            
        }
        #endregion		
	}
}
