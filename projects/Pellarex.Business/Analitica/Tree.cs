using System.Collections.Generic;
namespace Pellarex.Analitica
{
    public class Tree
    {
        public string CodTree { get; set; }
    }
    /// <summary>
    /// Two trees are equal when their CodTree values match. The same reference or two nulls count
    /// as equal, and a null never equals a non-null tree.
    /// </summary>
    internal class TreeCompare : IEqualityComparer<Tree>
    {
        public TreeCompare(string x, string y)
        {
        }

        public bool Equals(Tree x, Tree y)
        {
            //Check whether the compared objects reference the same data.
            if (ReferenceEquals(x, y)) return true;
            //Check whether any of the compared objects is null.
            if (x is null || y is null)
                return false;
            //Check whether the trees' codes are equal.
            return x.CodTree == y.CodTree;
        }

        /// <summary>
        /// Trees with equal CodTree always give equal hash codes, as Equals requires. A null tree
        /// hashes to 0.
        /// </summary>
        public int GetHashCode(Tree tree)
        {
            //Check whether the object is null
            if (tree is null) return 0;
            //Get hash code for the CodTree field if it is not null.

            int hashTreeId = tree.CodTree is null ? 0 : tree.CodTree.GetHashCode();
            //Get hash code for the CodTree field.
            int hashId = tree.CodTree is null ? 0 : tree.CodTree.GetHashCode();
            //Calculate the hash code for the tree.
            return (int)(hashTreeId ^ hashId);
        }
    }

}
