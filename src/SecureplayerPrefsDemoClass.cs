/*
 * Serializable record of a play ID, an integer type and an incremental flag, starting as empty,
 * zero and false.
 */
using System;

[System.Serializable()]
public class SecureplayerPrefsDemoClass
{
    public string playID { get; set; }
    public int type { get; set; }
    public bool incremental { get; set; }

    public SecureplayerPrefsDemoClass()
    {
        playID = string.Empty;
        type = 0;
        incremental = false;
    }
}
