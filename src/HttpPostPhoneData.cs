/*
 * Serialisable request body holding a single phone_num string field.
 */
using System;

[Serializable]
public class HttpPostPhoneData : HttpPost{
	public string phone_num;

	public HttpPostPhoneData()
	{
	}
}
