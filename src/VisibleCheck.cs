/*
 * Reports one renderer's visibility to its VisibleCheckControl under a fixed index, both from
 * Unity's OnBecameVisible and OnBecameInvisible messages and from Check, which reads
 * Renderer.isVisible.
 */
using UnityEngine;

public class VisibleCheck : MonoBehaviour
{
    VisibleCheckControl owner;
    Renderer ren;
    int id = -1;


    public void Init(VisibleCheckControl _owner, Renderer _renderer, int _id)
    {
        owner = _owner;
        ren = _renderer;
        id = _id;
    }

    public void Check()
    {
        if (ren.isVisible)
        {
            OnBecameVisible();
        }
        else
        {
            OnBecameInvisible();
        }
    }

    void OnBecameVisible()
    {
        owner.OnVisible(id);
    }

    void OnBecameInvisible()
    {
        owner.OnInvisible(id);
    }
}
