using CommonCode;
using UnityEngine;

/// <summary>
/// The scene's sound effects by name (M_Functions.M_AudioName); each plays through the sound manager.
/// </summary>
public class LevelSounds : MonoBehaviour
{
    public static LevelSounds Instance;

    // Key = effect name, value = its clip.
    [SerializeField]
    private KeyRefAudio[] m_sounds = new KeyRefAudio[0];

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// A name without an entry plays nothing.
    /// </summary>
    public void PlayAudio(string name)
    {
        foreach (KeyRefAudio one in m_sounds)
        {
            if (one != null && one._key == name && one._val != null)
            {
                Glb<SndMgr>.Inst.playSnd(one._val.loaded);
                return;
            }
        }
    }
}
