/*
 * Reads a fixed-asset class card and, on full reads, marks each subclass row as used when any
 * depreciating asset or any item master record references that subclass code. Browse-only reads
 * skip these checks.
 */
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Cespiti
{
    /// <summary>
    /// Engine di gestione Classe di Categoria di cespiti
    /// </summary>
    public class ClasseCespitiEngine : CardEngineBase
    {
        /// <summary>
        /// Costruttore
        /// </summary>
        protected ClasseCespitiEngine(string item)
            : base(item)
        {
        }

        /// <summary>
        /// Entita di business
        /// </summary>
        protected ClasseCespitiEntity Entity { get { return (ClasseCespitiEntity)mBusinessEntity; } }

        protected override Pellarex.EstroAF.AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);

            // Must follow base.Read, which fills SottoClasseRighe.
            ImpostaSottoclasseCepitiMovimentata(onlyBrowsing);

            return Entity;
        }

        /// <summary>
        /// Browse-only reads skip the check, so no count queries run for each row.
        /// </summary>
        private void ImpostaSottoclasseCepitiMovimentata(bool onlyBrowsing)
        {
            if (!onlyBrowsing)
            {
                foreach (SottoClasseCespitiRiga riga in Entity.SottoClasseRighe)
                {
                    SottoclasseMovimentata(riga);
                }
            }
        }

        /// <summary>
        /// Counts references in CSPCespitiInAmmortamento first. The item master is queried only
        /// when that count is zero. Example: 0 assets and 3 articles gives true, while 2 assets
        /// gives true without the second query.
        /// </summary>
        private void SottoclasseMovimentata(SottoClasseCespitiRiga riga)
        {
            DataParameters parameters = new DataParameters();
            StringBuilder query = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            int numeroMovimenti = 0;

            parameters.Add(new DataParameter("@codSottoclasse", DataType.String, riga.SottoClasseCespite));

            query.Append("SELECT COUNT(*) ");
            query.Append("FROM CSPCespitiInAmmortamento ");
            query.Append("WHERE CodSottoClasseCespite = @codSottoclasse ");

            // The scalar COUNT result is cast directly to int.
            numeroMovimenti = (int)db.ExecuteScalar(query.ToString(), parameters);

            if (numeroMovimenti == 0)
            {
                query.Clear();

                query.Append("SELECT COUNT(*) ");
                query.Append("FROM MAGAnagraficaArticoli ");
                query.Append("WHERE CodSottoClasseCespite = @codSottoclasse ");

                numeroMovimenti = (int)db.ExecuteScalar(query.ToString(), parameters);

                riga.CodiceMovimentato = (numeroMovimenti != 0);
            }
            else
            {
                riga.CodiceMovimentato = true;
            }
        }
    }
}
