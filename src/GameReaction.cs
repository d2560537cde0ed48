/*
 * A reaction game in which a target sprite is shown to one side while a stream of sprites appears
 * in the centre, one at a time. Tapping the alert button while the target is in the centre scores
 * a point, and tapping at any other time, or letting a target pass untapped, costs one. A
 * coroutine chain replaces the centre sprite after a randomized delay, may change the target every
 * delaySecBtwReqSpriteSwitch seconds and slowly lengthens the delay. Reaching scoreToWin stops the
 * chain and hides the button and the target.
 */
using System.Collections;
using UnityEngine;

public class GameReaction : Game {

    public GameObject alertButton;
    public GameObject prefabReqSpriteBg;

    // public state
    public int scoreToWin = 10;
    public float delaySecBtwSprites = 1.0f;
    /// <summary>
    /// Growth of the delay between sprites, in milliseconds per second of play; SlowDownGameSpeed
    /// converts it to seconds.
    /// </summary>
    public float increaseDelayBtwSpritesEverySecByMsec = 2.0f;
    /// <summary>
    /// Growth stops once the delay is no longer below this value.
    /// </summary>
    public float maxSpriteDelaySec = 5.0f;
    /// <summary>
    /// The target is shown only when a uniform draw in [0, 1] exceeds this value, so higher means
    /// fewer targets.
    /// </summary>
    public float distractionProbability = 0.5f;
    /// <summary>
    /// Minimum seconds between target changes.
    /// </summary>
    public float delaySecBtwReqSpriteSwitch = 20.0f;

    // private state
    private float lastTimeGameSlowedDownTimestamp = 0.0f;

    // assets
    private tk2dSprite curReqSpritePrefab;
    private tk2dSprite curReqSprite;
    private bool hasJustChangedReqSprite = false;

    // locals
    private int score = 0;
    private tk2dSprite currentSprite;
    /// <summary>
    /// -1 means no target has been chosen yet, which forces a switch on the next check.
    /// </summary>
    private float lastTimeReqSpriteSwitched = -1;
    private tk2dSprite curSpritePrefab;
    private tk2dSprite lastUsedSpritePrefab;
    private float curDelaySecBtwSprites = 1.0f;
    private GameObject reqSpriteBg;

    // position and size
    private Rect rectScore;

    private Vector3 presentationPos = new Vector3(0.0f, 0.2f, 0.0f);
    private Vector3 reqSpritePos = new Vector3(-1.0f, 0.2f, 0.0f);

    /// <summary>
    /// True while the centre sprite is the target; hasTappedCorrectly stops one showing from
    /// scoring twice.
    /// </summary>
    private bool shouldTapNow;
    private bool hasTappedCorrectly;

    #region process user input

    /// <summary>
    /// Taps on other objects are ignored, and a repeat tap during one target showing neither scores
    /// nor penalizes.
    /// </summary>
    public override void OnObjectTapped(GameObject obj) {
        if (obj == alertButton.gameObject) {
            if (shouldTapNow) {
                if (!hasTappedCorrectly) {
                    OnCorrectTap();
                }
            }
            else {
                OnWrongTap();
            }
        }
    }

    private void OnCorrectTap() {
        hasTappedCorrectly = true;

        // increment score
        ++score;
        CheckVictory();

        if (!isRoundWon) {
            AudioUtils.PlayRandomSound(GetComponent<AudioSource>(), Assets.Instance.audioCorrect);
        }
    }

    private void OnWrongTap() {
        OnFail();
    }

    private void OnFail() {
        AudioUtils.PlaySound(GetComponent<AudioSource>(), Assets.Instance.audioWrongTap);
        // The score never goes below zero.
        score = Mathf.Max(0, score - 1);
    }

    #endregion

    #region Show sprite

    private void ShowRandomSprite() {
        DeletePrevSprite();

        // The target cannot appear right after the target changed, nor twice in a row. Example:
        // with distractionProbability 0.5, a draw of 0.7 shows the target.
        if (!hasJustChangedReqSprite && lastUsedSpritePrefab != curReqSpritePrefab && Random.Range(0.0f, 1.0f) > distractionProbability) {
            curSpritePrefab = curReqSpritePrefab;
            shouldTapNow = true;
        }
        else {
            // Draws up to 1000 times for a sprite that is neither the target nor the previous one;
            // if every draw fails, the last one is shown and shouldTapNow is left unchanged.
            int iter = 0;
            while (iter++ < 1000) {
                curSpritePrefab = Assets.Instance.sprites[Random.Range(0, Assets.Instance.sprites.Length)];
                if (curReqSpritePrefab == curSpritePrefab || lastUsedSpritePrefab == curSpritePrefab) {
                    continue;
                }
                else {
                    shouldTapNow = false;
                    break;
                }
            }
        }

        GameObject sprite = Instantiate(curSpritePrefab.gameObject, presentationPos, Quaternion.identity) as GameObject;
        currentSprite = sprite.GetComponent<tk2dSprite>();
        this.ScaleSpriteToFitSize(currentSprite.gameObject, 1);
        lastUsedSpritePrefab = curSpritePrefab;

        hasTappedCorrectly = false;

        // Each showing schedules its own replacement, forming a chain that only StopAllCoroutines
        // in OnRoundWon ends.
        StartCoroutine("SwitchToOtherSpriteAfterDelay");
    }

    private void DeletePrevSprite() {
        if (null != currentSprite) {
            Destroy(currentSprite.gameObject);
            currentSprite = null;
        }
    }

