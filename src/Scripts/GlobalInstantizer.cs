/*
 * Spawns the Global prefab, kept across scene loads, only when no instance exists yet, after
 * initializing IAPHandler; then destroys itself.
 */
using UnityEngine;

public class GlobalInstantizer : MonoBehaviour
{
    public Transform globalPrefab;

    private void Awake()
    {
        if (Global.instance == null)
        {
            Singleton<IAPHandler>.Instance.Init();
            Transform global = (Instantiate(globalPrefab) as Transform);
            DontDestroyOnLoad(global);
        }
        Destroy(gameObject);
    }
}
