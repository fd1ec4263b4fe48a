/*
 * Each frame eases the object toward its starting position, a point offset from it, or a fixed
 * focus point, as _state selects.
 */
using UnityEngine;

public class AnimateItem: MonoBehaviour {
	public enum State {
		Retracted = 0,
		Normal = 1,
		Focus = 2
	}

	public State _state;
	public float _speed;

	private Vector3 _normal;
	private Vector3 _retracted;
	private Vector3 _focus;

	void Awake() {
		_normal = transform.position;
		_retracted = _normal + new Vector3(0f, -10f, 50f);
		_focus = new Vector3(0f, 2f, 3f);
	}

	void Update() {
		if (_state == State.Retracted) {
			// Covers a _speed fraction of the remaining gap per frame: 0.1 over 10 units moves 1,
			// then 0.9.
			transform.position = transform.position + _speed * (_retracted - transform.position);
		} else if (_state == State.Focus) {
			transform.position = transform.position + _speed * (_focus - transform.position);
		} else {
			transform.position = transform.position + _speed * (_normal - transform.position);
		}
	}
}
