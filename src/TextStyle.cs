/*
 * Copies a shared text style onto a UI Text by finding a TextStylesBase in the scene and taking
 * the TStyle at this object's type index. It then sets font size and color, and adds, updates or
 * removes Shadow and Outline components to match the style. The style is applied once in Awake,
 * and with isTest on it is reapplied every frame so edits show live, also in edit mode.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class TextStyle : MonoBehaviour
{
    public TextStyleType type;
    public bool isTest;

    private Text text;
    private Shadow shadow;
    private Outline outline;

    private TextStylesBase styleBase;
    private TStyle style;

    private void Awake()
    {
        text = GetComponent<Text>();

        styleBase = FindObjectOfType<TextStylesBase>();

        ApplyParams();
    }
    private void ApplyParams()
    {
        if (styleBase == null)
            return;

        // The enum value is used directly as an array index, so the styles array must be ordered
        // to match TextStyleType.
        style = styleBase.styles[(int)type];

        text.fontSize = style.textSize;
        text.color = style.textColor;

        shadow = GetComponent<Shadow>();

        if (style.useShadow)
        {
            if (shadow == null)
                shadow = gameObject.AddComponent<Shadow>();

            shadow.effectColor = style.shadowColor;
            shadow.effectDistance = style.shadowOffset;
            
        }
        else if (shadow != null)
            DestroyImmediate(shadow);

        outline = GetComponent<Outline>();

        if (style.useOutline)
        {
            if (outline == null)
                outline = gameObject.AddComponent<Outline>();

            outline.effectColor = style.outlineColor;
            outline.effectDistance = style.outlineOffset;
            
        }
        else if (outline != null)
            DestroyImmediate(outline);
    }

    // Update is called once per frame
    void Update()
    {


        if (isTest)
        {
          ApplyParams();

        }

    }
}
[Serializable]
public class TStyle
{
    public TextStyleType type;
    public bool useShadow = true;
    public Color shadowColor = Color.grey;
    public bool useOutline = true;
    public Color outlineColor = Color.grey;
    public Color textColor;
    public int textSize;
    public Vector2 shadowOffset;
    public Vector2 outlineOffset;
}
public class TextStylesBase : MonoBehaviour
{
    public TStyle[] styles;


}
