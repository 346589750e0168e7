/*
 * Invitation payload with one integer field, is_invited, matching the response key.
 */
using System;

[Serializable]
public class HttpResponseDataInvitation_Data {
	public int is_invited;

	public HttpResponseDataInvitation_Data()
	{
	}
}
