using UnityEngine;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Saved values kept in PlayerPrefs, each with an MD5 check made from the key, the value and one
/// of keys (picked at random per save). A value that no longer matches its check, or an int that
/// does not parse, reads back as the default.
/// </summary>
public static class EncryptedPlayerPrefs
{
    public static string[] keys;
    private static System.Random random = new System.Random();

    static string Check(string key, string value, string secret)
    {
        return System.Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(key + value + secret)));
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
        PlayerPrefs.SetString(key + "_md5", Check(key, value, keys[random.Next(keys.Length)]));
    }

    public static string GetString(string key)
    {
        if (PlayerPrefs.HasKey(key) && keys != null)
        {
            string value = PlayerPrefs.GetString(key);
            string check = PlayerPrefs.GetString(key + "_md5");
            foreach (string secret in keys)
            {
                if (Check(key, value, secret) == check)
                {
                    return value;
                }
            }
        }
        return string.Empty;
    }

    public static void SetInt(string key, int value)
    {
        SetString(key, value.ToString());
    }

    public static int GetInt(string key)
    {
        return GetInt(key, 0);
    }

    public static int GetInt(string key, int defaultValue)
    {
        int value;
        return int.TryParse(GetString(key), out value) ? value : defaultValue;
    }
}
