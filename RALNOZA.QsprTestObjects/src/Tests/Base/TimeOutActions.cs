namespace RALNOZA.QsprTestObjects.Tests.Base
{
    /// <summary>
    /// What happens when a test or folder runs past its time-out: nothing, abort the tree, or abort
    /// only this test or folder and go on.
    /// </summary>
    public enum TimeOutActions
    {
        None,
        Abort,
        AbortAndContinue
    }
}
