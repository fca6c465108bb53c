/*
 * Stores an int as text shifted by DataManager.RandomInt, so the plain value is not kept in
 * memory; reading subtracts the offset again.
 */
using Assets.Scripts.Controllers.MainManagers;

namespace Assets.Scripts.Tools.LockedData
{
  public class LockedInt
  {
    private string _value;

    public int Value
    {
      get
      {
        // An unset value reads as 0 and is filled with the bare offset, which later decodes to 0.
        if (string.IsNullOrEmpty(_value))
        {
          _value = DataManager.RandomInt.ToString();
          return 0;
        }
        return int.Parse(_value) - DataManager.RandomInt;
      }
      set { _value = (value + DataManager.RandomInt).ToString(); }
    }
  }
}
