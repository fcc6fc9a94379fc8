/*
 * Holds a configuration reply of key/value variables, product limits, a version number and an
 * error text. GVariable.Get scans the shared reply's Variables in order and returns the first
 * exact match, or null when none matches.
 */
using System.Collections.Generic;

public class ConfigVariable
{
    public string key;
    public string value;

    public ConfigVariable()
    {
    }
}

public class ConfigVariableReply
{
    public ConfigVariableReply()
    {
    }

    public double MultiVersion;
    public List<ProductConfiguration> ProductConfig;
    public ConfigVariable[] Variables;
    public string Error;
}

public class ProductConfiguration
{
    public ProductConfiguration()
    {
    }

    public string id;
    public int maxAdCount;
    public int maxShareCount;
}

public static class GVariable
{
    public static ConfigVariableReply reply;

    /// <summary>
    /// reply and reply.Variables must be assigned before this is called. The key comparison is
    /// ordinal and case-sensitive.
    /// </summary>
    public static string Get(string key)
    {
        foreach (ConfigVariable variable in reply.Variables)
        {
            if (variable.key == key)
            {
                return variable.value;
            }
        }
        return null;
    }
}
