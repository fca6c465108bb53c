/*
 * Item flagged consumable whose five stat effects are public and start at zero; it passes null to
 * the ItemBase constructor.
 */
namespace Assets.Scripts.Models.Items
{
    public class ItemConsumable : ItemBase
    {

        public int HungerEffect;
        public int ThirstEffect;
        public int HealthEffect;
        public int EnergyEffect;
        public int ComfortEffect;

        public ItemConsumable() : base(null)
        {
            HungerEffect = 0;
            ThirstEffect = 0;
            HealthEffect = 0;
            EnergyEffect = 0;
            ComfortEffect = 0;
            IsConsumable = true;
        }
    }
}
