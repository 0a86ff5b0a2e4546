/*
 * Declares HistDbAccessor, which inherits everything from HistoryAccessor and adds no members.
 */
namespace Talsaro.App.HistManager
{
    #region HistDbAccessor, HistoryAccessor les classes d'accès pour consulter la base d'histogrammes

    public class HistDbAccessor : HistoryAccessor
    {
        /// <summary>
        /// Does nothing itself; it implicitly calls HistoryAccessor's parameterless constructor.
        /// </summary>
        public HistDbAccessor()
        {
        }
    }
    #endregion
}
