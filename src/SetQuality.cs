using UnityEngine;

public class SetQuality : MonoBehaviour 
{
	public QualityLevel		_quality;

	// Use this for initialization
	void Awake () 
	{
		// The cast uses the enum's ordinal as a quality index; true also applies the expensive
		// changes.
		QualitySettings.SetQualityLevel((int)_quality, true);
	}
}
