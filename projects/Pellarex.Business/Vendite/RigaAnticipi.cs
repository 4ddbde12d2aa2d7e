/*
 * Maps four columns, ServizioPrepagato, Importo, IdAnagrafica and CodDivisa, onto an updatable
 * entity through plain get/set properties with no logic of their own.
 */
using Pellarex.EstroAF;
using System;

namespace Pellarex.Vendite
{
    public class RigaAnticipi : AbstractUpdatableEntity
    {
        [Column(Name = "ServizioPrepagato")]
        public String ServizioPrepagato { set; get; }

        [Column(Name = "Importo")]
        public Decimal Importo { set; get; }

        [Column(Name = "IdAnagrafica")]
        public Int32 IdAnagrafica { set; get; }

        [Column(Name = "CodDivisa")]
        public String CodDivisa { set; get; }
    }
}
