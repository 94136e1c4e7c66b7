/*
 * Shows the current crazy lobby's name in a label.
 */
using UnityEngine;

public class WidMissionCrazy : MonoBehaviour
{
    public UILabel lblStage;

    public void Init()
    {
        lblStage.text = G.LOBBY_CRA.name;
    }
}
