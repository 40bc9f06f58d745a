/*
 * Wraps one object value behind virtual SetValue and GetValue accessors.
 */
namespace TextInterpretor
{
	public class MatchValue
	{
		public object kValue;

		public MatchValue( object _kValue )
		{
			SetValue( _kValue );
		}

		public virtual void SetValue( object _kValue )
		{
			kValue = _kValue;
		}

		public virtual object GetValue()
		{
			return kValue;
		}
	}
}
