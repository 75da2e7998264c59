/*
 * Scene-wide holder for the query objects for cars, achievements, car colors, config, extra times,
 * results and tracks, reached through the static Instance. Awake stores the instance; if Instance
 * is read earlier, it logs an error and returns null.
 */
using UnityEngine;

public class DataManagerController : MonoBehaviour {

	private static DataManagerController _instance = null;

	public QueryCars queryCars;
	public QueryAchievements queryAchievements;
	public QueryCarcolors queryCarColors;
	public QueryConfig queryConfig;
	public QueryExtraTimes queryExtratimes;
	public QueryResults queryResults;
	public QueryTracks queryTracks;

	void Awake(){
		_instance = this;
	}

	public static DataManagerController Instance{
		get { 
			if(_instance==null) {
				Debug.LogError("ERROR: No se puede llamar a la instancia de DataManagerController hasta que no se haya hecho el Awake del gameobject que contiene el script de DataManagerController. Una causa probable es que se esté llamando a DataManagerController desde un método Awake.");
			}
			return _instance;
		}
	}
}
