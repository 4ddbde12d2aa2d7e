namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Extensions of DataParameters.
    /// </summary>
    public static class DataParametersExtenstion
    {
        /// <summary>
        /// Adds to parameters, in place, each parameter of source whose name it does not hold yet
        /// (names compared ignoring case, as Contains does). A parameter already there keeps its
        /// value; callers that want the source's value remove theirs first.
        /// </summary>
        public static void Merge(this DataParameters parameters, DataParameters source)
        {
            if (source == null)
                return;

            foreach (DataParameter parameter in source)
            {
                if (!parameters.Contains(parameter.Name))
                    parameters.Add(parameter);
            }
        }
    }
}
