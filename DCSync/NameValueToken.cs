using System;

internal sealed class NameValueToken
{
    private string name;
    private string value;

    public NameValueToken(string text)
    {
        // The text is split at the first '='. For example, "id=3" gives name "id" and value "3",
        // and "a=b=c" gives "a" and "b=c". Text without '=' makes Substring throw
        // ArgumentOutOfRangeException.
        int index = text.IndexOf('=');
        this.name = text.Substring(0, index);
        this.value = text.Substring(index + 1, text.Length - (index + 1));
    }
}
