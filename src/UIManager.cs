/*
 * Runs every screen of the game's interface from one component. Awake finds each panel and widget
 * by child name and wires the button listeners, then Start fills in the player name and opens the
 * menu. ShowUI switches between the menu, in-game and result screens by turning Canvas components
 * off and on. The shop and stat panels are laid over the current screen by their own show and hide
 * methods, which only change curGameState. Many buttons pass through LockClick, which ignores
 * further taps for half a second, and through DoFadeInAndOut, which makes the screen change while
 * the view is fully black.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.Events;

/// <summary>
/// Reads and writes shared state on the GameManager, DataManager, AdsManager, SoundManager and
/// AccountManger singletons, and reads skin costs, names and level strings from GameData.
/// </summary>
public class UIManager : MonoBehaviour {

    #region build in unity functions

    /// <summary>
    /// Cached result of the scene search in Instance; it stays null until the first successful
    /// lookup.
    /// </summary>
    static UIManager _instance = null;
    /// <summary>
    /// Returns the cached instance, or searches the scene for a UIManager on first use. If none
    /// exists it logs an error and returns null, and the next access searches again.
    /// </summary>
    public static UIManager Instance { get { if (_instance == null) { _instance = FindObjectOfType(typeof(UIManager)) as UIManager; if (_instance == null) { Debug.LogError("not"); } } return _instance; } }


    /// <summary>
    /// Every lookup below goes by child name. Transform.Find returns null when a name does not
    /// match, so a renamed object makes the following GetComponent or Find call throw a
    /// NullReferenceException.
    /// </summary>
    private void Awake () {

        menu = transform.Find("menu");
        inGame = transform.Find("inGame");
        result = transform.Find("result");
        top = transform.Find("top");
        shop = transform.Find("shop");
        stat = transform.Find("stat");
        popup = transform.Find("popup");

        //menu
        playerNameInput = menu.Find("playerNameInput").GetComponent<InputField>();
        // When editing of the name field ends, every name label is cleared through ResetAllName,
        // and then SetPlayersData places the new name and stores it.
        playerNameInput.onEndEdit.AddListener(
            (string _str) => {
                SoundManager.Instance.PlayFX(eSound.click);

                ResetAllName();
                SetPlayersData(_str);
            });

        btn_start = menu.Find("btn_start").GetComponent<Button>();
        btn_start.onClick.AddListener(
            () => {
                // While the 0.5 s lock from an earlier tap is running, the tap is dropped, so a
                // double tap cannot start two fades.
                if (isLockClick) {
                    return;
                }
                LockClick();

                SoundManager.Instance.PlayFX(eSound.click);

                // GamePlayerLoad is passed as the fade handler and runs only when the screen is
                // fully black.
                StartCoroutine(DoFadeInAndOut(GameManager.Instance.GamePlayerLoad));
            });

        btn_shop = menu.Find("btn_shop").GetComponent<Button>();
        btn_shop.onClick.AddListener(
            () => {
                if (isLockClick) {
                    return;
                }
                LockClick();

                SoundManager.Instance.PlayFX(eSound.click);

                StartCoroutine(DoFadeInAndOut(ShowShop));
            });

        btn_sound = menu.Find("btn_sound").GetComponent<Button>();
        btn_sound.onClick.AddListener(
            () => {
                SoundManager.Instance.PlayFX(eSound.click);
                
                // The sprite is chosen after MuteOnAndOff runs, so it reads soundOn as it stands
                // after that call.
                SoundManager.Instance.MuteOnAndOff();

                if(DataManager.Instance.soundOn) {
                    btn_sound.GetComponent<Image>().sprite = soundOnSpr;
                }
                else {
                    btn_sound.GetComponent<Image>().sprite = soundOffSpr;
                }
            });

        // This listener has no isLockClick check, so quick repeated taps can start more than one
        // fade.
        btn_stat = menu.Find("btn_stat").GetComponent<Button>();
        btn_stat.onClick.AddListener(
            () => {
                SoundManager.Instance.PlayFX(eSound.click);

                StartCoroutine(DoFadeInAndOut(ShowStat));
            });

        btn_noAds = menu.Find("btn_noAds").GetComponent<Button>();
        btn_noAds.onClick.AddListener(
            () => {
                if (isLockClick) {
                    return;
                }
                LockClick();

                SoundManager.Instance.PlayFX(eSound.click);
            
                // The purchase result is not handled here. Only the 0.5 s click lock follows the
                // call.
                AccountManger.Instance.Purchase();
            });

        btn_vip = menu.Find("btn_vip").GetComponent<Button>();
        btn_vip.onClick.AddListener(
            () => {
                if (isLockClick) {
                    return;
                }
                LockClick();

                SoundManager.Instance.PlayFX(eSound.click);
                ShowPopupVip();
            });

        // The text's parent object is the part that ShowAddReward shows and HideAddReward fades
        // and hides, so it starts hidden.
        txt_addReward = menu.Find("txt_addReward").GetComponentInChildren<Text>();
        txt_addReward.transform.parent.gameObject.SetActive(false);

        img_vip = menu.Find("img_vip").GetComponent<Image>();
        img_vip.gameObject.SetActive(false);

        //in game
        playersInfo = inGame.Find("playersInfo");
        // All name slots start inactive. SetPlayersData and SetOtherPlayersData claim the first
        // inactive slot, so slot 0 is the first one handed out.
        for (int i = 0; i < playersInfo.childCount; i++) {
            playersInfo.GetChild(i).gameObject.SetActive(false);
        }

        btn_stop = inGame.Find("btn_stop").GetComponent<Button>();
        btn_stop.onClick.AddListener(
            () => {
                // Ends the match directly, with no fade, click lock or sound.
                GameManager.Instance.GameOver();
            });

        txt_playerNum = inGame.Find("txt_playerNum").GetComponent<Text>();

        txt_loadPlayerName0 = inGame.Find("txt_loadPlayerName0").GetComponent<Text>();
        txt_loadPlayerName1 = inGame.Find("txt_loadPlayerName1").GetComponent<Text>();

        img_ready = inGame.Find("img_ready").GetComponent<Image>();
        img_go = inGame.Find("img_go").GetComponent<Image>();

        slider_power = inGame.Find("slider_power").GetComponent<Slider>();

        //result
        rank = result.Find("rank");
        btn_restart = result.Find("btn_restart").GetComponent<Button>();
        btn_restart.onClick.AddListener(
            () => {
                if (isLockClick) {
                    return;
                }
                LockClick();

                SoundManager.Instance.PlayFX(eSound.click);

                StartCoroutine(DoFadeInAndOut(RestartGame));
            });

        btn_ads2 = result.Find("btn_ads2").GetComponent<Button>();
        btn_ads2.onClick.AddListener(
            () => {
                if (isLockClick) {
                    return;
                }
                LockClick();

                SoundManager.Instance.PlayFX(eSound.click);
                // The x2, x3 and x5 buttons all request the same eReward.money reward.
                // ShowAdsBonusBtn decides which one is visible.
                AdsManager.Instance.ShowRewardAds(eReward.money);
            });

        btn_ads3 = result.Find("btn_ads3").GetComponent<Button>();
        btn_ads3.onClick.AddListener(
            () => {
                if (isLockClick) {
                    return;
                }
                LockClick();

                SoundManager.Instance.PlayFX(eSound.click);
                AdsManager.Instance.ShowRewardAds(eReward.money);
            });

        btn_ads5 = result.Find("btn_ads5").GetComponent<Button>();
        btn_ads5.onClick.AddListener(
            () => {
                if (isLockClick) {
                    return;
                }
                LockClick();

                SoundManager.Instance.PlayFX(eSound.click);
                AdsManager.Instance.ShowRewardAds(eReward.money);
            });

        btn_noAdsResult = result.Find("btn_noAds").GetComponent<Button>();
        btn_noAdsResult.onClick.AddListener(
            () => {
                if(isLockClick) {
                    return;
                }
                LockClick();

                SoundManager.Instance.PlayFX(eSound.click);
                AccountManger.Instance.Purchase();
            });

        winEffects = result.Find("winEffects");
        loseEffects = result.Find("loseEffects");
        img_win = result.Find("img_win").GetComponent<Image>();

        txt_kills = result.Find("txt_kills").GetComponent<Text>();

        // InitResult writes the fixed place labels once and hides the result buttons. Nothing
        // later rewrites txt_rank.
        InitResult();

        //top
        txt_money = top.Find("money").GetComponentInChildren<Text>();
        txt_level = top.Find("level").GetComponentInChildren<Text>();
        img_level = top.Find("level").GetComponent<Image>();

        //shop
        itemListParent = shop.Find("itemList").Find("Viewport").Find("Content");

        btn_buy = shop.Find("btn_buy").GetComponent<Button>();

        // The try button only asks for a rewarded ad with eReward.trySkin. Nothing in this
        // listener reads curSkinNum.
        btn_try = shop.Find("btn_try").GetComponent<Button>();
        btn_try.onClick.AddListener(
            () => {
                if (isLockClick) {
                    return;
                }
                LockClick();

                SoundManager.Instance.PlayFX(eSound.click);
                AdsManager.Instance.ShowRewardAds(eReward.trySkin);
            });

        btn_select = shop.Find("btn_select").GetComponent<Button>();
        btn_select.onClick.AddListener(
            () => {
                SoundManager.Instance.PlayFX(eSound.click);
                SelectSkin();
            });

        btn_exit = shop.Find("btn_exit").GetComponent<Button>();
        btn_exit.onClick.AddListener(
            () => {
                if (isLockClick) {
                    return;
                }
                LockClick();

                SoundManager.Instance.PlayFX(eSound.click);
                StartCoroutine(DoFadeInAndOut(HideShop));
            });

        img_selectedSkin = shop.Find("img_selectedSkin").GetComponent<Image>();

        quest = shop.Find("quest");
        slider_quest = quest.Find("Slider").GetComponent<Slider>();
        txt_quest = quest.Find("txt_quest").GetComponent<Text>();
        txt_progress = quest.Find("txt_progress").GetComponent<Text>();

        // Fills itemList, which SetShop in Start indexes by position, so InitShop has to run
        // first.
        InitShop();

        //stat
        btn_exitStat = stat.Find("btn_exit").GetComponent<Button>();
        btn_exitStat.onClick.AddListener(
            () => {
                SoundManager.Instance.PlayFX(eSound.click);
                StartCoroutine(DoFadeInAndOut(HideStat));
            });

        //popup
        popup_newskin = popup.Find("newSkin");
        popup_newskin.gameObject.SetActive(false);
        popup_vip = popup.Find("vip");
        popup_vip.gameObject.SetActive(false);
        // After the VIP purchase call, the popup closes. If the shop is open it is closed without
        // a fade, which returns curGameState to menu.
        popup_vip.Find("btn_buy").GetComponent<Button>().onClick.AddListener(
            () => {
                AccountManger.Instance.PurchaseVIP();
                HidePopupVip();
                if(curGameState == eGameState.shop) {
                    HideShop();
                }
            });
        popup_vip.Find("btn_close").GetComponent<Button>().onClick.AddListener(
            () => {
                HidePopupVip();
            });

        img_fade = popup.Find("img_fade").GetComponent<Image>();

        // Every canvas starts hidden. Start then opens the menu through ShowUI.
        DisableAllCanvas();
    }

    /// <summary>
    /// spriteData must be set before ShowUI(menu). That call runs ResetResult, which reads
    /// spriteData.noneLevelSprite.
    /// </summary>
    private void Start () {
        spriteData = DataManager.Instance.GetComponent<SpriteData>();

        curGameState = eGameState.menu;
        // The saved name goes into a name slot that follows the player's transform, and it is
        // written back to the input field.
        SetPlayersData(DataManager.Instance.playerName);

        ShowUI(curGameState);

        // SetShop also loads the preview sprites for the equipped skin, so SkinMove has a valid
        // moveSprites array before the shop is first opened.
        SetShop();
    }

    private void Update () {
        // Money text is refreshed every frame, so any change to DataManager.money shows on the
        // next frame without a separate call.
        SetMoneyText();

        GetBackButton();

        if (isShopEnabled) {
            timer += Time.deltaTime;

            // With moveFrame at 0.1, the preview advances about 10 frames a second. Setting timer
            // to 0 rather than subtracting drops the overshoot, so slow frames stretch the cycle a
            // little.
            if (timer > moveFrame) {
                SkinMove();
                timer = 0;
            }
        }
    }

    #endregion build in unity functions

    #region menu
    /// <summary>
    /// Holds the shop item buttons in child order. itemList[i] is the button for skin i in SetShop,
    /// ClickSkin and SelectSkin.
    /// </summary>
    private List<Button> itemList = new List<Button>();

    Transform menu, inGame, result, top, shop, stat;
    InputField playerNameInput;
    Button btn_start, btn_shop, btn_stat, btn_noAds, btn_vip;
    public Sprite soundOnSpr, soundOffSpr;
    Text txt_addReward;
    Image img_vip;

    /// <summary>
    /// Tracks the visible screen. GetBackButton and DisableCurrentCanvas read it. ShowShop and
    /// ShowStat set it without disabling the menu canvas underneath.
    /// </summary>
    eGameState curGameState;

    /// <summary>
    /// GoMain is called with true, then the menu opens, which also resets the result rows.
    /// rankingForAds was stored by ShowResultRank. For example, a playerRanking of 3 shows an
    /// interstitial, while 0, 1 or 2 do not.
    /// </summary>
    private void RestartGame() {
        GameManager.Instance.GoMain(true);
        ShowUI(eGameState.menu);

        if(rankingForAds > 2) {
            AdsManager.Instance.ShowInterstitial();
        }
    }

    private void ResetAllName () {
        // Calls ResetName on every slot, active or not.
        for (int i = 0; i < playersInfo.childCount; i++) {
            playersInfo.GetChild(i).GetComponent<ObjectNameUI>().ResetName();
        }
    }

    /// <summary>
    /// Binds the first inactive slot to the local player's transform. If every slot is already
    /// active, no slot changes, but the name is still written to the input field and saved in
    /// DataManager.
    /// </summary>
    private void SetPlayersData (string _str) {
        for (int i = 0; i < playersInfo.childCount; i++) {
            if (!playersInfo.GetChild(i).gameObject.activeSelf) {
                playersInfo.GetChild(i).GetComponent<ObjectNameUI>().SetTarget(GameManager.Instance.player.transform);
                playersInfo.GetChild(i).GetComponent<ObjectNameUI>().SetName(_str);
                playersInfo.GetChild(i).gameObject.SetActive(true);
                break;
            }
        }

        playerNameInput.text = _str;
        DataManager.Instance.playerName = _str;
    }

    /// <summary>
    /// Follows the same first-inactive-slot rule for another character. When all slots are in use,
    /// the name is not shown.
    /// </summary>
    public void SetOtherPlayersData (string _str, Transform _target) {
        for (int i = 0; i < playersInfo.childCount; i++) {
            if (!playersInfo.GetChild(i).gameObject.activeSelf) {
                playersInfo.GetChild(i).GetComponent<ObjectNameUI>().SetTarget(_target);
                playersInfo.GetChild(i).GetComponent<ObjectNameUI>().SetName(_str);
                playersInfo.GetChild(i).gameObject.SetActive(true);
                break;
            }
        }
    }

    /// <summary>
    /// Starts from every canvas disabled, including shop and stat. The menu case also clears the
    /// result rows and GameManager's ranking through ResetResult. The result case fills the rows
    /// before their canvas is shown. Any other state leaves every canvas off but is still stored in
    /// curGameState.
    /// </summary>
    public void ShowUI (eGameState _gameState) {
        DisableAllCanvas();

        switch (_gameState) {
            case eGameState.menu:
                ResetResult();
                menu.GetComponent<Canvas>().enabled = true;
                top.GetComponent<Canvas>().enabled = true;
                break;
            case eGameState.ingame:
                inGame.GetComponent<Canvas>().enabled = true;
                break;
            case eGameState.result:
                ShowResultRank();

                result.GetComponent<Canvas>().enabled = true;
                top.GetComponent<Canvas>().enabled = true;
                break;
            default:
                break;
        }

        curGameState = _gameState;
    }
    #endregion menu

    #region result
    Button btn_restart, btn_ads2, btn_ads3, btn_ads5, btn_sound, btn_noAdsResult;
    Transform rank;
    Transform winEffects, loseEffects;
    Image img_win;
    Text txt_kills;

    /// <summary>
    /// Hides every win and lose effect, then enables one at random. The integer Random.Range
    /// excludes its upper bound, so the pick is between 0 and childCount - 1.
    /// </summary>
    public void ShowResultEffect(bool _isWin) {
        for (int i = 0; i < winEffects.childCount; i++) {
            winEffects.GetChild(i).gameObject.SetActive(false);
        }
        for (int i = 0; i < loseEffects.childCount; i++) {
            loseEffects.GetChild(i).gameObject.SetActive(false);
        }

        if(_isWin) {
            winEffects.GetChild(Random.Range(0, winEffects.childCount)).gameObject.SetActive(true);

            img_win.gameObject.SetActive(true);

            // The loop stops at childCount - 1, so the last child of img_win is skipped. Each
            // other child's Animator is moved forward by a random 0 to 1 second, so they do not
            // start in step.
            for (int i = 0; i < img_win.transform.childCount-1; i++) {
                img_win.transform.GetChild(i).GetComponent<Animator>().Update(Random.value);
            }
        }
        else {
            loseEffects.GetChild(Random.Range(0, loseEffects.childCount)).gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Fills the rank rows the same way ShowResultRank does, but leaves the kill count, the result
    /// buttons and rankingForAds untouched.
    /// </summary>
    public void ShowResultRankAndPlayerDead() {
        for (int i = 0; i < rank.childCount; i++) {
            if (i < GameManager.Instance.ranking.Count) {
                rank.GetChild(i).GetChild(0).GetComponentInChildren<Text>().text = GameManager.Instance.ranking[i].username;
                // Level sprites come in bands of nine. Levels 0–8 use sprite 0 and levels 9–17 use
                // sprite 1, so level 20 uses sprite 2.
                rank.GetChild(i).Find("img_level").GetComponent<Image>().sprite = spriteData.levelSprite[GameManager.Instance.ranking[i].level / 9];
                rank.GetChild(i).Find("txt_level").GetComponent<Text>().text = GameData.GetLevelString(GameManager.Instance.ranking[i].level);
                rank.GetChild(i).Find("txt_money").gameObject.SetActive(true);
                // Shows the row index times 10 plus 10 per kill. For example, row 4 with 3 kills
                // shows "+ 70".
                rank.GetChild(i).Find("txt_money").GetComponent<Text>().text = "+ " + (i * 10 + GameManager.Instance.ranking[i].kills * 10);

                // Rows 0–2 get the level-down mark and rows 7–9 the level-up mark, while rows 3–6
                // get neither. ResetResult hides both again.
                if(i < 3) {
                    rank.GetChild(i).Find("img_levelDown").gameObject.SetActive(true);
                }

                if(i > 6) {
                    rank.GetChild(i).Find("img_levelUp").gameObject.SetActive(true);
                }

                // The player's row uses DataManager's level instead of the ranking entry, switches
                // to the player bar look, and doubles the reward for VIP. For example, row 4 with
                // 3 kills and VIP shows "+ 140".
                if (GameManager.Instance.playerRanking == i) {
                    rank.GetChild(i).Find("img_level").GetComponent<Image>().sprite = spriteData.levelSprite[DataManager.Instance.playerLevel / 9];
                    rank.GetChild(i).Find("txt_level").GetComponent<Text>().text = GameData.GetLevelString(DataManager.Instance.playerLevel);
                    rank.GetChild(i).GetComponent<Image>().sprite = playerBarSpr;
                    rank.GetChild(i).GetComponent<Image>().color = Color.white;
                    rank.GetChild(i).Find("txt_level").GetComponentInChildren<Text>().color = playerLevelTxtColor;

                    rank.GetChild(i).Find("txt_money").GetComponent<Text>().text = "+ " + ((i * 10 + GameManager.Instance.ranking[i].kills * 10) * (DataManager.Instance.isVIP ? 2 : 1));
                }
            }
            else {
                rank.GetChild(i).GetChild(0).GetComponentInChildren<Text>().text = string.Empty;
            }
        }
    }

    /// <summary>
    /// Rows past ranking.Count get an empty name, and their other widgets keep whatever ResetResult
    /// left.
    /// </summary>
    public void ShowResultRank() {
        btn_noAdsResult.gameObject.SetActive(false);

        txt_kills.text = GameManager.Instance.player.killCount.GetKillCount().ToString();

        for (int i = 0; i < rank.childCount; i++) {
            if (i < GameManager.Instance.ranking.Count) {
                rank.GetChild(i).GetChild(0).GetComponentInChildren<Text>().text = GameManager.Instance.ranking[i].username;
                rank.GetChild(i).Find("img_level").GetComponent<Image>().sprite = spriteData.levelSprite[GameManager.Instance.ranking[i].level / 9];
                rank.GetChild(i).Find("txt_level").GetComponent<Text>().text = GameData.GetLevelString(GameManager.Instance.ranking[i].level);
                rank.GetChild(i).Find("txt_money").gameObject.SetActive(true);
                rank.GetChild(i).Find("txt_money").GetComponent<Text>().text = "+ " + (i * 10 + GameManager.Instance.ranking[i].kills * 10);

                if (i < 3) {
                    rank.GetChild(i).Find("img_levelDown").gameObject.SetActive(true);
                }

                if (i > 6) {
                    rank.GetChild(i).Find("img_levelUp").gameObject.SetActive(true);
                }

                if (GameManager.Instance.playerRanking == i) {
                    rank.GetChild(i).Find("img_level").GetComponent<Image>().sprite = spriteData.levelSprite[DataManager.Instance.playerLevel / 9];
                    rank.GetChild(i).Find("txt_level").GetComponent<Text>().text = GameData.GetLevelString(DataManager.Instance.playerLevel);
                    rank.GetChild(i).GetComponent<Image>().sprite = playerBarSpr;
                    rank.GetChild(i).GetComponent<Image>().color = Color.white;
                    rank.GetChild(i).Find("txt_level").GetComponentInChildren<Text>().color = playerLevelTxtColor;

                    rank.GetChild(i).Find("txt_money").GetComponent<Text>().text = "+ " + ((i * 10 + GameManager.Instance.ranking[i].kills * 10) * (DataManager.Instance.isVIP ? 2 : 1));

                    Debug.Log(DataManager.Instance.isVIP);
                }
            }
            else {
                rank.GetChild(i).GetChild(0).GetComponentInChildren<Text>().text = string.Empty;
            }
        }

        if(GameManager.Instance.playerRanking == 0) {
            // Invoke calls by method name, so renaming ShowRestartBtn or ShowAdsBonusBtn silently
            // breaks these delayed calls. With playerRanking 0 only the restart button appears,
            // after 1 s. Otherwise the ad bonus appears at 1 s and restart at 3 s.
            Invoke("ShowRestartBtn", 1f);
        }
        else {
            Invoke("ShowAdsBonusBtn", 1f);
            Invoke("ShowRestartBtn", 3f);
        }

        // Stored for RestartGame, which runs after GameManager's ranking may have been reset.
        rankingForAds = GameManager.Instance.playerRanking;
    }

    /// <summary>
    /// Puts every row back to the non-player look with empty text and the neutral level sprite,
    /// hides all result buttons and clears GameManager's ranking. It runs each time ShowUI opens
    /// the menu, including from Start.
    /// </summary>
    public void ResetResult () {
        for (int i = 0; i < rank.childCount; i++) {
            rank.GetChild(i).GetComponent<Image>().sprite = otherBarSpr;
            rank.GetChild(i).GetComponent<Image>().color = Color.blue;
            rank.GetChild(i).Find("txt_level").GetComponentInChildren<Text>().color = otherLevelTxtColor;

            rank.GetChild(i).GetChild(0).GetComponentInChildren<Text>().text = string.Empty;
            rank.GetChild(i).Find("img_level").GetComponent<Image>().sprite = spriteData.noneLevelSprite;
            rank.GetChild(i).Find("txt_level").GetComponent<Text>().text = string.Empty;
            rank.GetChild(i).Find("txt_money").gameObject.SetActive(false);

            rank.GetChild(i).Find("img_levelDown").gameObject.SetActive(false);
            rank.GetChild(i).Find("img_levelUp").gameObject.SetActive(false);
        }
        
        btn_noAdsResult.gameObject.SetActive(false);
        btn_ads2.gameObject.SetActive(false);
        btn_ads3.gameObject.SetActive(false);
        btn_ads5.gameObject.SetActive(false);
        btn_restart.gameObject.SetActive(false);

        img_win.gameObject.SetActive(false);

        GameManager.Instance.ResetRank();
    }

    /// <summary>
    /// Sets the look of each row and its fixed place label. Row i reads 10 - i, so row 9 is "1st"
    /// in red, row 8 "2nd" in yellow, row 7 "3rd" in lime, and row 0 "10th". The colour tags rely
    /// on rich text being on for the Text. Level sprites are not set here, because spriteData is
    /// only assigned in Start.
    /// </summary>
    public void InitResult() {
        for (int i = 0; i < rank.childCount; i++) {
            rank.GetChild(i).GetComponent<Image>().sprite = otherBarSpr;
            rank.GetChild(i).GetComponent<Image>().color = Color.blue;
            rank.GetChild(i).Find("txt_level").GetComponentInChildren<Text>().color = otherLevelTxtColor;

            if(i == 9) {
                rank.GetChild(i).Find("txt_rank").GetComponentInChildren<Text>().text = "<color=red>" + (10-i) + "st</color>";
            }
            else if(i == 8) {
                rank.GetChild(i).Find("txt_rank").GetComponentInChildren<Text>().text = "<color=yellow>" + (10-i) + "nd</color>";
            }
            else if (i == 7) {
                rank.GetChild(i).Find("txt_rank").GetComponentInChildren<Text>().text = "<color=lime>" + (10-i) + "rd</color>";
            }
            else {
                rank.GetChild(i).Find("txt_rank").GetComponentInChildren<Text>().text = (10-i) + "th";
            }

            rank.GetChild(i).Find("img_levelDown").gameObject.SetActive(false);
            rank.GetChild(i).Find("img_levelUp").gameObject.SetActive(false);
        }
        
        btn_noAdsResult.gameObject.SetActive(false);
        btn_ads2.gameObject.SetActive(false);
        btn_ads3.gameObject.SetActive(false);
        btn_ads5.gameObject.SetActive(false);
        btn_restart.gameObject.SetActive(false);

        img_win.gameObject.SetActive(false);

    }

    /// <summary>
    /// Only multipliers of 2, 3 and 5 have buttons. Any other value from GetRandomAdsRewardMultiple
    /// shows no bonus button.
    /// </summary>
    public void ShowAdsBonusBtn () {
        int adsMulti = GameManager.Instance.GetRandomAdsRewardMultiple();

        if (adsMulti == 2) {
            btn_ads2.gameObject.SetActive(true);
        }
        else if (adsMulti == 3) {
            btn_ads3.gameObject.SetActive(true);
        }
        else if (adsMulti == 5) {
            btn_ads5.gameObject.SetActive(true);
        }
    }

    public void ShowRestartBtn () {
        // The no-ads purchase button is offered only while ads are still on.
        if(!AdsManager.Instance.isNoAds) {
            btn_noAdsResult.gameObject.SetActive(true);
        }

        btn_restart.gameObject.SetActive(true);
    }
    #endregion result

    #region common

    /// <summary>
    /// The caller drives the position and alpha of the first loading-name label, so it needs a
    /// CanvasGroup on the same object.
    /// </summary>
    public void MoveLoadName0 (Vector2 _pos, float _alpha) {
        txt_loadPlayerName0.transform.localPosition = _pos;
        txt_loadPlayerName0.GetComponent<CanvasGroup>().alpha = _alpha;
    }

    public void MoveLoadName1 (Vector2 _pos, float _alpha) {
        txt_loadPlayerName1.transform.localPosition = _pos;
        txt_loadPlayerName1.GetComponent<CanvasGroup>().alpha = _alpha;
    }

    SpriteData spriteData;

    /// <summary>
    /// Covers only menu, ingame and result. The shop, stat and top canvases are left as they are.
    /// </summary>
    private void DisableCurrentCanvas () {
        switch (curGameState) {
            case eGameState.menu:
                menu.GetComponent<Canvas>().enabled = false;
                break;
            case eGameState.ingame:
                inGame.GetComponent<Canvas>().enabled = false;
                break;
            case eGameState.result:
                result.GetComponent<Canvas>().enabled = false;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The popup object is not a Canvas toggled here, so the fade image and popups stay usable
    /// whatever screen is shown.
    /// </summary>
    private void DisableAllCanvas () {
        top.GetComponent<Canvas>().enabled = false;
        menu.GetComponent<Canvas>().enabled = false;
        inGame.GetComponent<Canvas>().enabled = false;
        result.GetComponent<Canvas>().enabled = false;
        shop.GetComponent<Canvas>().enabled = false;
        stat.GetComponent<Canvas>().enabled = false;
    }

    #region top

    Text txt_money, txt_level;
    Image img_level;
    
    public void SetMoneyText () {
        txt_money.text = DataManager.Instance.money.ToString();
    }

    /// <summary>
    /// Uses the same band of nine levels per sprite as the rank rows.
    /// </summary>
    public void SetLevelUI () {
        txt_level.text = GameData.GetLevelString(DataManager.Instance.playerLevel);
        img_level.sprite = spriteData.levelSprite[DataManager.Instance.playerLevel / 9];
    }

    /// <summary>
    /// Handle of the running fade. It is kept so a new reward can stop the old fade before starting
    /// its own.
    /// </summary>
    Coroutine hideAddReward;

    /// <summary>
    /// Resets alpha to 1 and restarts the fade. Stopping the earlier coroutine keeps two fades from
    /// both lowering alpha, and keeps an older fade from hiding the panel early.
    /// </summary>
    public void ShowAddReward (int reward) {
        txt_addReward.text = "+ " + reward;

        txt_addReward.transform.parent.GetComponent<CanvasGroup>().alpha = 1;
        txt_addReward.transform.parent.gameObject.SetActive(true);

        if (hideAddReward != null) {
            StopCoroutine(hideAddReward);
        }
        hideAddReward = StartCoroutine(HideAddReward());
    }

    /// <summary>
    /// Waits 0.5 s, then lowers alpha by 0.6 per second (0.01 a frame at 60 fps) for 2 s, so alpha
    /// reaches 0 after about 1.7 s at any frame rate, before the panel is hidden.
    /// </summary>
    IEnumerator HideAddReward () {
        float timer = 0;

        yield return new WaitForSeconds(0.5f);

        while (timer < 2) {
            timer += Time.deltaTime;
            txt_addReward.transform.parent.GetComponent<CanvasGroup>().alpha -= 0.6f * Time.deltaTime;
            yield return null;
        }

        txt_addReward.transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// The VIP badge and the VIP button are shown one at a time, never both.
    /// </summary>
    public void SetActiveVIPUI(bool isActive) {
        img_vip.gameObject.SetActive(isActive);
        btn_vip.gameObject.SetActive(!isActive);
    }

    public void SetActiveNoAdsBtn(bool isActive) {
        btn_noAds.gameObject.SetActive(isActive);
    }
    #endregion top

    #region fade

    public Image img_fade;
    /// <summary>
    /// Fades to black over 0.25 s, runs the handler, then fades back over 0.25 s, so the change
    /// happens while nothing is visible. Mathf.Lerp clamps its fraction, so a last frame that
    /// overshoots still gives alpha exactly 1 or 0. The half-second total matches the LockClick
    /// window.
    /// </summary>
    public IEnumerator DoFadeInAndOut (UnityAction handler) {
        float animTime = 0.25f;
        float time = 0.0f;
        Color color = Color.black;

        img_fade.gameObject.SetActive(true);

        while (time < animTime) {
            time += Time.deltaTime;
            color.a = Mathf.Lerp(0, 1, time / animTime);
            img_fade.color = color;

            yield return null;
        }

        // The second loop reuses time, so it has to start again from 0.
        time = 0; //reset
        handler();

        while (time < animTime) {
            time += Time.deltaTime;
            color.a = Mathf.Lerp(1, 0, time / animTime);
            img_fade.color = color;

            yield return null;
        }

        img_fade.gameObject.SetActive(false);
    }

    #endregion
    #endregion common

    #region in game
    Transform playersInfo;
    Button btn_stop;
    Text txt_playerNum, txt_loadPlayerName0, txt_loadPlayerName1;
    Image img_ready, img_go;
    Slider slider_power;

    public void ShowLoadPlayerUI () {
        txt_playerNum.gameObject.SetActive(true);
        txt_loadPlayerName0.gameObject.SetActive(true);
        txt_loadPlayerName1.gameObject.SetActive(true);
    }

    public void HideLoadPlayerUI () {
        txt_playerNum.gameObject.SetActive(false);
        txt_loadPlayerName0.gameObject.SetActive(false);
        txt_loadPlayerName1.gameObject.SetActive(false);
    }

    public void SetLoadPlayerNumAndName (int _index, string _name0, string _name1) {
        // Shows the load count against the match size. For example, 3 with a playerMaxNum of 10
        // shows "3 / 10".
        txt_playerNum.text = _index.ToString() + " / " + GameManager.Instance.playerMaxNum;
        txt_loadPlayerName0.text = _name0;
        txt_loadPlayerName1.text = _name1;
    }

    /// <summary>
    /// Over 0.5 s the image grows from 0.9 to 1.1 and fades in. For example, at 0.25 s the scale is
    /// 1.0 and alpha 0.5. It then settles from 1.1 to 1.0 over 0.2 s, holds for 1 s and is hidden.
    /// The caller must run it with StartCoroutine.
    /// </summary>
    public IEnumerator ShowReadyText () {
        float timer = 0;
        Color tmpColor = img_ready.color;
        tmpColor.a = 0;

        img_ready.gameObject.SetActive(true);

        Vector3 scaleSize = new Vector3(1, 1, 1);
        img_ready.transform.localScale = scaleSize;
        img_ready.color = tmpColor;

        while (timer < 0.5f) {
            scaleSize.x = 0.9f + (timer * 0.2f) / 0.5f;
            scaleSize.y = 0.9f + (timer * 0.2f) / 0.5f;
            tmpColor.a = timer / 0.5f;
            img_ready.transform.localScale = scaleSize;
            img_ready.color = tmpColor;

            timer += Time.deltaTime;
            yield return null;
        }

        timer = 0;

        while (timer < 0.2f) {
            scaleSize.x = 1.1f - (timer * 0.1f) / 0.2f;
            scaleSize.y = 1.1f - (timer * 0.1f) / 0.2f;
            img_ready.transform.localScale = scaleSize;

            timer += Time.deltaTime;
            yield return null;
        }

        yield return new WaitForSeconds(1f);

        img_ready.gameObject.SetActive(false);
    }

    /// <summary>
    /// Grows the image from 0.9 to 1.1 at full alpha over 0.3 s, holds for 0.4 s, then fades alpha
    /// to 0 over 0.3 s before hiding it.
    /// </summary>
    public IEnumerator ShowGoText () {
        float timer = 0;

        Color tmpColor = img_go.color;
        tmpColor.a = 1;

        Vector3 scaleSize = new Vector3(1, 1, 1);

        img_go.gameObject.SetActive(true);

        img_go.color = tmpColor;

        while (timer < 0.3f) {
            // Reactivates the image every frame, so it stays shown even if something deactivates
            // it during the animation.
            img_go.gameObject.SetActive(true);
            scaleSize.x = 0.9f + (timer * 0.2f) / 0.3f;
            scaleSize.y = 0.9f + (timer * 0.2f) / 0.3f;
            img_go.transform.localScale = scaleSize;

            timer += Time.deltaTime;
            yield return null;
        }

        yield return new WaitForSeconds(0.4f);

        timer = 0;

        while (timer < 0.3f) {
            img_go.gameObject.SetActive(true);
            tmpColor.a = 1 - timer / 0.3f;
            img_go.color = tmpColor;

            timer += Time.deltaTime;
            yield return null;
        }

        img_go.gameObject.SetActive(false);
    }

    public void SetPowerSlider () {
        // Copies the player's powerValue as is, so it must already be in the slider's min–max
        // range.
        slider_power.value = GameManager.Instance.player.powerValue;
    }
    #endregion in game

    #region shop
    /// <summary>
    /// When true, Update steps the preview animation through SkinMove.
    /// </summary>
    bool isShopEnabled = false;

    Transform itemListParent;
    Button btn_buy, btn_select, btn_exit, btn_try;
    Image img_selectedSkin;
    
    /// <summary>
    /// Skin currently previewed in the shop. SelectSkin equips it and TrySkin applies it.
    /// </summary>
    int curSkinNum;
    Sprite[] moveSprites;
    float moveFrame = 0.1f;
    float timer = 0;
    /// <summary>
    /// Next frame of moveSprites. It is not reset when another skin is clicked, and SkinMove wraps
    /// it when the new set is shorter.
    /// </summary>
    int index = 0;

    Transform quest;
    Slider slider_quest;
    Text txt_quest, txt_progress;

    /// <summary>
    /// SetShop sets curSkinNum to the equipped skin, so ClickSkin opens the shop on that skin with
    /// its buttons already set up.
    /// </summary>
    public void ShowShop () {
        curGameState = eGameState.shop;
        isShopEnabled = true;
        SetShop();
        ClickSkin(curSkinNum);
        shop.GetComponent<Canvas>().enabled = true;
    }

    public void HideShop () {
        isShopEnabled = false;
        shop.GetComponent<Canvas>().enabled = false;
        curGameState = eGameState.menu;
    }

    Button btn_exitStat;
    /// <summary>
    /// itemList starts empty, so entry i lines up with child i only on a single call. A second call
    /// would append the buttons again.
    /// </summary>
    public void InitShop () {
        for (int i = 0; i < itemListParent.childCount; i++) {
            itemList.Add(itemListParent.GetChild(i).GetComponent<Button>());
            itemList[i].gameObject.SetActive(false);
        }

        shop.Find("btn_select").gameObject.SetActive(false);
        shop.Find("btn_buy").gameObject.SetActive(false);
        shop.Find("btn_try").gameObject.SetActive(false);
        quest.gameObject.SetActive(false);
    }

    /// <summary>
    /// Child slots beyond the number of skins are hidden, so the skins array length decides how
    /// many items show.
    /// </summary>
    public void SetShop () {
        int skinNum = DataManager.Instance.GetComponent<SpriteData>().skins.Length;

        for (int i = 0; i < itemListParent.childCount; i++) {
            if (i < skinNum) {
                // The lambda captures tmp, a copy made on each pass. The C# for variable is shared
                // across passes, so capturing i would give every listener the final value.
                int tmp = i;
                itemList[tmp].onClick.RemoveAllListeners();
                itemList[tmp].onClick.AddListener(() => { ClickSkin(tmp); });

                itemList[tmp].transform.Find("img_vip").gameObject.SetActive(GameData.skinCosts[i] == 100);
                itemList[tmp].transform.Find("img_select").gameObject.SetActive(DataManager.Instance.selectedSkin == i);
                itemList[tmp].transform.Find("img_lock").gameObject.SetActive(!DataManager.Instance.skinArr[i]);

                // Cost 100 marks the VIP skins. For a VIP player they show unlocked even when
                // skinArr has them as not owned.
                if(GameData.skinCosts[i] == 100 && DataManager.Instance.isVIP) {
                    itemList[tmp].transform.Find("img_lock").gameObject.SetActive(false);
                }

                itemList[tmp].transform.Find("img_skin").GetComponent<Image>().sprite = DataManager.Instance.GetComponent<SpriteData>().skins[i].moveSprites[0];
                itemList[tmp].gameObject.SetActive(true);
            }
            else {
                itemList[i].gameObject.SetActive(false);
            }
        }

        // Resets the preview to the equipped skin, which moves the shop away from any skin that
        // was being browsed.
        curSkinNum = DataManager.Instance.selectedSkin;
        moveSprites = DataManager.Instance.GetComponent<SpriteData>().skins[curSkinNum].moveSprites;
        shop.Find("name").GetComponentInChildren<Text>().text = GameData.GetSkinName(curSkinNum);
        shop.Find("txt_desc").GetComponent<Text>().text = GameData.GetSkinDesc(curSkinNum);
        img_selectedSkin.sprite = moveSprites[0];
    }

    /// <summary>
    /// Resets all four actions, then shows them by tier. An owned skin gets Select unless it is
    /// already equipped. A cost under 100 shows quest progress and Try. Cost 100 allows Select for
    /// VIP players and opens the VIP popup for others. A cost over 100 shows Buy and Try.
    /// </summary>
    public void ClickSkin (int _index) {
        moveSprites = DataManager.Instance.GetComponent<SpriteData>().skins[_index].moveSprites;
        img_selectedSkin.sprite = moveSprites[0];

        curSkinNum = _index;
        shop.Find("name").GetComponentInChildren<Text>().text = GameData.GetSkinName(curSkinNum);
        shop.Find("txt_desc").GetComponent<Text>().text = GameData.GetSkinDesc(curSkinNum);

        shop.Find("btn_select").gameObject.SetActive(false);
        btn_try.gameObject.SetActive(false);
        btn_buy.gameObject.SetActive(false);
        quest.gameObject.SetActive(false);

        if (DataManager.Instance.skinArr[_index]) {
            if(DataManager.Instance.selectedSkin != _index) {
                shop.Find("btn_select").gameObject.SetActive(true);
            }
        }
        else if (GameData.skinCosts[_index] < 100) {
            // Here the cost value itself is handed to SetQuest as the quest key.
            SetQuest(GameData.skinCosts[_index]);
            quest.gameObject.SetActive(true);
            btn_try.gameObject.SetActive(true);
        }
        else if (GameData.skinCosts[_index] == 100) { 
            if (DataManager.Instance.isVIP) {
                if (DataManager.Instance.selectedSkin != _index) {
                    shop.Find("btn_select").gameObject.SetActive(true);
                }
            }
            else {
                ShowPopupVip();
            }
        }
        else if (GameData.skinCosts[_index] > 100) {
            SetBuyButton(_index);
            // For example, a 3000 skin with 2500 money still shows Buy, but the Button component
            // is disabled and greyed, so clicks do nothing.
            if (DataManager.Instance.money >= GameData.skinCosts[_index]) {
                btn_buy.enabled = true;
                btn_buy.GetComponent<Image>().color = Color.white;
                // The old listener is removed so a single BuySkin listener exists, bound to this
                // _index.
                btn_buy.onClick.RemoveAllListeners();
                btn_buy.onClick.AddListener(() => { BuySkin(_index); SoundManager.Instance.PlayFX(eSound.click); });
            }
            else {
                btn_buy.enabled = false;
                btn_buy.GetComponent<Image>().color = Color.grey;
            }
            btn_buy.gameObject.SetActive(true);
            btn_try.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// _index is the skin's cost as passed by ClickSkin, not a skin index.
    /// </summary>
    public void SetQuest(int _index) {
        txt_quest.text = GameData.GetSkinQuestText(_index);
        txt_progress.text = DataManager.Instance.GetQuestProgressTxt(_index);
        slider_quest.value = DataManager.Instance.GetQuestProgressValue(_index);
    }

    /// <summary>
    /// Each array needs at least three sprites, one each for the 2000, 3000 and 5000 prices, in
    /// that order.
    /// </summary>
    public Sprite[] costBtnUpSprite;
    public Sprite[] costBtnDownSprite;

    /// <summary>
    /// Only prices of 2000, 3000 and 5000 change the sprites. Any other price over 100 keeps the
    /// sprites from the last skin shown. The disabled sprite equals the normal one, so the grey
    /// tint set in ClickSkin gives the disabled look.
    /// </summary>
    public void SetBuyButton(int _index) {
        if (GameData.skinCosts[_index] == 2000) {
            SpriteState spriteState = new SpriteState();
            spriteState.highlightedSprite = costBtnUpSprite[0];
            spriteState.pressedSprite = costBtnDownSprite[0];
            spriteState.disabledSprite = costBtnUpSprite[0];

            btn_buy.GetComponent<Image>().sprite = costBtnUpSprite[0];
            btn_buy.spriteState = spriteState;
        }
        else if (GameData.skinCosts[_index] == 3000) {
            SpriteState spriteState = new SpriteState();
            spriteState.highlightedSprite = costBtnUpSprite[1];
            spriteState.pressedSprite = costBtnDownSprite[1];
            spriteState.disabledSprite = costBtnUpSprite[1];

            btn_buy.GetComponent<Image>().sprite = costBtnUpSprite[1];
            btn_buy.spriteState = spriteState;
        }
        else if (GameData.skinCosts[_index] == 5000) {
            SpriteState spriteState = new SpriteState();
            spriteState.highlightedSprite = costBtnUpSprite[2];
            spriteState.pressedSprite = costBtnDownSprite[2];
            spriteState.disabledSprite = costBtnUpSprite[2];

            btn_buy.GetComponent<Image>().sprite = costBtnUpSprite[2];
            btn_buy.spriteState = spriteState;
        }
    }

    public void BuySkin (int _index) {
        // Money is checked again at click time, because it can change after ClickSkin enabled the
        // button.
        if(DataManager.Instance.money >= GameData.skinCosts[_index]) {
            DataManager.Instance.skinArr[_index] = true;
            DataManager.Instance.MoneySubtract(GameData.skinCosts[_index]);

            // ClickSkin now takes the owned branch, and SelectSkin equips the skin. SetShop then
            // redraws every lock and select mark.
            ClickSkin(_index);
            SelectSkin();

            SetShop();
        }
        
    }

    public void TrySkin () {
        // Applies the previewed skin to the player before loading the try game.
        GameManager.Instance.player.anim.SetSpriteData(curSkinNum);
        GameManager.Instance.GamePlayerLoadTry();
    }

    public void SelectSkin () {
        // The old marker is cleared through selectedSkin before it is overwritten, so this line
        // must stay ahead of the assignment.
        itemList[DataManager.Instance.selectedSkin].transform.Find("img_select").gameObject.SetActive(false);

        DataManager.Instance.selectedSkin = curSkinNum;
        GameManager.Instance.player.anim.SetSpriteData(curSkinNum);

        itemList[curSkinNum].transform.Find("img_select").gameObject.SetActive(true);

        btn_select.gameObject.SetActive(false);
    }

    public void SkinMove () {
        // Wraps before reading, so an index left from a longer set is still valid. For example,
        // with 4 sprites the frames run 0, 1, 2, 3, 0.
        if (index >= moveSprites.Length) {
            index = 0;
        }
        img_selectedSkin.sprite = moveSprites[index];
        index++;
    }
    #endregion shop

    #region stat

    /// <summary>
    /// Shows stat over the menu canvas without disabling it. curGameState lets Escape close it.
    /// </summary>
    public void ShowStat () {
        curGameState = eGameState.stat;

        SetStat();
        stat.GetComponent<Canvas>().enabled = true;
    }

    public void HideStat () {
        curGameState = eGameState.menu;
        stat.GetComponent<Canvas>().enabled = false;
    }

    public void SetStat () {
        stat.Find("right").Find("totalPlay").GetComponent<Text>().text = DataManager.Instance.totalPlay.ToString();
        stat.Find("right").Find("totalWin").GetComponent<Text>().text = DataManager.Instance.totalWin.ToString();
        stat.Find("right").Find("totalKill").GetComponent<Text>().text = DataManager.Instance.totalKill.ToString();
        stat.Find("right").Find("totalHit").GetComponent<Text>().text = DataManager.Instance.totalHit.ToString();
        stat.Find("right").Find("totalHitByEnemy").GetComponent<Text>().text = DataManager.Instance.totalHitByEnemy.ToString();
        stat.Find("right").Find("bestLevel").GetComponent<Text>().text = GameData.GetLevelString(DataManager.Instance.bestLevel);
        stat.Find("right").Find("totallevelUp").GetComponent<Text>().text = DataManager.Instance.totallevelUp.ToString();
        stat.Find("right").Find("totallevelDown").GetComponent<Text>().text = DataManager.Instance.totallevelDown.ToString();
        // Distance is shown with one decimal. For example, 123.456 shows as "123.5m".
        stat.Find("right").Find("totalDistance").GetComponent<Text>().text = DataManager.Instance.totalDistance.ToString("F1") + "m";
    }
    #endregion stat

    #region popup

    Transform popup;
    Transform popup_newskin;
    Transform popup_vip;

    /// <summary>
    /// On Android the system back button arrives as KeyCode.Escape. On the menu it quits, during
    /// play and results it is ignored, and in shop or stat it closes the panel with no fade. Open
    /// popups are not checked.
    /// </summary>
    public void GetBackButton () {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            switch (curGameState) {
                case eGameState.menu:
                    Application.Quit();
                    break;
                case eGameState.ingame:
                    break;
                case eGameState.result:
                    break;
                case eGameState.shop:
                    SoundManager.Instance.PlayFX(eSound.click);
                    HideShop();
                    break;
                case eGameState.stat:
                    SoundManager.Instance.PlayFX(eSound.click);
                    HideStat();
                    break;
                default:
                    break;
            }
        }
    }

    public void ShowPopupNewSkin(int _index) {
        popup_newskin.Find("img_skin").GetComponent<Image>().sprite = DataManager.Instance.GetComponent<SpriteData>().skins[_index].moveSprites[0];
        popup_newskin.gameObject.SetActive(true);

        // Hides the popup 2 s later through a name-based Invoke, so HidePopupNewSkin must keep its
        // name.
        Invoke("HidePopupNewSkin", 2f);
    }

    public void HidePopupNewSkin() {
        popup_newskin.gameObject.SetActive(false);
    }

    public void ShowPopupVip() {
        popup_vip.gameObject.SetActive(true);
    }

    public void HidePopupVip () {
        popup_vip.gameObject.SetActive(false);
    }
    #endregion

    #region btn lock

    /// <summary>
    /// Handle of the running lock, kept so a new tap restarts the 0.5 s window instead of ending it
    /// early.
    /// </summary>
    Coroutine lockClick = null;
    public bool isLockClick = false;

    /// <summary>
    /// Each call stops any running lock and starts a fresh one, so isLockClick clears 0.5 s after
    /// the latest locked tap.
    /// </summary>
    public void LockClick() {
        if(lockClick != null) {
            StopCoroutine(lockClick);
        }
        lockClick = StartCoroutine(DoLockClick());
    }

    IEnumerator DoLockClick() {
        isLockClick = true;

        yield return new WaitForSeconds(0.5f);

        isLockClick = false;
    }
    #endregion btn lock

    //-------------------------------------------------------------------
    public int rankingForAds;
    /// <summary>
    /// Rank level text is lighter grey for other rows and darker for the player's row.
    /// ShowResultRank and ResetResult switch between the two.
    /// </summary>
    Color otherLevelTxtColor = new Color(0.7f, 0.7f, 0.7f), playerLevelTxtColor = new Color(0.3f, 0.3f, 0.3f);
    /// <summary>
    /// Bar sprites for other rows and for the player's row. They are assigned in the Inspector.
    /// </summary>
    public Sprite otherBarSpr, playerBarSpr;
}
