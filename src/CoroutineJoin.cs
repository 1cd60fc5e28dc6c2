using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs several coroutines side by side and waits for all of them. Add each routine, starting it
/// at once on a host or leaving it for Start; then yield on Start (which starts the rest) or Wait.
/// </summary>
public class CoroutineJoin
{

#region Fields

	private List<IEnumerator> _waiting = new List<IEnumerator>();
	private int _running = 0;

#endregion

#region Custom Methods

	/// <summary>
	/// Adds a routine. With startNow it starts at once on host; otherwise it waits for Start.
	/// </summary>
	public void Add(IEnumerator routine, bool startNow = false, MonoBehaviour host = null)
	{
		if (routine == null)
		{
			return;
		}

		if (startNow && host != null)
		{
			Run(routine, host);
		}
		else
		{
			_waiting.Add(routine);
		}
	}

	/// <summary>
	/// Starts the routines not yet started on host, then waits until all have finished.
	/// </summary>
	public IEnumerator Start(MonoBehaviour host)
	{
		List<IEnumerator> routines = new List<IEnumerator>(_waiting);
		_waiting.Clear();
		for (int i = 0; i < routines.Count; i++)
		{
			Run(routines[i], host);
		}

		return Wait();
	}

	/// <summary>
	/// Waits until every started routine has finished.
	/// </summary>
	public IEnumerator Wait()
	{
		while (_running > 0)
		{
			yield return null;
		}
	}

	private void Run(IEnumerator routine, MonoBehaviour host)
	{
		_running++;
		host.StartCoroutine(Track(routine));
	}

	private IEnumerator Track(IEnumerator routine)
	{
		yield return routine;
		_running--;
	}

#endregion

}