    private IEnumerator SwitchToOtherSpriteAfterDelay() {
        // The delay varies by up to 20% around the current value, for example 1.0 s gives 0.8 to
        // 1.2 s.
        float delaySec = RandomizeValue(curDelaySecBtwSprites, 20.0f);
        yield return StartCoroutine(WaitForSecondsAndPauseIfNonInteractable(delaySec));

        RandomlySwitchReqSprite();

        // A target left untapped costs a point before the next sprite appears.
        if (!isRoundWon) {
            if (shouldTapNow && !hasTappedCorrectly) {
                OnFail();
            }
            ShowRandomSprite();
        }

        SlowDownGameSpeed();
    }

    private float RandomizeValue(float originalValue, float plusMinusPercent) {
        // Example: 2.0 with 20 gives a range of 1.6 to 2.4.
        float minVal = originalValue * (100.0f - plusMinusPercent) * 0.01f;
        float maxVal = originalValue * (100.0f + plusMinusPercent) * 0.01f;
        return Random.Range(minVal, maxVal);
    }

    #endregion

    #region Others

    protected override void StartNewRound() {
        curDelaySecBtwSprites = delaySecBtwSprites;
        score = 0;
        // -1 forces RandomlySwitchReqSprite to pick a new target, and it must run before
        // ShowRandomSprite so the first centre sprite can exclude it.
        lastTimeReqSpriteSwitched = -1;
        RandomlySwitchReqSprite();
        ShowRandomSprite();
        alertButton.SetActive(true);
        reqSpriteBg.SetActive(true);
        lastTimeGameSlowedDownTimestamp = 0.0f;

        timerDisplay.ShowTimer();
        timerDisplay.StartTimer();
    }

    protected override bool AreVictoryConditionsMet() {
        return score >= scoreToWin;
    }

    protected override void OnRoundWon() {
        DeletePrevSprite();
        DeleteReqSprite();

        alertButton.SetActive(false);
        reqSpriteBg.SetActive(false);

        // deactivate sprite switching
        StopAllCoroutines();

        timerDisplay.StopTimer();

        base.OnRoundWon();
    }

    protected override void OnAwake() {
        base.OnAwake();

        rectScore = GUIUtils.MakeRectCentered(-50, GameVersion.DEMO ? 60 : 10, 100, 40);

        // background
        reqSpriteBg = Instantiate(prefabReqSpriteBg, reqSpritePos + new Vector3(0.0f, 0.0f, 0.1f), Quaternion.identity) as GameObject;
        this.ScaleSpriteToFitSize(reqSpriteBg, 0.8f);
    }

    #endregion

    protected override void DrawCustomGameGUI() {
        GUIUtils.DrawHeader(rectScore, string.Empty + score + "/" + scoreToWin);
    }

    /// <summary>
    /// Adds delay in proportion to the time since the previous call, counting only gaps up to twice
    /// maxSpriteDelaySec; a longer gap adds nothing but still resets the timestamp. Example: a gap
    /// of 1.0 s at 2 ms per second adds 0.002 s. The cap is checked before adding, so the delay can
    /// end slightly above it.
    /// </summary>
    private void SlowDownGameSpeed() {
        const float GAP_IN_CONSIDERED_GAME_SLOWDOWN_SEC = 2.0f;
        if (!(curDelaySecBtwSprites < maxSpriteDelaySec)) {
            return;
        }

        const float MSEC_TO_SEC_MULT = 0.001f;

        float gapSinceLastSlowdown = Time.fixedTime - lastTimeGameSlowedDownTimestamp;
        if (gapSinceLastSlowdown <= maxSpriteDelaySec * GAP_IN_CONSIDERED_GAME_SLOWDOWN_SEC) {
            float slowdownIncreaseSec = gapSinceLastSlowdown * increaseDelayBtwSpritesEverySecByMsec * MSEC_TO_SEC_MULT;
            curDelaySecBtwSprites += slowdownIncreaseSec;
        }

        lastTimeGameSlowedDownTimestamp = Time.fixedTime;
    }

    #region Req sprite handling

    private void RandomlySwitchReqSprite() {
        // Switches when no target exists yet or when enough time has passed;
        // hasJustChangedReqSprite then tells ShowRandomSprite to show a distractor next.
        if (lastTimeReqSpriteSwitched < 0 || Time.time - lastTimeReqSpriteSwitched >= delaySecBtwReqSpriteSwitch) {
            lastTimeReqSpriteSwitched = Time.time;

            curReqSpritePrefab = Assets.Instance.sprites[Random.Range(0, Assets.Instance.sprites.Length)];

            DeleteReqSprite();

            GameObject sprite = Instantiate(curReqSpritePrefab.gameObject, reqSpritePos, Quaternion.identity) as GameObject;
            curReqSprite = sprite.GetComponent<tk2dSprite>();
            this.ScaleSpriteToFitSize(curReqSprite.gameObject, 0.5f);

            hasJustChangedReqSprite = true;
        }
        else {
            hasJustChangedReqSprite = false;
        }
    }

    private void DeleteReqSprite() {
        if (null != curReqSprite) {
            Destroy(curReqSprite.gameObject);
            curReqSprite = null;
        }
    }

    #endregion

    /// <summary>
    /// Scales uniformly so that the larger of width and height becomes 0.8 times reqSize. Example:
    /// bounds 2 by 1 with reqSize 1 give scale 0.4, and the new larger side is 0.8. The factor
    /// multiplies the existing scale.
    /// </summary>
    protected void ScaleSpriteToFitSize(GameObject sprite, float reqSize) {
        Bounds bounds = Unity3dUtils.GetBoundsOfObjectWithItsChildren(sprite);
        Vector3 szSprite = bounds.size;
        float spriteMaxSize = Mathf.Max(szSprite.x, szSprite.y);

        float scale = reqSize * 0.8f / spriteMaxSize;
        sprite.transform.localScale = sprite.transform.localScale * scale;
    }
}
