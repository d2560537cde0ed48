/*
 * A memory variant in which each round first shows every solution sprite in its correct bucket
 * with the memorize text, while input is off. On Next, the placements are cleared, bucket
 * positions are optionally reshuffled, the sprites are laid out as in the base game and the player
 * rebuilds the pairs, judged by the inherited victory check. Back returns to the memorize view.
 * Bucket positions are recorded at round start, so each memorize view starts from the same layout.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameRecallBuckets : GameDragIntoBuckets {

    // in-game configuration

    // tells if to use specified solution or to randomize it per round
    public bool randomizeSolution = false;

    // if true, we'll reshuffle buckets in the beginning (so their positions will be different from what user sees in the editor)
    public bool reshuffleBucketsAtStart = false;

    public string instructionToMemorize;
    public string instructionToRecall;

    public bool reschuffleBucketsWhenRecalling = true;

    private bool isShowingMemorizeInstruction;
    private Vector3[] initialBucketPos;

    #region Override game stages

    /// <summary>
    /// Positions are recorded, optionally reshuffled and recorded again so that the shuffled layout
    /// becomes the baseline, and the solution is randomized before the memorize view uses it.
    /// </summary>
    protected override void StartNewRound() {
        RememberInitialPosOfBuckets();

        if (reshuffleBucketsAtStart) {
            ReshuffleBuckets();
            RememberInitialPosOfBuckets();
        }

        if (randomizeSolution) {
            RandomizeSolution();
        }

        ShowMemorizeInstructions();
    }

    #endregion

    private void RememberInitialPosOfBuckets() {
        initialBucketPos = new Vector3[buckets.Length];
        for (int i = 0; i < buckets.Length; ++i) {
            initialBucketPos[i] = buckets[i].transform.position;
        }
    }

    /// <summary>
    /// Gives each pair a distinct random bucket by drawing without replacement; this rewrites the
    /// solution array itself, so the change persists into later rounds.
    /// </summary>
    private void RandomizeSolution() {
        List<tk2dSprite> leftBuckets = new List<tk2dSprite>(buckets);
        foreach (PlacementInBucket pl in solution) {
            tk2dSprite bucket = leftBuckets[Random.Range(0, leftBuckets.Count)];
            pl.bucket = bucket;
            leftBuckets.Remove(bucket);
        }
    }

    /// <summary>
    /// base.StartNewRound clears placements and lays out the sprites, and each solution sprite is
    /// then put into its bucket. Touch events are off and IsInteractable is false, so neither drags
    /// nor taps act.
    /// </summary>
    private void ShowMemorizeInstructions() {
        PutBucketsOnInitialPlaces();

        base.StartNewRound();

        // put the sprites in their buckets
        PutAllSpritesIntoTheirBuckets();

        isShowingMemorizeInstruction = true;
        instructions = instructionToMemorize;
        DisableTouchEvents();
    }

    private void ShowTask() {
        // Placements are emptied before PlaceSpritesAtRoundStart, so a random deal starts from
        // empty buckets.
        RemoveAllSpritesFromBuckets();

        if (reschuffleBucketsWhenRecalling) {
            ReshuffleBuckets();
        }

        PlaceSpritesAtRoundStart();

        instructions = instructionToRecall;
        EnableTouchEvents();

        isShowingMemorizeInstruction = false;
    }

    private void PutBucketsOnInitialPlaces() {
        for (int i = 0; i < buckets.Length; ++i) {
            buckets[i].transform.position = initialBucketPos[i];
        }
    }

    /// <summary>
    /// Assigns the buckets a random permutation of the recorded positions.
    /// </summary>
    private void ReshuffleBuckets() {
        List<Vector3> positions = new List<Vector3>(initialBucketPos);
        for (int i = 0; i < buckets.Length; ++i) {
            int posIdx = Random.Range(0, positions.Count);
            Vector3 newPos = positions[posIdx];
            positions.RemoveAt(posIdx);

            buckets[i].transform.position = newPos;
        }
    }

    private void PutAllSpritesIntoTheirBuckets() {
        foreach (PlacementInBucket placement in solution) {
            PutSpriteIntoEmptyBucket(placement.sprite, placement.bucket);
        }
    }

    #region Change some behavior in comparison to the base game class

    /// <summary>
    /// False while memorizing, so GamePointer forwards no taps.
    /// </summary>
    public override bool IsInteractable() {
        return base.IsInteractable() && !isShowingMemorizeInstruction;
    }

    protected override void DrawCustomGameGUI() {
        if (isShowingMemorizeInstruction) {
            if (GUIUtils.DrawButton(rectBtnNext, string.Empty, CustomStyle.BTN_NEXT)) {
                AudioUtils.PlaySound(GetComponent<AudioSource>(), Assets.Instance.audioButtonPress);
                ShowTask();
            }
        }
        else {
            base.DrawCustomGameGUI();

            // Back returns to the memorize view, which puts the buckets back and re-places every
            // sprite.
            if (!isRoundWon && GUIUtils.DrawButton(rectBtnBack, string.Empty, CustomStyle.BTN_PREV)) {
                AudioUtils.PlaySound(GetComponent<AudioSource>(), Assets.Instance.audioButtonPress);
                ShowMemorizeInstructions();
            }
        }
    }

    #endregion

}
