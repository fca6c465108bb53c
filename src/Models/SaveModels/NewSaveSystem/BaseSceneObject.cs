/*
 * Base component for scene objects in the save system; unless overridden, GetModel returns null
 * and SetModel ignores the model it is given.
 */
using UnityEngine;
using Assets.Scripts.Models.SaveModels.NewSaveSystem;

namespace Assets.Scripts.Models.SaveModels.NewSaveSystem
{
    public abstract class BaseSceneObject : MonoBehaviour
    {
        public virtual BaseSceneSaveModel GetModel()
        {
            return null;
        }

        public virtual void SetModel(BaseSceneSaveModel saveModel)
        {
        }
    }
}
