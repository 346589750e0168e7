/*
 * Response wrapper whose data field holds the invitation payload object.
 */
using System;

[Serializable]
public class HttpResponseDataInvitation : HttpResponseData {
	public HttpResponseDataInvitation_Data data;

	public HttpResponseDataInvitation()
	{
	}
}
