/*
 * Kinds of scene save record; each writes its name as "type".
 */
namespace Assets.Scripts.Models.SaveModels.NewSaveSystem
{
    public enum SaveModelType
    {
        ElectricalControlUnit,
        ElectricConsumer,
        ElectricSwitch,
        FuelTank,
        GasGenerator
    }
}
