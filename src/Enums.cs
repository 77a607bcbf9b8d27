/// <summary>
/// Which screen is up; UIManager shows its canvases by it.
/// </summary>
public enum eGameState
{
    menu,
    ingame,
    result,
    shop,
    stat
}

/// <summary>
/// Hit effect kinds; EffectMaker.effectMats follows this order.
/// </summary>
public enum eHitEffect
{
    basic,
    parade,
    polarBear,
    skul
}

public enum eAnimState
{
    move,
    attack,
    hit,
    dead
}

public enum eMoveState
{
    normal,
    attack,
    runAway
}

public enum eReward
{
    money,
    trySkin
}

public enum eSound
{
    click
}
