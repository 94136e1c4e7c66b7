/*
 * Captures a half-screen-size image from a dedicated camera and hands it out as a Texture2D. Awake
 * turns the camera off, allocates a render texture at half the screen width and height, and
 * subscribes to the TAKE_SHARE_IMAGE event. Each event renders the camera once into that render
 * texture. The first GetPicture call reads the render texture back into a Texture2D and caches it,
 * and later calls return the same texture. OnDestroy releases the render texture and unsubscribes.
 */
using UnityEngine;

/// <summary>
/// 共有面像
/// </summary>
public class ShareImageControl : MonoBehaviour
{
    [SerializeField]
    private Camera cam = null;

    private RenderTexture renderTexture = null;
    private Texture2D resultTexture = null;


    /// <summary>
    /// リザルト画面の画像を取得する
    /// </summary>
    public Texture2D GetPicture()
    {
        // Pixels are read back only on the first request, so a Take after that point does not
        // change what this returns.
        if (null == resultTexture)
        {
            return ExportPicture();
        }

        return resultTexture;
    }

    void Awake()
    {
        // カメラを有効化しておくとタイトル画面で動いてしまうため、無効化しておく
        cam.gameObject.SetActive (false);
        InitRenderTexture();
        AddEvent();
    }
    
    void OnDestroy()
    {
        if (null != renderTexture)
        {
            renderTexture.Release();
        }
        if (null != G.ED)
        {
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.TAKE_SHARE_IMAGE, OnTakeShareImage);
        }
    }

    private void InitRenderTexture()
    {
        renderTexture = new RenderTexture(
                GetTextureSize_W(),
                GetTextureSize_H(),
                16,
                RenderTextureFormat.ARGB32);
    }

    private void AddEvent()
    {
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.TAKE_SHARE_IMAGE, OnTakeShareImage);
    }   

    private Texture2D ExportPicture()
    {
        // ReadPixels copies from whichever render texture is active, and Take leaves none active,
        // so it has to be set here.
        RenderTexture.active = renderTexture;
        
        
        int textureSize_W = GetTextureSize_W ();
        int textureSize_H = GetTextureSize_H ();
        Texture2D texture = new Texture2D(
                textureSize_W,
                textureSize_H,
                TextureFormat.RGB24,
                false);

        texture.ReadPixels(new Rect(0, 0, textureSize_W, textureSize_H), 0, 0, false);
        texture.Apply();
        resultTexture = texture;
        
        return resultTexture;
    }

    private int GetTextureSize_W()
    {
        // The integer cast truncates, so a width of 1081 gives 540.
        return (int)(Screen.width * 0.5f);
    }

    private int GetTextureSize_H()
    {
        return (int)(Screen.height * 0.5f);        
    }

    private void Take()
    {
        cam.gameObject.SetActive(true);

        // The camera draws into the render texture instead of the screen, and it is switched off
        // again right after one Render call so it does not keep drawing every frame.
        cam.targetTexture = renderTexture;
        cam.Render();
        cam.gameObject.SetActive(false);
        cam.targetTexture = null;
        RenderTexture.active = null;
    }

    private void OnTakeShareImage(EUIEvent _e)
    {
        Take();
    }
}
