/*
 * A base behaviour whose Unity callbacks are empty and overridable; OnDestroy sets bDestroy to
 * true, so overrides should call the base.
 */
using UnityEngine;

public class ButtonController : MonoBehaviour
{
    protected bool bDestroy = false;

    public virtual void Awake()
	{
	}

	public virtual void Start () 
    {

	}

    public virtual void Update()
    {

    }

    public virtual void OnDestroy()
    {
        bDestroy = true;
    }
}
