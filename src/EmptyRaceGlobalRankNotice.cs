/*
 * Shows its root only while the friend account is logged in and the caller reports an empty global
 * ranking.
 */
using UnityEngine;

public class EmptyRaceGlobalRankNotice : MonoBehaviour
{
    [SerializeField] private GameObject root;

    public void Init(bool _empty)
    {
        root.SetActive(false);

        if (SocialControl.isFriendLoggedIn && _empty)
        {
            root.SetActive(true);
        }
    }
}
