using System.Collections.Generic;
using UnityEngine;

public class QueryCarcolors : MonoBehaviour {

	public List<Carcolors> getColorsOfCar(int idx)
	{
		return GameDatabase.Rows(r => new Carcolors { number = r.GetInt32(0), color = r.GetString(1) },
			"SELECT number, color FROM carcolors WHERE car = @p0 ORDER BY number", idx);
	}
}
