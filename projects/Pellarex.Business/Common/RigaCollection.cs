using Pellarex.EstroAF;
using System.Collections;

namespace Pellarex.Common
{
    /// <summary>
    /// View with a current position over a document's row list (the list GetRigheDocumento returns).
    /// The rows stay in that list: every change goes to it.
    /// </summary>
    public class RigaCollection<T> where T : RigaDocumentoBase
    {
        private readonly IList mRighe;

        public RigaCollection(IList righe)
        {
            mRighe = righe;
        }

        /// <summary>
        /// The underlying row list.
        /// </summary>
        internal IList Righe
        {
            get { return mRighe; }
        }

        /// <summary>
        /// Position of the current row; -1 before the first row.
        /// </summary>
        public int CurrentPosition { get; private set; } = -1;

        /// <summary>
        /// Index of the row whose IdRiga equals id; ItemIndex is -1 when no row has it.
        /// </summary>
        public RigaTrovata FindByIdIndex(object id)
        {
            for (int i = 0; i < mRighe.Count; i++)
            {
                if (Equals(((T)mRighe[i]).IdRiga, id))
                    return new RigaTrovata(i);
            }
            return new RigaTrovata(-1);
        }

        public void RemoveAt(int index)
        {
            mRighe.RemoveAt(index);
        }

        public void MoveCurrentToPosition(int position)
        {
            CurrentPosition = position;
        }

        public void MoveCurrentToFirst()
        {
            CurrentPosition = mRighe.Count > 0 ? 0 : -1;
        }

        /// <summary>
        /// Creates an empty row through the list and puts it at the current position (at the end
        /// when the position is past the last row); the new row becomes the current one.
        /// </summary>
        public T AddNew()
        {
            T riga = (T)((IObservableSlave1N)mRighe).CreateRow();
            int position = CurrentPosition >= 0 && CurrentPosition < mRighe.Count ? CurrentPosition : mRighe.Count;
            mRighe.Insert(position, riga);
            CurrentPosition = position;
            return riga;
        }

        public class RigaTrovata
        {
            public RigaTrovata(int itemIndex)
            {
                ItemIndex = itemIndex;
            }

            public int ItemIndex { get; private set; }
        }
    }
}
