namespace TalvoDex
{
    /// <summary>
    /// Notice that a thesaurus update failed (frmMain.OnUpdateFailed), with the choice to try the
    /// download again.
    /// </summary>
    public sealed class frmUpdatesFailed : frmUpdatesAvailable
    {
        public frmUpdatesFailed(frmMain caller) : base(caller, "The thesaurus update failed.", "Retry")
        {
        }
    }
}
