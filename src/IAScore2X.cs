/*
 * Sets the score manager's doubleScore flag while active; rollback clears it and dispatches the
 * end event.
 */
using UnityEngine;

public class IAScore2X : ItemActionBase
{
    public IAScore2X(ItemActionManager _owner)
    {
        owner = _owner;
        type = TYPE_ITEM.score2x;
    }

    public override void Execute()
    {
        owner.ctlGame.mgrScore.doubleScore = true;
    }

    public override void Rollback(bool _immediately = false)
    {
        owner.ctlGame.mgrScore.doubleScore = false;
        G.DispatchEvent(EventCreator.EndScore2x());
    }
}
