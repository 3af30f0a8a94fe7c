/*
 * Reads a custom URI string passed in from the Android side and splits it into scheme, host and
 * query parameters. CustomSchemeReader.Load pulls the raw value through its loader and parses it
 * with CustomScheme.Parse. The parsed result is kept in lastValue. Because the loader blanks the
 * Java static field after reading, each URI is handed over once.
 */
using System;
using System.Collections.Specialized;
using System.Text;

using UnityEngine;

public class CustomScheme
{
    public readonly string scheme;
    public readonly string host;

    private readonly NameValueCollection param;

    private CustomScheme(string scheme, string host, NameValueCollection param)
    {
        this.scheme = scheme;
        this.host = host;
        this.param = param;
    }

    public static CustomScheme Parse(string rawUri)
    {
        if (string.IsNullOrEmpty(rawUri))
        {
            return null;
        }

        Uri uri = new Uri(rawUri);

        var paramString = uri.Query.Trim('?');

        var param = ParseParams(paramString);

        return new CustomScheme(uri.Scheme, uri.Host, param);
    }

    /// <summary>
    /// Values are not URL-decoded, and "a=b=c" keeps only "b". A repeated key adds a second value,
    /// and the indexer then returns the values joined by commas.
    /// </summary>
    private static NameValueCollection ParseParams(string query)
    {
        if (string.IsNullOrEmpty(query))
        {
            return null;
        }

        var result = new NameValueCollection();

        var keyValuePairs = query.Split('&');

        foreach (var valuePair in keyValuePairs)
        {
            var parsedPair = valuePair.Split('=');
            if (parsedPair.Length < 2)
            {
                result.Add(parsedPair[0], "true");

                continue;
            }

            result.Add(parsedPair[0], parsedPair[1]);
        }

        return result;
    }

    /// <summary>
    /// Returns null both when the URI had no query and when the key is absent.
    /// </summary>
    public string this[string key]
    {
        get 
        {
            if (param == null)
            {
                return null;
            }

            return param[key];
        }
    }

    public override string ToString()
    {
        StringBuilder builder = new StringBuilder();

        builder.Append("scheme : ");
        builder.Append(this.scheme);
        builder.AppendLine();

        builder.Append("host : ");
        builder.Append(this.host);
        builder.AppendLine();

        if (param == null)
        {
            return builder.ToString();
        }

        builder.AppendLine("params : ");
        foreach (var key in this.param.AllKeys)
        {
            builder.Append("\t");
            builder.Append(key);
            builder.Append(" = ");
            builder.Append(param[key]);
            builder.AppendLine();
        }

        return builder.ToString();
    }
}

public class CustomSchemeReader
{
    public CustomScheme lastValue { get; private set; }

    NativeLoader receiver;
    
    public CustomSchemeReader()
    {
        this.receiver = CreateLoader();
    }

    public CustomScheme Load()
    {
        string rawValue = this.receiver.LoadValue();

        lastValue = CustomScheme.Parse(rawValue);

        return lastValue;
    }

    private static NativeLoader CreateLoader()
    {
        return new AndroidLoader();
    }

    interface NativeLoader
    {
        string LoadValue();
    }

    class AndroidLoader : NativeLoader
    {
        private const string classPath = "com.ixvono.game.plugin.CustomSchemeReceiver";
        private const string scheme = "scheme";

        public string LoadValue()
        {
            var androidClass = new AndroidJavaClass(classPath);
            var result = androidClass.GetStatic<string>(scheme);

            // Blanks the Java field after reading, so the next Load sees an empty value and
            // returns null until a new URI arrives.
            androidClass.SetStatic<string>(scheme, string.Empty);

            return result;
        }
    }
}
