/*
 * Computes a SHA-1 fingerprint of one entry inside the application's packaged data and exposes it,
 * Base64-encoded, through Log. Init starts a WWW load of that entry on DataManager's coroutine
 * runner. waitForRetrieve then polls until the load is done, stores either the hash or the error
 * text, and calls NativeManager.GetLogger.
 */
using UnityEngine;
using System;
using System.Text;
using System.Security.Cryptography;
using System.Collections;

public static class HDLog
{
    /// <summary>
    /// Holds NotReady until the load finishes, then holds the hash or the WWW error text.
    /// </summary>
    static string m_result = "NotReady";
    public static string Log
    {
        get
        {
            return m_result;
        }
    }

    public static void Init()
    {
        string jartag = "jar:file://";
        byte[] enc = { 96, 114, 114, 100, 115, 114, 46, 97, 104, 109, 46, 67, 96, 115, 96, 46, 76, 96, 109, 96, 102, 100, 99, 46, 64, 114, 114, 100, 108, 97, 107, 120, 44, 66, 82, 103, 96, 113, 111, 45, 99, 107, 107 };
        string slash = "!/";
        DataManager.instance.StartCoroutine(waitForRetrieve(new WWW(jartag + Application.dataPath + slash + getEntry(enc))));
    }

    /// <summary>
    /// Adds one to each byte in place, so the passed array is changed. Init builds a fresh array on
    /// every call, so repeated calls give the same name.
    /// </summary>
    static string getEntry(byte[] bytes)
    {
        for (int j = 0; j < bytes.Length; j++)
        {
            bytes[j]++;
        }
        string result = Encoding.UTF8.GetString(bytes);
        
        return result;
    }

    static IEnumerator waitForRetrieve(WWW www)
    {
        while (!www.isDone)
            yield return null;
        if (www.error == null)
        {
            using (SHA1Managed sha1 = new SHA1Managed())
            {
                byte[] hash = sha1.ComputeHash(www.bytes);
                m_result = Convert.ToBase64String(hash);
            }
        }
        else
        {
            m_result = www.error;
        }

        NativeManager.GetLogger();
    }
}
