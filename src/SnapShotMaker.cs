/*
 * Captures one frame from a dedicated camera into a new Texture2D. Make sizes the capture as a
 * percentage of the screen and renders the camera into a temporary RenderTexture. It copies the
 * pixels into an RGB24 texture without mipmaps, then destroys the RenderTexture and deactivates
 * the camera again.
 */
using UnityEngine;

public class SnapShotMaker : MonoBehaviour {

    [SerializeField]
    private Camera snapShotCam;

    int texWidth;
    int texHeight;

    [SerializeField]
    private float widthRate = 70f;
    [SerializeField]
    private float heightRate = 100f;

    public Texture2D Make()
    {
        // Sizes truncate to whole pixels: a 1920x1080 screen at 70 and 100 percent gives
        // 1344x1080. CreateRenderTexture and ConvertToTexture2D read these fields afterwards.
        texWidth = (int)((float)Screen.width * widthRate / 100f);
        texHeight = (int)((float)Screen.height * heightRate / 100f);

        RenderTexture rt = CreateRenderTexture();

        snapShotCam.gameObject.SetActive(true);
        snapShotCam.targetTexture = rt;
        snapShotCam.Render();

        Texture2D tex = ConvertToTexture2D(rt);
        Clear(rt);

        return tex;
    }

    void Clear(RenderTexture _rt)
    {
        Destroy(_rt);
        snapShotCam.gameObject.SetActive(false);
        snapShotCam.targetTexture = null;
        RenderTexture.active = null;
    }

    Vector2 GetTextureSize()
    {
        int texWidth = (int)((float)Screen.width * widthRate / 100f);
        int texHeight = (int)((float)Screen.height * heightRate / 100f);

        return new Vector2(texWidth, texHeight);
    }

    RenderTexture CreateRenderTexture()
    {
        return new RenderTexture(texWidth, texHeight, 16, RenderTextureFormat.ARGB32);
    }

    Texture2D ConvertToTexture2D(RenderTexture _rt)
    {
        // ReadPixels copies from the active render target, so the render texture must be made
        // active first; Clear resets it to null afterwards.
        RenderTexture.active = _rt;

        Texture2D result = new Texture2D(texWidth, texHeight, TextureFormat.RGB24, false);
        result.ReadPixels(new Rect(0f, 0f, texWidth, texHeight), 0, 0, false);
        result.Apply();

        return result;
    }
}
