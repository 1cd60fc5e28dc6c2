/*
 * Keeps a persisted kill counter in static state: Load reads it from the save, and every
 * assignment writes it straight back.
 */
using UnityEngine;

public class GameStatistics {

	private static int _numPrismCreaturesKilled = 0;

	public static void Load() {
		_numPrismCreaturesKilled = SaveUtility.GetInt("GameStatistics_numPrismCreaturesKilled");
	}

	public static int numPrismCreaturesKilled {
		get {
			return _numPrismCreaturesKilled;
		}
		set {
			_numPrismCreaturesKilled = value;
			SaveUtility.SetInt("GameStatistics_numPrismCreaturesKilled", _numPrismCreaturesKilled, true);
		}
	}
}
