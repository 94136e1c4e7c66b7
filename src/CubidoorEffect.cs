/*
 * Bundles the door sequence's audio sources and two visual effect objects behind parameterless
 * public methods. Each method plays or stops one AudioSource, or switches one effect object on or
 * off. Awake hides both effects first, so they stay off until their Show method is called.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Class holding several effects for cubidoor
/// </summary>
public class CubidoorEffect : MonoBehaviour
{
    [SerializeField] GameObject vfxHitLulu = null;
    [SerializeField] GameObject vfxCubistone = null;

    [SerializeField] AudioSource sfxCubidoorFall = null;
    [SerializeField] AudioSource sfxCubidoorOpen = null;
    [SerializeField] AudioSource sfxCubidoorClose = null;
    [SerializeField] AudioSource sfxGiggle = null;
    [SerializeField] AudioSource sfxAttack = null;
    [SerializeField] AudioSource sfxRunaway = null;
    [SerializeField] AudioSource sfxCubistone = null;
    [SerializeField] AudioSource sfxLulu01 = null;
    [SerializeField] AudioSource sfxLulu02 = null;
    [SerializeField] AudioSource sfxKnock = null;

    void Awake()
    {
        // Both effects begin inactive, and only the cubistone effect has a Hide method, so the hit
        // effect stays on once it has been shown.
        vfxHitLulu.gameObject.SetActive(false);
        vfxCubistone.gameObject.SetActive(false);
    }

    /// <summary>
    /// Activating an object that is already active does nothing, so a second call does not replay
    /// the effect.
    /// </summary>
    public void Show_vfxHitLulu()
    {
        vfxHitLulu.gameObject.SetActive(true);
    }

    /// <summary>
    /// Paired with Hide_vfxCubistone; the cubistone sound has its own separate Play and Stop pair.
    /// </summary>
    public void Show_vfxCubistone()
    {
        vfxCubistone.gameObject.SetActive(true);
    }

    public void Hide_vfxCubistone()
    {
        vfxCubistone.gameObject.SetActive(false);
    }

    /// <summary>
    /// AudioSource.Play restarts a source that is already playing, so a repeated call starts each
    /// sound from its beginning.
    /// </summary>
    public void Play_sfxCubidoorFall()
    {
        sfxCubidoorFall.Play();
    }

    public void Play_sfxCubidoorOpen()
    {
        sfxCubidoorOpen.Play();
    }

    public void Play_sfxCubidoorClose()
    {
        sfxCubidoorClose.Play();
    }

    public void Play_sfxGiggle()
    {
        sfxGiggle.Play();
    }

    public void Play_sfxAttack()
    {
        sfxAttack.Play();
    }

    public void Play_sfxRunaway()
    {
        sfxRunaway.Play();
    }

    public void Play_sfxCubistone()
    {
        sfxCubistone.Play();
    }

    public void Stop_sfxCubistone()
    {
        sfxCubistone.Stop();
    }

    public void Play_sfxLulu01()
    {
        sfxLulu01.Play();
    }

    public void Play_sfxLulu02()
    {
        sfxLulu02.Play();
    }

    public void Play_sfxKnock()
    {
        sfxKnock.Play();
    }
}
