/*
 * Response wrapper whose data field holds the latest-version payload object.
 */
using System;

[Serializable]
public class HttpResponseDataUpdate : HttpResponseData {
	public HttpResponseDataUpdate_Data data;

	public HttpResponseDataUpdate()
	{
	}
}
