/*
 * Serializable name and float value pair, editable in the Unity Inspector.
 */
using System;

[Serializable]
public class CustomVariables
{
    public string name;
    public float value;
}
