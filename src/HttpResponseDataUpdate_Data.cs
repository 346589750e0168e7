/*
 * Update payload holding the latest_version string from the server response.
 */
using System;

[Serializable]
public class HttpResponseDataUpdate_Data {
	public string latest_version;

	public HttpResponseDataUpdate_Data()
	{
	}
}
