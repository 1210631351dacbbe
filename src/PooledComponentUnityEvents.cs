using UnityEngine.Events;
using SharedCore;
using System;
using UnityEngine;

/// <summary>
/// Is an example of using the component interface to add new functionality to the pooled objects
/// </summary>
public class PooledComponentUnityEvents : PooledComponentInterface
{
    public UnityEvent onRetrieveEvent;
    public UnityEvent onRecycleEvent;

    public Action onRetrieve;
    public Action onRecycle;

	[SerializeField]
	public string RecycleWhenMessageRecieved;

	[SerializeField]
    public bool DestroyThisComponentOnRecycle;
    
    // Unity can initialize the components in different orders, need to dynamically check for this or initialize is null when accessed
    private PooledObject self;
    public PooledObject Self 
    { 
        get { return self; }
		set { self = value; }
    }
    
    public void OnEnable()
    {
        // Looked up on enable, including inactive parents, because Unity does not guarantee
        // component initialization order.
        if(self == null)
            self = this.GetComponentInParentIncludeInactive<PooledObject>();

		// Subscribed only while enabled, so the message recycles this object only during that
		// time.
		if (!string.IsNullOrEmpty(RecycleWhenMessageRecieved))
		{
			Messenger.AddListener(RecycleWhenMessageRecieved, RecycleMessageListener);
		}
	}

    public void OnDisable()
    {
	    if (!string.IsNullOrEmpty(RecycleWhenMessageRecieved))
	    {
		    Messenger.RemoveListener(RecycleWhenMessageRecieved, RecycleMessageListener);
	    }
    }

	private void RecycleMessageListener()
	{
		// Active pooled objects return to their pool. Without any PooledObject, the object is
		// destroyed. Inactive pooled objects are left alone.
		if (self && self.Active)
			self.Recycle();
		else if (self == null)
			gameObject.Recycle();
	}
    
        
    public override void OnRetrieve()
    {
	    onRetrieveEvent?.Invoke();
        onRetrieve?.Invoke();
    }

    public override void OnRecycle()
    {
        // when building a component that uses this - should disable the object that holds it...
	    onRecycleEvent?.Invoke();
        onRecycle?.Invoke();
        // Removed after the callbacks, so it does not fire again on the next retrieval.
        if(DestroyThisComponentOnRecycle)
            Destroy(this);
    }
}
