/*
 * Tracks the progress of one craft job. SetData picks the item and sets the total time. PassedTime
 * then grows through Update or is rebuilt from wall-clock time by SetStartTime, and both paths are
 * scaled by SpeedCoeff.
 */
using System;
using Assets.Scripts.Models.Items;
using UnityEngine;

namespace Assets.Scripts.Models.CraftModels
{
    public class CurrentCraft
    {
        public string ItemName { get; private set; }
        public int ItemAmount { get; private set; }
        public float PassedTime { get; private set; }
        public float TotalTime { get; private set; }
        public float SpeedCoeff = 1;
        public DateTime StartTime { get; private set; }
        public ItemBase Item { get; private set; }

        public void SetData(string item, int amount)
        {
            ItemName = item;
            ItemAmount = amount;
            StartTime = DateTime.Now;
            Item = FactoryManager.ItemBasePool.GetItem(item);
            TotalTime = Item.CraftTime * amount;
            PassedTime = 0;
        }

        public void SetStartTime(DateTime dateTime, float speedCoeff = 1.0f)
        {
            StartTime = dateTime;
            // Real seconds since dateTime, scaled by the speed factor: 30 seconds at speedCoeff 2
            // gives 60.
            PassedTime = (float) (DateTime.Now.Subtract(dateTime).TotalSeconds) * speedCoeff;
            SpeedCoeff = speedCoeff;
        }

        /// <summary>
        /// A quarter of the unfinished share of the stack's price: price 100, amount 2 and half
        /// done gives ceil(25) = 25.
        /// </summary>
        public int GetSkipPrice() => Mathf.CeilToInt(Item.ShopPrice.Value * ItemAmount * (1f - GetTotalProgress()) * 0.25f);

        public void Update(float deltaTime) => PassedTime += deltaTime * SpeedCoeff;
        /// <summary>
        /// PassedTime is already scaled, so dividing by SpeedCoeff gives real seconds: total 60,
        /// passed 20 and coeff 2 gives 20.
        /// </summary>
        public float GetRemainingTime() => (TotalTime - PassedTime) / SpeedCoeff;
        public float GetTotalProgress() => PassedTime / TotalTime;
        public void SkipTimeFull() => PassedTime = TotalTime;
    }
}
