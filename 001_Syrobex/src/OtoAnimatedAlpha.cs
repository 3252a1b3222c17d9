/*
 * Keeps the alpha of a SpriteRenderer, or of a per-object copy of the Renderer's material, equal
 * to alpha * fade on every Start and Update, also in edit mode. OnDestroy puts the shared material
 * back and destroys the copy.
 */
using UnityEngine;

[ExecuteInEditMode]
public class OtoAnimatedAlpha : MonoBehaviour
{
    // has a renderer material that we can change
    protected Material _material;
    private Material _sharedMaterial;
    private bool useMaterial;

    // has a sprite renderer that we can change
    protected SpriteRenderer _sprite;
    private bool useSprite;

    public float alpha = 1.0f;
    public float fade = 1.0f;

    // Use this for initialization
    public void Awake()
    {
        _sprite = GetComponent<SpriteRenderer>();
        useSprite = _sprite != null;

        // A SpriteRenderer takes priority; the material path is used only when there is none.
        if (!useSprite && GetComponent<Renderer>() != null)
        {
            _sharedMaterial = GetComponent<Renderer>().sharedMaterial;
            // The shared material is saved first because reading Renderer.material makes a
            // per-renderer instance; OnDestroy restores the saved one.
            _material = GetComponent<Renderer>().material;
        }

        useMaterial = _material != null;
    }

    public void Start()
    {
        Reflect();
    }

    public void OnDestroy()
    {
        if (!useMaterial || _material == null)
            return;

        Renderer rend = GetComponent<Renderer>();
        // The shared material is restored only while the renderer still points at this component's
        // instance.
        if (rend != null && rend.sharedMaterial == _material)
            rend.sharedMaterial = _sharedMaterial;

        // Destroy cannot be used outside play mode, so edit mode uses DestroyImmediate.
        if (Application.isPlaying)
            Destroy(_material);
        else
            DestroyImmediate(_material);
        _material = null;
    }

    // Update is called once per frame
    public void Update()
    {
        Reflect();
    }

    public void Reflect()
    {
        // With alpha 0.8 and fade 0.5, the colour alpha becomes 0.4.
        float nowalpha = alpha * fade;
        if (useSprite)
        {
            if (_sprite.color.a != nowalpha)
            {
                Color tmpAlpha = _sprite.color;
                tmpAlpha.a = nowalpha;
                _sprite.color = tmpAlpha;
            }
        }

        if (useMaterial)
        {
            if (_material.color.a != nowalpha)
            {
                Color tmpAlpha = _material.color;
                tmpAlpha.a = nowalpha;
                _material.color = tmpAlpha;
            }
        }
    }
}
