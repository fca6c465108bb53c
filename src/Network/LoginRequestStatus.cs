/*
 * Stages of a login request: started, user not found, logged in.
 */
namespace Assets.Scripts.Network
{
    public enum LoginRequestStatus
    {
        Started,
        UserNotFound,
        LoggedIn
    }
}
