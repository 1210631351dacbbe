/*
 * Base for subclasses: on Awake, runs ActionToDo only when the overridden ActionCondition returns
 * true.
 */
using UnityEngine;

public class InvokeActionOnConditionOnAwake : MonoBehaviour
{
    protected virtual void ActionToDo()
    {
    }

    protected virtual bool ActionCondition()
    {
        return false;
    }

    void Awake()
    {
        if (ActionCondition() == true)
        {
            this.ActionToDo();
        }
    }
}
