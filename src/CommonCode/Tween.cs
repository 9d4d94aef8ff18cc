using UnityEngine;
using UnityEngine.Events;

namespace CommonCode
{
	// UI tween set up in the Inspector: moves its own transform's scale from
	// _from to _to over _duration after _delay, shaped by _curve (linear without one), then disables itself and
	// calls _onEnd. It runs while enabled; replay() starts it again from the beginning.
	public class Tween : MonoBehaviour
	{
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
			transform.localScale = _from + ( _to - _from ) * k;
		}//apply
	}//Tween
}//namespace
