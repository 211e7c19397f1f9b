/*
 * On enable, gives the claim slot at child index claimAmount the active texture.
 */
using UnityEngine;

public class DailyBonus : MonoBehaviour
{
    public Transform claimContainer;
    public Texture2D activeTexture;

    void OnEnable()
    {
        claimContainer.GetChild(WebLogin.fbLogin.claimAmount).GetComponent<TextureComponent3D>().SetMainTexture(activeTexture);
    }
}
