using System;
using UnityEngine;

/// <summary>
/// The 16 player cars: "playerCar1" to "playerCar16", index 0 to 15. Car selection unlocks a car that
/// is bought or whose money_to_unlock the player's points have reached.
/// </summary>
public class QueryCars : MonoBehaviour {

	public enum infotype { minrpm, rpm, torque, gearshiftrate, gametopspeed, traction }

	public int getMoneyToUnlockCar(string carId)
	{
		return Convert.ToInt32(GameDatabase.Scalar("SELECT money_to_unlock FROM cars WHERE id = @p0", carId) ?? 0);
	}

	public void setActiveCar(int idx)
	{
		GameDatabase.Execute("UPDATE cars SET active = CASE WHEN idx = @p0 THEN 1 ELSE 0 END", idx);
	}

	public int getActiveCar()
	{
		return Convert.ToInt32(GameDatabase.Scalar("SELECT idx FROM cars WHERE active = 1") ?? 0);
	}

	public int isPurchasedCar(string carId)
	{
		return Convert.ToInt32(GameDatabase.Scalar("SELECT purchased FROM cars WHERE id = @p0", carId) ?? 0);
	}

	public float getTopSpeed(string carId)
	{
		return Convert.ToSingle(GameDatabase.Scalar("SELECT topspeed FROM cars WHERE id = @p0", carId) ?? 0);
	}

	public float getValueCarInfo(int idx, infotype info)
	{
		// The column is the enum's own name, never text from outside.
		return Convert.ToSingle(GameDatabase.Scalar("SELECT " + info + " FROM cars WHERE idx = @p0", idx) ?? 0);
	}

	public CarsTags getCarInfo(int idx)
	{
		return GameDatabase.Rows(r => new CarsTags {
			brand = r.GetString(0), model = r.GetString(1), topspeed = r.GetInt32(2), power = r.GetInt32(3),
			rpm = r.GetInt32(4), tires = r.GetInt32(5), traction = (RCCCarControllerV2.WheelType)r.GetInt32(6)
		}, "SELECT brand, model, topspeed, power, rpm, tires, traction FROM cars WHERE idx = @p0", idx)[0];
	}

	public void purchaseAllCars()
	{
		GameDatabase.Execute("UPDATE cars SET purchased = 1");
	}
}
