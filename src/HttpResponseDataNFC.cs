/*
 * Response wrapper whose data field holds the NFC payload object.
 */
using System;

[Serializable]
public class HttpResponseDataNFC : HttpResponseData {
	public HttpResponseDataNFC_Data data;

	public HttpResponseDataNFC()
	{
	}
}
