using UnityEngine;
using System.Collections;

/// <summary>
/// Measures frame time in real time so work continues while Time.timeScale is 0.
/// </summary>
public class IndependentTime : MonoBehaviour 
{

	public Animator animator;
	
	protected float prevTimeSinceStartup;
    protected float deltaTime;
	

	/// <summary>
    /// Awake is called when the script instance is being loaded.
    /// </summary>
    void Awake()
    {
       prevTimeSinceStartup = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// This function is called when the object becomes enabled and active.
    /// </summary>
    void OnEnable()
    {
		prevTimeSinceStartup = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Update is called every frame, if the MonoBehaviour is enabled.
    /// </summary>
    protected virtual void Update()
    {
        float realtimeSinceStartup = Time.realtimeSinceStartup;
        deltaTime = realtimeSinceStartup - prevTimeSinceStartup;
        prevTimeSinceStartup = realtimeSinceStartup;
        // Clamped so a negative real-time step never runs the animator backwards.
        if (deltaTime < 0f)
        {
            deltaTime = 0f;
        }

        // The animator is stepped by hand only while time is paused.
        if (Time.timeScale.Equals(0f) && animator != null)
		{
			animator.Update(deltaTime);
        }
    }

    /// <summary>
    /// Waits real seconds regardless of timeScale. Zero or negative returns without waiting a
    /// frame.
    /// </summary>
    public static IEnumerator WaitForSeconds(float seconds)
    {
        float time = Time.realtimeSinceStartup;
        while(Time.realtimeSinceStartup - time < seconds)
        {
            yield return null;
        }
        
    }
}
