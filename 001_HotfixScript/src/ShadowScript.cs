/*
 * Each frame copies the inspector anti-aliasing value onto the referenced render texture.
 */
using UnityEngine;

public class ShadowScript : MonoBehaviour
{
    public RenderTexture mTex;
    public GameObject ShadowCamera;
    public int AntiAliasing = 4;
    public Renderer drawRender;

    private void Update()
    {
        mTex.antiAliasing = AntiAliasing;
    }
}
