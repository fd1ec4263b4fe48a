using UnityEngine;

/// <summary>
/// The postcard's main button. PaneController clears _active while its postcard shows a pane.
/// </summary>
public class CircleButton : MonoBehaviour
{
	public bool _active = true;
}
