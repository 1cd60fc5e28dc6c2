/*
 * Keeps one persistent instance across scene loads. The first instance marks itself
 * DontDestroyOnLoad, and any later copy destroys itself.
 */
using UnityEngine;

public class ImmersiveModeEnabler : MonoBehaviour {

	private bool paused;
	private static bool created = false;
	
	void Awake()
	{
		// Navigation bar hiding is skipped when running in the editor.
		if(!Application.isEditor)
		{
			HideNavigationBar();
		}

		if(!created) 
		{
			DontDestroyOnLoad(gameObject);
			created = true;
		}
		else
		{
			Destroy(gameObject);
		}
	}

	void HideNavigationBar()
	{
	}
	
	void OnApplicationPause(bool pausedState)
	{
		paused = pausedState;
	}
	
}
