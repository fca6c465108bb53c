/*
 * Pools arrow objects under one shared root. CreateArrow hands back the first pooled arrow whose
 * controller reports free, and instantiates a new arrow from the item's prefab only when none is
 * free. Initialize must run first, because new arrows are parented to the root it creates.
 */
using Assets.Scripts.Models.Items.SpecialItems;
using UnityEngine;
using System.Collections.Generic;
namespace Assets.Scripts.Controllers.WeaponControllers
{
    public class ArrowPoolController : MonoBehaviour
  {
    private GameManager _gameManager;
    private List<ArrowController> _arrowList = new List<ArrowController>();
    private GameObject _arrowsRoot;
    /// <summary>
    /// Local scale of the most recently instantiated arrow; reused arrows are reset to it.
    /// </summary>
    private Vector3 _initScaleVec;

    public void Initialize(GameManager gameManager)
    {
      _gameManager = gameManager;
      _arrowsRoot = new GameObject("ArrowsRoot");
      _arrowsRoot.transform.position = Vector3.zero;
      _arrowsRoot.transform.rotation = Quaternion.identity;
    }
    public ArrowController CreateArrow(ItemArrow itemArrow)
    {
      // Any free arrow is reused whatever prefab it came from; only its item is swapped.
      ArrowController freeArrowController = GetFreeArrowFromPool();
      if (freeArrowController != null)
      {
        freeArrowController.gameObject.transform.localScale = _initScaleVec;
        freeArrowController.BaseArrowItem = itemArrow;
        return freeArrowController;
      }

      GameObject newArrowGo = GameResourcesManager.InstantiateFromReference(itemArrow.Prefab, null, false);
      this._initScaleVec = newArrowGo.transform.localScale;
      ArrowController arrow = newArrowGo.GetComponent<ArrowController>();
      arrow.BaseArrowItem = itemArrow;
      arrow.SetRoot(_arrowsRoot.transform);
      // Nothing in this class removes arrows, so the pool only grows.
      _arrowList.Add(arrow);
      return arrow;
    }
        
    private ArrowController GetFreeArrowFromPool()
    {
      foreach (var arrowController in _arrowList) 
        if (arrowController.IsFree)
          return arrowController;
        
      return null;
    }
  }
}
