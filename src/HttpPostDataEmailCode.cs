/*
 * Request body adding a code string to the email post data.
 */
using System;

[Serializable]
public class HttpPostDataEmailCode : HttpPostEmailData{
	public string code;

	public HttpPostDataEmailCode()
	{
	}
}
