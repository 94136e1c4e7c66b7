/*
 * Plays the crazy chapter unlock sequence: it opens a blocking popup, raises the map blocks, after
 * 0.4 seconds drops the character in from above its position, and once the fall completes closes
 * the popup and calls the stored callback. Init must supply the character and block mover before
 * Play.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CrazyUnlockActor : MonoBehaviour
{
    
    private readonly float FALL_DURATION = 0.35f;
    private readonly float FALL_HEIGHT = 2f;

    private CharacterOnCrazyMap character;
    private CrazyMapBlockMover crazyMapBlockMover;

    private Action onEnd = () => { };

    public void Init(CharacterOnCrazyMap _character, CrazyMapBlockMover _crazyMapBlockMover)
    {
        character = _character;
        crazyMapBlockMover = _crazyMapBlockMover;
    }

    public void Play(Action _onEnd)
    {
        onEnd = _onEnd;

        PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);
        PlayStep_1();
    }

    //ブロックが出てくる
    private void PlayStep_1()
    {
        crazyMapBlockMover.MoveUpAll(() => { });

        // The fall starts on a fixed 0.4s timer, not on the blocks' completion callback, so it
        // overlaps the end of the block animation.
        StartCoroutine(DoAfterDelay(() =>
        {
            PlayStep_2();
        }, 0.4f));
    }

    //キャラクターが降ってくる
    private void PlayStep_2()
    {
        character.Show();

        // The destination is read before MoveOutOfScreen, so it holds the position from before
        // that call; the fall starts FALL_HEIGHT (2) units above it.
        Vector3 _destination = character.GetCharacterPos();

        character.MoveOutOfScreen();
        
        Vector3 _using = new Vector3(_destination.x, _destination.y + FALL_HEIGHT, _destination.z);
        Vector3 _canUse = _destination;

        character.Fall(_using, _canUse, FALL_DURATION, () =>
        {
            PlayStep_Final();
        });
    }

    private void PlayStep_Final()
    {
        PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
        onEnd();
    }

    //指定の秒数後に処理を実施
    IEnumerator DoAfterDelay(Action _do, float _delay)
    {
        yield return new WaitForSeconds(_delay);
        _do();
    }
}
