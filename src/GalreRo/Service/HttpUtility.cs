/*
 * Turns a URL query string into a name-to-value dictionary, unescaping each name and value; a null
 * or empty string yields an empty dictionary.
 */
using System;
using System.Collections.Generic;

namespace GalreRo.Service
{
    public static class HttpUtility
    {
        public static Dictionary<string, string> GetQueryParams(string queryString)
        {
            var dict = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(queryString))
            {
                queryString = queryString.TrimStart('?');
                var splits = queryString.Split(new[] { '&' });
                foreach (var split in splits)
                {
                    // A pair without '=' makes nvp[1] throw, Add throws on a repeated name, and
                    // text after a second '=' is dropped, so "a=b=c" gives a value of "b".
                    var nvp = split.Split(new[] { '=' });
                    var name = Uri.UnescapeDataString(nvp[0]);
                    var value = Uri.UnescapeDataString(nvp[1]);
                    dict.Add(name, value);
                }
            }
            return dict;
        }
    }
}
