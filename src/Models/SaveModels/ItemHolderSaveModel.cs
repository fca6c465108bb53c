/*
 * Holds one item stack's save data and converts it to and from JSON. The JSON constructor requires
 * ItemName and Amount. It uses 0 for AmmoAmount, Condition and FluidAmount when those fields are
 * absent, so saves lacking them still load. GetSerializedJson writes all five.
 */
namespace Assets.Scripts.Models.SaveModels
{
	public class ItemHolderSaveModel
	{
		public string ItemName;
		public int Amount;
		public int AmmoAmount;
		public float Condition;
		public float FluidAmount;

		public ItemHolderSaveModel()
		{
			
		}

		public ItemHolderSaveModel(JSONObject jsonObject)
		{
			ItemName = jsonObject["ItemName"].str;
			// The JSON number is truncated to int, so 3.9 loads as 3.
			Amount = (int)jsonObject["Amount"].n;
			AmmoAmount = !jsonObject.HasField("AmmoAmount") ? 0 : (int)jsonObject["AmmoAmount"].n;
			Condition = !jsonObject.HasField("Condition") ? 0 : jsonObject["Condition"].n;
			FluidAmount = !jsonObject.HasField("FluidAmount") ? 0 : jsonObject["FluidAmount"].n;
		}

		public JSONObject GetSerializedJson()
		{
			JSONObject jobj = new JSONObject();
			jobj.AddField("ItemName", ItemName);
			jobj.AddField("Amount", Amount);
			jobj.AddField("AmmoAmount", AmmoAmount);
			jobj.AddField("Condition", Condition);
			jobj.AddField("FluidAmount", FluidAmount);

			return jobj;
		}
	}
}
