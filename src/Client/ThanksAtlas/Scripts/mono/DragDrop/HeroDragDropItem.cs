/*
 * Extends NGUI's drag-and-drop item for hero icons. It records where a drag began, can drag a copy
 * instead of the original, and reports the result on release through three delegate fields. When a
 * copy is dragged, the original hands its touch, callbacks and drag state to the copy; the copy
 * handles the drop and is then destroyed. Sprite depth is raised to 100 during a drag.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeroDragDropItem : UIDragDropItem
{
	public  delegate  void OnDragNotification(GameObject finalTarget,GameObject sourceParent,GameObject obj,GameObject surfaces);
	public  delegate void OnDragOverNotification(GameObject obj);
	public  delegate void OnDragStartNotification();
	GameObject sourceParent;//拖拽物源头
	GameObject finalParent;//拖拽物最终parent
	Transform  m_Trans;
	public bool isAutoReset;
	
	public OnDragNotification         onDragFinished;
	public OnDragOverNotification     onDragOvered;
	public OnDragStartNotification    onDragStart;

	/// <summary>
	/// Captures the parent before any reparenting so the release callbacks can report where the
	/// drag came from.
	/// </summary>
	protected override void  OnDragDropStart(){
		Logger.Debug("OnDragDropStart");
		sourceParent = transform.parent.gameObject;
		m_Trans = transform;
		if(onDragStart != null){
			onDragStart();
		}
		base.OnDragDropStart();
	}
	
	public override void StartDragging ()
	{
		if (!interactable) return;
		
		if (!mDragging)
		{
			// The touch's pressed, dragged and current targets move to the copy so later drag
			// events reach it, and the original then receives OnPress and OnHover false. The copy
			// gets the same callbacks and keeps the original's sprite depth in its depth field.
			if(cloneOnDrag)
			{
				mPressed = false;
				
				GameObject clone = NGUITools.AddChild(transform.parent.gameObject, gameObject);
				clone.transform.localPosition = transform.localPosition;
				clone.transform.localRotation = transform.localRotation;
				clone.transform.localScale = transform.localScale;
				UIButtonColor cloneBtn = clone.GetComponent<UIButtonColor>();
				if(cloneBtn != null)
				{
					cloneBtn.defaultColor = GetComponent<UIButtonColor>().defaultColor;
				}
				
				if (mTouch != null && mTouch.pressed == gameObject)
				{
					mTouch.current  = clone;
					mTouch.pressed  = clone;
					mTouch.dragged  = clone;
					mTouch.last     = clone;
				}
				
				HeroDragDropItem item = clone.GetComponent<HeroDragDropItem>();
				item.mTouch     = mTouch;
				item.mPressed   = true;
				item.mDragging  = true;
				item.Start();
				item.OnClone(gameObject);
				
				item.onDragFinished = onDragFinished;
				item.onDragOvered   = onDragOvered;
				item.onDragStart    = onDragStart;

				item.OnDragDropStart();
				this.depth = this.gameObject.GetComponent<UISprite>().depth;
				item.transform.GetComponent<UISprite>().depth = 100;
				item.depth = this.depth;
				Logger.Debug("depth = " + item.m_Trans.GetComponent<UISprite>().depth + " depth = " + this.depth);
				if (UICamera.currentTouch == null) UICamera.currentTouch = mTouch;
				mTouch = null;
				UICamera.Notify(gameObject, "OnPress", false);
				UICamera.Notify(gameObject, "OnHover", false);
			}
			else
			{
				this.depth = this.gameObject.GetComponent<UISprite>().depth;
				this.gameObject.GetComponent<UISprite>().depth = 100;
				mDragging = true;
				OnDragDropStart();
			}
		}
	}

	/// <summary>
	/// Sprite depth from before the drag, restored on release in the non-cloned path.
	/// </summary>
	int depth;

	protected override void OnDragDropRelease (GameObject surface)
	{
		// Without cloning, the item itself moves. Dropped on a container, it is reparented there
		// at local zero and onDragFinished gets the new parent, the source parent, the item and
		// the surface. Otherwise it returns to its previous parent at zero and onDragOvered fires.
		if (!cloneOnDrag)
		{
			UIDragScrollView[] dragScrollViews = GetComponentsInChildren<UIDragScrollView>();
			foreach (UIDragScrollView dragScrollView in dragScrollViews)
			{
				dragScrollView.scrollView = null;
			}
			
			if (mButton != null) mButton.isEnabled = true;
			else if (mCollider != null) mCollider.enabled = true;
			else if (mCollider2D != null) mCollider2D.enabled = true;
			
			UIDragDropContainer container = surface ? NGUITools.FindInParents<UIDragDropContainer>(surface) : null;

			Logger.Debug("container == " + container);
			mTrans.GetComponent<UISprite>().depth =  this.depth;
			if (container != null)
			{
				mTrans.parent = (container.reparentTarget != null) ? container.reparentTarget : container.transform;
				Vector3 pos = mTrans.localPosition;
				mTrans.localPosition = Vector3.zero;
				finalParent = mTrans.parent.gameObject;
				if(onDragFinished!=null)
				{
					onDragFinished(finalParent,sourceParent,mTrans.gameObject,surface);
				}
			}else{
				mTrans.parent = mParent;
				mTrans.localPosition = Vector3.zero;
				if(onDragOvered!=null)
				{
					onDragOvered(mTrans.gameObject);
				}
			}
			// Grid and table are looked up again under the new parent, so the repositioning below
			// applies to where the item now lives.
			mParent = mTrans.parent;
			mGrid = NGUITools.FindInParents<UIGrid>(mParent);
			mTable = NGUITools.FindInParents<UITable>(mParent);
			
			if (mDragScrollView != null) Invoke("EnableDragScrollView", 0.001f);
			NGUITools.MarkParentAsChanged(gameObject);
			
			if (mTable != null) mTable.repositionNow = true;
			if (mGrid != null) mGrid.repositionNow = true;
		}
		else
		{
			// The copy is reparented and set to white only to be passed to the callbacks; it is
			// destroyed right after in either case.
			UIDragDropContainer container = surface ? NGUITools.FindInParents<UIDragDropContainer>(surface) : null;
			if (container != null)
			{
				mTrans.parent = (container.reparentTarget != null) ? container.reparentTarget : container.transform;
				Vector3 pos = mTrans.localPosition;
				mTrans.localPosition = Vector3.zero;
				mTrans.GetComponent<UISprite>().color = Color.white;
				finalParent = mTrans.parent.gameObject;
				if(onDragFinished!=null)
				{
					onDragFinished(finalParent,sourceParent,mTrans.gameObject,surface);
				}
			}else{
				if(onDragOvered!=null)
				{
					onDragOvered(mTrans.gameObject);
				}
			}
			NGUITools.Destroy(gameObject);
		}
		OnDragDropEnd();
	}

	/// <summary>
	/// Overrides the base end step and only removes this item from the static draggedItems list.
	/// </summary>
	protected override void OnDragDropEnd(){
		Logger.Debug("OnDragDropEnd");
		draggedItems.Remove(this);
	}
}
