/*
 * Request body adding physical_id and unique_id strings to HttpPostData fields.
 */
using System;

[Serializable]
public class HttpPostDataNFC : HttpPostData{
	public string physical_id;
	public string unique_id;

	public HttpPostDataNFC()
	{
	}
}
