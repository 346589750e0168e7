/*
 * Empty serialisable base class for HTTP request bodies; subclasses add fields.
 */
using System;

[Serializable]
public class HttpPost {
    public HttpPost()
    {
    }
}
