/*
 * Request body adding a code string to the HttpPostData fields.
 */
using System;

[Serializable]
public class HttpPostCode : HttpPostData{
	public string code;

	public HttpPostCode()
	{
	}
}
