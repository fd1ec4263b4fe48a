using UnityEngine;

/// <summary>
/// Nothing in the scripts records audio state, so there is no memory to clear.
/// </summary>
public class BackgroundAudio : MonoBehaviour
{
	public static void ClearMemory()
	{
	}
}
