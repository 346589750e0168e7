/*
 * NFC response payload: first_use flag, count, genre text and a numeric timestamp.
 */
using System;

[Serializable]
public class HttpResponseDataNFC_Data {
	public bool first_use;
	public int count;
	public string genre;
	public double timestamp;

	public HttpResponseDataNFC_Data()
	{
	}
}
