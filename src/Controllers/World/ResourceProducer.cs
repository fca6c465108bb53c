/*
 * A mineable world object that rolls item stocks and a per-hit yield from its template in Init,
 * then hands out resources when hit. Each hit with a mining tool picks one stocked item at random
 * and draws up to ProductSize times the mining factor from it via Produce. The drawn items go to
 * the player's inventory, and the hit also raises achievements and skills. An exhausted item is
 * removed from Products. When the list is empty and the template allows it, the object unregisters
 * from the spawner, sets OnDestroyState and destroys itself a second later. Hit relies on _player
 * and Products that Init sets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Base;
using Assets.Scripts.Models.Items;
using UnityEngine;

namespace Assets.Scripts.Controllers.World
{
	public class ResourceProducer : HitableProducer
	{
		public ResourceProducerType ProducerType;
		private bool _initialized;
		private double _timeToRefresh;
		private PlayerViewController _player;

		public override List<KeyValuePair<ItemBase, int>> Products { get; set; }
		public override int ProductSize { get; set; }
		public int GlobalId { get; set; }
		public bool OnDestroyState { get; set; }
		public bool SelfDestroyWhenEmpty { get; set; }

		public override void Init(GameManager gameManager)
		{
			base.Init(gameManager);
			SetSettings();
			_initialized = true;
			_player = gameManager.LevelManager.Player;
		}

		public override void Hit(ItemBase weaponItem, float miningFactor)
		{
			var tool = weaponItem as ItemTool;
			// Non-tool weapons and an empty producer give nothing and show no message.
			if (tool == null || Products.Count <= 0)
				return;
			if (!tool.IsMining)
			{
				_player.PlayerUiController.ShowLogText(Localization.Get("wrong_mining_instrument"));
				return;
			}
			// The int overload excludes the upper bound, so idx stays within 0..Count-1.
			var idx = UnityEngine.Random.Range(0, Products.Count);
			var product = Products[idx];
			// Example: ProductSize 3 with factor 1.5 gives floor(4.5) = 4; a factor of 0.2 gives
			// 0, which leaves the stock unchanged.
			var count = (int)Math.Floor(ProductSize*miningFactor);
			var res = Produce(product, idx, count);
			if (res == null || res.Amount <= 0)
				return;
			_player.InventoryController.PlayerInventory.AddItem(res);
			_player.PlayerUiController.ShowItemAddedText(res);
			// Wood is checked first, so a name list holding both counts only toward Lumberjack.
			if (res.Item.Names.Contains("Wood"))
				GameManager.DataManager.SocialManager.AchievementsController.Increment(AchievementType.Lumberjack, res.Amount);
			else if (res.Item.Names.Contains("Stone"))
				GameManager.DataManager.SocialManager.AchievementsController.Increment(AchievementType.Miner, res.Amount);
			// Every successful hit grants these fixed skill points.
			_player.PlayerStatsController.Skills.UpgradableStats["Strength"].AddPoints(0.05f);
			_player.PlayerStatsController.Skills.UpgradableStats["Agility"].AddPoints(0.025f);
		}

		public override MaterialType GetMaterialType()
		{
			// Only Tree and WoodLogs map to wood; every other producer type reports stone.
			return ProducerType == ResourceProducerType.Tree || ProducerType == ResourceProducerType.WoodLogs ?
				MaterialType.Wood: MaterialType.Stone;
		}

		/// <summary>
		/// Example: a stock of 5 with count 3 keeps 2 and returns 3; with count 7 the count is
		/// clamped to 5 and the entry is removed. Null comes back only when the stored amount is
		/// already zero or less.
		/// </summary>
		public override ItemHolder Produce(KeyValuePair<ItemBase, int> item, int idx, int count)
		{
			if (item.Value > 0)
			{
				var restAmount = item.Value - count;
				if (restAmount <= 0)
				{
					count = item.Value;
					// Removing the entry shifts later indices, which is harmless because idx is
					// not reused after this call.
					Products.RemoveAt(idx);
					DestroyEmptyIfNeeded();
				}
				else
					Products[idx] = new KeyValuePair<ItemBase, int>(item.Key, restAmount);
				return new ItemHolder(item.Key, count);
			}

			DestroyEmptyIfNeeded();
			return null;
		}

		public void DestroyObject()
		{
			Destroy(gameObject);
		}

		private void DestroyEmptyIfNeeded()
		{
			// Self-destruction starts only if the template enabled it and no products remain.
			if (!SelfDestroyWhenEmpty || Products.Count > 0)
				return;
			StartCoroutine(SelfDestroy());
		}

		private void SetSettings()
		{
			var prodTemplate = FactoryManager.ResourceProducerTemplatesPool.GetTemplate(ProducerType);
			Products = new List<KeyValuePair<ItemBase, int>>();
			foreach (var resource in prodTemplate.Resources)
			{
				// For int arguments Max is exclusive, so amounts fall in Min..Max-1.
				var num = UnityEngine.Random.Range(resource.Value.Min, resource.Value.Max);
				Products.Add(new KeyValuePair<ItemBase, int>(FactoryManager.ItemBasePool.GetItem(resource.Key), num));
			}

			ProductSize = UnityEngine.Random.Range(prodTemplate.ProductSize.Min, prodTemplate.ProductSize.Max);
			SelfDestroyWhenEmpty = prodTemplate.SelfDestroyWhenEmpty;
		}

		private IEnumerator SelfDestroy()
		{
			// The spawner is detached at once, and OnDestroyState stays set during the one-second
			// wait before the object is destroyed.
			GameManager.LevelManager.WorldObjectsCreator.RemoveResourceSpawner(this);
			OnDestroyState = true;
			yield return new WaitForSeconds(1);
			DestroyObject();
		}
	}
}
