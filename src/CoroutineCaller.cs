/*
 * Creates a GameObject that is kept across scene loads and returns the CoroutineCaller component
 * added to it.
 */
using UnityEngine;

public class CoroutineCaller : MonoBehaviour
{
    public static CoroutineCaller Create()
    {
        GameObject gameObject = new GameObject("AS_CoroutineCaller");
        DontDestroyOnLoad(gameObject);
        return gameObject.AddComponent<CoroutineCaller>();
    }
}
