namespace Assets.Scripts.Models.SaveModels
{
    /// <summary>
    /// Every field is typed object, so this class fixes the field names without fixing any value
    /// type.
    /// </summary>
    public class PlayerSaveItemModelDummy
    {
        public object LogoutTs;                //реальная дата выключения игры
        public object CurrentCycleTime;        //время дня (не секундах)
        public object TotalSecondsPlayed;      
        public object LastAirDropDay;
        public object SaveVersion;

        public object OnBed;            //в кровати?

        public object CurrentScene;     //текущая локация

        public object Position;         //позиция и поворот
        public object Rotation;

        public object Stats;                    //статистика
        public object UpgradableStats;          //улучшаемый статистика
        public object RatingsValues;
        public object SavedCraft;
                                        
        public object PlayerInventory;          //инвентарь
        public object LearnedRecipes;           //список выученных рецептов

        public object Conditions;
        public object ScenesData;
    }
}
