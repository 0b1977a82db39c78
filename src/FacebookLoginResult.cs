/// <summary>
/// Outcome of FacebookLogin.Login.
/// </summary>
public enum FacebookLoginResult
{
	Failed,
	DidLoginForReadOnly
}
