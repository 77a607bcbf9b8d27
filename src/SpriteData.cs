/*
 * Holds the sprite sets for each skin, the level badge sprites and a color palette for other
 * components to read.
 */
using UnityEngine;

[System.Serializable]
public class SkinSprite
{
    public Sprite[] moveSprites;
    public Sprite[] attackSprites;
    public Sprite[] hitSprites;
    public Sprite[] deadSprites;
}

public class SpriteData : MonoBehaviour
{
    public SkinSprite[] skins;
    public Sprite[] levelSprite;
    public Sprite noneLevelSprite;
    public Color[] colorSet;

}
