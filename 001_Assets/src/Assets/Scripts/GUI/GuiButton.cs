/*
 * Wraps a tk2dUIItem with an optional sprite and label. Awake replaces the inspector reference
 * with the tk2dUIItem on this same object. Click handlers are added to and removed from the item's
 * OnClickUIItem, and both do nothing when no item was found.
 */
using System;
using UnityEngine;

public class GuiButton : GuiBase
{
    public tk2dUIItem button;
    public tk2dBaseSprite sprite;
    public tk2dTextMesh label;
  
    public bool hasEvent
    {
        get
        {
            return false;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        button = GetComponent<tk2dUIItem>();
    }
    
    public virtual void Start()
    {
    }

    public void SetCaption(string text)
    {
        // Without a label the caption is ignored.
        if (label != null)
        {
            label.text = text;
        }
        else
        {
        }
    }

    public void AddClickEvent(Action<tk2dUIItem> itemAction)
    {
        if (button == null)
        {
            return;
        }
        else
        {
            button.OnClickUIItem += itemAction;
        }
    }

    public void RemoveClickEvent(Action<tk2dUIItem> itemAction)
    {
        if (button == null)
        {
            return;
        }
        button.OnClickUIItem -= itemAction;
    }

    /// <summary>
    /// Needs a tk2dUIItem on this object; unlike the click-event methods, it has no null check.
    /// </summary>
    public void SimulateClick()
    {
        button.SimulateClick();
    }
}
