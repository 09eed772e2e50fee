// Stand-in for RestSharp.Portable.OAuth2's Infrastructure string helpers: parses a query string into names and values.
using System;
using System.Collections.Specialized;

namespace RestSharp.Portable.OAuth2.Infrastructure
{
    public static class StringExtensions
    {
        public static NameValueCollection ParseQueryString(this string query)
        {
            var result = new NameValueCollection();
            foreach (string pair in query.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int equals = pair.IndexOf('=');
                string name = equals < 0 ? pair : pair.Substring(0, equals);
                string value = equals < 0 ? string.Empty : pair.Substring(equals + 1);
                result.Add(Uri.UnescapeDataString(name.Replace('+', ' ')), Uri.UnescapeDataString(value.Replace('+', ' ')));
            }
            return result;
        }
    }
}
