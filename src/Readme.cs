using UnityEngine;

/// <summary>
/// Asset capable of showing easily updatable help as an in inspector.
/// Especially useful for Unity Package Manager, where exists packages
/// can have help updated.
/// </summary>
public class Readme : ScriptableObject
{
    public Texture2D icon;
    public string title;
    public Section[] sections;
    public bool loadedLayout;

    /// <summary>
    /// One block of help text, with a heading, a body, and link text with its url.
    /// </summary>
    [System.Serializable]
    public class Section
    {
        public string heading;
        public string text;
        public string linkText;
        public string url;
    }
}
