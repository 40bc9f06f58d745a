/*
 * Keeps the render queue of each material under this object at 3000 plus an offset. When attached
 * to UI, it derives that offset every frame from the nearest parent NGUI UIPanel, so effects sort
 * with that panel.
 */
using UnityEngine;

public class EFXUIRenderQueue : MonoBehaviour
{   
    public int iRenderQueue = 0;
    //Set from other gameobject
    public bool bAttachUI = false;
    public int PanelOverRenderQueue = 0;
    UIPanel ParentPanel;
	[HideInInspector]
	protected int iApplyedQueue = System.Int32.MinValue;
    
	//For make the EFX abornal reset RenderQueue
	public void Start()
	{
		SetChangeRenderQueue( iRenderQueue );
	}

	public void SetChangeRenderQueue( int iQueue )
	{
		// iApplyedQueue starts at Int32.MinValue, so the first call always applies; later calls
		// with an unchanged value skip walking the child renderers, which keeps the per-frame
		// Update cheap.
		if( iApplyedQueue == iQueue )
		{
			return;
		}

		iApplyedQueue = iQueue;

		Renderer[] aChildRenders = GetComponentsInChildren<Renderer>( true );

		foreach( Renderer kChildRenderer in aChildRenders )
		{
			if( kChildRenderer == null )
			{
				continue;
			}
			
			if( kChildRenderer.sharedMaterials != null )
			{
				// Renderer.materials yields per-renderer material instances, so materials shared
				// with other objects keep their queue.
				foreach( Material kInstanceMaterial in kChildRenderer.materials )
				{
					kInstanceMaterial.renderQueue = iQueue + 3000;
				}
			}
		}
	}

    public void SetUIRenderQueue(int iQueue)
    {
        bAttachUI = true;
        PanelOverRenderQueue = iQueue;

        UpdateRenderQueue();
    }

    void Update()
    {
        UpdateRenderQueue();
    }
    
    void UpdateRenderQueue()
    {   
        if(bAttachUI == true)
        {   
            if(ParentPanel == null)
            {   
                ParentPanel = NGUITools.FindInParents<UIPanel>( gameObject );
			}
         
            if(ParentPanel != null)
            {
				// Example: panel startingRenderQueue 3000 and PanelOverRenderQueue 2 give
				// iRenderQueue 2, which SetChangeRenderQueue turns into material queue 3002, two
				// above the panel's start.
				if( ParentPanel.startingRenderQueue - 3000 + PanelOverRenderQueue != iRenderQueue )
				{
					iRenderQueue = ParentPanel.startingRenderQueue - 3000 + PanelOverRenderQueue;
				}
			}
        }	

		SetChangeRenderQueue( iRenderQueue );
    }
}
