/*
 * Save record for an item-processing state: the names of the fuel and the processed item, plus
 * burn and conversion timers and a progress flag. GetSerializedJson writes a JSONObject and the
 * JSONObject constructor reads one back. In both directions the literal "none" stands for a
 * missing item name.
 */
namespace Assets.Scripts.Models.SaveModels
{
  public class ItemProcessingSaveModel
	{
    public string ItemFuel;
    public string ItemProcessing;
    public float FullFuelBurnTime;
    public float CurrentFuelBurnTime;
    public float FullResourceConversionTime;
    public float CurrentResourceConversionTime;
    public bool OnProgress;

    public ItemProcessingSaveModel()
    {
      
    }

    public ItemProcessingSaveModel(JSONObject jsonObject)
    {
      if (jsonObject.HasField("ItemFuel"))
      {
        // An absent key leaves the field null, "none" also maps to null, and any other string is
        // kept.
        string val = jsonObject["ItemFuel"].str;
        if (val == "none")
          ItemFuel = null;
        else
          ItemFuel = val;
      }

      if (jsonObject.HasField("ItemProcessing"))
      {
        string val = jsonObject["ItemProcessing"].str;
        if (val == "none")
          ItemProcessing = null;
        else
          ItemProcessing = val;
      }

      // Unlike the names, the numeric and flag fields are read without a presence check.
      FullFuelBurnTime = jsonObject["FullFuelBurnTime"].n;
      CurrentFuelBurnTime = jsonObject["CurrentFuelBurnTime"].n;
      FullResourceConversionTime = jsonObject["FullResourceConversionTime"].n;
      CurrentResourceConversionTime = jsonObject["CurrentResourceConversionTime"].n;
      OnProgress = jsonObject["OnProgress"].b;
    }

    public JSONObject GetSerializedJson()
    {
      var json = new JSONObject();

      // Null and empty names both become "none", so an empty name reads back as null.
      if (!string.IsNullOrEmpty(ItemFuel))
        json.AddField("ItemFuel", ItemFuel);
      else 
        json.AddField("ItemFuel", "none");

      if(!string.IsNullOrEmpty(ItemProcessing))
        json.AddField("ItemProcessing", ItemProcessing);
      else 
        json.AddField("ItemProcessing", "none");

      json.AddField("CurrentFuelBurnTime", CurrentFuelBurnTime);
      json.AddField("FullFuelBurnTime", FullFuelBurnTime);
      json.AddField("CurrentResourceConversionTime", CurrentResourceConversionTime);
      json.AddField("FullResourceConversionTime", FullResourceConversionTime);
      json.AddField("OnProgress", OnProgress);

      return json;
    }
	}
}
