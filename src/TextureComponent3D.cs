/*
 * Manages the main texture of this object's renderer material: a base texture, an alternative
 * activeTexture, and temporary textures swapped in by name or by reference. The base texture comes
 * from the resource path _texture if one is set, and otherwise from the assigned texture field.
 * Disabling clears the material texture and enabling restores the base one.
 */
using UnityEngine;

public class TextureComponent3D : MonoBehaviour
{

    public Texture2D texture, activeTexture;
    public bool isActive, allowColorAnimation;
    public float alpha;
    public string _texture = string.Empty;
    public bool _enabled = true, _affectObjectPositionDependingOnResolution = true, _affectObjectScaleDependingOnResolution = true;

    private Transform myTransform;
    public float u1, v1, uvWidth, uvHeight;
    public float u2 = 1.0f, v2 = 1.0f;
    private bool tempTextureLoaded;
    void Start()
    {
        // A non-empty resource path wins over any texture assigned in the inspector and overwrites
        // it.
        if (_texture != string.Empty)
        {
            texture = (Texture2D)Resources.Load(_texture);
            renderer.material.mainTexture = texture;
        }
        else if (texture != null)
        {
            renderer.material.mainTexture = texture;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
    #region TEXTURE_CHANGE
    //this method is defines when item is selected and its texture is to be changed
    public void ChangeTemporaryTexture(string _name)
    {
        // Names compare case-insensitively; an identical name changes nothing and leaves
        // tempTextureLoaded as is. No texture at all always takes the new one.
        if ((renderer.material.mainTexture == null || renderer.material.mainTexture.name.ToLower() != _name.ToLower()) && _name != string.Empty)
        {
            renderer.material.mainTexture = (Texture2D)Resources.Load(_name);
            tempTextureLoaded = true;
        }
    }
    public void ChangeTemporaryTexture(Texture2D tex)
    {
        // Null textures are ignored, and a texture whose name matches the current one
        // case-insensitively is not reassigned.
        if (tex != null && (renderer.material.mainTexture == null || renderer.material.mainTexture.name.ToLower() != tex.name.ToLower()))
        {
            renderer.material.mainTexture = tex;
            tempTextureLoaded = true;
        }
    }
    #endregion
    #region RE_ENABLE_DISABLE
    void OnDisable()
    {
        renderer.material.mainTexture = null;
    }

    void OnEnable()
    {
        LoadOriginalTexture();
    }
    public void LoadOriginalTexture()
    {
        // Restores the base texture only when the material has none or a temporary one was
        // applied; a null base leaves the material unchanged.
        if (renderer.material.mainTexture == null || tempTextureLoaded)
        {
            if (texture != null)
            {
                renderer.material.mainTexture = texture;
            }
        }
    }
    private bool isTextureChanged;
    /// <summary>
    /// Replaces the base texture itself, so later restores through LoadOriginalTexture or
    /// SetActiveRecursively use this one.
    /// </summary>
    public void SetMainTexture(Texture2D texture)
    {
        isTextureChanged = true;
        this.texture = texture;
        renderer.material.mainTexture = texture;
    }
    /// <summary>
    /// Acts as a toggle: true while inactive shows activeTexture; any other call, including true
    /// while already active, shows the base texture and clears isActive.
    /// </summary>
    public void SetActiveRecursively(bool makeActive = true)
    {
        if (!isActive && makeActive)
        {
            isActive = true;
            renderer.material.mainTexture = activeTexture;
        }
        else
        {
            isActive = false;
            renderer.material.mainTexture = texture;
        }

    }
    #endregion
    #region COLOR_ANIMATION
    #region ALPHA_ANIM
    private bool alphaAnimation;
    private float toAlphaValue, fromAlphaValue, alphaAnimSpeed;
    #endregion

    #endregion
}
