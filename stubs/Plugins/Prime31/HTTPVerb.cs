// Stand-in for the Prime31 plugins' HTTP verb (Prime31.HTTPVerb) of Graph requests.
namespace Prime31
{
	public enum HTTPVerb
	{
		GET,
		POST,
		PUT,
		DELETE
	}
}
