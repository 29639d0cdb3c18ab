using UnityEngine;
using WFramework;

public class MainManager : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Starts the menu background music, looping, when the scene loads.
        MonoSingleton<MusicMgr>.Instance.PlayBg(MusicType.BgMusic.bgMusic, true);
    }
    // Update is called once per frame
    void Update()
    {
    }
}
