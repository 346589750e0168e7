/*
 * Serialisable request body with one email field, the base for email posts.
 */
using System;

[Serializable]
public class HttpPostEmailData : HttpPost{
	public string email;

	public HttpPostEmailData()
	{
	}
}
