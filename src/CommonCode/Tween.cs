using UnityEngine;
using UnityEngine.Events;

namespace CommonCode
{
	// UI tween set up in the Inspector: moves its own transform's scale, local position or local rotation from
	// _from to _to over _duration after _delay, shaped by _curve (linear without one), then disables itself and
	// calls _onEnd. It runs while enabled; replay() starts it again from the beginning.
	public class Tween : MonoBehaviour
	{
		public enum Kind { Scale, Position, Rotation }

		public Kind _kind = Kind.Scale;
		public Vector3 _from = Vector3.zero;
		public Vector3 _to = Vector3.one;
		public float _duration = 0.3f;
		public float _delay;
		public AnimationCurve _curve;
		public UnityEvent _onEnd = new UnityEvent();

		float _time;

		public void replay()
		{
			_time = 0;
			apply( 0 );
			enabled = true;
		}//replay

		// Gives other the same settings (not the _onEnd listeners).
		public void copyTo( Tween other )
		{
			other._kind = _kind;
			other._from = _from;
			other._to = _to;
			other._duration = _duration;
			other._delay = _delay;
			other._curve = _curve;
		}//copyTo

		void Update()
		{
			_time += Time.deltaTime;
			float t = _duration > 0 ? Mathf.Min( 1f, Mathf.Max( 0f, _time - _delay ) / _duration ) : 1f;
			apply( t );
			if( t >= 1f )
			{
				enabled = false;
				_onEnd.Invoke();
			}
		}//Update

		void apply( float t )
		{
			float k = _curve != null ? _curve.Evaluate( t ) : t;
			Vector3 v = _from + ( _to - _from ) * k;
			switch( _kind )
			{
				case Kind.Scale:
					transform.localScale = v;
					break;
				case Kind.Position:
					transform.localPosition = v;
					break;
				case Kind.Rotation:
					transform.localEulerAngles = v;
					break;
			}
		}//apply
	}//Tween
}//namespace
