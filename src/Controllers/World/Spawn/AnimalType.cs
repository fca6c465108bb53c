namespace Assets.Scripts.Controllers.World.Spawn
{
    /// <summary>
    /// Kind of animal to spawn; key of its template. None spawns nothing.
    /// </summary>
    public enum AnimalType
    {
        None,
        Bear,
        Boar,
        Deer,
        Rabbit,
        Wolf,
        Fox,
        Zombie
    }
}
