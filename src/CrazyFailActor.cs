/*
 * Plays the failure sequence with the screen blocked. The map blocks sink, holders are reset for
 * the current stage and the blocks rise again. The character then drops from above onto its own
 * position. Finally the screen block closes and onEnd runs. Each step starts from the previous
 * step's callback or from a timer.
 */
using System.Collections;
using UnityEngine;

public class CrazyFailActor : MonoBehaviour
{
    private CharacterOnCrazyMap character;
    private CrazyMapBlockMover crazyMapBlockMover;

    private readonly float FALL_DURATION = 0.35f;
    private readonly float FALL_HEIGHT = 2f;

    private System.Action onEnd = () => { };

    public void Play(CharacterOnCrazyMap _character, CrazyMapBlockMover _crazyMapBlockMover, System.Action _onEnd)
    {
        PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);

        character = _character;
        crazyMapBlockMover = _crazyMapBlockMover;
        onEnd = _onEnd;

        PlayStep_1();
    }

    private void PlayStep_1()
    {
        crazyMapBlockMover.MoveDownAll(() =>
        {
            PlayStep_2();
        });
    }

    private void PlayStep_2()
    {
        CrazyMapHolderManager.instance.SetHolder(G.LOBBY_CRA.stage.id);

        // Both timers start together. MoveUpAll begins after 0.1 s and step 3 after 0.5 s, so step
        // 3 doesn't wait for MoveUpAll to finish.
        StartCoroutine(DoAfterDelay(() =>
        {
            crazyMapBlockMover.MoveUpAll(() =>
            {
            });
        }, 0.1f));

        StartCoroutine(DoAfterDelay(() =>
        {
            PlayStep_3();
        }, 0.5f));
    }

    private void PlayStep_3()
    {
        character.Show();

        Vector3 originalPos = character.GetCharacterPos();
        // Starts 2 units above the character's current position and lands back on it. The fall
        // lasts 0.35 s.
        Vector3 fallFrom = new Vector3(originalPos.x, originalPos.y + FALL_HEIGHT, originalPos.z);
        Vector3 fallTo = originalPos;

        character.Fall(fallFrom, fallTo, FALL_DURATION, () =>
        {
            PlayStep_Final();
        });
    }

    private void PlayStep_Final()
    {
        PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
        onEnd();
    }

    private IEnumerator DoAfterDelay(System.Action _do, float _delay)
    {
        yield return new WaitForSeconds(_delay);
        _do();
    }
}
