// Stand-in for the Prime31 plugins' error object (Prime31.P31Error), carrying the error text.
namespace Prime31
{
	public class P31Error
	{
		private readonly string _message;

		public P31Error( string message )
		{
			_message = message;
		}

		public override string ToString()
		{
			return _message;
		}
	}
}
