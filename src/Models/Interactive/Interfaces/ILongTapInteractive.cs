namespace Assets.Scripts.Models.Interactive.Interfaces
{
    /// <summary>
    /// An object with its own action on a long tap; it takes priority over carrying.
    /// </summary>
    public interface ILongTapInteractive
    {
        void ByLongTapUse();
    }
}
