/*
 * Names the reference data sets, from paths and shop to animals and stats; values follow
 * declaration order, Paths 0 to SaveGameTest 13.
 */
namespace Assets.Scripts.Controllers.MainManagers.GameReferences
{
    public enum ReferencesNames
    {
        Paths,
        MoneyShop,
        Items,
        PlayerInitialData,
        TestConfiguration,
        ProducerTemplates,
        PlantsData,
        GameSettingsPresets,
        GameWorldTimeData,
        DailyBonus,
        Animals,
        BaseBuildings,
        PlayerStats,
        SaveGameTest
    }
}
