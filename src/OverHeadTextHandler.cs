/*
 * Shows a name above a character, which becomes a speech bubble while chat messages are live.
 * AddMessage, SetName and SetColor only record state and set a dirty flag. Update drops messages
 * older than eight seconds, and it rebuilds the TextMesh text and bubble colour only when that
 * flag is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class OverHeadTextMessage {
    public string message;
    public float removeTime;
}

public class OverHeadTextHandler : MonoBehaviour
{
    private const float messageVisibilityPeriod = 8.0f;

    private TextMesh textBox;
    private Color color;

    [SerializeField]
    private GameObject speechBubbleObject;
    [SerializeField]
    private Renderer speechBubbleRenderer;

    private string playerName = "a";
    private List<OverHeadTextMessage> messages = new List<OverHeadTextMessage>();
    private bool changed = true;

    void Awake()
    {
        Initial();
    }

    public void Initial()
    {             
        speechBubbleObject.transform.localScale = new Vector3(0.002f, 0.002f, 0.002f);
        textBox = speechBubbleObject.GetComponent<TextMesh>();
        textBox.text = string.Empty;
        textBox.characterSize = 30;

        speechBubbleRenderer.materials[0].SetColor("_Color", color);

        changed = true;                        
		// Calling Update here applies the text and colour at once instead of waiting for the next
		// frame.
		Update();                                                
    }
	
    void Update ()
    {
        // Messages are appended with a constant lifetime, so they expire in list order and the
        // loop can stop at the first live one.
        while (messages.Count > 0 && messages[0].removeTime < Time.time)
        {
            messages.RemoveAt(0);            
            changed = true;
        }

        if (changed)
        {
            var newText = string.Empty;
            // With name P and messages hi and yo the text becomes "[P]:\nhi\nyo\n"; with no
            // messages it is just the name.
            if (messages.Count > 0) {
                if (playerName.Length > 0)
                    newText = "[" + playerName + "]:\n";
                foreach (var message in messages)
                    newText += message.message + "\n";
            } else {
                newText = playerName;
            }
            
            textBox.text = newText;

            speechBubbleRenderer.materials[0].SetColor("_Color", color);

            changed = false;
        }
    }

    public void SetName(string name)
    {
        // A null name is ignored and the previous name is kept.
        if (name != null)
        {
            playerName = name;
            changed = true;
        }        
    }

    public void SetColor(Color acolor)
    {
        color = acolor;
        changed = true;
    }

    public void AddMessage(string text)
    {
        messages.Add(new OverHeadTextMessage { message = text, removeTime = Time.time + messageVisibilityPeriod });
        changed = true;
    }

    public void SetVisiblity(bool value)
    {
    		textBox.renderer.enabled = value;
    }
}
