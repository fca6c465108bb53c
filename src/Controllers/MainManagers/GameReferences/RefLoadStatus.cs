/*
 * Steps of loading references: fetching info, loading and writing the file, failure, abort.
 */
namespace Assets.Scripts.Controllers.MainManagers.GameReferences
{
    public enum RefLoadStatus
    {
        None,
        LoadingRefsInfo,
        RefsInfoReady,
        RefsFileLoading,
        RefsFileLoaded,
        RefsFileWritten,
        RefsLoadFailed,
        Abort
    }
}
