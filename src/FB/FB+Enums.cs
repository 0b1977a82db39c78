namespace FB
{
	/// <summary>
	/// What FBSystem.Post publishes: the plugin call CommonFB picks for each.
	/// </summary>
	public enum PostType
	{
		Message,
		MessageWithLink,
		MessageWithLinkAndLinkToImage,
		Photo,
		PhotoToAlbum
	}

	/// <summary>
	/// HTTP method of a graph request.
	/// </summary>
	public enum RequestType
	{
		Get,
		Post,
		Put
	}
}
