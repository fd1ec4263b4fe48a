/*
 * Every frame, copies the fade controller's value into the alpha of a named colour property on
 * this object's material.
 */
using UnityEngine;

public class FadeShaderColorParameter : MonoBehaviour
{
	public FadeController _fadeController;
	public string _parameterName;

	MeshRenderer _meshRenderer;

	void Start ()
	{
		_meshRenderer = GetComponent<MeshRenderer>();
		SetAlpha();
	}


	void Update()
	{
		SetAlpha();
	}

	void SetAlpha()
	{
		if ( _meshRenderer )
		{
			Color c = _meshRenderer.material.GetColor( _parameterName);

			// Writes only when the alpha differs, to avoid a SetColor call on every frame.
			if ( c.a != _fadeController.value )
			{
				c.a = _fadeController.value;
				_meshRenderer.material.SetColor( _parameterName, c );
			}
		}
	}
}
