/*
 * Renders the scene into one of three screen-sized float textures chosen by CytarixManager.mode,
 * then draws the color texture through a material that also samples the highlight and shadow
 * textures. Update picks the camera target for the current mode and rebuilds the textures when the
 * screen size changes. LateUpdate renders, OnPostRender clears the target, and OnRenderImage
 * copies the frame into that mode's texture before drawing the composite.
 */
using UnityEngine;


public class CytarixCamera : MonoBehaviour
{
    public RenderTexture highlightMap;
    public RenderTexture shadowMap;
    public RenderTexture colorRender;
    public RenderTexture outputBlit;

    public Material cytarixMaterial;
    public Material cytarixSimpleMaterial;
    Camera camera;

    private void Start()
    {
        camera = GetComponent<Camera>();
        UpdateRenderTextures();
    }

    private void UpdateRenderTextures()
    {
        if (highlightMap != null)
        {
            highlightMap.Release();
        }
        if (shadowMap != null)
        {
            shadowMap.Release();
        }
        if (colorRender != null)
        {
            colorRender.Release();
        }
        if (outputBlit != null)
        {
            outputBlit.Release();
        }

        // A depth of 0 gives these textures no depth buffer; all four match the screen size, and
        // Update checks only highlightMap to detect a resize.
        highlightMap = new RenderTexture(Screen.width, Screen.height, 0, RenderTextureFormat.ARGBFloat);
        shadowMap = new RenderTexture(Screen.width, Screen.height, 0, RenderTextureFormat.ARGBFloat);
        colorRender = new RenderTexture(Screen.width, Screen.height, 0, RenderTextureFormat.ARGBFloat);
        outputBlit = new RenderTexture(Screen.width, Screen.height, 0, RenderTextureFormat.ARGBFloat);

        // The materials hold the texture objects themselves, so they are bound again on every
        // rebuild; after a resize from 1920x1080 to 1280x720 they would otherwise keep sampling
        // the released textures.
        cytarixMaterial.SetTexture("_MainTex", colorRender);
        cytarixSimpleMaterial.SetTexture("_MainTex", colorRender);
        cytarixMaterial.SetTexture("_LightMap", highlightMap);
        cytarixMaterial.SetTexture("_ShadowMap", shadowMap);
    }

    /// <summary>
    /// The textures made in UpdateRenderTextures go with the camera.
    /// </summary>
    private void OnDestroy()
    {
        Destroy(highlightMap);
        Destroy(shadowMap);
        Destroy(colorRender);
        Destroy(outputBlit);
    }

    void Update()
    {
        if (CytarixManager.isRegularUpdate)
        {
            if (Screen.width != highlightMap.width || Screen.height != highlightMap.height)
            {
                UpdateRenderTextures();
            }
        }

        switch (CytarixManager.mode)
        {
            case CytarixMode.NORMAL:
                camera.targetTexture = colorRender;
                break;
            case CytarixMode.HIGHLIGHT:
                camera.targetTexture = highlightMap;
                break;
            case CytarixMode.SHADOW:
                camera.targetTexture = shadowMap;
                break;
        }
    }

    private void LateUpdate()
    {
        camera.Render();
    }

    void OnPostRender()
    {
        camera.targetTexture = null;
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        // With the effect off, the last normal-mode color render is shown without processing,
        // whatever mode the manager holds.
        if (!CytarixManager.cytarixRenderingEnabled)
        {
            Graphics.Blit(colorRender, destination);
        }
        else
        {
            switch (CytarixManager.mode)
            {
                case CytarixMode.NORMAL:
                    Graphics.Blit(source, colorRender);
                    break;
                case CytarixMode.HIGHLIGHT:
                    Graphics.Blit(source, highlightMap);
                    break;
                case CytarixMode.SHADOW:
                    Graphics.Blit(source, shadowMap);
                    break;
            }

            // In both branches the composite reads colorRender, so highlight and shadow frames
            // reach the material only through _LightMap and _ShadowMap; the simple material has
            // only _MainTex bound here.
            if (!CytarixManager.useHighQuality)
            {
                Graphics.Blit(colorRender, destination, cytarixSimpleMaterial);
            }
            else
            {
                Graphics.Blit(colorRender, destination, cytarixMaterial);
            }
        }
    }
}
