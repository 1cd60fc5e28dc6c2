/*
 * Preloads a list of audio clips into the audio manager when the object starts, keyed by clip
 * name. It removes them again by the same names when the object is destroyed, unless
 * removeOnDestroy is off. Null entries are skipped both ways, and no removal is attempted during
 * application quit.
 */
using UnityEngine;
using System.Collections.Generic;

public class RequiredAudio : MonoBehaviour
{
    public List<AudioClip> clips;
    public bool removeOnDestroy = true;
    private bool applicationQuit;

    void Start()
    {
        int len = clips.Count;
        for (int i = 0; i < len; i++)
        {
            if (clips[i] == null)
            {
                continue;
            }
            GFAudioManager.instance.AddPreloadedClip(clips[i], clips[i].name);
        }
    }

    void OnApplicationQuit()
    {
        applicationQuit = true;
    }

    void OnDestroy()
    {
        if (applicationQuit)
        {
            return;
        }
        if (removeOnDestroy && GFAudioManager.instance != null)
        {
            int len = clips.Count;
            for (int i = 0; i < len; i++)
            {
                if (clips[i] == null)
                {
                    continue;
                }

                GFAudioManager.instance.RemovePreloadedClip(clips[i].name);
            }
        }
    }
}
