/*
 * Stores a UIComponent target; Update does nothing unless a subclass overrides it.
 */
using UnityEngine;

public class UIAnimator{
    protected UIComponent target;
    public UIAnimator(){
    }

    public virtual void Update(){}

    public virtual void SetTarget(UIComponent target){
        this.target = target;
    }
}
