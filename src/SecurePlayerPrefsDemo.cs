/*
 * Writes one float, bool, int and string through SecurePlayerPrefs and logs each read back. It
 * then saves an object under the key "name" with one SecureDataManager and loads it with a second
 * manager on the same key, showing that a separate manager can read what the first stored.
 * Everything runs once in Start.
 */
using UnityEngine;
using SecPlayerPrefs;

/// <summary>
/// Class for demonstrating the usage of SecurePlayerPrefs
/// </summary>
public class SecurePlayerPrefsDemo : MonoBehaviour
{
    void Start()
    {
        // Set
        SecurePlayerPrefs.SetFloat("float", 0.1f);
        SecurePlayerPrefs.SetBool("bool", true);
        SecurePlayerPrefs.SetInt("int", 100);
        SecurePlayerPrefs.SetString("string", "amazing!");


        // Get
        Debug.Log(SecurePlayerPrefs.GetFloat("float"));
        Debug.Log(SecurePlayerPrefs.GetBool("bool"));
        Debug.Log(SecurePlayerPrefs.GetInt("int"));
        Debug.Log(SecurePlayerPrefs.GetString("string"));


        // Set class through Json and encryption
        SecureplayerPrefsDemoClass data = new SecureplayerPrefsDemoClass();
        SecureDataManager<SecureplayerPrefsDemoClass> manager = new SecureDataManager<SecureplayerPrefsDemoClass>("name");

        data.incremental = true;
        data.playID = "tester";
        data.type = 10;

        manager.Save(data);

        SecureDataManager<SecureplayerPrefsDemoClass> manager2 = new SecureDataManager<SecureplayerPrefsDemoClass>("name");
        data = manager2.Get();

        Debug.Log(data.incremental);
        Debug.Log(data.type);
        Debug.Log(data.playID);
    }
}
