using Assets.Scripts.Controllers.Characters.PlayerControllers;
using UnityEngine;

namespace Assets.Scripts.Models.Interactive.Interfaces
{
    /// <summary>
    /// An object the use button acts on. GlobalId is its key in WorldObjectsPool.
    /// </summary>
    public interface IBaseInteractive
    {
        GameObject MainGameObject { get; set; }

        int GlobalId { get; set; }

        bool Use(PlayerViewController pvc = null);
    }
}
