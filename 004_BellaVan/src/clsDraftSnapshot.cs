namespace BellaVan
{
    /// <summary>
    /// State of a draft being put back into a form. RestoringGrid is true while a draft refills a
    /// grid, so the grid's change handlers leave the restored values alone. The drafts kept by
    /// clsDraftRecovery carry a form's own state (IDraftForm) and do not refill grids themselves.
    /// </summary>
    internal static class clsDraftSnapshot
    {
        public static bool RestoringGrid;
    }
}
