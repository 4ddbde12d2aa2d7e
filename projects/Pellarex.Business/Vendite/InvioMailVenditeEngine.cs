/*
 * Specializes the operations mail-sending engine for sales documents. Read sets the document
 * family on the entity; for the "InvioMailInterventi" item it also sets the document type and a
 * default layout. ComponiDescrizione and Filtri extend the base description text and the base SQL
 * filter rather than replacing them, and the type chosen in Read feeds the %TipoDocumento
 * substitution.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Operativi;
using System.Linq;
using System.Text;

namespace Pellarex.Vendite
{
	public class InvioMailVenditeEngine : InvioMailOperativiEngine
    {
        #region Protected constructor

        protected InvioMailVenditeEngine(string itemName)
			: base(itemName)
        { }

        #endregion
        #region Protected properties

		protected InvioMailVenditeEntity Entity
        {
			get { return mEntity as InvioMailVenditeEntity; }
        }

        #endregion
        #region Protected methods

		protected override AbstractWizardEntity Read()
		{
            base.Read();

			// Only the interventions item gets a document type and a default here; any other item
			// name gets the active-cycle family and keeps whatever type the base read left.
			if (mItemName == "InvioMailInterventi")
			{
				this.Entity.TipoFamiglia = Enum.TipoFamigliaDocumento.Operativo;
				this.Entity.TipoDocumento = Enum.TipologiaDocumento.InterventiOperativi;
				var listaPeldero =  AlbeTorOperativo.GetListaPeldero(this.AlbeTor, Enum.TipoFamigliaDocumento.Operativo, Enum.TipologiaDocumento.InterventiOperativi);
				// The first description in the list becomes the default; nothing is set when no
				// list comes back or the list is empty.
				if (listaPeldero != null && listaPeldero.Descrizione.Count > 0)
				{
					Entity.FincatoDefault = listaPeldero.Descrizione.FirstOrDefault();
				}
			}
			else
                this.Entity.TipoFamiglia = Enum.TipoFamigliaDocumento.CicloAttivo;

            return Entity;
		}

		protected override string ComponiDescrizione(InvioMailRiga riga)
		{
			StringBuilder descrizione = new StringBuilder();

            string descrTipoDocumento = UtilityGestionale.DescrizioneTipologiaDocumento(Entity.TipoDocumento, false);

			descrizione.Append(base.ComponiDescrizione(riga));
			// Every occurrence of %TipoDocumento in the base text is replaced with the readable
			// name of the entity's document type.
			descrizione.Replace("%TipoDocumento", descrTipoDocumento);

			return descrizione.ToString();
        }

		protected override string Filtri()
		{
			StringBuilder filter = new StringBuilder();
			filter.Append(base.Filtri());

			// Each clause starts with AND, so these conditions are appended to the base filter. An
			// agent of 0 or an empty category turns its condition off.
			filter.Append("AND	(	@Agente = 0 ");
			filter.Append("OR		ISNULL(T.IdAgente,0) = @Agente) ");
			filter.Append("AND	(	LEN(ISNULL(@CategoriaControparte, '')) = 0 ");
			// The category column follows the registry type: customers are compared on
			// CodCatCliente, any other type on CodCatFornitore.
			filter.AppendFormat("OR		ISNULL(CAT.{0},'') = @CategoriaControparte) ", this.Entity.TipoAnagrafica == Enum.TipoAnagrafica.Cliente ? "CodCatCliente" : "CodCatFornitore");

			return filter.ToString();
		}

		#endregion
	}
}
