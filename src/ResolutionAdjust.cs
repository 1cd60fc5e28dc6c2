/*
 * Swaps the renderer's main texture for a higher resolution copy from Resources, chosen by screen
 * size, then removes itself. A missing renderer, material or texture is logged, and the component
 * is removed in that case too.
 */
using UnityEngine;

public class ResolutionAdjust : MonoBehaviour {

    void OnEnable()
    {
        Renderer r = GetComponent<Renderer>();
        if (!r)
        {
            Debug.Log("ResolutionAdjust: no renderer in " + gameObject.name);
            Destroy(this);
            return;
        }

        if (!r.sharedMaterial)
        {
            Debug.Log("ResolutionAdjust: no shared material in " + gameObject.name);
            Destroy(this);
            return;
        }

        Texture t = r.sharedMaterial.mainTexture;

        if (!t)
        {
            Debug.Log("ResolutionAdjust: no texture in " + gameObject.name);
            Destroy(this);
            return;
        }


        // Strips any existing suffix so a texture already named with _2x or _4x maps back to its
        // base name.
        string textureName = t.name.Replace("_2x", string.Empty);
        textureName = textureName.Replace("_4x", string.Empty);

        int scale = GetScale();

        try
        {

            if (scale == 2)
            {
                r.sharedMaterial.mainTexture = (Texture)Resources.Load("Textures/" + textureName + "_2x");
                // Reading r.material gives this renderer its own material instance, which then
                // receives the same texture.
                r.material.mainTexture = r.sharedMaterial.mainTexture;
            }

            if (scale == 4)
            {
                r.sharedMaterial.mainTexture = (Texture)Resources.Load("Textures/" + textureName + "_4x");
                r.material.mainTexture = r.sharedMaterial.mainTexture;
            }

            // Unloads the original texture only when a different texture replaced it; at scale 1
            // nothing changes.
            if (t.name != r.sharedMaterial.mainTexture.name)
            {
                Resources.UnloadAsset(t);
            }
        }
        catch (System.Exception e)
        {
            Debug.Log("Could not replace texture: " + textureName + " error: " + e.Message);
        }
        Destroy(this);
    }

    public static int GetScale()
    {
        const int low_res = 593920;
        const int med_res = 3145728;

        // A 1280 by 720 screen has 921600 pixels, which is at least 593920 and below 3145728, so
        // the scale is 2.
        int totalPx = Screen.width * Screen.height;

        if (totalPx < low_res)
        {
            return 1;
        }
        else if (totalPx < med_res)
        {
            return 2;
        }
        else
        {
            return 4;
        }
    }
}
