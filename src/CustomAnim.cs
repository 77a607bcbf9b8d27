using UnityEngine;

/// <summary>
/// Frame animation of a fighter's skin: each state's sprites from SpriteData, one every 0.1 s on the
/// SpriteRenderer. Move loops, attack and hit go back to move, dead stays on its last frame.
/// </summary>
public class CustomAnim : MonoBehaviour
{
    public int curCharNum;

    SpriteRenderer render;
    SkinSprite skin;
    eAnimState state = eAnimState.move;
    Sprite[] frames;
    int index = 0;
    float timer = 0;
    float frameTime = 0.1f;

    void Awake()
    {
        render = GetComponent<SpriteRenderer>();
    }

    /// <summary>
    /// Takes the skin's frames and goes on with the current state.
    /// </summary>
    public void SetSpriteData(int _skin)
    {
        curCharNum = _skin;
        skin = DataManager.Instance.GetComponent<SpriteData>().skins[_skin];
        frames = GetFrames(state);
        if (index >= frames.Length)
            index = 0;
        render.sprite = frames[index];
    }

    /// <summary>
    /// Plays the state from its first frame; _showSprite says whether the fighter's own sprite shows.
    /// </summary>
    public void Play(eAnimState _state, bool _showSprite)
    {
        state = _state;
        frames = GetFrames(_state);
        index = 0;
        timer = 0;
        render.enabled = _showSprite;
        render.sprite = frames[0];

        // As the attack clip's animation event does.
        if (_state == eAnimState.attack)
        {
            gameObject.SendMessage("PlaySwingSound");
        }
    }

    void Update()
    {
        timer += Time.deltaTime;
        if (timer < frameTime)
            return;
        timer = 0;

        if (index + 1 < frames.Length)
        {
            index++;
            render.sprite = frames[index];
        }
        else if (state == eAnimState.move)
        {
            index = 0;
            render.sprite = frames[0];
        }
        else if (state != eAnimState.dead)
        {
            Play(eAnimState.move, render.enabled);
        }
    }

    Sprite[] GetFrames(eAnimState _state)
    {
        switch (_state)
        {
            case eAnimState.attack:
                return skin.attackSprites;
            case eAnimState.hit:
                return skin.hitSprites;
            case eAnimState.dead:
                return skin.deadSprites;
            default:
                return skin.moveSprites;
        }
    }
}
