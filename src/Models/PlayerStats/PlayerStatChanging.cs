/*
 * Tracks one player stat loaded from JSON. The stat moves by direct changes or over time, is
 * clamped to its range, and reports state changes through OnStateChange. Both update methods end
 * in CheckValue, which picks Zero, Low or Normal from where the value sits against MinValue,
 * LowValue and MaxValue. A non-negative change speed treats low values as bad, and a negative one
 * treats high values as bad. The callback fires only when the state actually changes.
 */
using System;

namespace Assets.Scripts.Models.PlayerStats
{
	public class PlayerStatChanging
	{
		public string StatName;
		public string StatNameLocalized;
		public string StatIcon;

		public float MinValue;
		public float LowValue;
		public float MaxValue;

		public float CurrentValue;
		public float DefaultValue;

		public float BaseChangeSpeed;

		public PlayerStatState CurrentState;
		public Action<PlayerStatState> OnStateChange;

		public PlayerStatChanging()
		{
			
		}

		public void Initialize(JSONObject statJson)
		{
			StatName = statJson["name"].str;
			StatNameLocalized = statJson["localized_name"].str;
			StatIcon = statJson["icon"].str;
			MinValue = statJson["min_value"].n;
			MaxValue = statJson["max_value"].n;
			LowValue = statJson["low_value"].n;
			DefaultValue = statJson["default_value"].n;
			BaseChangeSpeed = statJson["change_speed"].n;

			// The value starts at its default but the state does not. CurrentState stays at its
			// enum default until the first update runs CheckValue.
			CurrentValue = DefaultValue;
		}

		public void UpdateStat(float changeAmount)
		{
			CurrentValue += changeAmount;
			CheckValue();
		}

		public void UpdateOnTime(float deltaTime)
		{
			// Time drains the stat at BaseChangeSpeed per unit. Example: a speed of 2 with
			// deltaTime 0.5 subtracts 1. A negative speed raises the value instead.
			CurrentValue -= deltaTime * BaseChangeSpeed;
			CheckValue();
		}

		private void CheckValue()
		{
			// Example with Min 0, Low 20, Max 100 and speed at least 0: -5 is clamped to 0 and
			// becomes Zero, 15 becomes Low, and 120 is clamped to 100 and becomes Normal.
			if (BaseChangeSpeed >= 0)
			{
				if (CurrentValue <= MinValue)
				{
					CurrentValue = MinValue;

					if (CurrentState != PlayerStatState.Zero)
					{
						CurrentState = PlayerStatState.Zero;
						SendStateUpdate();
					}
				}
				else if (CurrentValue > MinValue && CurrentValue <= LowValue)
				{
					if (CurrentState != PlayerStatState.Low)
					{
						CurrentState = PlayerStatState.Low;
						SendStateUpdate();
					}
				}
				else if (CurrentValue > LowValue)
				{
					if (CurrentValue > MaxValue)
						CurrentValue = MaxValue;

					if (CurrentState != PlayerStatState.Normal)
					{
						CurrentState = PlayerStatState.Normal;
						SendStateUpdate();
					}
				}
			}
			else
			{
				// With a negative speed the scale is mirrored. Above MaxValue is clamped and
				// counts as Zero, from LowValue up to below MaxValue is Low, and below LowValue is
				// Normal, with values under MinValue raised to MinValue.
				if (CurrentValue > MaxValue)
				{
					CurrentValue = MaxValue;

					if (CurrentState != PlayerStatState.Zero)
					{
						CurrentState = PlayerStatState.Zero;
						SendStateUpdate();
					}
				}
				else if (CurrentValue < MaxValue && CurrentValue >= LowValue)
				{
					if (CurrentState != PlayerStatState.Low)
					{
						CurrentState = PlayerStatState.Low;
						SendStateUpdate();
					}
				}
				else if (CurrentValue < LowValue)
				{
					if (CurrentValue < MinValue)
						CurrentValue = MinValue;

					if (CurrentState != PlayerStatState.Normal)
					{
						CurrentState = PlayerStatState.Normal;
						SendStateUpdate();
					}
				}
			}
		}

		private void SendStateUpdate()
		{
			// The null check lets a stat with no subscriber still update its state.
			OnStateChange?.Invoke(CurrentState);
		}

	}
}
