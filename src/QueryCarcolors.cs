/*
 * Reads one car's color strings from the carcolors table, ordered by their number column.
 */
using System.Collections.Generic;
using UnityEngine;

public class QueryCarcolors : MonoBehaviour {

	public List<Carcolors> getColorsOfCar(int idx)
	{
		return GameDatabase.Rows(r => new Carcolors { color = r.GetString(0) },
			"SELECT color FROM carcolors WHERE car = @p0 ORDER BY number", idx);
	}
}
