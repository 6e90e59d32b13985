// Stand-in for websocket-sharp: only its string.UrlEncode() extension (WebSocketSharp.Ext), as Uri.EscapeDataString.
using System;

namespace WebSocketSharp
{
    public static class Ext
    {
        public static string UrlEncode(this string value)
        {
            return string.IsNullOrEmpty(value) ? value : Uri.EscapeDataString(value);
        }
    }
}
