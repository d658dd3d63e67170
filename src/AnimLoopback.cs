/*
 * Forwards show and hide animation-finished notifications to the assigned GridImagesMgr, and does
 * nothing while none is assigned.
 */
using UnityEngine;

public class AnimLoopback : MonoBehaviour {

    public GridImagesMgr UIMgr;

    public void NotifyShowAnimationFinished()
    {
        if (UIMgr != null)
        {
            UIMgr.ShowAnimationFinished();
        }
    }

    public void NotifyHideAnimationFinished()
    {
        if (UIMgr != null)
        {
            UIMgr.HideAnimationFinished();
        }
    }
}
