/*
 * Builds a row of buttons from a ButtonListData. SetData instantiates one copy of the named prefab
 * per option, fills in its label and icon, and lays it out through the virtual PositionButton. A
 * click runs that button's own callback, if it has one, and then the list-wide callback with the
 * button's index.
 */
using System.Collections.Generic;
using UnityEngine;

// button list creates a horizontal list of buttons
public class ButtonList : GuiBase
{
    public List<ButtonControl> Buttons;    
    public Vector3 worldPosition;
    public ButtonListCallback buttonListCallback;
    
    GameObject buttonPrefab;
    /// <summary>
    /// Per-button callbacks keyed by the clicked item; only buttons with a non-null entry in
    /// buttonCallbacks appear here.
    /// </summary>
    Dictionary<tk2dUIItem, EventManager.VoidDelegate> buttonCallback;
    /// <summary>
    /// Maps each button's item back to its position in options, so HandleOnClick can report an
    /// index.
    /// </summary>
    Dictionary<tk2dUIItem, int> buttonIndex;
    
    public override void SetData(IGuiData guiData)
    {        
        base.SetData(guiData);        
        ButtonListData buttonListData = guiData as ButtonListData;
        buttonPrefab = Resources.Load(buttonListData.buttonPrefabName) as GameObject;
        Buttons = new List<ButtonControl>();       
        buttonListCallback = buttonListData.listCallback;
        buttonCallback = new Dictionary<tk2dUIItem, EventManager.VoidDelegate>();
        buttonIndex = new Dictionary<tk2dUIItem, int>();
        
        for(int i = 0; i < buttonListData.options.Length; i++)
        {
            GameObject buttonGO = Instantiate(buttonPrefab) as GameObject;
            buttonGO.transform.parent = this.transform;
            ButtonControl button = buttonGO.GetComponent<ButtonControl>();
            Buttons.Add(button);
            if (button.label != null)
            {
                button.label.text = buttonListData.options[i];
            }
            if (button.icon != null)
            {
                button.icon.spriteId = button.icon.GetSpriteIdByName(buttonListData.spriteNames[i]);
            }

            // Buttons are added in option order, so Buttons[i] is the button just created.
            buttonIndex.Add(Buttons[i].item, i);
            Buttons[i].item.OnClickUIItem += HandleOnClick;
            // The length check lets buttonCallbacks be shorter than options; buttons past its end
            // get only the list callback.
            if(i < buttonListData.buttonCallbacks.Length && buttonListData.buttonCallbacks[i] != null)
            {
                buttonCallback.Add(Buttons[i].item, buttonListData.buttonCallbacks[i]);
            }
            // Runs after the Add above, so Buttons[i] already exists when a subclass positions it.
            PositionButton(i, buttonListData.options.Length);
            
        }
        
    }

    public virtual void PositionButton(int index, int totalNumber)
    {
        // Spacing equals the prefab's collider width: with width 2, index 3 sits at local x 6.
        float width = buttonPrefab.GetComponent<BoxCollider>().size.x;
        Buttons[index].transform.localPosition = Vector3.right * index * width;
    }

    void HandleOnClick(tk2dUIItem obj)
    {         
        if(buttonCallback.ContainsKey(obj))
        {
            buttonCallback[obj]();
        }
        
        if (buttonListCallback != null)
        {
            buttonListCallback(buttonIndex[obj]);
        }
        
    }
}
