/*
 * Hand animation kinds, from Idle through Custom; Idle is the default.
 */
namespace Assets.Scripts.Models.PlayerItems
{
    public enum HandsAnimationType
    {
        Idle,
        Attack,
        Reload,
        Run,
        Show,
        Custom
    }
}
