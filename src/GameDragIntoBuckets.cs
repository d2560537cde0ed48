/*
 * A sorting puzzle where the player assigns each sprite to a bucket, either by tapping a sprite
 * and then a bucket or another sprite, or by dragging it onto one. A round is won when the current
 * placements contain every pair in the configured solution. On awake, the sprite list and the
 * sprites' start positions are taken from the solution, and the configuration is checked, with
 * problems only logged. Each round clears curPlacement and then either restores the start
 * positions or deals the sprites into random buckets. The tap and drag paths both end in
 * SwapSprites or PutSpriteIntoEmptyBucket, which keep curPlacement and the sprite positions in
 * step, and the OK button appears once every sprite has a placement.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(TouchScreen))]
public class GameDragIntoBuckets : Game {

    [NonSerialized]
    private TouchScreen touchScreen;

    /// <summary>
    /// Targets that a tap or a drop can resolve to; every bucket named in the solution is expected
    /// to appear here, which EnsureAllBucketsReal checks.
    /// </summary>
    public tk2dSprite[] buckets;

    /// <summary>
    /// Correct sprite-bucket pairs, and also the only source of the movable sprites, in this order,
    /// so its length fixes the sprite count.
    /// </summary>
    public PlacementInBucket[] solution;

    /// <summary>
    /// Prefab cloned by MarkSprite for each selection highlight.
    /// </summary>
    public SpriteHighlight prefabSpriteHighlight;

    // in-game properties
    public float highlightScale = 1.0f;
    /// <summary>
    /// Added to the sprite's position when a highlight is spawned.
    /// </summary>
    public Vector3 highlightOffset = new Vector3(0.0f, 0.0f, 0.1f);
    /// <summary>
    /// Added to a bucket's position when a sprite is put into it, so the sprite sits at a different
    /// depth than the bucket.
    /// </summary>
    public Vector3 bucketSlotOffset = new Vector3(0.0f, 0.0f, -0.1f);
    /// <summary>
    /// When set, each round starts with the sprites dealt into random buckets instead of at their
    /// start positions.
    /// </summary>
    public bool putRandomlyIntoBacketAtStart = false;

    // in-game state
    private List<tk2dSprite> sprites;

    /// <summary>
    /// Parallel to sprites: initialSpritePos[i] is where sprites[i] stood at awake.
    /// </summary>
    private Vector3[] initialSpritePos;

    /// <summary>
    /// The player's current pairs, with at most one entry per sprite because
    /// PutSpriteIntoEmptyBucket reuses a sprite's existing entry; null until StartNewRound runs.
    /// </summary>
    private List<PlacementInBucket> curPlacement;

    /// <summary>
    /// Sprite chosen by a tap and waiting for a second tap on a sprite or a bucket.
    /// </summary>
    private tk2dSprite selectedSprite;
    /// <summary>
    /// Sprite picked up at touch down; held until touch up or cancel.
    /// </summary>
    private tk2dSprite draggedSprite;
    /// <summary>
    /// World hit point of the previous drag raycast, used for the per-event drag delta and, on
    /// release, as the drop point.
    /// </summary>
    private Vector3 lastDragPos;
    /// <summary>
    /// Where the dragged sprite stood at touch down; it is restored before any swap or bucket
    /// placement, so a swap exchanges the pre-drag position.
    /// </summary>
    private Vector3 initialDraggedSpritePos;
    /// <summary>
    /// True once a drag event has moved the dragged sprite; a touch up without it changes nothing
    /// here.
    /// </summary>
    private bool hasDragged;

    /// <summary>
    /// Marked Serializable so that the solution pairs can be edited on the component; the same type
    /// holds the runtime pairs in curPlacement.
    /// </summary>
    [Serializable]
    public class PlacementInBucket {
        public tk2dSprite sprite;
        public tk2dSprite bucket;
    }

    #region Game stage

    /// <summary>
    /// The sprite list must exist before positions are recorded from it; the two checks only log
    /// errors, and awake carries on.
    /// </summary>
    protected override void OnAwake() {
        base.OnAwake();

        BuildSpritesList();
        RememberInitialPosOfSprites();

        EnsureAllBucketsReal();
        EnsureNoDuplicatesInSolution();
    }

    private void BuildSpritesList() {
        // build list of sprites
        sprites = new List<tk2dSprite>();
        // A sprite listed in two pairs ends up in this list twice.
        foreach (PlacementInBucket pl in solution) {
            sprites.Add(pl.sprite);
        }
    }

    private void RememberInitialPosOfSprites() {
        initialSpritePos = new Vector3[sprites.Count];
        for (int i = 0; i < sprites.Count; ++i) {
            initialSpritePos[i] = sprites[i].transform.position;
        }
    }

    /// <summary>
    /// The placements are cleared first because PutSpritesRandomlyIntoBuckets adds to curPlacement,
    /// and highlights are removed so no marked sprite carries into the new round.
    /// </summary>
    protected override void StartNewRound() {
        RemoveAllSpritesFromBuckets();

        UnmarkAllSprites();

        PlaceSpritesAtRoundStart();

        // Clears both, so no tap or drag state survives into the new round.
        selectedSprite = draggedSprite = null;
    }

    protected void RemoveAllSpritesFromBuckets() {
        // Only the bookkeeping is reset; the sprites stay where they are until
        // PlaceSpritesAtRoundStart moves them.
        curPlacement = new List<PlacementInBucket>();
    }

    protected void PlaceSpritesAtRoundStart() {
        if (putRandomlyIntoBacketAtStart) {
            PutSpritesRandomlyIntoBuckets();
        }
        else {
            PutSpritesOnInitialPos();
        }
    }

    /// <summary>
    /// Positions come from awake, so this restores the scene layout, not any later arrangement.
    /// </summary>
    protected void PutSpritesOnInitialPos() {
        for (int i = 0; i < sprites.Count; ++i) {
            sprites[i].transform.position = initialSpritePos[i];
        }
    }

    #endregion

    /// <summary>
    /// Resolves a tap by the tapped object's tk2dSprite: a player sprite selects, deselects or
    /// swaps with the current selection, and a bucket receives the selected sprite. Tapping a
    /// bucket with nothing selected, or tapping any other object, does nothing.
    /// </summary>
    public override void OnObjectTapped(GameObject obj) {
        tk2dSprite sprite = obj.GetComponent<tk2dSprite>();
        if (null != sprite) {
            if (sprites.Contains(sprite)) {
                // clicked on a sprite
                if (null == selectedSprite) {
                    // first one selection
                    SelectSprite(sprite);
                }
                else if (selectedSprite == sprite) {
                    // clicked twice on the same sprite - deselect
                    DeselectSprite();
                }
                else {
                    // has already selected another sprite > swap
                    SwapSprites(sprite, selectedSprite);
                    // Example: tap A, then tap B, and A and B trade positions and bucket entries,
                    // after which no sprite remains selected.
                    DeselectSprite();
                }
            }
            else if (Array.IndexOf(buckets, sprite) != -1) {
                // clicked on a bucket
                if (null != selectedSprite) {
                    // there are sprites selected. put the sprite to the bucket
                    AttemptToPutSpriteIntoBucket(selectedSprite, sprite);
                    // Selection ends whether the placement went into an empty bucket or swapped
                    // with the occupant.
                    DeselectSprite();
                }
            }
        }
    }

    #region Selecting, etc

    /// <summary>
    /// Only one highlight exists at a time, because the previous selection's highlight is removed
    /// first.
    /// </summary>
    private void SelectSprite(tk2dSprite sprite) {
        if (null != selectedSprite) {
            UnmarkSprite(selectedSprite);
        }

        selectedSprite = sprite;
        MarkSprite(selectedSprite);
    }

    private void UnmarkSprite(tk2dSprite sprite) {
        // Finds one SpriteHighlight among the sprite's children, so each call removes at most one
        // highlight.
        SpriteHighlight highlight = sprite.GetComponentInChildren(typeof(SpriteHighlight)) as SpriteHighlight;
        if (null != highlight) {
            Destroy(highlight.gameObject);
        }
    }

    private void MarkSprite(tk2dSprite sprite) {
        // The highlight is spawned at the sprite's position plus highlightOffset and scaled
        // relative to the prefab, then parented so it follows the sprite when the sprite moves.
        GameObject highlightGO = Instantiate(
            prefabSpriteHighlight.gameObject,
            sprite.transform.position + this.highlightOffset,
            Quaternion.identity) as GameObject;
        SpriteHighlight highlight = highlightGO.GetComponent<SpriteHighlight>();
        highlight.transform.localScale = prefabSpriteHighlight.transform.localScale * highlightScale;
        // Parenting through the transform.parent property keeps the world position just set.
        highlight.transform.parent = sprite.transform;
    }

    private void DeselectSprite() {
        if (null != selectedSprite) {
            UnmarkSprite(selectedSprite);
        }
        selectedSprite = null;
    }

    /// <summary>
    /// If the bucket is occupied, the incoming sprite trades places with the occupant through
    /// SwapSprites, so the occupant goes wherever the incoming sprite was, placed or not. If the
    /// bucket is empty, the sprite moves in and leaves any previous bucket.
    /// </summary>
    private void AttemptToPutSpriteIntoBucket(tk2dSprite sprite, tk2dSprite bucket) {
        tk2dSprite spriteInBucket = GetSpriteInBucket(bucket);
        if (null != spriteInBucket) {
            // replace a sprite in the bucket
            SwapSprites(spriteInBucket, sprite);
        }
        else {
            // put the sprite into the empty bucket
            PutSpriteIntoEmptyBucket(sprite, bucket);
        }
    }

    /// <summary>
    /// Linear search that returns the sprite recorded for this bucket, or null when no entry names
    /// it.
    /// </summary>
    private tk2dSprite GetSpriteInBucket(tk2dSprite bucket) {
        foreach (PlacementInBucket pl in curPlacement) {
            if (pl.bucket == bucket) {
                return pl.sprite;
            }
        }
        return null;
    }

    /// <summary>
    /// Reusing the sprite's existing entry moves the sprite out of its old bucket instead of
    /// recording it twice, which keeps AreAllSpritesPlaced counting distinct sprites. The bucket is
    /// not checked for an occupant here.
    /// </summary>
    protected void PutSpriteIntoEmptyBucket(tk2dSprite sprite, tk2dSprite bucket) {
        PlacementInBucket placement = GetPlacementOfSprite(sprite);
        if (null == placement) {
            placement = new PlacementInBucket();
            curPlacement.Add(placement);
        }

        placement.bucket = bucket;
        placement.sprite = sprite;

        // Example: a bucket at (2, 1, 0) with the default offset puts the sprite at (2, 1, -0.1).
        sprite.transform.position = bucket.transform.position + bucketSlotOffset;
    }

    /// <summary>
    /// Exchanges the two sprites' bucket entries and their world positions. If only s1 is placed,
    /// s2 takes its entry and s1 becomes unplaced at s2's old spot; if neither is placed, only the
    /// positions change.
    /// </summary>
    private void SwapSprites(tk2dSprite s1, tk2dSprite s2) {
        PlacementInBucket p1 = GetPlacementOfSprite(s1);
        PlacementInBucket p2 = GetPlacementOfSprite(s2);

        if (null != p1) {
            p1.sprite = s2;
        }
        if (null != p2) {
            p2.sprite = s1;
        }

        Vector3 xchgPos = s1.transform.position;
        s1.transform.position = s2.transform.position;
        s2.transform.position = xchgPos;
    }

    /// <summary>
    /// Returns the sprite's entry, or null when the sprite sits outside all buckets.
    /// </summary>
    private PlacementInBucket GetPlacementOfSprite(tk2dSprite sprite) {
        foreach (PlacementInBucket pl in curPlacement) {
            if (pl.sprite == sprite) {
                return pl;
            }
        }

        return null;
    }

    #endregion

    protected override void DrawCustomGameGUI() {
        // The OK button appears only once the placement count equals the sprite count. A wrong
        // answer clears the selection and its highlight and leaves the sprites where they are.
        if (!isRoundWon && AreAllSpritesPlaced() && GUIUtils.DrawButton(rectBtnNext, string.Empty, CustomStyle.BTN_OK)) {
            // isRoundWon is read again after CheckVictory to decide whether wrong-answer feedback
            // plays.
            CheckVictory();
            if (!isRoundWon) {
                AudioUtils.PlaySound(GetComponent<AudioSource>(), Assets.Instance.audioWrongTap);
                Assets.Instance.voiceWrong.Say(GetComponent<AudioSource>());
                UnmarkAllSprites();
                selectedSprite = null;
            }
        }
    }

    /// <summary>
    /// Removes one highlight per sprite; used at round start and after a wrong answer.
    /// </summary>
    protected void UnmarkAllSprites() {
        foreach (tk2dSprite sprite in sprites) {
            UnmarkSprite(sprite);
        }
    }

    private bool AreAllSpritesPlaced() {
        // The null check covers calls before StartNewRound has created curPlacement. With 4
        // sprites and 4 entries the OK button shows, and since entries are kept one per sprite,
        // that means every sprite is in some bucket.
        return null != curPlacement && curPlacement.Count == sprites.Count;
    }

    protected override bool AreVictoryConditionsMet() {
        return IsEachSpriteInCorrectBucket();
    }

    /// <summary>
    /// Checks only that each solution pair is present in curPlacement; an empty solution counts as
    /// solved.
    /// </summary>
    private bool IsEachSpriteInCorrectBucket() {
        foreach (PlacementInBucket sol in solution) {
            if (!IsPlacementPresent(sol)) {
                return false;
            }
        }

        // found
        return true;
    }

    /// <summary>
    /// A match needs the same sprite and the same bucket in one entry.
    /// </summary>
    private bool IsPlacementPresent(PlacementInBucket placement) {
        foreach (PlacementInBucket pl in curPlacement) {
            if (pl.sprite == placement.sprite && pl.bucket == placement.bucket) {
                return true;
            }
        }
        return false;
    }

    #region verify the user filled the component correctly

    /// <summary>
    /// Compares every ordered pair, so each duplicate is logged twice, once from each side; nothing
    /// is thrown.
    /// </summary>
    private void EnsureNoDuplicatesInSolution() {
        foreach (PlacementInBucket s1 in solution) {
            foreach (PlacementInBucket s2 in solution) {
                if (s1 != s2) {
                    if (s1.sprite == s2.sprite) {
                        Debug.LogError("Duplicate sprite '" + s1.sprite.name + "' found in solutions");
                    }
                    if (s1.bucket == s2.bucket) {
                        Debug.LogError("Duplicate bucket '" + s1.bucket.name + "' found in solutions. It's not allowed to put >1 sprites into the same bucket");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Logs each unknown bucket; the game still runs.
    /// </summary>
    private void EnsureAllBucketsReal() {
        foreach (PlacementInBucket sol in solution) {
            if (Array.IndexOf(buckets, sol.bucket) == -1) {
                Debug.LogError(sol.bucket.name + " specified in the solution was not found in the buckets array");
            }
        }
    }

    #endregion

    #region Carry sprites around

    /// <summary>
    /// Touch subscriptions follow the enabled state; GameRecallBuckets also toggles them directly
    /// through EnableTouchEvents and DisableTouchEvents.
    /// </summary>
    public void OnEnable() {
        EnableTouchEvents();
    }

    public void OnDisable() {
        DisableTouchEvents();
    }

    protected void EnableTouchEvents() {
        touchScreen.OnDragEvent += OnDrag;
        touchScreen.OnTouchDownEvent += OnTouchDown;
        touchScreen.OnTouchUpEvent += OnTouchUp;
        touchScreen.OnCanceledTapEvent += OnCanceledTap;
    }

    protected void DisableTouchEvents() {
        touchScreen.OnDragEvent -= OnDrag;
        touchScreen.OnTouchDownEvent -= OnTouchDown;
        touchScreen.OnTouchUpEvent -= OnTouchUp;
        touchScreen.OnCanceledTapEvent -= OnCanceledTap;
    }

    /// <summary>
    /// Raycasts from this object's camera and picks up only sprites listed in the solution,
    /// recording the hit point and the sprite's start position. A miss or any other hit leaves
    /// draggedSprite null, so later drag events move nothing.
    /// </summary>
    private void OnTouchDown(Vector3 touchPos) {
        if (isRoundWon) {
            return;
        }

        draggedSprite = null;

        RaycastHit hitInfo;
        Ray ray = GetComponent<Camera>().ScreenPointToRay(touchPos);
        if (Physics.Raycast(ray, out hitInfo, Mathf.Infinity)) {
            tk2dSprite sprite = hitInfo.collider.gameObject.GetComponent<tk2dSprite>();
            if (null != sprite && IsSpriteInSolution(sprite)) {
                draggedSprite = sprite;
                lastDragPos = hitInfo.point;
                initialDraggedSpritePos = draggedSprite.transform.position;
            }
        }

        // Reset on every touch down, so a flag left from a previous gesture cannot trigger a drop.
        hasDragged = false;
    }

    private bool IsSpriteInSolution(tk2dSprite sprite) {
        foreach (PlacementInBucket sol in solution) {
            if (sol.sprite == sprite) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// After a real drag the drop target is chosen, another sprite first and otherwise a bucket.
    /// The sprite goes back to its pre-drag spot before SwapSprites or
    /// AttemptToPutSpriteIntoBucket, so those work from where it was, and dropping on nothing just
    /// snaps it back.
    /// </summary>
    private void OnTouchUp(Vector3 touchPos) {
        if (isRoundWon) {
            return;
        }

        if (hasDragged) {
            // try to switch with sprites
            tk2dSprite otherSprite = GetSpriteUnderDraggedSprite();
            if (null != otherSprite) {
                // Example: A dragged from (0, 0) onto B at (3, 0) first returns to (0, 0), and the
                // swap then puts A at (3, 0) and B at (0, 0).
                draggedSprite.transform.position = initialDraggedSpritePos;
                SwapSprites(otherSprite, draggedSprite);
            }
            else {
                // try to put into a bucket
                tk2dSprite bucket = GetBucketUnderDraggedSprite();
                // The bucket is looked up before the reset, because the centre test reads the
                // dragged sprite's current, dropped position.
                draggedSprite.transform.position = initialDraggedSpritePos;
                if (null != bucket) {
                    AttemptToPutSpriteIntoBucket(draggedSprite, bucket);
                }
            }
        }

        draggedSprite = null;
        hasDragged = false;
    }

    /// <summary>
    /// A cancelled gesture snaps the sprite back without changing any placement.
    /// </summary>
    private void OnCanceledTap() {
        if (isRoundWon) {
            return;
        }

        Debug.Log("OnCanceledTap");

        if (null != draggedSprite) {
            draggedSprite.transform.position = initialDraggedSpritePos;
        }

        draggedSprite = null;
        hasDragged = false;
    }

    /// <summary>
    /// The first movement of a gesture shifts the sprite by -0.5 in z, once. Any drag clears the
    /// tap selection. The sprite moves by the change between successive raycast hit points; if the
    /// ray hits nothing, that event is skipped and lastDragPos stays.
    /// </summary>
    private void OnDrag(Vector3 vDistance, Vector3 newPos) {
        if (isRoundWon) {
            return;
        }

        if (null != draggedSprite) {
            if (!hasDragged) {
                draggedSprite.transform.position += new Vector3(0f, 0f, -0.5f);
            }
            hasDragged = true;
        }

        DeselectSprite();

        RaycastHit hitInfo;
        Ray ray = GetComponent<Camera>().ScreenPointToRay(newPos);
        if (Physics.Raycast(ray, out hitInfo, Mathf.Infinity)) {
            if (null != draggedSprite) {
                Vector3 currDragPos = hitInfo.point;
                Vector3 dragOffset = currDragPos - lastDragPos;
                // z is zeroed so the sprite keeps the depth it was given on the first drag event.
                dragOffset.z = 0f;
                // Example: previous hit (1, 1), current hit (1.5, 0.8), so the sprite moves by
                // (0.5, -0.2).
                draggedSprite.transform.position = draggedSprite.transform.position + dragOffset;
                lastDragPos = currDragPos;
            }
        }
    }

    /// <summary>
    /// Two passes: first a sprite containing the dragged sprite's centre, then one containing the
    /// last touch point; within a pass the first match in list order wins.
    /// </summary>
    private tk2dSprite GetSpriteUnderDraggedSprite() {
        foreach (tk2dSprite sprite in sprites) {
            if (IsSpriteUnderDraggedSpriteCenter(sprite)) {
                return sprite;
            }
        }

        foreach (tk2dSprite sprite in sprites) {
            if (IsSpriteUnderDraggedTouch(sprite)) {
                return sprite;
            }
        }

        return null;
    }

    /// <summary>
    /// Same two-pass rule as for sprites: the centre test takes priority over the touch-point test.
    /// </summary>
    private tk2dSprite GetBucketUnderDraggedSprite() {
        foreach (tk2dSprite bucket in buckets) {
            if (IsSpriteUnderDraggedSpriteCenter(bucket)) {
                return bucket;
            }
        }

        foreach (tk2dSprite bucket in buckets) {
            if (IsSpriteUnderDraggedTouch(bucket)) {
                return bucket;
            }
        }

        return null;
    }

    private bool IsSpriteUnderDraggedSpriteCenter(tk2dSprite sprite) {
        return IsSpriteUnderDrag(sprite, true);
    }

    private bool IsSpriteUnderDraggedTouch(tk2dSprite sprite) {
        return IsSpriteUnderDrag(sprite, false);
    }

    /// <summary>
    /// The dragged sprite never counts as under itself. The code adds the transform position to the
    /// bounds, treating them as relative to the sprite, and Min/Max make the edges independent of
    /// sign. Only x and y are compared, with edges inclusive, so depth does not matter.
    /// </summary>
    private bool IsSpriteUnderDrag(tk2dSprite sprite, bool checkDraggedSpriteCenter) {
        if (sprite == draggedSprite) {
            return false;
        }

        Bounds bounds = sprite.GetBounds();
        float left = (Mathf.Min(bounds.min.x, bounds.max.x) + sprite.transform.position.x);
        float right = (Mathf.Max(bounds.min.x, bounds.max.x) + sprite.transform.position.x);
        float bottom = (Mathf.Min(bounds.min.y, bounds.max.y) + sprite.transform.position.y);
        float top = (Mathf.Max(bounds.min.y, bounds.max.y) + sprite.transform.position.y);

        // The centre mode tests the dragged sprite's position; the touch mode tests the last drag
        // hit point.
        Vector3 p = checkDraggedSpriteCenter ? draggedSprite.transform.position : lastDragPos;
        return p.x >= left && p.x <= right && p.y >= bottom && p.y <= top;
    }

    #endregion

    #region Randomization helper functions, etc

    /// <summary>
    /// Makes up to 100 attempts to deal the sprites into distinct random buckets so that the result
    /// is not the full solution; after 100 attempts the last deal stands even if it is correct.
    /// Sprites beyond the bucket count stay where they are. Example: with one sprite and one bucket
    /// every deal is correct, so all 100 attempts run.
    /// </summary>
    private void PutSpritesRandomlyIntoBuckets() {
        for (int retry = 0; retry < 100; ++retry) {
            List<tk2dSprite> bucketsRemaining = new List<tk2dSprite>(buckets);

            foreach (tk2dSprite sprite in sprites) {
                // any remaining free buckets?
                if (bucketsRemaining.Count > 0) {
                    // choose a random bucket
                    tk2dSprite bucket = bucketsRemaining[UnityEngine.Random.Range(0, bucketsRemaining.Count)];
                    bucketsRemaining.Remove(bucket);

                    // Each attempt reuses every sprite's entry, so curPlacement does not grow
                    // across retries.
                    PutSpriteIntoEmptyBucket(sprite, bucket);
                }
            }

            // ensure solution is NOT correct
            if (!IsEachSpriteInCorrectBucket()) {
                break;
            }
        }
    }

    #endregion
}
